/*
 * Tests ApplicationUser without a database. Construction should lowercase the email, copy it into
 * UserName, leave it unconfirmed with EmailChanged set, and stamp CreatedAt equal to UpdatedAt.
 * Update should clear confirmation only for a different address, unless a value is given.
 */
using Sellerix.Authorization.Web.DAL.Models.Core;
using Sellerix.Common;

namespace Sellerix.Authorization.Web.DAL.Tests;

public class ApplicationUserTests
{
    [Fact]
    public void RegisterLowerCasesEmailIntoUserNameUnconfirmedAndStamped()
    {
        // Readings of CustomDate.Now taken before and after construction bound the stamp.
        var before = CustomDate.Now;
        var user = new ApplicationUser("Ada", "Lovelace", "Ada@Example.COM");
        var withBirthday = new ApplicationUser("Ada", "Lovelace", "Ada@Example.COM", new DateTime(1815, 12, 10));

        Assert.Equal("ada@example.com", user.Email);
        Assert.Equal(user.Email, user.UserName);
        Assert.False(user.EmailConfirmed);
        Assert.True(user.EmailChanged);
        Assert.InRange(user.CreatedAt, before, CustomDate.Now);
        Assert.Equal(user.CreatedAt, user.UpdatedAt);
        Assert.Equal("Ada Lovelace", user.FullName);
        Assert.Equal(new DateTime(1815, 12, 10), withBirthday.Birthday);
        Assert.Equal("ada@example.com", withBirthday.UserName);
    }

    [Fact]
    public void UpdateResetsConfirmationOnlyForANewAddressUnlessGiven()
    {
        var user = new ApplicationUser("Ada", "Lovelace", "ada@example.com") { EmailConfirmed = true, UpdatedAt = 0 };

        // The address differs only in case, so with null the confirmation stays true.
        user.Update("Augusta", "King", "ADA@example.com", null);
        Assert.True(user.EmailConfirmed);
        Assert.Equal("Augusta King", user.FullName);
        // UpdatedAt was set to 0, so a refresh is visible; the two-second window tolerates a clock
        // tick between the readings.
        Assert.InRange(user.UpdatedAt, CustomDate.Now - 2, CustomDate.Now);

        user.Update("Augusta", "King", "Countess@Example.com", null);
        Assert.Equal("countess@example.com", user.Email);
        Assert.Equal(user.Email, user.UserName);
        Assert.False(user.EmailConfirmed);
        Assert.True(user.EmailChanged);

        // An explicit true keeps the user confirmed even though the address changed.
        user.Update("Augusta", "King", "Other@Example.com", true);
        Assert.True(user.EmailConfirmed);
        Assert.Equal("other@example.com", user.UserName);
    }
}
