/*
 * Links articles to categories and returns paged article lists per category. Reads turn a category
 * id or alias into a list of category ids, either its descendants or just itself. They fetch one
 * page of relations from the relation repository, load the matching articles, and copy each
 * relation's order onto its article. Writes build one relation per article–category pair and save
 * them. The update methods first delete the article's or category's existing relations, so the
 * saved set replaces them.
 */
using GALREVAN.ContentService.Entities;
using GALREVAN.ContentService.Models;
using GALREVAN.Framework.Common;

namespace GALREVAN.ContentService.Business;

public class CategoryService : ICategoryService
{
    private readonly IArticleRepository _articleRepository;
    private readonly GALREVAN.BaseCategory.Business.IBaseCategoryService _categoryService;
    private readonly IArticleObjectRelationRepository _relationRepository;

    public CategoryService(IArticleRepository articleRepository, GALREVAN.BaseCategory.Business.IBaseCategoryService categoryService,
        IArticleObjectRelationRepository relationRepository
    )
    {
        _categoryService = categoryService;
        _relationRepository = relationRepository;
        _articleRepository = articleRepository;
    }

    public virtual async Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId)
    {
        // Defaults the page size to 12 articles.
        return await GetArticlesByCategoryAsync(applicationId, categoryId, 12);
    }

    public virtual async Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId, int numberOfArticle)
    {
        // Always asks for the first page and includes descendant categories.
        var queryModel = new ArticleRelationQueryModel { PageSize = numberOfArticle, CurrentPage = 1, IsRecursive = true };
        return await GetArticlesByCategoryAsync(applicationId, categoryId, queryModel);
    }

    public virtual async Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, string categoryAlias, ArticleRelationQueryModel queryModel)
    {
        // The alias is resolved within the "ArticleCategory" category type, and the found
        // category's id goes to the id-based overload.
        var category = await _categoryService.FindByAliasAsync(applicationId, "ArticleCategory", categoryAlias);
        return await GetArticlesByCategoryAsync(applicationId, category.Id, queryModel);
    }


    public virtual async Task<Pagination<ArticleBaseModel>> GetArticlesByCategoryAsync(Guid applicationId, Guid categoryId, ArticleRelationQueryModel queryModel)
    {
        var categoryIds = new List<Guid>();
        // A recursive query swaps the given category for the ids that GetDescendents returns.
        if (queryModel.IsRecursive == true)
        {
            var children = await _categoryService.GetDescendents(applicationId, "ArticleCategory", categoryId);
            // The given id is added only when GetDescendents returns null or nothing. For example,
            // a category with children A and B queries [A, B].
            if (children is not null && children.Any())
                categoryIds.AddRange(children.Select(x => x.Id));
            else
                categoryIds.Add(categoryId);
        }
        else
        {
            categoryIds.Add(categoryId);
        }

        var relations = await _relationRepository.GetArticlesByCategoryAsync(applicationId, categoryIds, queryModel);
        // Paging figures come from the relation page, so they count relations, not the articles
        // loaded afterwards.
        var result = new Pagination<ArticleBaseModel>
        {
            CurrentPage = relations.CurrentPage,
            TotalPages = relations.TotalPages,
            PageSize = relations.PageSize,
            NumberOfRecords = relations.NumberOfRecords,
            TotalRecords = relations.TotalRecords
        };

        var articles = new List<ArticleBaseModel>();
        // When relations or their Content are null, articleIds is null, and the result holds an
        // empty article list with the copied paging figures.
        var articleIds = relations?.Content?.Select(x => x.ArticleId);
        if (articleIds is not null && articleIds.Any())
        {
            var catArticlesEntity = await _articleRepository.GetArticlesByIds(applicationId, articleIds);
            // Articles keep the order GetArticlesByIds returns them in.
            articles = catArticlesEntity.Select(x => x.AutoMap<ArticleEntity, ArticleBaseModel>()).ToList();
            // Each article takes the Order of the first relation with its id, or null when none
            // matches, found by a linear scan per article.
            articles.ForEach(x => { x.Order = relations?.Content?.FirstOrDefault(z => z.ArticleId == x.Id)?.Order; });
        }

        result.Content = articles;
        return result;
    }

    public virtual async Task AddArticleCategories(Guid applicationId, Guid articleId, IEnumerable<Guid> categoryIds)
    {
        // One relation per category id. The Select is deferred, so it runs when SaveAsync
        // enumerates it.
        var entities = categoryIds.Select(x => new ArticleObjectRelation { ApplicationId = applicationId, ArticleId = articleId, CategoryId = x });
        await _relationRepository.SaveAsync(applicationId, entities);
    }

    public virtual async Task AddArticlesToCategory(Guid applicationId, IEnumerable<Guid> articleIds, Guid categoryId)
    {
        var entities = articleIds.Select(x => new ArticleObjectRelation { ApplicationId = applicationId, ArticleId = x, CategoryId = categoryId });
        await _relationRepository.SaveAsync(applicationId, entities);
    }

    public virtual async Task AddArticleToCategory(Guid applicationId, Guid articleId, Guid categoryId)
    {
        var entity = new ArticleObjectRelation { ApplicationId = applicationId, ArticleId = articleId, CategoryId = categoryId };
        await _relationRepository.SaveAsync(applicationId, entity);
    }

    public virtual async Task UpdateArticleCategories(Guid applicationId, Guid articleId, IEnumerable<Guid> categoryIds)
    {
        // Deleting first makes the new list replace the article's relations. An empty categoryIds
        // leaves the article with none.
        await _relationRepository.DeleteByArticleAsync(applicationId, articleId);
        var entities = categoryIds.Select(x => new ArticleObjectRelation { ApplicationId = applicationId, ArticleId = articleId, CategoryId = x });
        await _relationRepository.SaveAsync(applicationId, entities);
    }

    public virtual async Task UpdateArticlesCategory(Guid applicationId, IEnumerable<Guid> articleIds, Guid categoryId)
    {
        // Removes every article currently in the category, so afterwards only articleIds belong to
        // it.
        await _relationRepository.DeleteByCategoryAsync(applicationId, categoryId);
        var entities = articleIds.Select(x => new ArticleObjectRelation { ApplicationId = applicationId, ArticleId = x, CategoryId = categoryId });
        await _relationRepository.SaveAsync(applicationId, entities);
    }
}
