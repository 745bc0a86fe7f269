/*
 * Query input for archive types, adding name, code and description fields to pagination settings.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.Filenet.Business.Models
{
    public class ArchiveTypeQueryModel : PaginationRequest
	{
        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

		public ArchiveTypeQueryModel()
		{
		}
	}
}
