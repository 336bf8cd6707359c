/*
 * Reads all severities and returns them ranked by a position derived from the words in each
 * description, so high comes before medium, then low, then unknown, then blank.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class FindAllSeverityQuery : QueryBase<Collection<Severity>>
    {
        public override Collection<Severity> Execute()
        {
            DataTable datatable = Datasource.read(this, @"vw_liste_severity", @"severity_description", "");

            Collection<Severity> result = new Collection<Severity>();

            foreach (DataRow row in datatable.Rows)
            {
                result.Add(new Severity() {
                    SeverityName = row["severity_description"] as string,
                    SeverityId = (int)row["severity_id"],                    
                    SeverityPosition = GetPosition(row["severity_description"] as string)
                });
            }
            // Ordering by the computed position is stable, so severities with the same position
            // keep the order returned for severity_description.
            return new Collection<Severity>(result.OrderBy(order => order.SeverityPosition).ToList());
        }

        /// <summary>
        /// Checks run in order, so the first word found decides the rank. For example " High/Low "
        /// becomes "high/low" and ranks 0, and "Below limit" contains "low" and ranks 2.
        /// </summary>
        private int GetPosition(string severityDescription)
        {
            string description = severityDescription;
            if (string.IsNullOrWhiteSpace(description))
            {

                // Blank descriptions rank 100, after the 99 given to unmatched text, so they
                // always sort last.
                return 100;
            }
            else
            {
                description=description.Trim().ToLower();
                if (description.Contains("high"))
                {
                    return 0;
                }
                if (description.Contains("medium"))
                {
                    return 1;
                }
                if (description.Contains("low"))
                {
                    return 2;
                }
                return 99;
            }

        }
    }
}
