/*
 * Stores and queries the links between articles and categories in the database, always scoped to
 * one application id. Saving matches each incoming relation by application, article and category,
 * then inserts it or updates the matched row, and all of the batch's changes are committed in one
 * SaveChangesAsync call. Reads return paged results and fall back to a fixed ordering when no
 * custom sort is given. Deletes remove the matched rows at once and return them, or null when
 * nothing matched.
 */
using Microsoft.EntityFrameworkCore;
using GALREVAN.ContentService.DB;
using GALREVAN.ContentService.Entities;
using GALREVAN.ContentService.Models;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Cache;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.DB.Extensions;

namespace GALREVAN.ContentService.Business;

public class ArticleObjectRelationRepository : IArticleObjectRelationRepository
{
    /// <summary>
    /// Prefix for cache keys, so an id of "42" gives the key "article-42".
    /// </summary>
    private const string CachePrefix = "article-";
    private readonly ContentServiceDbContext _dataContext;
    private readonly ICacheService _cacheService;

    public ArticleObjectRelationRepository(
        ContentServiceDbContext dataContext,
        ICacheService cacheService)
    {
        _dataContext = dataContext;
        _cacheService = cacheService;
    }

    public virtual async Task<ArticleObjectRelation> SaveAsync(
        Guid applicationId,
        ArticleObjectRelation relation)
    {
        // Wraps the relation in a one-element batch; the batch adds one entry per input, so the
        // first entry is this relation's saved or updated form.
        return (await SaveAsync(applicationId, new[] { relation })).FirstOrDefault();
    }

    public virtual async Task<IEnumerable<ArticleObjectRelation>> SaveAsync(
        Guid applicationId,
        IEnumerable<ArticleObjectRelation> relations)
    {
        var updated = new List<ArticleObjectRelation>();

        // The lookup reads the database, and the adds made earlier in this loop are not saved
        // until the end, so two inputs with the same article and category in one call are both
        // treated as new.
        foreach (var relation in relations)
        {
            // 1. Try find an existing relation record
            var exists = await _dataContext.ArticleObjectRelations.AsNoTracking()
              .FirstOrDefaultAsync(x =>
                x.ApplicationId == applicationId
                && x.ArticleId == relation.ArticleId
                && x.CategoryId == relation.CategoryId);
            // Insert new relation
            if (exists == null)
            {
                relation.ApplicationId = applicationId;

                // Two separate DateTime.Now calls use local time, so the created and modified
                // stamps can differ by a few ticks.
                relation.CreatedOnDate = DateTime.Now;
                relation.LastModifiedOnDate = DateTime.Now;

                _dataContext.ArticleObjectRelations.Add(relation);
                updated.Add(relation);
            }
            // Update relation
            else
            {
                relation.ApplicationId = applicationId;

                relation.LastModifiedOnDate = DateTime.Now;

                // On update only Order, IsMainCategory and the modified date are copied from the
                // input; its other fields are not written.
                exists.Order = relation.Order;
                exists.IsMainCategory = relation.IsMainCategory;
                exists.LastModifiedOnDate = relation.LastModifiedOnDate;

                // The row was read with AsNoTracking, so Update attaches it and marks all of its
                // properties modified, and the whole row is written on save.
                _dataContext.ArticleObjectRelations.Update(exists);
                // For updates the result holds the row loaded from the database, while for inserts
                // it holds the caller's own object.
                updated.Add(exists);
            }
        }

        // Finally commit the single batch
        await _dataContext.SaveChangesAsync();

        return updated;
    }

    public virtual async Task<Pagination<ArticleObjectRelation>> GetArticlesByCategoryAsync(
        Guid applicationId,
        Guid categoryId,
        ArticleRelationQueryModel queryModel)
    {
        return await GetArticlesByCategoryAsync(applicationId,
            new[] { categoryId },
            queryModel);
    }

