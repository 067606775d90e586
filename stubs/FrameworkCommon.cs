// Stand-in for the maker's framework (GALREVAN.Framework.Common), which can't be had: the paged
// result and the property-copying AutoMap, only as far as this library calls them.
namespace GALREVAN.Framework.Common;

public class Pagination<T>
{
    public int CurrentPage { get; set; }
    public int TotalPages { get; set; }
    public int PageSize { get; set; }
    public int NumberOfRecords { get; set; }
    public int TotalRecords { get; set; }
    public IEnumerable<T> Content { get; set; } = new List<T>();
}

public static class MappingExtensions
{
    /// <summary>
    /// Copies each readable property of the source onto the writable property of the same name
    /// and a compatible type of a new TDestination.
    /// </summary>
    public static TDestination AutoMap<TSource, TDestination>(this TSource source) where TDestination : new()
    {
        var destination = new TDestination();
        foreach (var target in typeof(TDestination).GetProperties().Where(x => x.CanWrite))
        {
            var property = typeof(TSource).GetProperty(target.Name);
            if (property != null && target.PropertyType.IsAssignableFrom(property.PropertyType))
                target.SetValue(destination, property.GetValue(source));
        }
        return destination;
    }
}
