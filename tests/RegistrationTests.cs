using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.DB;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace GALREVAN.ContentService.Tests;

public class RegistrationTests
{
    private static readonly Guid BlankApplicationId = Guid.NewGuid();

    private static readonly Dictionary<string, string?> Settings = new()
    {
        ["ContentServiceDBSettings:Default:ConnectionString"] = "Data Source=default.db",
        [$"ContentServiceDBSettings:{TestHost.ApplicationId}:ConnectionString"] = "Data Source=app.db",
        [$"ContentServiceDBSettings:{BlankApplicationId}:ConnectionString"] = " "
    };

    [Fact]
    public void RegisterContentServiceComponents_ResolvesContextAndServices()
    {
        using var provider = TestHost.Build(Settings, content: true);
        TestHost.Request(provider, TestHost.ApplicationId);
        using var scope = provider.CreateScope();

        Assert.Equal("Data Source=app.db", scope.ServiceProvider.GetRequiredService<ContentServiceDbContext>().Database.GetConnectionString());
        Assert.IsType<Img360InfoService>(scope.ServiceProvider.GetRequiredService<IImg360InfoService>());
        Assert.IsType<PlaceInfoService>(scope.ServiceProvider.GetRequiredService<IPlaceInfoService>());

        TestHost.Request(provider, BlankApplicationId);
        using var blank = provider.CreateScope();
        Assert.Equal("Data Source=default.db", blank.ServiceProvider.GetRequiredService<ContentServiceDbContext>().Database.GetConnectionString());
    }

    [Fact]
    public void RegisterArticleServiceComponents_ChoosesTheConnectionPerRequest()
    {
        using var provider = TestHost.Build(Settings);
        string? ConnectionString(Guid? applicationId)
        {
            TestHost.Request(provider, applicationId);
            using var scope = provider.CreateScope();
            Assert.NotNull(scope.ServiceProvider.GetRequiredService<ICategoryService>());
            return scope.ServiceProvider.GetRequiredService<ContentServiceDbContext>().Database.GetConnectionString();
        }

        Assert.Equal("Data Source=app.db", ConnectionString(TestHost.ApplicationId));
        Assert.Equal("Data Source=default.db", ConnectionString(Guid.NewGuid()));
        Assert.Equal("Data Source=default.db", ConnectionString(BlankApplicationId));
        Assert.Equal("Data Source=default.db", ConnectionString(null));

        using var single = TestHost.Build(new() { ["ContentServiceDBSettings:ConnectionString"] = "Data Source=single.db" });
        TestHost.Request(single, TestHost.ApplicationId);
        Assert.Equal("Data Source=single.db", single.GetRequiredService<ContentServiceDbContext>().Database.GetConnectionString());
    }
}
