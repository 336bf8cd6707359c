/*
 * Defines fixed lowercase word lists for each report status category and tests a status text
 * against them. Each Is method trims and lowercases the input and needs an exact match with a list
 * entry. Null or blank input is false for every category. The lists are rebuilt on every call.
 */
using System.Linq;

namespace LorreLor.Helpers
{
    public class ReportStatusHelper
    {
        public string[] GetApprovedStatusStrings()
        {
            // A text matches only a whole entry: " Closed " matches "closed", but "closed early"
            // matches nothing.
            return new[] { "approved", "closed", "archived", "not detained" };
        }

        public string[] GetDisapprovedStatusStrings()
        {
            // "detained" here and "not detained" in the approved list are separate entries,
            // because matching is exact rather than by substring.
            return new[] { "cancelled", "disappr.", "disapproved", "owner", "detained"};
        }

        public string[] GetInProcessStatusStrings()
        {
            // Spacing matters: "in process" and "inprocess" match, but "in  process" with two
            // spaces matches neither entry.
            return new[] { "in process", "inprocess", "active", "toarchive" };
        }

        public string[] GetInvitedStatusStrings()
        {
            return new[] { "invited" };
        }

        public string[] GetDeclinedStatusStrings()
        {
            return new[] { "declined" };
        }

        public bool IsStatusApproved(string statusText)
        {
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return false;
            }

            return GetApprovedStatusStrings().Contains(statusText.Trim().ToLower());
        }

        public bool IsStatusDisapproved(string statusText)
        {
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return false;
            }

            return GetDisapprovedStatusStrings().Contains(statusText.Trim().ToLower());
        }

        public bool IsStatusInProcess(string statusText)
        {
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return false;
            }

            return GetInProcessStatusStrings().Contains(statusText.Trim().ToLower());
        }

        public bool IsStatusInvited(string statusText)
        {
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return false;
            }

            return GetInvitedStatusStrings().Contains(statusText.Trim().ToLower());
        }

        public bool IsStatusDeclined(string statusText)
        {
            if (string.IsNullOrWhiteSpace(statusText))
            {
                return false;
            }

            return GetDeclinedStatusStrings().Contains(statusText.Trim().ToLower());
        }
    }
}
