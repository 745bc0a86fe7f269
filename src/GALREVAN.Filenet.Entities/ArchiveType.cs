/*
 * Entity for an archive type within an application, with name, code, description and creation and
 * modification stamps; EF Core picks ArchiveTypeId as its key by naming convention.
 */
using System;

namespace GALREVAN.Filenet.Entities
{
    public class ArchiveType
    {
        public Guid ArchiveTypeId { get; set; }

        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public Guid? CreatedByUserId { get; set; }

        public DateTime? CreatedOnDate { get; set; }

        public DateTime? LastModifiedOnDate { get; set; }
    }
}
