/*
 * Refresh token record keyed by a caller-supplied Id, since the database generates none, that
 * points at a user by UserId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class UserRefreshToken
{
    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public string Id { get; set; } = null!;

    public string? UserId { get; set; }

    public UserRefreshToken() {}

    public UserRefreshToken(string id)
    {
        Id = id;
    }

    public UserRefreshToken(
        string id,
        string userId) : this(id)
    {
        Update(userId);
    }

    /// <summary>
    /// A null userId leaves the current UserId in place, so this cannot unset the link.
    /// </summary>
    public void Update(
        string? userId = null)
    {
        if (userId != null)
        {
            UserId = userId;
        }
    }
}
