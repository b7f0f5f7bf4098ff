// Plays the web service that calls this library: Identity wired as a web app would, on SQLite in memory.
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.Authorization.Web.DAL;
using Sellerix.Authorization.Web.DAL.Models.Core;

// Builds an in-memory SQLite database with Identity wired over ApplicationDbContext and the custom
// user store. It then creates a user with a role, an external login, a changed email and one row
// in each application table. Tracking is cleared before everything is read back and printed. The
// single open connection keeps the in-memory database alive until it is disposed at the end.
using var connection = new SqliteConnection("DataSource=:memory:");
connection.Open();
var services = new ServiceCollection();
services.AddDbContext<ApplicationDbContext>(options => options.UseSqlite(connection));
// The custom user store takes a plain DbContext, so this maps DbContext to the same scoped
// ApplicationDbContext instance.
services.AddScoped<DbContext>(provider => provider.GetRequiredService<ApplicationDbContext>());
services.AddIdentityCore<ApplicationUser>().AddRoles<Role>()
    .AddUserStore<CustomUserStore<ApplicationUser>>().AddEntityFrameworkStores<ApplicationDbContext>();
using var scope = services.BuildServiceProvider().CreateScope();
var db = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
// Creates the schema straight from the model, without migrations.
db.Database.EnsureCreated();
var users = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();

var user = new ApplicationUser("Ada", "Lovelace", "Ada@Example.com", new DateTime(1815, 12, 10));
await users.CreateAsync(user);
await scope.ServiceProvider.GetRequiredService<RoleManager<Role>>().CreateAsync(new Role("Admin"));
await users.AddToRoleAsync(user, "Admin");
await users.AddLoginAsync(user, new UserLoginInfo("Google", "ada-123", "Google"));
// Per the store tests, this lowercases the address, copies it into UserName and clears
// EmailConfirmed.
await users.SetEmailAsync(user, "Countess@Example.com");
db.Add(new History(user.Id, "EmailChanged", "New address", DateTime.UtcNow));
db.Add(new UserInvite("invite-1", "guest@example.com", "Admin"));
db.Add(new UserRefreshToken("token-1", user.Id));
await db.SaveChangesAsync();
// Detaches every tracked entity, so the reads below come from the database rather than from cached
// instances.
db.ChangeTracker.Clear();

// Searches by the lowercased form of the address set above.
var found = await users.FindByEmailAsync("countess@example.com");
Console.WriteLine($"{found!.FullName} <{found.Email}> user name {found.UserName}, confirmed {found.EmailConfirmed}");
Console.WriteLine($"roles: {string.Join(", ", await users.GetRolesAsync(found))}");
Console.WriteLine($"login: {(await users.FindByLoginAsync("Google", "ada-123"))?.UserName}");
// SingleAsync fits here because exactly one History row was added.
var history = await db.Histories.Include(entry => entry.ApplicationUser).SingleAsync();
Console.WriteLine($"history: {history.Action} by {history.ApplicationUser!.Email}");
Console.WriteLine($"invite: {(await db.UserInvites.FindAsync("invite-1"))!.Email}");
// Prints True when the stored token points back to the found user.
Console.WriteLine($"refresh token of: {(await db.UserRefreshTokens.FindAsync("token-1"))!.UserId == found.Id}");
