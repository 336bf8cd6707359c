/*
 * Answers per-report-type questions for the rest of the program. Some answers come from fixed
 * report type ids and some from the ReportType record loaded through ReportTypeQuery.
 * GetReportLayoutStyleCode normalises the stored layout code, and both chapter checks build on it.
 * IsSingleObservationReport keeps a process-wide cache of its lookups. Every member is static, and
 * that cache is the only state.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Queries;

namespace LorreLor.ReportTypeOracle
{
    public class ReportTypeOracle
    {
        /// <summary>
        /// Returns 0 when no report type is found. A stored layout of 6 maps to 13 and 7 maps to
        /// 60, and any other stored value passes through. A null stored value falls back to the id
        /// itself, so id 5 with no layout code yields 5.
        /// </summary>
        public static int GetReportLayoutStyleCode(int reportTypeId)
        {
            ReportType reportType = new ReportTypeQuery {ReportTypeId = reportTypeId}.Execute();
            if (reportType != null)
            {
                if (reportType.ReportLayoutStyleCode == 6)
                {
                    return 13;
                }

                if (reportType.ReportLayoutStyleCode == 7)
                {
                    return 60;
                }
                return reportType.ReportLayoutStyleCode ?? reportTypeId;
            }

            return 0;
        }


        public static bool ShouldChaptersBeUsedInObservationView(int reportTypeId)
        {
            // A missing report type yields layout 0, which is not 3, so chapters are then used.
            int reportLayoutStyle = GetReportLayoutStyleCode(reportTypeId);
            if (reportLayoutStyle == 3)
            {
                return false;
            }
            return true;
        }

        public static bool ShouldUsersBeAllowedToCreateCustomQuestions(int reportTypeId)
        {
            // Ids 1, 2 and 8 block custom questions; every other id allows them, including unknown
            // ones.
            var disabledReportTypes = new[] {1,2,8};
            return !disabledReportTypes.Any(find => find == reportTypeId);
        }

        /// <summary>
        /// The report type is not consulted: any given date moves forward one calendar year, and no
        /// date gives null.
        /// </summary>
        public static DateTime? GetNextInspectionDateForThisReportType(int reportType, DateTime? inspectionDate)
        {
            if (!inspectionDate.HasValue)
            {
                return null;
            }
            return inspectionDate.Value.AddYears(1);
        }

        public static bool IsRiskAssesmentReportType(int reportType)
        {
            return reportType == 32;
        }

        public static bool ShouldStandardAnswerTextBeNo(int reportTypeId)
        {
            return reportTypeId != 28;
        }

        public static bool CanTextBeSavedInChaptersInThisReportType(int reportTypeId)
        {
            int reportLayoutStyle = GetReportLayoutStyleCode(reportTypeId);
            // This is checked before the id list, so a resolved layout of 7 or 8 allows text even
            // for the listed ids.
            if(reportLayoutStyle == 7 || reportLayoutStyle == 8)
            {
                return true;
            }
            switch (reportTypeId)
            {
                case 1: //CDI
                case 2: //Sire
                case 13:
                case 20:
                case 32: //Risk assesment
                    return false;
            }
            return true;
        }

        public static bool IsSireReportType(int reportTypeId)
        {
            return reportTypeId == 2;
        }

        public static bool IsInspectionByOther(int reportTypeId)
        {
            return reportTypeId == 4;
        }

        public static bool IsCdiReport(ReportStorage reportStorage)
        {
            if (reportStorage == null)
            {
                return false;
            }
            return reportStorage.ReportTypeId == 1;
        }

        /// <summary>
        /// Caches SingleObservationReport per report type id for the process lifetime. Entries are
        /// never removed, so the first value read for an id is kept.
        /// </summary>
        private static readonly ConcurrentDictionary<int, bool> _IsSingleObservationReport = new ConcurrentDictionary<int, bool>();
        public static bool IsSingleObservationReport(int reportTypeId)
        {
            if (_IsSingleObservationReport.ContainsKey(reportTypeId))
            {
                return _IsSingleObservationReport[reportTypeId];
            }
            ReportType reportType = new ReportTypeQuery { ReportTypeId = reportTypeId }.Execute();
           // TryAdd leaves untouched an entry that another thread added in between, and this call
           // still returns its own freshly read value.
           _IsSingleObservationReport.TryAdd(reportTypeId, reportType.SingleObservationReport);
            return reportType.SingleObservationReport;
        }

        public static bool IsIsmObservationReport(int reportTypeId)
        {
            return reportTypeId == 101;
        }

        public static bool DeficienciesShouldBeMarkedAsNonConfirmitiesForThisReportType(int reportTypeId)
        {
            return reportTypeId == 3;
        }
    }
}
