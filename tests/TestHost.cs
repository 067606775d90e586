using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.DB;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.ContentService.Tests;

/// <summary>
/// Joins the library as a web host does: settings, categories, the registration and a SQLite file
/// of the test's own, with each call in a DI scope of its own, as a request.
/// </summary>
public sealed class TestHost : IDisposable
{
    public static readonly Guid ApplicationId = Guid.NewGuid();
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"content-{Guid.NewGuid():N}.db");

    public TestHost(params BaseCategoryModel[] categories)
    {
        Provider = Build(new() { ["ContentServiceDBSettings:Default:ConnectionString"] = $"Data Source={_file}" }, categories);
        Run((ContentServiceDbContext x) => x.Database.EnsureCreatedAsync()).Wait();
    }

    public ServiceProvider Provider { get; }

    public static ServiceProvider Build(Dictionary<string, string?> settings, BaseCategoryModel[]? categories = null, bool content = false)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        var services = new ServiceCollection()
            .AddHttpContextAccessor()
            .AddSingleton<IBaseCategoryService>(new BaseCategoryService(categories ?? []));
        return (content ? services.RegisterContentServiceComponents(configuration) : services.RegisterArticleServiceComponents(configuration))
            .BuildServiceProvider();
    }

    /// <summary>Sets the request of the calls that follow, with an X-ApplicationId header when one is given.</summary>
    public static void Request(IServiceProvider provider, Guid? applicationId)
    {
        var httpContext = new DefaultHttpContext();
        if (applicationId != null) httpContext.Request.Headers["X-ApplicationId"] = applicationId.ToString();
        provider.GetRequiredService<IHttpContextAccessor>().HttpContext = httpContext;
    }

    public async Task Run<T>(Func<T, Task> call) where T : notnull
    {
        using var scope = Provider.CreateScope();
        await call(scope.ServiceProvider.GetRequiredService<T>());
    }

    public async Task<TResult> Run<T, TResult>(Func<T, Task<TResult>> call) where T : notnull
    {
        using var scope = Provider.CreateScope();
        return await call(scope.ServiceProvider.GetRequiredService<T>());
    }

    /// <summary>The stored (ArticleId, CategoryId) pairs, sorted.</summary>
    public Task<List<(Guid, Guid)>> Links()
    {
        return Run(async (ContentServiceDbContext x) => (await x.ArticleObjectRelations.ToListAsync())
            .Select(r => (r.ArticleId, r.CategoryId)).Order().ToList());
    }

    public void Dispose()
    {
        Provider.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(_file);
    }
}
