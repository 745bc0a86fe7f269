/*
 * Entity for a collection of records inside one archival fond, holding its number, title, start
 * and end text, image link, metadata and audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace GALREVAN.Filenet.Entities
{
    public class RecordCollection
    {
        public Guid RecordCollectionId { get; set; }

        public Guid ApplicationId { get; set; }

        /// <summary>
        /// Non-nullable, so by EF Core convention the relationship to ArchivalFond is required and
        /// every collection must name an existing fond.
        /// </summary>
        public Guid FondId { get; set; }

        [ForeignKey(nameof(FondId))]
        public ArchivalFond ArchivalFond { get; set; }

        public Guid ArchiveTypeId { get; set; }

        public string Status { get; set; }

        public string RecordCollectionNumber { get; set; }

        public string Title { get; set; }

        public string StartEnd { get; set; }

        public string ImageUrl { get; set; }

        public string MetadataContent { get; set; }

        public Guid? CreatedByUserId { get; set; }

        public Guid? LastModifiedByUserId { get; set; }

        public DateTime? CreatedOnDate { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }
    }
}
