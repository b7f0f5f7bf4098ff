/*
 * Drives CustomUserStore through UserManager as a web app would. Each test gets a fresh Database
 * and scope, and a confirmed user is created up front. The tests cover email normalization and
 * unconfirming, argument checks, and role and login round trips.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.DAL.Tests;

public class CustomUserStoreTests : IDisposable
{
    private readonly Database _database = new();
    private readonly IServiceScope _scope;
    private readonly UserManager<ApplicationUser> _users;
    private readonly ApplicationUser _user = new("Ada", "Lovelace", "ada@example.com") { EmailConfirmed = true };

    public CustomUserStoreTests()
    {
        _scope = _database.Services.CreateScope();
        _users = _scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
        // Constructors cannot await, so .Result blocks here; asserting Succeeded stops a test
        // early when setup fails.
        Assert.True(_users.CreateAsync(_user).Result.Succeeded);
    }

    public void Dispose()
    {
        // The scope's contexts use the database connection, so the scope is released first.
        _scope.Dispose();
        _database.Dispose();
    }

    [Fact]
    public async Task SetEmailLowerCasesMirrorsAndUnconfirms()
    {
        Assert.True((await _users.SetEmailAsync(_user, "Mixed@Case.com")).Succeeded);

        // A separate context reads the stored row rather than the tracked _user.
        using var context = _database.NewContext();
        var read = context.Users.Single();
        Assert.Equal("mixed@case.com", read.Email);
        Assert.Equal("mixed@case.com", read.UserName);
        Assert.False(read.EmailConfirmed);
        // The lookup uses the mixed-case form and must still find the same user.
        Assert.Equal(_user.Id, (await _users.FindByEmailAsync("Mixed@Case.com"))!.Id);
    }

    [Fact]
    public async Task StoreRefusesANullUserAndACancelledToken()
    {
        // The store is built over the scope's DbContext so its methods can be called directly.
        var store = new CustomUserStore<ApplicationUser>(_scope.ServiceProvider.GetRequiredService<DbContext>());

        await Assert.ThrowsAsync<ArgumentNullException>(() => store.SetEmailAsync(null!, "a@b.c"));
        await Assert.ThrowsAsync<OperationCanceledException>(
            () => store.SetEmailAsync(_user, "a@b.c", new CancellationToken(true)));
        // Neither failed call may have changed the user's email.
        Assert.Equal("ada@example.com", _user.Email);
    }

    [Fact]
    public async Task RolesAreAddedAndReadBack()
    {
        var roles = _scope.ServiceProvider.GetRequiredService<RoleManager<Role>>();
        Assert.True((await roles.CreateAsync(new Role("Admin"))).Succeeded);

        Assert.True((await _users.AddToRoleAsync(_user, "Admin")).Succeeded);

        Assert.True(await _users.IsInRoleAsync(_user, "Admin"));
        Assert.Equal(["Admin"], await _users.GetRolesAsync(_user));
        using var context = _database.NewContext();
        // Confirms the link row was persisted and that its Role navigation loads.
        var link = Assert.Single(context.Users.Include(u => u.UserRoles).ThenInclude(l => l.Role).Single().UserRoles);
        Assert.Equal("Admin", link.Role.Name);
    }

    [Fact]
    public async Task ExternalLoginFindsTheUser()
    {
        Assert.True((await _users.AddLoginAsync(_user, new UserLoginInfo("Google", "ada-1", "Google"))).Succeeded);

        Assert.Equal(_user.Id, (await _users.FindByLoginAsync("Google", "ada-1"))!.Id);
    }
}
