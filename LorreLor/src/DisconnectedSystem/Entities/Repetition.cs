/*
 * Describes one earlier finding for comparison: vessel, date and port, both comments, and flags
 * for same-vessel, deficiency and owner comment.
 */
using System;

namespace LorreLor.DisconnectedSystem.Entities
{
    public class Repetition
    {
        public string VesselName { get; set; }
        public DateTime? InspectionDate { get; set; }
        public string InspectionPort { get; set; }
        public string InspectorComment { get; set; }
        public string OwnerComment { get; set; }
        public bool RepetitionOnSameVessel { get; set; }
        public bool IsDeficiency { get; set; }
        public bool ContainsOwnerComment { get; set; }
    }
}
