using GALREVAN.ContentService.Entities;
using GALREVAN.ContentService.Models;
using GALREVAN.Framework.Common;

namespace GALREVAN.ContentService.Business;

public interface IArticleObjectRelationRepository
{
    Task<ArticleObjectRelation> SaveAsync(Guid applicationId, ArticleObjectRelation relation);
    Task<IEnumerable<ArticleObjectRelation>> SaveAsync(Guid applicationId, IEnumerable<ArticleObjectRelation> relations);
    Task<Pagination<ArticleObjectRelation>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId, ArticleRelationQueryModel queryModel);
    Task<Pagination<ArticleObjectRelation>> GetArticlesByCategoryAsync(Guid applicationId, IEnumerable<Guid> categoryIds, ArticleRelationQueryModel queryModel);
    Task<Pagination<ArticleObjectRelation>> GetCategoriesByArticleAsync(Guid applicationId, Guid articleId, ArticleRelationQueryModel queryModel);
    Task<ArticleObjectRelation> DeleteAsync(Guid applicationId, Guid articleId, Guid categoryId);
    Task<IEnumerable<ArticleObjectRelation>> DeleteByCategoryAsync(Guid applicationId, Guid categoryId);
    Task<IEnumerable<ArticleObjectRelation>> DeleteByArticleAsync(Guid applicationId, Guid articleId);
    Task<IEnumerable<ArticleObjectRelation>> DeleteByArticlesAsync(Guid applicationId, IEnumerable<Guid> articleIds);
}
