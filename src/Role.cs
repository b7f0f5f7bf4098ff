/*
 * Identity role entity that adds a UserRoles navigation to its UserRole join rows.
 */
using Microsoft.AspNetCore.Identity;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class Role : IdentityRole
{
    public virtual ICollection<UserRole> UserRoles { get; set; } = null!;
    public Role() : base() {}

    public Role(string roleName) : base(roleName) {}
}
