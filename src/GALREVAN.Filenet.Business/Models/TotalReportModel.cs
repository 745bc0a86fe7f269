/*
 * Per-application totals of archive types, archival fonds, record collections and records, filled
 * by the report service.
 */
namespace GALREVAN.Filenet.Business.Models
{
    public class TotalReportModel
    { 
        public int TotalArchiveType { get; set; }

        public int TotalArchivalFond { get; set; }

        public int TotalRecordCollection { get; set; }

        public int TotalRecord { get; set; }
    }
}
