namespace GALREVAN.ContentService.Entities;

public class ArticleObjectRelation
{
    public Guid ApplicationId { get; set; }
    public Guid ArticleId { get; set; }
    public Guid CategoryId { get; set; }
    public int? Order { get; set; }
    public bool? IsMainCategory { get; set; }
    public DateTime? PublishOnDate { get; set; }
    public DateTime CreatedOnDate { get; set; }
    public DateTime LastModifiedOnDate { get; set; }
}
