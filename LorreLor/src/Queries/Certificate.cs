/*
 * Holds one certificate row and links it to a vessel, an optional crew member and an optional
 * responsible person. All three dates are nullable, so any of them can be unset. The two nullable
 * ids mark links that may be missing, while InternalId and DocumentType always carry a value.
 */
using System;

namespace LorreLor.Queries
{
    public class Certificate
    {
        public DateTime? DueDate { get; set; }
        public DateTime? IssueDate { get; set; }
        public DateTime? VerificationDate { get; set; }
        public string VesselName { get; set; }
        public string ImoNumber { get; set; }
        public string CrewName { get; set; }
        public int? CrewId { get; set; }
        public string CertificateName { get; set; }
        public int InternalId { get; set; }
        public string ResponsibleName { get; set; }
        public int? ResponsibleId { get; set; }
        public bool IsActive { get; set; }
        public int DocumentType { get; set; }
    }
}
