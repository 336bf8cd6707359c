/*
 * Derives a report's three summary counters from the observation records that
 * ObservationInformationQuery returns for the report's ReportId.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using LorreLor.DisconnectedSystem.FileSystem;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Queries;

namespace LorreLor.DisconnectedSystem.Helper
{
    public class DisconnectedCalculationHelper
    {
        private readonly DisconnectedDirectoryHelper _disconnectedDirectoryHelper;

        public DisconnectedCalculationHelper(DisconnectedDirectoryHelper disconnectedDirectoryHelper)
        {
            _disconnectedDirectoryHelper = disconnectedDirectoryHelper;
        }

        /// <summary>
        /// Example: five observations, two with IsDeficiency equal to 1 and one with
        /// FollowUpRequired set, give ObservationCounter 5, DeficiencyCounter 2 and
        /// OpenObservationCounter 1. Any IsDeficiency value other than 1 is not counted, and the
        /// previous counter values are overwritten.
        /// </summary>
        public void FillOutObservationAndDeficiencyCounters(ref ReportStorage report)
        {

            var query = new ObservationInformationQuery { ReportId = report.ReportId };
            Collection<ObservationInformation> list = query.Execute();

            int totalCounter = list.Count();
            int deficiencyCounter = list.Count(find => find.IsDeficiency == 1);
            int followUpRequired = list.Count(find => find.FollowUpRequired);

            report.ObservationCounter = totalCounter;
            report.DeficiencyCounter = deficiencyCounter;
            report.OpenObservationCounter = followUpRequired;
        }
    }
}
