/*
 * Invite record keyed by a caller-supplied Id, since the database generates none, holding an email
 * and a Roles string. Update copies only non-null arguments, so passing null keeps the current
 * value.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class UserInvite
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public string Id { get; set; } = null!;

    public string? Email { get; set; }

    public string? Roles { get; set; }

    public UserInvite() {}

    public UserInvite(string id)
    {
        Id = id;
    }

    public UserInvite(
        string id,
        string email,
        string roles) : this(id)
    {
        Update(
            email,
            roles);
    }

    public void Update(
        string? email = null,
        string? roles = null)
    {
        if (email != null)
        {
            Email = email;
        }

        if (roles != null)
        {
            Roles = roles;
        }
    }
}
