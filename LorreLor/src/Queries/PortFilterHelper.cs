/*
 * Configures the FilterHelper for ports so that search words apply to the text columns Name and
 * UNLOCODE; the number and date column lists are empty.
 */
namespace LorreLor.Queries
{
    using System.Collections.Generic;
    using QueryFilters;

    public class PortFilterHelper : FilterHelper
    {
        protected override List<string> GetNumberFilterColumns()
        {
            return new List<string>();
        }

        /// <summary>
        /// All column fields that can be used for search
        /// </summary>        
        protected override List<string> GetTextFilterColumns()
        {
            return new List<string>() { "Name", "UNLOCODE" };
        }
        
        protected override List<string> GetDateFilterColumns()
        {
            return new List<string>();
        }
    }
}
