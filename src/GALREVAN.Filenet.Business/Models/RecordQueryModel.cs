/*
 * Query input for records, extending pagination with optional archive type, fond and record
 * collection ids.
 */
using System;
using GALREVAN.Framework.Common;

namespace GALREVAN.Filenet.Business.Models
{
    public class RecordQueryModel : PaginationRequest
    {
        public Guid? ArchiveTypeId { get; set; }

        public Guid? FondId { get; set; }

        public Guid? RecordCollectionId { get; set; }

        public RecordQueryModel()
        {
        }
    }
}
