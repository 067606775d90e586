namespace GALREVAN.ContentService.Business;

// Registered by RegisterArticleServiceComponents; nothing in this library calls it yet.
public interface IArticleService
{
}

public class ArticleService : IArticleService
{
}
