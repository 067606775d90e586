using GALREVAN.ContentService.Business;
using GALREVAN.ContentService.Entities;
using GALREVAN.ContentService.Models;
using GALREVAN.Framework.Common;

namespace GALREVAN.ContentService.Tests;

public sealed class ArticleObjectRelationRepositoryTests : IDisposable
{
    private static readonly Guid AppId = TestHost.ApplicationId;
    private readonly TestHost _host = new();
    private readonly Guid _article = Guid.NewGuid(), _category = Guid.NewGuid(), _other = Guid.NewGuid();

    public void Dispose() => _host.Dispose();

    private Task<T> Repository<T>(Func<IArticleObjectRelationRepository, Task<T>> call) => _host.Run(call);

    private Task<IEnumerable<ArticleObjectRelation>> Save(params ArticleObjectRelation[] relations) =>
        Repository(x => x.SaveAsync(AppId, relations));

    private static ArticleObjectRelation Relation(Guid articleId, Guid categoryId, int? order = null, DateTime? publishOnDate = null) =>
        new() { ArticleId = articleId, CategoryId = categoryId, Order = order, PublishOnDate = publishOnDate };

    private static ArticleRelationQueryModel Page(int currentPage, int pageSize, string? sort = null) =>
        new() { CurrentPage = currentPage, PageSize = pageSize, Sort = sort };

    [Fact]
    public async Task SaveAsync_InsertsNewPairsAndUpdatesExistingOnes()
    {
        var inserted = await Repository(x => x.SaveAsync(AppId, Relation(_article, _category, 1)));
        Assert.Equal(AppId, inserted.ApplicationId);
        Assert.NotEqual(default, inserted.CreatedOnDate);

        var updated = await Save(
            new ArticleObjectRelation { ArticleId = _article, CategoryId = _category, Order = 5, IsMainCategory = true },
            Relation(_article, _other));

        Assert.Equal(inserted.CreatedOnDate, updated.First().CreatedOnDate);
        var stored = (await Repository(x => x.GetCategoriesByArticleAsync(AppId, _article, Page(1, 10)))).Content;
        Assert.Equal([_other, _category], stored.Select(x => x.CategoryId));
        Assert.Equal(5, stored.Last().Order);
        Assert.True(stored.Last().IsMainCategory);
    }

    [Fact]
    public async Task GetArticlesByCategoryAsync_FiltersSortsAndPages()
    {
        Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
        await Save(
            Relation(third, _category, 2),
            Relation(second, _other, 1, new DateTime(2024, 2, 1)),
            Relation(first, _category, 1, new DateTime(2024, 1, 1)),
            Relation(_article, Guid.NewGuid(), 0));
        Task<Pagination<ArticleObjectRelation>> Get(IEnumerable<Guid> categoryIds, ArticleRelationQueryModel query) =>
            Repository(x => x.GetArticlesByCategoryAsync(AppId, categoryIds, query));

        var defaultOrder = await Get([_category, _other], Page(1, 10, " "));
        Assert.Equal([first, second, third], defaultOrder.Content.Select(x => x.ArticleId));

        var sorted = await Get([_category, _other], Page(1, 10, "-Order"));
        Assert.Equal(third, sorted.Content.First().ArticleId);

        var secondPage = await Get([_category, _other], Page(2, 2));
        Assert.Equal((2, 2, 2, 1, 3), (secondPage.CurrentPage, secondPage.PageSize, secondPage.TotalPages, secondPage.NumberOfRecords, secondPage.TotalRecords));
        Assert.Equal(third, Assert.Single(secondPage.Content).ArticleId);

        var none = await Get([], Page(1, 10));
        Assert.Equal(0, none.TotalRecords);
        Assert.Empty(none.Content);
    }

    [Fact]
    public async Task GetCategoriesByArticleAsync_PagesTheArticlesCategories()
    {
        await Save(
            Relation(_article, _category, 2),
            Relation(_article, _other, 1),
            Relation(Guid.NewGuid(), _category));

        var page = await Repository(x => x.GetCategoriesByArticleAsync(AppId, _article, Page(1, 1)));

        Assert.Equal((2, 2), (page.TotalRecords, page.TotalPages));
        Assert.Equal(_other, Assert.Single(page.Content).CategoryId);
    }

    [Fact]
    public async Task Deletes_RemoveTheMatchingRowsAndGiveNullWhenNoneMatch()
    {
        Guid second = Guid.NewGuid(), third = Guid.NewGuid();
        await Save(
            Relation(_article, _category),
            Relation(_article, _other),
            Relation(second, _category),
            Relation(second, _other),
            Relation(third, _other));

        Assert.NotNull(await Repository(x => x.DeleteAsync(AppId, _article, _category)));
        Assert.Null(await Repository(x => x.DeleteAsync(AppId, _article, _category)));
        Assert.Single(await Repository(x => x.DeleteByCategoryAsync(AppId, _category)));
        Assert.Null(await Repository(x => x.DeleteByCategoryAsync(AppId, _category)));
        Assert.Equal(2, (await Repository(x => x.DeleteByArticlesAsync(AppId, [_article, second]))).Count());
        Assert.Null(await Repository(x => x.DeleteByArticlesAsync(AppId, [_article, second])));

        Assert.Equal([(third, _other)], await _host.Links());
    }
}
