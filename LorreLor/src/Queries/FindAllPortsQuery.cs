/*
 * Searches ports by a user's text and an optional country and returns them as InspectionPort
 * objects. Execute first builds one SQL-style filter string: either an exact name filter, or a
 * plain filter and a phonetic filter joined with " or ". It then adds the country condition, reads
 * vw_ports_unlocode with that filter and "Name", and maps each row. When DistinctPorts is set, a
 * row is skipped if its name matches the previously kept row's name, ignoring case.
 */
using System.Collections.ObjectModel;
using LorreLor.Helpers;
using LorreLor.QueryFilters;

namespace LorreLor.Queries
{
    public class FindAllPortsQuery : QueryBase<Collection<InspectionPort>>
    {
        /// <summary>
        /// Determines if only ports with distinct names are returned.
        /// </summary>
        public bool DistinctPorts { get; set; }

        /// <summary>
        /// If this flag is set an exact match is performed on the port name.
        /// </summary>
        public bool ExactMatch { get; set; }

        public string UserSearchText { get; set; }
        public string CountryName { get; set; }

        public override Collection<InspectionPort> Execute()
        {
            string searchString = string.Empty;
            Collection<InspectionPort> finalResult;
            string lastportname;

            // The fuzzy path joins two alternative filters, so a port matching either the plain or
            // the phonetic form is returned.
            if (!ExactMatch)
            {
                PortFilterHelper portFilterHelper = new PortFilterHelper();
                searchString = portFilterHelper.CreateFilter(UserSearchText, false);

                PhoneticPortFilterHelper portFilterHelperPhonetic = new PhoneticPortFilterHelper();
                string secondSearchString = portFilterHelperPhonetic.CreateFilter(UserSearchText, false);

                searchString = StringHelper.AddWithSeperator(searchString, secondSearchString, " or ");
            }
            else
            {
                ExactPortFilterHelper exactPortFilterHelper = new ExactPortFilterHelper();
                searchString = exactPortFilterHelper.CreateFilter(UserSearchText, true);
            }

            if (!string.IsNullOrWhiteSpace(CountryName))
            {
                if (!string.IsNullOrWhiteSpace(searchString))
                {
                    // The parentheses are needed because AND binds tighter than OR, so "A or B AND
                    // country" would apply the country only to B; wrapped, it applies to both
                    // alternatives.
                    searchString = "(" + searchString + ")";
                }
                // Single quotes in the country are doubled so the value stays inside the SQL
                // literal, e.g. Cote d'Ivoire becomes 'Cote d''Ivoire'.
                searchString = StringHelper.AddWithSeperator(searchString, string.Format("CountryName like '{0}'", CountryName.Replace("'", "''")), " AND ");
            }

            var datatable = Datasource.read(string.Empty, @"vw_ports_unlocode", @"Name", searchString, true, 0, null, false);

            finalResult = new Collection<InspectionPort>();
            lastportname = string.Empty;

            foreach (System.Data.DataRow row in datatable.Rows)
            {
                InspectionPort portToBeAdded = new InspectionPort();
                portToBeAdded.PortName = ConvertHelper.ConvertToString(row["Name"]);
                portToBeAdded.Id = ConvertHelper.ConvertToInteger(row["Id"], 0);
                portToBeAdded.CountryName = ConvertHelper.ConvertToString(row["CountryName"]);
                portToBeAdded.UnLoCode = ConvertHelper.ConvertToString(row["UNLOCODE"]);
                portToBeAdded.Country = ConvertHelper.ConvertToString(row["Country"]);
                portToBeAdded.Location = ConvertHelper.ConvertToString(row["Location"]);
                portToBeAdded.Coordinates = ConvertHelper.ConvertToString(row["Coordinates"]);

                // Only the immediately preceding kept row is compared, so duplicates are dropped
                // only when they arrive next to each other. For example Hamburg, HAMBURG, Kiel
                // keeps Hamburg and Kiel, while Hamburg, Kiel, Hamburg keeps all three.
                if (!(lastportname.ToLower() == portToBeAdded.PortName.ToLower() && DistinctPorts))
                {
                    // When DistinctPorts is false the condition is always true, so every row is
                    // added and lastportname simply tracks the last row.
                    lastportname = portToBeAdded.PortName;

                    finalResult.Add(portToBeAdded);
                }
            }

            return finalResult;
        }
    }
}
