using GALREVAN.BaseCategory.Business;
using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.DB;
using GALREVAN.ContentService.Entities;
using GALREVAN.ContentService.Models;

namespace GALREVAN.ContentService.Tests;

public sealed class CategoryServiceTests : IDisposable
{
    private static readonly Guid AppId = TestHost.ApplicationId;
    private static readonly BaseCategoryModel News = new() { Id = Guid.NewGuid(), ApplicationId = AppId, Type = "ArticleCategory", Alias = "news" };
    private static readonly BaseCategoryModel Sport = new() { Id = Guid.NewGuid(), ParentId = News.Id, ApplicationId = AppId, Type = "ArticleCategory", Alias = "sport" };
    private readonly TestHost _host = new(News, Sport);
    private readonly Guid _first = Guid.NewGuid(), _second = Guid.NewGuid(), _third = Guid.NewGuid(), _other = Guid.NewGuid();

    public void Dispose() => _host.Dispose();

    private Task Service(Func<ICategoryService, Task> call) => _host.Run(call);

    [Fact]
    public async Task GetArticlesByCategoryAsync_ReadsDescendantsOrTheCategoryItself()
    {
        await _host.Run((ContentServiceDbContext x) =>
        {
            x.Articles.AddRange(new[] { ("First", _first), ("Second", _second), ("Third", _third) }
                .Select(a => new ArticleEntity { Id = a.Item2, ApplicationId = AppId, Title = a.Item1 }));
            return x.SaveChangesAsync();
        });
        await _host.Run((IArticleObjectRelationRepository x) => x.SaveAsync(AppId, new ArticleObjectRelation[]
        {
            new() { ArticleId = _second, CategoryId = Sport.Id, Order = 2 },
            new() { ArticleId = _first, CategoryId = Sport.Id, Order = 1 },
            new() { ArticleId = _third, CategoryId = News.Id, Order = 3 }
        }));

        var byAlias = await _host.Run((ICategoryService x) => x.GetArticlesByCategoryAsync(AppId, "news", new ArticleRelationQueryModel { CurrentPage = 1, PageSize = 10, IsRecursive = true }));
        Assert.Equal([("First", 1), ("Second", 2)], byAlias.Content.Select(x => (x.Title, x.Order ?? 0)));

        var leaf = await _host.Run((ICategoryService x) => x.GetArticlesByCategoryAsync(AppId, Sport.Id));
        Assert.Equal(2, leaf.TotalRecords);

        var empty = await _host.Run((ICategoryService x) => x.GetArticlesByCategoryAsync(AppId, News.Id, new ArticleRelationQueryModel { CurrentPage = 2, PageSize = 5 }));
        Assert.Equal((2, 5, 1, 1), (empty.CurrentPage, empty.PageSize, empty.TotalPages, empty.TotalRecords));
        Assert.Empty(empty.Content);
    }

    [Fact]
    public async Task AddingLinks_KeepsTheExistingOnes()
    {
        await Service(x => x.AddArticleCategories(AppId, _first, [News.Id, Sport.Id]));
        await Service(x => x.AddArticlesToCategory(AppId, [_second, _third], News.Id));
        await Service(x => x.AddArticleToCategory(AppId, _first, _other));

        Assert.Equal(new List<(Guid, Guid)> { (_first, News.Id), (_first, Sport.Id), (_first, _other), (_second, News.Id), (_third, News.Id) }.Order(),
            await _host.Links());
    }

    [Fact]
    public async Task UpdatingLinks_LeavesExactlyTheGivenSet()
    {
        await Service(x => x.AddArticleCategories(AppId, _first, [News.Id, Sport.Id]));
        await Service(x => x.AddArticlesToCategory(AppId, [_second, _third], News.Id));

        await Service(x => x.UpdateArticleCategories(AppId, _first, [Sport.Id, _other]));
        await Service(x => x.UpdateArticlesCategory(AppId, [_third], News.Id));

        Assert.Equal(new List<(Guid, Guid)> { (_first, Sport.Id), (_first, _other), (_third, News.Id) }.Order(),
            await _host.Links());
    }
}
