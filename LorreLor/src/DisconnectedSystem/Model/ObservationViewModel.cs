/*
 * Display shape for one observation, in which severity, cause, responsibility and people arrive as
 * ready-made strings rather than ids; the values are carried by a mix of public fields and
 * properties.
 */
using System;

namespace LorreLor.DisconnectedSystem.Model {
    public class ObservationViewModel {
        public int ReportId { get; set; }
        public int ObservationId;
        /// <summary>
        /// The string fields start as empty strings, so they read as "" rather than null until
        /// assigned; the string properties have no such default.
        /// </summary>
        public string QuestionNumber="";
        public string OwnerComment="";
        public string InspectorComment="";
        public int ReportTypeId { get; set; }
        public string QuestionText { get; set; }
        public string RootCause ="";
        public string ImmediateAction="";
        public string SuggestedAction="";
        public string Field1="";
        public string Field2="";
        public string Answer="";
        public string IsDeficiencyText { get; set; }
        public string ActionCodes { get; set; }
        public string Severity { get; set; }
        public string Cause { get; set; }
        public string Responsibility { get; set; }
        public string SireReference { get; set; }
        public bool FollowUpRequired;
        public DateTime? TargetDate;
        public DateTime? CloseOutDate;
        public string Responsible { get; set; }
        public string ClosedOutBy { get; set; }
        /// <summary>
        /// Starts at -1, the same value ObservationStorage gives ReportingVisible.
        /// </summary>
        public int ReportingVisible=-1;
    }
}
