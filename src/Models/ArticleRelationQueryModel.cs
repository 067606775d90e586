namespace GALREVAN.ContentService.Models;

public class ArticleRelationQueryModel
{
    public string? Sort { get; set; }
    public int? CurrentPage { get; set; }
    public int? PageSize { get; set; }
    public bool? IsRecursive { get; set; }
}
