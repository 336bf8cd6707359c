/*
 * Writes every report, each with its own observations attached, into a single UTF-8 file. Export
 * runs two queries, picks out each report's observations by ReportId, and passes them through
 * CleanUp, which removes invalid XML characters from five free-text fields. It then serializes the
 * whole list with SerializationHelper in one call.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using LorreLor.DisconnectedSystem.Helper;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.Datastorage
{
	public class ExportHelper
    {
        public void Export(string destinationFileName)
        {
            var allReports = new FindAllReportsQuery().Execute();

            var allObservations = new FindAllObservationsQuery().Execute();

            var completeDataList = new List<DisconnectedSystem.Model.ReportStorage>();            

            foreach (var reportStorage in allReports)
            {
                var reportId = reportStorage.ReportId;
                // This filter is lazy and scans all observations again for each report, so the
                // work grows with reports times observations; a report with no match gets an empty
                // collection.
                var observationsToReport = allObservations.Where(find => find.ReportId == reportId);
                reportStorage.Observations = CleanUp(new Collection<DisconnectedSystem.Model.ObservationStorage>(observationsToReport.ToArray()));
                completeDataList.Add(reportStorage);
            }


            // WriteAllText replaces any existing file at this path, and nothing is written if
            // serialization throws.
            File.WriteAllText(destinationFileName, SerializationHelper.Serialize(completeDataList), Encoding.UTF8);             
        }

        /// <summary>
        /// Edits the given observation objects in place and collects the same instances into the
        /// new collection, so the caller's objects are changed as well.
        /// </summary>
        private Collection<DisconnectedSystem.Model.ObservationStorage> CleanUp(Collection<DisconnectedSystem.Model.ObservationStorage> observationStorages)
        {
            var retVal = new Collection<DisconnectedSystem.Model.ObservationStorage>();
            foreach (var observationStorage in observationStorages)
            {
                observationStorage.InspectorComment = StringHelper.RemoveInvalidXmlChars(observationStorage.InspectorComment);
                observationStorage.OwnerComment = StringHelper.RemoveInvalidXmlChars(observationStorage.OwnerComment);
                observationStorage.RootCause = StringHelper.RemoveInvalidXmlChars(observationStorage.RootCause);
                observationStorage.ImmediateAction = StringHelper.RemoveInvalidXmlChars(observationStorage.ImmediateAction);
                observationStorage.SuggestedAction = StringHelper.RemoveInvalidXmlChars(observationStorage.SuggestedAction);
                retVal.Add(observationStorage);
            }
            return retVal;
        }
    }
}
