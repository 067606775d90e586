namespace GALREVAN.ContentService.Entities;

public class ArticleEntity
{
    public Guid Id { get; set; }
    public Guid ApplicationId { get; set; }
    public string? Title { get; set; }
}
