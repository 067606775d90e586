namespace GALREVAN.ContentService.Models;

public class ArticleBaseModel
{
    public Guid Id { get; set; }
    public string? Title { get; set; }
    public int? Order { get; set; }
}
