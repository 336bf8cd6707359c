/*
 * Holds the values of one inspection report so it can be stored locally and cloned. These include
 * people, ship and status ids paired with names, counters, approval details and the report's
 * observations. Clone copies the whole report, observations included, by serializing it into
 * memory with DataContractSerializer and reading it back. Editing the copy's Observations
 * collection or its items therefore leaves the original untouched. ReportId and ServerReportId are
 * separate properties, so one object can carry both a local id and the server's id.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using LorreLor.DataTypes;

namespace LorreLor.DisconnectedSystem.Model {
    [Serializable]
    public class ReportStorage : ICloneable {
        public bool NewlyCreatedInspection { get; set; }
        
        public int ReportId { get; set; }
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

        public bool IsArchived { get; set; }

        public string PscOrganisationName { get; set; }
        public int PscOrganisationId { get; set; }
        public string PscAuthorityName { get; set; }
        public int PscAuthorityId { get; set; }



        /// <summary>
        /// These counters are plain settable values, and nothing in this class derives them from
        /// Observations; they match it only if whoever fills the object keeps them in step.
        /// </summary>
        public int ObservationCounter { get; set; }
        public int DeficiencyCounter { get; set; }
        public int OpenObservationCounter { get; set; }
        public bool IsOnlyAReminderOfAModifiedObservation { get; set; }
        public InspectionStatusState InspectionStatus { get; set; }
        public InspectionOverdueState OverdueStatus { get; set; }
        public int ServerReportId { get; set; }
        public bool IgnoreReportExistingWithinThreeDaysCheck { get; set; }

        /// <summary>
        /// Nothing here creates the collection, so it is null until assigned.
        /// </summary>
        public Collection<ObservationStorage> Observations { get; set; }

        public int UserId { get; set; }
        public string UserName { get; set; }
        public DateTime? ModificationDate { get; set; }
        public bool ReportNeedsReview { get; set; }
        public string ApprovedBy { get; set; }
        public int ApprovedById { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public string QuestionText { get; set; }


        /// <summary>
        /// Deep copy by serialization round trip: each ObservationStorage in Observations is part
        /// of the same serialized graph and is copied too.
        /// </summary>
        public object Clone() {
            var ms = new MemoryStream();
            var serializer = new DataContractSerializer(typeof(ReportStorage));
            serializer.WriteObject(ms, this);

            // Position back to 0 to read the stream back.
            ms.Position = 0;

            Object obj = serializer.ReadObject(ms);
            ms.Close();

            // A read-back object of another type yields an empty ReportStorage rather than null,
            // so callers always get a ReportStorage.
            var returnValue = obj as ReportStorage;
            if(returnValue != null)
                return returnValue;

            return new ReportStorage();
        }
    }
}
