// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    public class Pagination<T>
    {
        public List<T> Content { get; set; }

        public int TotalRecords { get; set; }

        public int CurrentPage { get; set; }

        public int PageSize { get; set; }
    }
}
