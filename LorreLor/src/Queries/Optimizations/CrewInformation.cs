/*
 * Carries the ship Imo, inspection date and five optional crew ids taken from one report row, and
 * answers whether that row is usable. Both checks reject a row whose Imo is blank or whose
 * inspection date is missing before they look at any id.
 */
using System;
using LorreLor.Helpers;

namespace LorreLor.Queries.Optimizations
{
    public class CrewInformation
    {
        public int? CompanyRepresentativeId { get; set; }

        public int? MasterId { get; set; }

        public int? FirstOfficerId { get; set; }

        public int? SecondOfficerId { get; set; }

        public int? ChiefEngineerId { get; set; }

        public string Imo { get; set; }

        public DateTime? InspectionDate { get; set; }

        /// <summary>
        /// Tests only HasValue, so a company representative id of 0 still returns true here, while
        /// ContainsData would not count it.
        /// </summary>
        public bool ContainsCompanyRepresentative()
        {
            if (string.IsNullOrWhiteSpace(Imo) || InspectionDate.HasValue == false)
            {
                return false;
            }

            if (CompanyRepresentativeId.HasValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true as soon as any of the five ids passes IntegerHelper.IsNotNullOrZero, and
        /// false if none does. The order of the checks does not change the result.
        /// </summary>
        public bool ContainsData()
        {
            if (string.IsNullOrWhiteSpace(Imo) || InspectionDate.HasValue == false)
            {
                return false;
            }

            if (IntegerHelper.IsNotNullOrZero(CompanyRepresentativeId))
            {
                return true;
            }
            
            if (IntegerHelper.IsNotNullOrZero(MasterId))
            {
                return true;
            }

            if (IntegerHelper.IsNotNullOrZero(FirstOfficerId))
            {
                return true;
            }

            if (IntegerHelper.IsNotNullOrZero(SecondOfficerId))
            {
                return true;
            }

            if (IntegerHelper.IsNotNullOrZero(ChiefEngineerId))
            {
                return true;
            }

            return false;
        }
    }
}
