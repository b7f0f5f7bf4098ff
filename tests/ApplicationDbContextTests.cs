/*
 * Checks the ApplicationDbContext mapping on SQLite. Each test saves a user, writes further rows
 * in one context, and reads them back in a fresh context, so the values come from the database and
 * not from the change tracker. xUnit builds a new instance for each test, so each test gets its
 * own Database, which is disposed afterwards.
 */
using Microsoft.EntityFrameworkCore;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.DAL.Tests;

public class ApplicationDbContextTests : IDisposable
{
    private readonly Database _database = new();

    public void Dispose() => _database.Dispose();

    /// <summary>
    /// Saves the user in a short-lived context and returns it, so tests can use its Id as a foreign
    /// key.
    /// </summary>
    private ApplicationUser SaveUser()
    {
        var user = new ApplicationUser("Ada", "Lovelace", "ada@example.com");
        using var context = _database.NewContext();
        context.Users.Add(user);
        context.SaveChanges();
        return user;
    }

    [Fact]
    public void HistoryReadsBackWithItsUserAndUpdateKeepsNulls()
    {
        var user = SaveUser();
        var history = new History(user.Id, "Login", "From the web", new DateTime(2026, 1, 2));
        // Passing null for description should leave the old text in place; the assertions below
        // expect "From the web" to survive while Action changes to "Logout".
        history.Update(action: "Logout", description: null);
        using (var context = _database.NewContext())
        {
            context.Histories.Add(history);
            context.SaveChanges();
        }

        using var fresh = _database.NewContext();
        var read = fresh.Histories.Include(entry => entry.ApplicationUser).Single();
        Assert.Equal("Logout", read.Action);
        Assert.Equal("From the web", read.Description);
        // The Created value given to the constructor must round-trip unchanged through SQLite.
        Assert.Equal(new DateTime(2026, 1, 2), read.Created);
        Assert.Equal("ada@example.com", read.ApplicationUser!.Email);
    }

    [Fact]
    public void InviteAndRefreshTokenAreFoundByTheirGivenIds()
    {
        var user = SaveUser();
        var invite = new UserInvite("invite-1", "guest@example.com", "Admin");
        // Update with only roles replaces the Roles string; the read-back expects "Admin,Editor"
        // and the original email.
        invite.Update(roles: "Admin,Editor");
        var token = new UserRefreshToken("token-1", user.Id);
        // After Update(null), the final assertion still expects the token's UserId to equal the
        // saved user's Id.
        token.Update(null);
        using (var context = _database.NewContext())
        {
            context.AddRange(invite, token);
            context.SaveChanges();
        }

        using var fresh = _database.NewContext();
        var readInvite = fresh.UserInvites.Find("invite-1")!;
        Assert.Equal("guest@example.com", readInvite.Email);
        Assert.Equal("Admin,Editor", readInvite.Roles);
        Assert.Equal(user.Id, fresh.UserRefreshTokens.Find("token-1")!.UserId);
    }

    [Fact]
    public void LinksLoadThroughTheNavigationsWithoutShadowKeys()
    {
        var user = SaveUser();
        var role = new Role("Admin");
        using (var context = _database.NewContext())
        {
            context.Roles.Add(role);
            // The link rows are added directly with Identity's key columns rather than through the
            // navigations.
            context.UserRoles.Add(new UserRole { UserId = user.Id, RoleId = role.Id });
            context.UserLogins.Add(new UserLogin { UserId = user.Id, LoginProvider = "Google", ProviderKey = "ada-1" });
            context.SaveChanges();
        }

        using var fresh = _database.NewContext();
        var read = fresh.Users.Include(u => u.UserRoles).ThenInclude(link => link.Role)
            .Include(u => u.UserLogins).Single();
        Assert.Equal("Admin", Assert.Single(read.UserRoles).Role.Name);
        // Identity resolution in the fresh context makes the login's User the very instance loaded
        // as read.
        Assert.Same(read, Assert.Single(read.UserLogins).User);
        Assert.Single(fresh.Roles.Include(r => r.UserRoles).Single().UserRoles);
        // If a relationship were mapped twice, EF Core would add shadow foreign keys named UserId1
        // or RoleId1. Their absence shows the links reuse Identity's UserId and RoleId.
        var properties = fresh.Model.GetEntityTypes().SelectMany(type => type.GetProperties()).Select(p => p.Name);
        Assert.DoesNotContain("UserId1", properties);
        Assert.DoesNotContain("RoleId1", properties);
    }
}
