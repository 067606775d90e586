namespace GALREVAN.ContentService.Business;

// Registered by RegisterContentServiceComponents; nothing in this library calls it yet.
public interface IImg360InfoService
{
}

public class Img360InfoService : IImg360InfoService
{
}
