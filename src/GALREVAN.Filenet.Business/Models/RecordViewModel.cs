/*
 * Flat view of a record for display, holding its fields together with the names and optional ids
 * of its fond, archive type and record collection.
 */
using System;

namespace GALREVAN.Filenet.Business.Models
{
    public class RecordViewModel
    {
        public Guid RecordId { get; set; }

        public string FondName { get; set; }

        public string ArchiveName { get; set; }

        public string RecordCollectionName { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Status is a plain integer here, while the record collection view holds its status as
        /// text.
        /// </summary>
        public int Status { get; set; }

        public bool? Is_Limit { get; set; }

        public bool? Is_Digitized { get; set; }

        public string Name { get; set; }

        public Guid? FondId { get; set; }

        public Guid? RecordCollectionId { get; set; }

        public Guid? ArchiveTypeId { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string MetadataContent { get; set; }
    }
}
