/*
 * Turns grouped audit-log transactions into short English sentences and relative timestamps for an
 * activity view. CreateShortChangeText reads the table, action, keys and changed columns of one
 * DatabaseTransactionLog; for finding rows it looks the observation up again to show its question
 * number. GetSpeakingDate passes the log's modification date to CreateSpeakingDateTime, which
 * picks a day phrase and calls CreateSpeakingTime, which uses GetMinutesFromThisTimeToNow for
 * same-day entries. The day count comes from local time, while the minute count comes from UTC
 * shifted to Central European time.
 */
using System;
using LorreLor.Helpers;
using LorreLor.Queries;

namespace LorreLor.DatabaseLog
{
    public class ActivityLogBeautifier
    {
        /// <summary>
        /// Only the two tables matched below get a message; any other table yields an empty string
        /// for every action.
        /// </summary>
        public string CreateShortChangeText(DatabaseTransactionLog log)
        {
            var logMessage = String.Empty;

            // This first pass builds the insert sentence; for other actions the second switch
            // overwrites it for the same tables.
            switch (log.ModifiedTable.ToLower())
            {
                case "tbl_inspections":
                    logMessage = String.Format("{0} created a new report.", log.UserName);
                    break;
                case "tbl_all_def":
                    var findings =
                        new FindObservationByObservationIdQuery
                        {ObservationId = log.Key1.ConvertToInteger()}.Execute();
                    // The observation may no longer exist, in which case the text 'deleted' is
                    // shown in place of its question number.
                    var questionNumber = "deleted";
                    if (findings != null)
                    {
                        questionNumber = findings.QuestionNumber;
                    }

                    logMessage = String.Format("{0} entered a new finding for question {1}.", log.UserName,questionNumber);
                    break;
            }

            
            if (log.Action == DatabaseLogAction.Insert)
                return logMessage;

            // Non-insert actions list every changed column's display name, joined by ', ', and
            // return an empty string when there are none.
            var changedColumns = String.Empty;

            foreach (var logEntity in log.Entities)
            {
                changedColumns = changedColumns.AddWithSeperator(logEntity.ColumnField, ", ");
            }

            if (String.IsNullOrWhiteSpace(changedColumns))
                return String.Empty;

            // Only the first entity's values are shown even when several columns are listed, e.g.
            // columns A and B with first values 'x' and 'y' give: 'user' changed 'A, B' from 'x'
            // to 'y' for this report.
            var oldValue = log.Entities[0].OldValue;
            var newValue = log.Entities[0].NewValue;

            switch (log.ModifiedTable.ToLower())
            {
                case "tbl_inspections":
                    if (String.IsNullOrWhiteSpace(oldValue))
                        logMessage = String.Format("'{0}' changed '{1}' to '{2}' for this report.", log.UserName,
                                                   changedColumns, newValue);
                    else
                    {
                        logMessage = String.Format("'{0}' changed '{1}' from '{2}' to '{3}' for this report.",
                                                   log.UserName,
                                                   changedColumns, oldValue, newValue);
                    }
                    break;
                case "tbl_all_def":
                    var findings =
                        new FindObservationByObservationIdQuery
                        { ObservationId = log.Key1.ConvertToInteger() }.Execute();
                    var questionNumber = "deleted";

                    if (findings != null)
                    {
                        questionNumber = findings.QuestionNumber;
                    }

                    // An empty old value, or the text 'no date set' in any case, drops the 'from'
                    // part of the sentence.
                    if (String.IsNullOrWhiteSpace(oldValue) || oldValue.ToLower()=="no date set")
                        logMessage = String.Format("'{0}' changed '{1}' to '{2}' for finding '{3}'.", log.UserName,
                                                   changedColumns, newValue, questionNumber);
                    else
                    {
                        logMessage =
                            String.Format("'{0}' changed '{1}' from '{2}' to '{3}' for finding '{4}'.", log.UserName,
                                          changedColumns, oldValue, newValue, questionNumber);
                    }
                    break;
            }

            return logMessage;
        }

        private string CreateSpeakingDateTime(DateTime modificationDate)
        {
            string speakingTime = string.Empty;
            string speakingDate = string.Empty;

            // Whole calendar days between today and the modification; a date eight or more days
            // back, or a future date with a negative count, falls to the default and shows the
            // date itself.
            int daysAgo = (int)(DateTime.Now.Date - modificationDate.Date).TotalDays;

            switch (daysAgo)
            {
                case 0:
                    speakingDate = "";
                    break;
                case 1:
                    speakingDate = "yesterday";
                    break;
                case 2:
                    speakingDate = "2 days ago";
                    break;
                case 3:
                    speakingDate = "3 days ago";
                    break;
                case 4:
                    speakingDate = "4 days ago";
                    break;
                case 5:
                    speakingDate = "5 days ago";
                    break;
                case 6:
                    speakingDate = "6 days ago";
                    break;
                case 7:
                    speakingDate = "a week ago";
                    break;
                default:
                    speakingDate = modificationDate.Date.ToDateString();
                    break;


            }
            speakingTime = CreateSpeakingTime(modificationDate);

            // Same-day entries show only the relative time, e.g. '5 minutes ago'; older ones
            // combine both, e.g. '3 days ago at 14:05'.
            if (daysAgo==0)
                return String.Format("{0}", speakingTime);
            else
            {
                return String.Format("{0} at {1}", speakingDate, speakingTime);
            }
        }

        private string CreateSpeakingTime(DateTime modificationDate)
        {
            // Days are counted from local time, as the caller counts them.
            var now = DateTime.Now;

            var daysAgo = now.Date - modificationDate.Date;
            // Entries from an earlier day get the clock time of the modification instead of a
            // relative phrase.
            if (daysAgo.TotalDays > 0)
            {
                return modificationDate.ToString("HH:mm");
            }

            var minutesAgo = GetMinutesFromThisTimeToNow(modificationDate);
            
            // minutesAgo is a whole number, so the tolerance test matches exactly 1; zero and
            // negative counts read as 'a few seconds ago'.
            if(minutesAgo<1)
                return "a few seconds ago";
            else if(Math.Abs(minutesAgo-1)<0.1)
                return "a minute ago";

            else if (minutesAgo<60)
                return minutesAgo.ToString()+ " minutes ago";

            // Integer division: 90 minutes gives 1 ('one hour ago'), 150 minutes gives 2 ('2 hours
            // ago').
            var hoursAgo = minutesAgo/60;
            if(hoursAgo<2)
                return "one hour ago";
            return hoursAgo.ToString() + " hours ago";
        }

        private static int GetMinutesFromThisTimeToNow(DateTime modificationDate)
        {
            // Offset added to UTC: 1 hour, or 2 while Central European daylight saving is in
            // effect at the current moment.
            int adjustment = 1;
            try
            {
                if (TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time").IsDaylightSavingTime(DateTime.Now))
                {
                    adjustment = 2;
                }
            }
            catch (Exception eek)
            {
                // A time zone that cannot be found is written to the console and rethrown, so the
                // caller receives the exception.
                Console.WriteLine(eek);
                throw;
            }
            
           

            var now = DateTime.UtcNow;
            now = now.AddHours(adjustment);
            // modificationDate is treated as Central European clock time; the cast drops partial
            // minutes, so 119.9 minutes counts as 119.
            var timeDifference = now.Subtract(modificationDate);
            return (int)timeDifference.TotalMinutes;
        }

        public string GetSpeakingDate(DatabaseTransactionLog log)
        {
            return CreateSpeakingDateTime(log.ModificationDate);
        }
    }
}
