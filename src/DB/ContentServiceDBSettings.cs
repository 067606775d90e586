namespace GALREVAN.ContentService.DB;

public class ContentServiceDBSettings
{
    public string? ConnectionString { get; set; }
}
