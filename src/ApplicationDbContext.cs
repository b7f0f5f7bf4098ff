using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.DAL;

/// <summary>
/// Identity model over this library's user, role, user-role and login types, plus the
/// application's own tables. The caller chooses the provider.
/// </summary>
public class ApplicationDbContext : IdentityDbContext<ApplicationUser, Role, string,
    IdentityUserClaim<string>, UserRole, UserLogin, IdentityRoleClaim<string>, IdentityUserToken<string>>
{
    public DbSet<History> Histories { get; set; } = null!;

    public DbSet<UserInvite> UserInvites { get; set; } = null!;

    public DbSet<UserRefreshToken> UserRefreshTokens { get; set; } = null!;

    public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options) : base(options)
    {
    }

    protected override void OnModelCreating(ModelBuilder builder)
    {
        base.OnModelCreating(builder);

        // The links use Identity's own UserId and RoleId, so no shadow keys are added.
        builder.Entity<UserRole>().HasOne(userRole => userRole.User)
            .WithMany(user => user.UserRoles).HasForeignKey(userRole => userRole.UserId);
        builder.Entity<UserRole>().HasOne(userRole => userRole.Role)
            .WithMany(role => role.UserRoles).HasForeignKey(userRole => userRole.RoleId);
        builder.Entity<UserLogin>().HasOne(userLogin => userLogin.User)
            .WithMany(user => user.UserLogins).HasForeignKey(userLogin => userLogin.UserId);
    }
}
