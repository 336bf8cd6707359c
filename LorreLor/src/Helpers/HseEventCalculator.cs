/*
 * Keeps a cache from report id to Hse event name and writes the names into the Company column of
 * report rows. Init fills the cache from FindAllHseEventsQuery and must run before
 * MarkReportIdForRecalculation or Merge, since HseCache is null until then.
 * MarkReportIdForRecalculation flags an id. Merge then fetches that name through the injected
 * server function instead of using the cached one.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LorreLor.Helpers
{
    public class HseEventCalculator
    {
        /// <summary>
        /// Takes the report id as text and returns the event name, or a blank value when the server
        /// has none.
        /// </summary>
        private readonly Func<string,string> _functionToRetreiveHseEventNameFromServer;

        public HseEventCalculator(Func<string, string> functionToRetreiveHseEventNameFromServer)
        {
            _functionToRetreiveHseEventNameFromServer = functionToRetreiveHseEventNameFromServer;
        }

        private Dictionary<long, HseEvent> HseCache { get; set; }

        /// <summary>
        /// Rebuilds the cache from scratch. When the query returns the same report id twice, the
        /// last row wins.
        /// </summary>
        public void Init()
        {
            if (HseCache != null)
            {
                HseCache.Clear();
            }

            HseCache = new Dictionary<long, HseEvent>();

            var hseEvents = new FindAllHseEventsQuery().Execute();

            foreach (var hseEvent in hseEvents)
            {
                HseCache[hseEvent.ReportId] = hseEvent;
            }
        }

        /// <summary>
        /// An id not yet cached gets a placeholder with a null name and the flag set. That makes
        /// the next Merge of a type-13 row for it fetch from the server regardless of its
        /// observations count.
        /// </summary>
        public void MarkReportIdForRecalculation(long reportId)
        {
            if (HseCache.ContainsKey(reportId))
            {
                HseCache[reportId].RecalculationNeeded = true;
                return;
            }

            HseCache.Add(reportId, new HseEvent {RecalculationNeeded = true});
        }

        /// <summary>
        /// This is uncscaled by cache
        /// </summary>
        public string ReadFromServer(long reportId)
        {
            // Bypasses HseCache entirely: it neither reads nor updates it.
            return _functionToRetreiveHseEventNameFromServer.Invoke(reportId.ToString());
        }

        /// <summary>
        /// Rows are changed in place in the passed table. The reference itself is not reassigned.
        /// </summary>
        public void Merge(ref DataTable tableWithHseEvents)
        {
            foreach (DataRow dataRow in tableWithHseEvents.Rows)
            {
                Merge(dataRow);
            }


        }

        /// <summary>
        /// Only rows that have both a Company and a Report_ID column are touched. A missing
        /// Report_Type_ID column counts as type 13, and a missing observations column counts as 0.
        /// </summary>
        private void Merge(DataRow dataRowWithHseInformation)
        {
            if (dataRowWithHseInformation == null)
            {
                return;
            }

            if (!dataRowWithHseInformation.Table.Columns.Contains("Company"))
            {
                return;
            }

            if (!dataRowWithHseInformation.Table.Columns.Contains("Report_ID"))
            {
                return;
            }

            var reportId = ConvertHelper.ConvertToLong(dataRowWithHseInformation["Report_ID"]);

            var reportTypeId = 13; // Hse
            if (dataRowWithHseInformation.Table.Columns.Contains("Report_Type_ID"))
            {
                reportTypeId = ConvertHelper.ConvertToInteger(dataRowWithHseInformation["Report_Type_ID"]);
            }

            var observations = 0;
            if (dataRowWithHseInformation.Table.Columns.Contains("observations"))
            {
                observations = ConvertHelper.ConvertToInteger(dataRowWithHseInformation["observations"]);
            }

            if (reportTypeId != 13) //= Hse //this is the reporttype id from report_type table (see inspections document)
            {
                return;
            }


            // Cached and not flagged: the cached name is copied into Company without a server
            // call.
            if (HseCache.ContainsKey(reportId) && HseCache[reportId] != null && !HseCache[reportId].RecalculationNeeded)
            {
                dataRowWithHseInformation["Company"] = HseCache[reportId].HseEventName;
                return;
            }

            // Fetches when the entry is flagged, or when it is unknown and the row has
            // observations. For example, unknown report 7 with observations 3 triggers a fetch,
            // while observations 0 leaves the row unchanged.
            if ((HseCache.ContainsKey(reportId) && HseCache[reportId] != null && HseCache[reportId].RecalculationNeeded) ||
                 ( !HseCache.ContainsKey(reportId) && observations > 0) )
            {
                var name = ReadFromServer(reportId);

                // A blank server answer leaves both the row and the cache unchanged, so a flagged
                // entry stays flagged and is fetched again on the next Merge.
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // Storing a fresh HseEvent also clears RecalculationNeeded for this id.
                    HseCache[reportId] = new HseEvent {ReportId = reportId, HseEventName = name};
                    dataRowWithHseInformation["Company"] = HseCache[reportId].HseEventName;
                }
            }
        }
    }
}
