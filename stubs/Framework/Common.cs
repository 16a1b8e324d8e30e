// Stand-in for the platform's GALREVAN.Framework.Common module: paging, model mapping, the acting
// user and sort input, with only the members this module calls.
namespace GALREVAN.Framework.Common
{
    /// <summary>
    /// One page of results with its page numbers and totals.
    /// </summary>
    public class Pagination<T>
    {
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
        public int TotalRecords { get; set; }
        public int NumberOfRecords { get; set; }
        public IEnumerable<T> Content { get; set; }
    }

    /// <summary>
    /// The user on whose behalf a request runs.
    /// </summary>
    public class RequestUser
    {
    }

    public static class AutoMapExtensions
    {
        /// <summary>
        /// Copies every readable property of the source (by its runtime type) into the writable
        /// property of the same name and a compatible type on a new TDest.
        /// </summary>
        public static TDest AutoMap<TSource, TDest>(this TSource source) where TDest : new()
        {
            var dest = new TDest();
            foreach (var from in source.GetType().GetProperties())
            {
                var to = typeof(TDest).GetProperty(from.Name);
                if (to != null && to.CanWrite && to.PropertyType.IsAssignableFrom(from.PropertyType))
                {
                    to.SetValue(dest, from.GetValue(source));
                }
            }
            return dest;
        }

        /// <summary>
        /// Maps each item of a list as the single-object AutoMap does.
        /// </summary>
        public static List<TDest> AutoMap<TSource, TDest>(this IEnumerable<TSource> source) where TDest : new()
        {
            return source.Select(x => x.AutoMap<TSource, TDest>()).ToList();
        }

        /// <summary>
        /// Gives each comma-separated sort field a sign, "+" where it has none: "Title,-Order"
        /// becomes "+Title,-Order".
        /// </summary>
        public static string FormatSortInput(this string sort)
        {
            return string.Join(",", sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => x[0] == '+' || x[0] == '-' ? x : "+" + x));
        }
    }
}
