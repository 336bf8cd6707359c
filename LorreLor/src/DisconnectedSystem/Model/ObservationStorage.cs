/*
 * Holds the values of one inspection observation as plain settable properties so it can be written
 * to local storage and read back. Ids are paired with display names, and the object also carries
 * free-text comments, follow-up dates and cause id collections. Clone serializes the object into
 * memory with DataContractSerializer and reads it back. The copy therefore holds new collection
 * instances rather than references shared with the original.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;

namespace LorreLor.DisconnectedSystem.Model {
    [Serializable]
    public class ObservationStorage : ICloneable {
        /// <summary>
        /// Starts ReportingVisible at -1 instead of the int default of 0; every other property
        /// keeps its type's default, so the collections start as null.
        /// </summary>
        public ObservationStorage() {
            ReportingVisible = -1;
        }

        public int ReportId { get; set; }
        public int ReportTypeId { get; set; }
        public bool CreatedByQuickFiller { get; set; }

        public int ObservationId { get; set; }
        public bool NewlyCreatedObservation { get; set; }

        public int TemplateId { get; set; }

        public string QuestionText { get; set; }

        public int SeverityId { get; set; }
        public string SeverityName { get; set; }
        public string QuestionNumber { get; set; }
        public int QuestionId { get; set; }
        public string OwnerComment { get; set; }
        public string InspectorComment { get; set; }

        public int RootCauseId { get; set; }
        public string RootCauseName { get; set; }

        public int ResponsibilityId { get; set; }
        public string ResponsibilityName { get; set; }

        public bool FollowUpRequired { get; set; }
        public DateTime? TargetDate { get; set; }
        public DateTime? CloseOutDate { get; set; }
        public int ClosedOutById { get; set; }
        public string ClosedOutByName { get; set; }
        public int ResponsibleId { get; set; }
        public string ResponsibleName { get; set; }
        public string RootCause { get; set; }
        public string ImmediateAction { get; set; }
        public string SuggestedAction { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Answer { get; set; }
        public int ReportingVisible { get; set; }
        public int GeneralReferenceId { get; set; }
        public string GeneralReferenceName { get; set; }
        public string XMLSIREOwnerComment2 { get; set; }
        public string XMLSIREInspectorComment2 { get; set; }
        public double ChangeDate { get; set; }

        /// <summary>
        /// Ids and their text are separate properties, and nothing in this class keeps
        /// DirectCausesIDs in step with DirectCausesText, or CausesIDs with CausesText.
        /// </summary>
        public Collection<int> DirectCausesIDs { get; set; }
        public string DirectCausesText { get; set; }

        public Collection<int> CausesIDs { get; set; }
        public string CausesText { get; set; }

        public string IsmCategoryName { get; set; }
        public int IsmCategoryId { get; set; }

        public string PreventiveAction { get; set; }
        public string Imo { get; set; }
        /// <summary>
        /// Copies the object by writing it to a MemoryStream, rewinding and reading a new instance,
        /// so the result shares no object references with this one.
        /// </summary>
        public object Clone() {
            var ms = new MemoryStream();
            var serializer = new DataContractSerializer(typeof(ObservationStorage));
            serializer.WriteObject(ms, this);

            // Position back to 0 to read the stream back.
            ms.Position = 0;

            Object obj = serializer.ReadObject(ms);
            ms.Close();

            // If the read-back object is not an ObservationStorage, the method returns a fresh
            // default instance with ReportingVisible at -1 rather than null.
            var returnValue = obj as ObservationStorage;
            if(returnValue != null)
                return returnValue;
            
            return new ObservationStorage();
        }
    }
}
