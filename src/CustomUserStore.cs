/*
 * Overrides only the e-mail setter of the Identity user store; everything else comes from the base
 * store. Changes land on the user object and are not saved here.
 */
using System;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System.Threading;
using System.Threading.Tasks;

namespace Sellerix.Authorization.Web.DAL.Models.Core
{
    public class CustomUserStore<TUser> : UserStore<TUser, Role, DbContext, string, IdentityUserClaim<string>, UserRole, UserLogin, IdentityUserToken<string>, IdentityRoleClaim<string>> where TUser : IdentityUser, new()
    {
        public CustomUserStore(DbContext context) : base(context)
        {
        }

        public override Task SetEmailAsync(TUser user, string email, CancellationToken cancellationToken = default(CancellationToken))
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            SetEmail(user, email.ToLowerInvariant());
            // Returns an already-completed task because no database work happens in this method.
            return Task.FromResult(0);
        }

        private static void SetEmail(TUser user, string lowerCaseEmail)
        {
            user.UserName = lowerCaseEmail;
            user.Email = lowerCaseEmail;
            // Any set clears confirmation, even when the new address equals the old one.
            user.EmailConfirmed = false;
        }
    }
}
