/*
 * Keeps a process-wide cache from report id to overdue state, built from all open findings. Init
 * must run first, because Convert reads the dictionary and fails while it is still null. Convert
 * answers from the cache and recomputes entries flagged by MarkReportForRecalculation. With fewer
 * than five flagged reports it queries only the requested report. At five or more it rebuilds the
 * whole cache. Every single read or write of the dictionary is taken under LockDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorreLor.DataTypes;
using LorreLor.Queries;

namespace LorreLor.Helpers
{
    public class InspectionOverdueStatusToStatusEnumerationConverter
    {
        /// <summary>
        /// The count includes the report being converted. For example, if four others are flagged
        /// and this one makes five, the whole cache is rebuilt instead of one report being queried.
        /// </summary>
        private const int NumberOnWhichCompleteCacheShouldBeRecalculated = 5;
        private static Dictionary<int, InspectionOverdueState> _reportStatusDicitonary;
        /// <summary>
        /// Makes later Init calls no-ops, so the disconnected setting from the first call is kept.
        /// </summary>
        private static bool _initDone;
        private static bool _useDisconnectedSystem;

        private static readonly object LockDictionary = new object();

        public static void Init(bool useDisconnectedSystem)
        {
            if (_initDone)
            {
                return;
            }

            _useDisconnectedSystem = useDisconnectedSystem;
            SetDictionary(CalculateStatusForAllReports());

            _initDone = true;
        }

        /// <summary>
        /// A report with any open finding whose target date is now or earlier becomes Overdue and
        /// stays Overdue. A report whose findings are all future or undated becomes Open. Reports
        /// with no open findings get no entry, and Convert reports None for them.
        /// </summary>
        private static Dictionary<int, InspectionOverdueState> CalculateStatusForAllReports()
        {
            var returnValue = new Dictionary<int, InspectionOverdueState>();

            var query = new FindAllObservationsQuery
            {
                Filter = ObservationsFilterMode.OpenFindings,
                UseDisconnectedSystem = _useDisconnectedSystem
            };

            var queryResult = query.Execute();

            foreach (var observationStorage in queryResult)
            {
                var reportId = observationStorage.ReportId;

                // set it to overdue if there is an open finding whose target date is overdue
                if (!returnValue.ContainsKey(reportId) || returnValue[reportId] != InspectionOverdueState.Overdue)
                {
                    // A null TargetDate fails the first test, so an undated finding only ever
                    // makes the report Open.
                    if (observationStorage.TargetDate != null && observationStorage.TargetDate <= DateTime.Now)
                    {
                        returnValue[reportId] = InspectionOverdueState.Overdue;
                    }
                    else
                    {
                        returnValue[reportId] = InspectionOverdueState.Open;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Unknown ids give None without querying. A cached Open, Overdue or None is returned as
        /// is, and only RecalculationRequired triggers work.
        /// </summary>
        public static InspectionOverdueState Convert(int reportId)
        {
            if (!ContainsReportId(reportId))
            {
                return InspectionOverdueState.None;
            }

            var currentStatus = GetOverdueState(reportId);

            if (currentStatus == InspectionOverdueState.RecalculationRequired)
            {
                if (GetCountOfReportsThatNeedsRecalculation() >= NumberOnWhichCompleteCacheShouldBeRecalculated)
                {
                    SetDictionary(CalculateStatusForAllReports());
                    // After the rebuild this report may have no open findings left and thus no
                    // entry, hence the second lookup.
                    return ContainsReportId(reportId) ? GetOverdueState(reportId) : InspectionOverdueState.None;
                }
                else
                {
                    return DirectConvert(reportId);
                }
            }

            return currentStatus;
        }

        /// <summary>
        /// Ignored before Init. Afterwards it adds an entry even for ids not yet cached, so Convert
        /// recomputes them rather than returning None.
        /// </summary>
        public static void MarkReportForRecalculation(int reportId)
        {
            if (!_initDone)
            {
                return;
            }

            SetValueInDictionary(reportId, InspectionOverdueState.RecalculationRequired);
        }


        /// <summary>
        /// Queries only this report's open findings and stops at the first overdue one. With no
        /// findings the result is None, and None is written to the cache as well.
        /// </summary>
        private static InspectionOverdueState DirectConvert(int reportId)
        {
            var query = new FindAllObservationsQuery
            {
                Filter = ObservationsFilterMode.OpenFindings,
                ReportId = reportId,
                UseDisconnectedSystem = _useDisconnectedSystem
            };

            var queryResult = query.Execute();

            var overdueState = InspectionOverdueState.None;

            foreach (var observationStorage in queryResult)
            {
                // an overdue target date should lead to an overdued state
                if (observationStorage.TargetDate != null && observationStorage.TargetDate <= DateTime.Now)
                {
                    overdueState = InspectionOverdueState.Overdue;
                    break;
                }

                overdueState = InspectionOverdueState.Open;
            }

            SetValueInDictionary(reportId, overdueState);

            return overdueState;
        }

        /// <summary>
        /// Replaces the whole dictionary reference at once, so a rebuild never merges with the old
        /// entries.
        /// </summary>
        private static void SetDictionary(Dictionary<int, InspectionOverdueState> newDictionary)
        {
            lock (LockDictionary)
            {
                _reportStatusDicitonary = newDictionary;
            }
        }

        private static int GetCountOfReportsThatNeedsRecalculation()
        {
            lock (LockDictionary)
            {
                return _reportStatusDicitonary.Values.Count(find => find == InspectionOverdueState.RecalculationRequired);
            }
        }

        /// <summary>
        /// These reads take the lock, as writes and the count do.
        /// </summary>
        private static InspectionOverdueState GetOverdueState(int reportId)
        {
            lock (LockDictionary)
            {
                return _reportStatusDicitonary[reportId];
            }
        }

        private static bool ContainsReportId(int reportId)
        {
            lock (LockDictionary)
            {
                return _reportStatusDicitonary.ContainsKey(reportId);
            }
        }

        private static void SetValueInDictionary(int reportId, InspectionOverdueState inspectionOverdueState)
        {
            lock (LockDictionary)
            {
                _reportStatusDicitonary[reportId] = inspectionOverdueState;
            }
        }
    }
}
