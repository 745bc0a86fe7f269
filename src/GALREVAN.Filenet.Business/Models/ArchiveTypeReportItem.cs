/*
 * One report row, pairing an archive type with its record collection count.
 */
using System;

namespace GALREVAN.Filenet.Business.Models
{
    public class ArchiveTypeReportItem
    {
        public Guid ArchiveTypeId { get; set; }

        public string ArchiveTypeName { get; set; }

        public int NumberOfRecordCollection { get; set; }
    }
}
