/*
 * Entity for an archival fond belonging to an application, holding name, code, record period,
 * description and audit fields; record collections point to it through FondId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.Filenet.Entities
{
    public class ArchivalFond
    {
        /// <summary>
        /// The explicit key attribute is needed because FondId matches neither the Id nor the
        /// ArchivalFondId naming convention EF Core uses to find keys.
        /// </summary>
        [Key]
        public Guid FondId { get; set; }

        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string RecordPeriod { get; set; }

        public string Description { get; set; }

        public Guid? CreatedByUserId { get; set; }

        public Guid? LastModifiedByUserId { get; set; }

        public DateTime? CreatedOnDate { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }
    }
}
