using GALREVAN.ContentService.Models;
using GALREVAN.Framework.Common;

namespace GALREVAN.ContentService.Business;

public interface ICategoryService
{
    Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId);
    Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId, int numberOfArticle);
    Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, string categoryAlias, ArticleRelationQueryModel queryModel);
    Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId, ArticleRelationQueryModel queryModel);
    Task AddArticleCategories(Guid applicationId, Guid articleId, IEnumerable<Guid> categoryIds);
    Task AddArticlesToCategory(Guid applicationId, IEnumerable<Guid> articleIds, Guid categoryId);
    Task AddArticleToCategory(Guid applicationId, Guid articleId, Guid categoryId);
    Task UpdateArticleCategories(Guid applicationId, Guid articleId, IEnumerable<Guid> categoryIds);
    Task UpdateArticlesCategory(Guid applicationId, IEnumerable<Guid> articleIds, Guid categoryId);
}
