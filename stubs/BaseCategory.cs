// Stand-in for the maker's category module (GALREVAN.BaseCategory), which can't be had: categories
// held in memory, from a list the host hands to the constructor.
namespace GALREVAN.BaseCategory.Business;

public class BaseCategoryModel
{
    public Guid Id { get; set; }
    public Guid? ParentId { get; set; }
    public Guid ApplicationId { get; set; }
    public string? Type { get; set; }
    public string? Alias { get; set; }
}

public interface IBaseCategoryService
{
    Task<BaseCategoryModel?> FindByAliasAsync(Guid applicationId, string type, string alias);
    Task<IEnumerable<BaseCategoryModel>> GetDescendents(Guid applicationId, string type, Guid categoryId);
}

public class BaseCategoryService : IBaseCategoryService
{
    private readonly IEnumerable<BaseCategoryModel> _categories;

    public BaseCategoryService(IEnumerable<BaseCategoryModel> categories)
    {
        _categories = categories;
    }

    public Task<BaseCategoryModel?> FindByAliasAsync(Guid applicationId, string type, string alias)
    {
        return Task.FromResult(InScope(applicationId, type).FirstOrDefault(x => x.Alias == alias));
    }

    /// <summary>
    /// Every category below categoryId, all levels down.
    /// </summary>
    public Task<IEnumerable<BaseCategoryModel>> GetDescendents(Guid applicationId, string type, Guid categoryId)
    {
        var categories = InScope(applicationId, type).ToList();
        IEnumerable<BaseCategoryModel> Below(Guid id) =>
            categories.Where(x => x.ParentId == id).SelectMany(x => Below(x.Id).Prepend(x));
        return Task.FromResult(Below(categoryId).ToList().AsEnumerable());
    }

    private IEnumerable<BaseCategoryModel> InScope(Guid applicationId, string type)
    {
        return _categories.Where(x => x.ApplicationId == applicationId && x.Type == type);
    }
}
