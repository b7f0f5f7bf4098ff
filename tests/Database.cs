/*
 * Gives each test one in-memory SQLite database. Services wires Identity over it as the example
 * does, and NewContext hands out independent contexts on the same connection for arranging and
 * checking data. Dispose releases the provider and then the connection, which ends the database.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Sellerix.Authorization.Web.DAL.Models.Core;

namespace Sellerix.Authorization.Web.DAL.Tests;

/// <summary>
/// One SQLite database in memory, with Identity wired over it as the web service does.
/// </summary>
public sealed class Database : IDisposable
{
    /// <summary>
    /// An in-memory database lives only while this connection is open, so every context shares it.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");

    public ServiceProvider Services { get; }

    public Database()
    {
        _connection.Open();
        var services = new ServiceCollection();
        services.AddDbContext<ApplicationDbContext>(options => options.UseSqlite(_connection));
        services.AddScoped<DbContext>(provider => provider.GetRequiredService<ApplicationDbContext>());
        services.AddIdentityCore<ApplicationUser>().AddRoles<Role>()
            .AddUserStore<CustomUserStore<ApplicationUser>>().AddEntityFrameworkStores<ApplicationDbContext>();
        Services = services.BuildServiceProvider();
        using var context = NewContext();
        // Builds the schema once from the model before any test uses it.
        context.Database.EnsureCreated();
    }

    /// <summary>
    /// These contexts come from neither Services nor a scope, so the caller must dispose them.
    /// </summary>
    public ApplicationDbContext NewContext() =>
        new(new DbContextOptionsBuilder<ApplicationDbContext>().UseSqlite(_connection).Options);

    public void Dispose()
    {
        Services.Dispose();
        _connection.Dispose();
    }
}
