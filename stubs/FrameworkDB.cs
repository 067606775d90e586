// Stand-in for the maker's framework (GALREVAN.Framework.Business and GALREVAN.Framework.DB),
// which can't be had: the sort-string format and paging over EF Core, with System.Linq.Dynamic.Core
// doing the ordering by name.
using System.Linq.Dynamic.Core;
using GALREVAN.Framework.Common;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.Business
{
    public static class QueryUtils
    {
        /// <summary>
        /// Turns "-Order,+Title" into "Order desc, Title asc": a leading "-" sorts descending,
        /// a "+" or no sign ascending.
        /// </summary>
        public static string FormatSortInput(string sort)
        {
            return string.Join(", ", sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => x.StartsWith('-') ? $"{x[1..]} desc" : $"{x.TrimStart('+')} asc"));
        }
    }
}

namespace GALREVAN.Framework.DB.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Orders by sort unless it is empty, then reads page currentPage (from 1) of pageSize rows.
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            if (!string.IsNullOrEmpty(sort)) query = query.OrderBy(sort);
            var totalRecords = await query.CountAsync();
            var content = await query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync();
            return new Pagination<T>
            {
                CurrentPage = currentPage,
                PageSize = pageSize,
                TotalRecords = totalRecords,
                TotalPages = (totalRecords + pageSize - 1) / pageSize,
                NumberOfRecords = content.Count,
                Content = content
            };
        }
    }
}
