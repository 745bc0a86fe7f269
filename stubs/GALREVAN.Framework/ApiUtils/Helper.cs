// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System;
using System.Linq;

namespace GALREVAN.Framework.ApiUtils
{
    public static class Helper
    {
        // "-LastModifiedOnDate,+Name" -> "LastModifiedOnDate desc,Name asc"
        public static string FormatSortInput(string sort)
        {
            if (string.IsNullOrWhiteSpace(sort))
            {
                return null;
            }
            var fields = sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => x.StartsWith('-') ? $"{x.Substring(1)} desc" : $"{x.TrimStart('+')} asc");
            return string.Join(",", fields);
        }
    }
}
