/*
 * Query input for record collections, extending pagination with a status text and optional archive
 * type and fond ids.
 */
using System;
using GALREVAN.Framework.Common;

namespace GALREVAN.Filenet.Business.Models
{
    public class RecordCollectionQueryModel : PaginationRequest
    {
        public string Status { get; set; }

        public Guid? ArchiveTypeId { get; set; }

        public Guid? FondId { get; set; }

        public RecordCollectionQueryModel()
        {
        }
    }
}
