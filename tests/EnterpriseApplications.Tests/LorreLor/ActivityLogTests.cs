/*
 * Tests how audit rows of the database become a readable activity log. Log builds one audit row
 * with the columns the log view carries. FindDatabaseLogQuery reads rows for the listed tables and
 * key values, and ActivityLogBeautifier turns each result into a sentence and a spoken date. The
 * ReportTypeFieldTranslator tests cover readable values and column names, with and without field
 * definitions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LorreLor.DatabaseLog;
using LorreLor.DisconnectedSystem.Helper;
using LorreLor.ViewDefinition;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The readable activity log (FindDatabaseLogQuery, ActivityLogBeautifier, ReportTypeFieldTranslator).
    /// </summary>
    public class ActivityLogTests
    {
        /// <summary>
        /// Static and never reset, so every row built by Log within one test run gets a distinct
        /// AUDIT_LOG_DATA_ID.
        /// </summary>
        private static int _rowId;

        private static Dictionary<string, object> Log(int transaction, int action, string table, string key1, string key2, DateTime date, string column, string oldValue, string newValue)
        {
            return new Dictionary<string, object>
            {
                { "AUDIT_LOG_DATA_ID", ++_rowId }, { "AUDIT_LOG_TRANSACTION_ID", transaction }, { "AUDIT_ACTION_ID", action }, { "TABLE_NAME", table },
                { "KEY1", key1 }, { "KEY2", key2 }, { "COL_NAME", column }, { "OLD_VALUE_LONG", oldValue }, { "NEW_VALUE_LONG", newValue },
                { "MODIFIED_BY", "db" }, { "MODIFIED_DATE", date }
            };
        }

        /// <summary>The server's clock: Central European time, as the beautifier reckons it.</summary>
        private static DateTime ServerNow()
        {
            // Adds two hours to UTC when that zone is in daylight saving at the local now, else
            // one, so "recent" times line up with the beautifier's sense of now.
            return DateTime.UtcNow.AddHours(TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time").IsDaylightSavingTime(DateTime.Now) ? 2 : 1);
        }

        [Fact]
        public void LogOfAReportAndItsFindingsReadsAsSentences()
        {
            var definitions = new ReportTypeFieldDefinitions();
            definitions.InspectionPort.Description = "Port of call";
            // The report type's stored definitions rename inspection_port to "Port of call", which
            // the expected sentence for transaction 2 uses.
            TestApplication.Fill("vw_report_types", new Dictionary<string, object> { { "type_id", 2 }, { "report_type", "SIRE" }, { "Configuration", SerializationHelper.Serialize(definitions) } });
            // Observation 70 supplies question 1.2; observation 71 has no row, so its finding
            // reads as 'deleted'.
            TestApplication.Fill("vw_all_observations", new Dictionary<string, object> { { "observation_id", 70 }, { "report_id", 7L }, { "question_no", "1.2" } });
            DateTime yesterday = DateTime.Today.AddDays(-1).AddHours(12), recent = ServerNow().AddMinutes(-5);
            // Transaction 3 touches only a last-modification date and transaction 7 is for report
            // 8, so neither is expected to produce a sentence; transaction 2 also carries an
            // unchanged comment and user columns that do not appear in its sentence.
            TestApplication.Fill("vw_database_log",
                Log(1, 2, "tbl_inspections", "7", null, yesterday, "inspection_port", null, "Hamburg"),
                Log(1, 2, "tbl_inspections", "7", null, yesterday, "ModifiedBy", null, "anna"),
                Log(2, 1, "tbl_inspections", "7", null, recent, "inspection_port", "Hamburg", "Rotterdam"),
                Log(2, 1, "tbl_inspections", "7", null, recent, "comments", "same", "same"),
                Log(2, 1, "tbl_inspections", "7", null, recent, "ModifiedBy", "ben", "ben"),
                Log(2, 1, "tbl_inspections", "7", null, recent, "ModifiedById", "3", "12"),
                Log(3, 1, "tbl_inspections", "7", null, recent, "lastmodificationdate", "2026-01-01", "2026-01-02"),
                Log(4, 2, "tbl_all_def", "70", "7", recent, "inspector_comment", null, "leak"),
                Log(5, 1, "tbl_all_def", "70", "7", recent, "targetdate", null, "2026-03-01"),
                Log(5, 1, "tbl_all_def", "70", "7", recent, "ModifiedById", "9", "9"),
                Log(6, 3, "tbl_all_def", "71", "7", recent, "inspector_comment", "rust", null),
                Log(7, 1, "tbl_inspections", "8", null, recent, "comments", "a", "b"));

            // tbl_inspections rows are matched on KEY1 and tbl_all_def rows on KEY2, both against
            // report 7.
            var logs = new FindDatabaseLogQuery
            {
                ReportTypeId = 2,
                Tables = new Collection<LogTableDefinition> { new LogTableDefinition("tbl_inspections", "KEY1", "7"), new LogTableDefinition("tbl_all_def", "KEY2", "7") }
            }.Execute();
            var beautifier = new ActivityLogBeautifier();

            // Expected order is by transaction, newest first: 6, 5, 4, 2, 1. The target date
            // 2026-03-01 comes out as dd/MM/yyyy.
            Assert.Equal(new[]
            {
                "'db' changed 'Inspector Comment' from 'rust' to '' for finding 'deleted'.",
                "'db' changed 'Target date' to '01/03/2026' for finding '1.2'.",
                "db entered a new finding for question 1.2.",
                "'ben' changed 'Port of call' from 'Hamburg' to 'Rotterdam' for this report.",
                "anna created a new report."
            }, logs.Select(beautifier.CreateShortChangeText));
            // UserId comes from ModifiedById: 9 for transaction 5, and 12, the new value rather
            // than the old 3, for transaction 2.
            Assert.Equal(new int?[] { 9, 12 }, new[] { logs[1].UserId, logs[3].UserId });
            Assert.EndsWith("5 minutes ago", beautifier.GetSpeakingDate(logs[3]));
            // The first transaction was stamped at noon of the day before.
            Assert.Equal("yesterday at 12:00", beautifier.GetSpeakingDate(logs[4]));
        }

        /// <summary>
        /// Times within the last hour are told in minutes; near the server's midnight a date may
        /// stand before them, hence EndsWith.
        /// </summary>
        [Theory]
        [InlineData(0, "a few seconds ago")]
        [InlineData(1, "a minute ago")]
        [InlineData(60, "one hour ago")]
        public void TodaysChangesAreToldInMinutesAndHours(int minutesAgo, string expected)
        {
            // Built from ServerNow so the gap seen by the beautifier is the intended number of
            // minutes.
            var log = new DatabaseTransactionLog { ModificationDate = ServerNow().AddMinutes(-minutesAgo) };
            Assert.EndsWith(expected, new ActivityLogBeautifier().GetSpeakingDate(log));
        }

        [Theory]
        [InlineData(3, "3 days ago at 12:00")]
        [InlineData(7, "a week ago at 12:00")]
        [InlineData(8, null)]
        public void EarlierChangesAreToldByDay(int daysAgo, string expected)
        {
            var date = DateTime.Today.AddDays(-daysAgo).AddHours(12);
            var log = new DatabaseTransactionLog { ModificationDate = date };
            // A null expected value stands for the plain date form: 3 days gives "3 days ago", 7
            // gives "a week ago", 8 falls back to dd/MM/yyyy with the time.
            Assert.Equal(expected ?? date.ToString("dd/MM/yyyy") + " at 12:00", new ActivityLogBeautifier().GetSpeakingDate(log));
        }

        [Theory]
        [InlineData("reporting_visible", "0", "No")]
        [InlineData("ReviewNeeded", "0", "Yes")]
        [InlineData("reviewneeded", "1", "No")]
        [InlineData("isarchived", "1", "Yes")]
        [InlineData("next_inspection_date", "2026-12-24 00:00:00", "24/12/2026")]
        [InlineData("close", "", "no date set")]
        [InlineData("comments", "as is", "as is")]
        public void StoredValuesAreMadeReadable(string column, string value, string expected)
        {
            // With null definitions: reporting_visible 0 reads No, while ReviewNeeded is inverted
            // (0 Yes, 1 No) and matched in any letter case. An empty "close" value reads "no date
            // set", dates become dd/MM/yyyy, and unknown columns pass through.
            Assert.Equal(expected, new ReportTypeFieldTranslator(null).ConvertDbValueToReadableValue(column, value));
        }

        [Theory]
        [InlineData("lrn", "IMO")]
        [InlineData(" Question_No ", "Question Number")]
        [InlineData("unknown_col", "unknown_col")]
        public void ColumnsAreNamedByTheReportType(string column, string expected)
        {
            // With default definitions lrn becomes IMO and " Question_No " matches despite spaces
            // and case; unknown columns come back as given.
            Assert.Equal(expected, new ReportTypeFieldTranslator(new ReportTypeFieldDefinitions()).ColumnTranslation(column));
            // Without definitions every column name comes back unchanged.
            Assert.Equal(column, new ReportTypeFieldTranslator(null).ColumnTranslation(column));
        }
    }
}
