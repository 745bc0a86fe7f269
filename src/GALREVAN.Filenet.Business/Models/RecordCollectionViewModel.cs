/*
 * Flat view of a record collection for display, holding its own descriptive fields beside both the
 * id and the name of its fond and of its archive type.
 */
using System;

namespace GALREVAN.Filenet.Business.Models
{
    public class RecordCollectionViewModel
    {
        public Guid RecordCollectionId { get; set; }

        public string FondName { get; set; }

        public Guid ArchiveTypeId { get; set; }

        public string ArchiveTypeName { get; set; }

        public Guid FondId { get; set; }

        public string Status { get; set; }

        public string RecordCollectionNumber { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Nullable, so an absent file count can be told apart from zero.
        /// </summary>
        public int? TotalFiles { get; set; }

        public string StartEnd { get; set; }

        public string ImageUrl { get; set; }

        public string MetadataContent { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }
    }
}
