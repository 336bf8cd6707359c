/*
 * Display shape for one report, mirroring most ReportStorage properties: ids, names, dates, crew
 * roles, ship data, counters and status. It leaves out the observations, the user, modification
 * and approval data, and the server id. ReportIdAsString sits beside ReportId so the id can be
 * shown as text.
 */
using System;
using LorreLor.DataTypes;

namespace LorreLor.DisconnectedSystem.Model {
    public class ReportViewModel {
        public bool NewlyCreatedInspection { get; set; }
        
        public int ReportId { get; set; }
        /// <summary>
        /// A separate settable string that nothing here derives from ReportId, so whoever fills the
        /// model must set both.
        /// </summary>
        public string ReportIdAsString { get; set; }
        public int ReportTypeId { get; set; }
        public string ReportTypeName { get; set; }
        public int TemplateId { get; set; }
        public string TemplateName { get; set; }
        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public string SireXmlId { get; set; }
        public string FlexibelField1 { get; set; }
        public string FlexibelField2 { get; set; }
        public string FlexibelField3 { get; set; }
        public string FlexibelField4 { get; set; }
        public int InspectionCosts { get; set; }
        public string InternalNumber { get; set; }
        public string ReportComments { get; set; }
        public int OilMajorId { get; set; }
        public string OilMajorName { get; set; }

        public bool IsArchived { get; set; }

        public DateTime? InspectionDate { get; set; }
        public DateTime? NextInspectionDate { get; set; }
        public string InspectionPort { get; set; }
        
        public int InspectorId { get; set; }
        public string InspectorName { get; set; }
        public int CompanyRepresentativeId { get; set; }
        public string CompanyRepresentativeName { get; set; }
        public int MasterId { get; set; }
        public string MasterName { get; set; }
        public int FirstOfficerId { get; set; }
        public string FirstOfficerName { get; set; }
        public int SecondOfficerId { get; set; }
        public string SecondOfficerName { get; set; }
        public int ChiefEngineerId { get; set; }
        public string ChiefEngineerName { get; set; }

        public string Imo { get; set; }
        public int ShipManagerAtInspectionId { get; set; }
        public string ShipManagerAtInspectionName { get; set; }
        public string ShipName { get; set; }
        public string ShipType { get; set; }

        public int RiskAssessmentProcedureId { get; set; }

        public string PscOrganisationName { get; set; }
        public int PscOrganisationId { get; set; }
        public string PscAuthorityName { get; set; }
        public int PscAuthorityId { get; set; }

        /// <summary>
        /// Copied values, not computed in this class.
        /// </summary>
        public int ObservationCounter { get; set; }
        public int DeficiencyCounter { get; set; }
        public int OpenObservationCounter { get; set; }
        public bool IsOnlyAReminderOfAModifiedObservation { get; set; }
        /// <summary>
        /// Uses the same InspectionStatusState and InspectionOverdueState types as ReportStorage,
        /// so values can be copied across directly.
        /// </summary>
        public InspectionStatusState InspectionStatus { get; set; }
        public InspectionOverdueState OverdueStatus { get; set; }
        public string QuestionText { get; set; }
    }
}