    public virtual async Task<Pagination<ArticleObjectRelation>> GetArticlesByCategoryAsync(
        Guid applicationId,
        IEnumerable<Guid> categoryIds,
        ArticleRelationQueryModel queryModel)
    {
        // Contains over the id list becomes an IN filter, so an empty list matches no rows.
        var queryEntities = _dataContext.ArticleObjectRelations.Where(x =>
            x.ApplicationId == applicationId
            && categoryIds.Contains(x.CategoryId));

        var sort = String.Empty;
        // With no sort, or exactly "-LastModifiedOnDate", rows are ordered ascending by Order,
        // then PublishOnDate, then LastModifiedOnDate, and the sort string stays empty.
        if (String.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
        {
            queryEntities = queryEntities.OrderBy(x => x.Order)
                .ThenBy(x => x.PublishOnDate)
                .ThenBy(x => x.LastModifiedOnDate);
        }
        else
        {
            // Any other sort text is reformatted and passed to the pager, and the default ordering
            // is skipped.
            sort = QueryUtils.FormatSortInput(queryModel.Sort);
        }

        // Reading .Value throws when CurrentPage or PageSize is null, so the query model must
        // carry both.
        return await queryEntities.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sort);

    }

    public virtual async Task<Pagination<ArticleObjectRelation>> GetCategoriesByArticleAsync(
        Guid applicationId,
        Guid articleId,
        ArticleRelationQueryModel queryModel)
    {
        var queryEntities = _dataContext.ArticleObjectRelations.Where(x =>
            x.ApplicationId == applicationId
            && x.ArticleId == articleId);

        var sort = String.Empty;
        // Same sort rule as the category query: an empty or "-LastModifiedOnDate" sort gives the
        // Order, PublishOnDate, LastModifiedOnDate ordering.
        if (String.IsNullOrWhiteSpace(queryModel.Sort) || queryModel.Sort.Equals("-LastModifiedOnDate"))
        {
            queryEntities = queryEntities.OrderBy(x => x.Order)
                .ThenBy(x => x.PublishOnDate)
                .ThenBy(x => x.LastModifiedOnDate);
        }
        else
        {
            sort = QueryUtils.FormatSortInput(queryModel.Sort);
        }

        return await queryEntities.GetPagedAsync(queryModel.CurrentPage.Value, queryModel.PageSize.Value, sort);

    }

    public virtual async Task<ArticleObjectRelation> DeleteAsync(
        Guid applicationId,
        Guid articleId,
        Guid categoryId)
    {
        // This query is tracked, unlike the one in SaveAsync, so Remove can mark the loaded entity
        // deleted.
        var exist = await _dataContext.ArticleObjectRelations
            .FirstOrDefaultAsync(x =>
                x.ApplicationId == applicationId
                && x.ArticleId == articleId
                && x.CategoryId == categoryId);
        // A missing relation gives null, and nothing is saved.
        if (exist == null) return null;

        _dataContext.ArticleObjectRelations.Remove(exist);
        await _dataContext.SaveChangesAsync();
        return exist;
    }

    public virtual async Task<IEnumerable<ArticleObjectRelation>> DeleteByCategoryAsync(
        Guid applicationId, Guid categoryId)
    {
        var exists = await _dataContext.ArticleObjectRelations
            .Where(x =>
                x.ApplicationId == applicationId
                && x.CategoryId == categoryId)
            .ToListAsync();
        // Returns null rather than an empty list when no relation uses the category, so callers
        // must check for null.
        if (exists.Count <= 0) return null;

        _dataContext.ArticleObjectRelations.RemoveRange(exists);
        await _dataContext.SaveChangesAsync();
        return exists;
    }

    public virtual async Task<IEnumerable<ArticleObjectRelation>> DeleteByArticleAsync(
        Guid applicationId, Guid articleId)
    {
        // Passes a one-element id list, so the result follows the same null-on-empty rule.
        return await DeleteByArticlesAsync(applicationId, new[] { articleId });
    }

    public virtual async Task<IEnumerable<ArticleObjectRelation>> DeleteByArticlesAsync(
        Guid applicationId, IEnumerable<Guid> articleIds)
    {
        var exists = await _dataContext.ArticleObjectRelations
            .Where(x =>
                x.ApplicationId == applicationId
                && articleIds.Contains(x.ArticleId))
            .ToListAsync();
        // An empty id list matches nothing and so also returns null.
        if (exists.Count <= 0) return null;

        _dataContext.ArticleObjectRelations.RemoveRange(exists);
        await _dataContext.SaveChangesAsync();
        return exists;
    }
    #region "Private Functions"

    private void InvalidCache(string id)
    {
        // The key is the prefix plus the id, the same form BuildCacheKey gives for every entry.
        var key = BuildCacheKey(id);
        _cacheService.Remove(key);
    }

    private string BuildCacheKey(string id)
    {
        return CachePrefix + id;
    }

    #endregion
}
