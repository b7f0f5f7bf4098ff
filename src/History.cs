/*
 * Stores an action and description for a user, linked through UserId to an optional
 * ApplicationUser navigation. The full constructor routes through Update, which copies only
 * non-null arguments, so no field can be cleared to null through it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class History
{
    [Key]
    public long Id { get; set; }

    public string? UserId { get; set; }

    public string? Action { get; set; }

    public string? Description { get; set; }

    public DateTime Created { get; set; }

    /// <summary>
    /// Binds this navigation to the UserId column as its foreign key.
    /// </summary>
    [ForeignKey("UserId")]
    public virtual ApplicationUser? ApplicationUser { get; set; }

    public History() {}

    public History(
        string userId,
        string action,
        string description,
        DateTime created,
        ApplicationUser? applicationUser = null) : this()
    {
        Update(
            userId,
            action,
            description,
            created,
            applicationUser);
    }

    public void Update(
        string? userId = null,
        string? action = null,
        string? description = null,
        DateTime? created = null,
        ApplicationUser? applicationUser = null)
    {
        if (userId != null)
        {
            UserId = userId;
        }

        if (action != null)
        {
            Action = action;
        }

        if (description != null)
        {
            Description = description;
        }
        
        if (created.HasValue)
        {
            Created = created.Value;
        }
        
        // Assigning the navigation leaves UserId unchanged unless userId is also passed.
        if (applicationUser != null)
        {
            ApplicationUser = applicationUser;
        }
    }
}
