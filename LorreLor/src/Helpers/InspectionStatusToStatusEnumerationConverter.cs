/*
 * Turns free status text into an InspectionStatusState by testing it against the word lists in
 * ReportStatusHelper in a fixed order: approved, disapproved, in process, invited, declined. Text
 * that matches no list, including null or blank text, maps to Approved.
 */
using LorreLor.DataTypes;

namespace LorreLor.Helpers
{
    public class InspectionStatusToStatusEnumerationConverter
    {
        private static readonly ReportStatusHelper StatusHelper;

        static InspectionStatusToStatusEnumerationConverter()
        {
            // One shared helper instance, created once by the static constructor and used by every
            // Convert call.
            StatusHelper = new ReportStatusHelper();
        }
        public static InspectionStatusState Convert(string statusText)
        {
            InspectionStatusState state;

            // The null-conditional keeps null as null, and each helper check returns false for it,
            // so null ends up as Approved. For example, " Active " becomes "active", which is
            // InProcess, while "pending" becomes Approved.
            var statusTextProcessed = statusText?.ToLower().Trim();

            if (StatusHelper.IsStatusApproved(statusTextProcessed))
            {
                state = InspectionStatusState.Approved;

            }
            else if (StatusHelper.IsStatusDisapproved(statusTextProcessed))
            {
                state = InspectionStatusState.Disapproved;
            }
            else if (StatusHelper.IsStatusInProcess(statusTextProcessed))
            {
                state = InspectionStatusState.InProcess;
            }
            else if (StatusHelper.IsStatusInvited(statusTextProcessed))
            {
                state = InspectionStatusState.Invited;
            }
            else if (StatusHelper.IsStatusDeclined(statusTextProcessed))
            {
                state = InspectionStatusState.Declined;
            }
            else
            {
                state = InspectionStatusState.Approved;
            }

            return state;
        }
    }
}
