// Stand-in for the maker's GALREVAN.Framework, which no registry serves.
using System.Collections.Generic;

namespace GALREVAN.Framework.Common
{
    public class PaginationRequest
    {
        public int? PageSize { get; set; }

        public int? CurrentPage { get; set; }

        public string Sort { get; set; }

        public List<string> ListTextSearch { get; set; }
    }
}
