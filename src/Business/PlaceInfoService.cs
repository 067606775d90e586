namespace GALREVAN.ContentService.Business;

// Registered by RegisterContentServiceComponents; nothing in this library calls it yet.
public interface IPlaceInfoService
{
}

public class PlaceInfoService : IPlaceInfoService
{
}
