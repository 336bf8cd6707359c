/*
 * Sets up FilterHelper to search ports by name or UNLOCODE. It defines no number or date columns,
 * so only text clauses are built. Every word must prefix-match either column, and the clauses for
 * separate words are joined with or, so a port matching any one word is found.
 */
using System.Collections.Generic;
using LorreLor.QueryFilters;

namespace LorreLor.Queries
{
    public class ExactPortFilterHelper : FilterHelper
    {
        protected override List<string> GetNumberFilterColumns()
        {
            return new List<string>
            {
                
            };
        }

        protected override List<string> GetTextFilterColumns()
        {
            return new List<string>
            {
                "Name", "UNLOCODE"
            };
        }

        protected override List<string> GetDateFilterColumns()
        {
            return new List<string>();
        }

        /// <summary>
        /// The match is anchored at the start: the word "ham" becomes like 'ham%'.
        /// </summary>
        protected override string GetEqualOperatorForTextColumn()
        {
            return " like '{0}%' ";
        }

        protected override string GetConnectionOperationForTextColumn()
        {
            // Replaces the base class's and, so a port matches when any search word matches.
            return " or ";
        }
    }
}
