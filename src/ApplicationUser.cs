/*
 * Extends the Identity user with names, birthday, a secondary email and int timestamps taken from
 * CustomDate.Now. Every path that sets the address lowercases it, writes it to both UserName and
 * Email, and clears confirmation. Update also refreshes UpdatedAt on each call. EmailChanged is
 * not stored and marks an instance whose address was set since construction.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Identity;
using Sellerix.Common;

namespace Sellerix.Authorization.Web.DAL.Models.Core;

public class ApplicationUser : IdentityUser
{
    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public DateTime? Birthday { get; set; }

    public string? SecondaryEmail { get; set; }

    public int CreatedAt { get; set; }

    public int UpdatedAt { get; set; }

    public int LastLoginAt { get; set; }

    /// <summary>
    /// With a null LastName this yields "Ann " with a trailing space; with both names null it is a
    /// single space.
    /// </summary>
    [NotMapped] public string? FullName => $"{FirstName} {LastName}";

    [NotMapped] public bool EmailChanged { get; private set; }

    public virtual ICollection<UserRole> UserRoles { get; set; } = null!;

    public virtual ICollection<UserLogin> UserLogins { get; set; } = null!;

    public ApplicationUser() : base()
    {
        CreatedAt = CustomDate.Now;
        UpdatedAt = CreatedAt;
        EmailChanged = true;
    }

    public ApplicationUser(string firstName, string lastName, string email) : this()
    {
        FirstName = firstName;
        LastName = lastName;
        SetEmail(email.ToLowerInvariant());
    }

    public ApplicationUser(string firstName, string lastName, string email, DateTime? birthday) : this(firstName, lastName, email)
    {
        Birthday = birthday;
    }

    public void Update(
        string firstName,
        string lastName,
        string email,
        bool? emailConfirmed)
    {
        FirstName = firstName;
        LastName = lastName;

        Update(
            email,
            emailConfirmed);
    }

    private void Update(
        string email,
        bool? emailConfirmed)
    {
        var lowerCaseEmail = email.ToLowerInvariant();
        // The comparison uses the lowercased value, so a case-only edit keeps the address and its
        // confirmation.
        if (Email != lowerCaseEmail)
        {
            SetEmail(lowerCaseEmail);
            EmailChanged = true;
        }
        
        // This runs after SetEmail, so a non-null flag overrides the reset, while null keeps it.
        if (emailConfirmed.HasValue)
        {
            EmailConfirmed = emailConfirmed.Value;
        }

        UpdatedAt = CustomDate.Now;
    }

    private void SetEmail(string lowerCaseEmail)
    {
        UserName = lowerCaseEmail;
        Email = lowerCaseEmail;
        EmailConfirmed = false;
    }
}
