/*
 * Entity for a single archived record, optionally placed in a fond, a record collection and an
 * archive type through nullable Guid columns, carrying title, image link, metadata text, access
 * list and flags.
 */
using System;

namespace GALREVAN.Filenet.Entities
{
    public class Record
    {
        public Guid RecordId { get; set; }

        public Guid ApplicationId { get; set; }

        /// <summary>
        /// Nullable and without any navigation property, so a record can exist outside any fond and
        /// these IDs are plain values rather than loadable links.
        /// </summary>
        public Guid? FondId { get; set; }

        public Guid? RecordCollectionId { get; set; }

        public Guid? ArchiveTypeId { get; set; }

        public int Status { get; set; }

        public string Title { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string MetadataContent { get; set; }

        public string ACL { get; set; }

        /// <summary>
        /// Nullable flags allow a third, unset state distinct from false.
        /// </summary>
        public bool? Is_Limit { get; set; }

        public bool? Is_Digitized { get; set; }

        public Guid? CreatedByUserId { get; set; }

        public Guid? LastModifiedByUserId { get; set; }

        public DateTime? CreatedOnDate { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }
    }
}
