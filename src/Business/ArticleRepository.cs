using GALREVAN.ContentService.DB;
using GALREVAN.ContentService.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.ContentService.Business;

public interface IArticleRepository
{
    Task<IEnumerable<ArticleEntity>> GetArticlesByIds(Guid applicationId, IEnumerable<Guid> articleIds);
}

public class ArticleRepository : IArticleRepository
{
    private readonly ContentServiceDbContext _dataContext;

    public ArticleRepository(ContentServiceDbContext dataContext)
    {
        _dataContext = dataContext;
    }

    public virtual async Task<IEnumerable<ArticleEntity>> GetArticlesByIds(Guid applicationId, IEnumerable<Guid> articleIds)
    {
        var ids = articleIds.ToList();
        var articles = await _dataContext.Articles
            .Where(x => x.ApplicationId == applicationId && ids.Contains(x.Id))
            .ToListAsync();
        // Kept in the order of the given ids, so a sorted page of relations stays sorted.
        return articles.OrderBy(x => ids.IndexOf(x.Id));
    }
}
