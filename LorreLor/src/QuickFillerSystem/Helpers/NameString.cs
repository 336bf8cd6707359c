/*
 * Splits a name written as "Last, First" into its two parts when the object is constructed. The
 * result is read through FirstName, LastName and ExtractionSuccessful. On failure the two name
 * properties stay null.
 */
using System;

namespace LorreLor.QuickFillerSystem.Helpers
{
    public class NameString
    {
        public NameString(string fullNameToExtractFirstAndLastNameFrom)
        {
            GetFirstAndLastName(fullNameToExtractFirstAndLastNameFrom);
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool ExtractionSuccessful { get; set; }

        private void GetFirstAndLastName(string completeName)
        {
            if (string.IsNullOrWhiteSpace(completeName))
            {
                ExtractionSuccessful = false;
                return;
            }

            // Example: for "Smith, John" the comma is at index 5.
            int indexOfKomma = completeName.IndexOf(",", StringComparison.Ordinal);
            string firstName, lastName;

            if (indexOfKomma != -1)
            {
                // The substring from the comma is ", John"; every comma in it is removed and the
                // text is trimmed, giving "John", while the part before the comma gives "Smith".
                firstName = completeName.Substring(indexOfKomma).Replace(",", "").Trim();
                lastName = completeName.Substring(0, indexOfKomma).Trim();
            }
            else
            {
                // Without a comma, the whole trimmed text is treated as the last name.
                firstName = string.Empty;
                lastName = completeName.Trim();
            }

            // Input such as "," leaves both parts empty, which counts as a failed extraction.
            if (string.IsNullOrWhiteSpace(firstName) && string.IsNullOrWhiteSpace(lastName))
            {
                ExtractionSuccessful = false;
                return;
            }

            FirstName = firstName;
            LastName = lastName;
            ExtractionSuccessful = true;
        }
    }
}
