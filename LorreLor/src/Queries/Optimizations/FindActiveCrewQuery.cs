/*
 * Builds a reduced crew table from vw_liste_crew. It keeps only people who are the company
 * representative on any usable report, or who are among the two most recent distinct masters,
 * first officers, second officers or chief engineers of a currently active ship. Report rows from
 * vw_reports become CrewInformation objects, filtered by ContainsData, and one PeopleInformation
 * per role collects the ids for each ship. The shared executiveIds list grows through
 * AddPersonInformationToCrewList and is then used to prune the crew table. Execute is not
 * supported, so callers use GetOptimizedCrewTable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;

namespace LorreLor.Queries.Optimizations
{
    public class FindActiveCrewQuery : QueryBase<List<CrewMemberStorage>>
    {
        /// <summary>
        /// Each ship's Imo is matched against the lrn value of every report, and only matching
        /// reports feed the per-role searches.
        /// </summary>
        private readonly Collection<Ship> _currentlyActiveShips;

        public FindActiveCrewQuery(Collection<Ship> currentlyActiveShips)
        {
            this._currentlyActiveShips = currentlyActiveShips;
        }

        public DataTable GetOptimizedCrewTable()
        {
            DataTable reportsTable = Datasource.read("FindActiveCrewQuery", "vw_reports", "", "", true);

            List<CrewInformation> currentlyActiveCrewInformation = new List<CrewInformation>();
            foreach (DataRow row in reportsTable.Rows)
            {
                var reportCrew = new CrewInformation
                {
                    Imo = ConvertHelper.ConvertToString(row["lrn"]),
                    InspectionDate = ConvertHelper.ConvertToNullableDate(row["inspection_date"]),

                    CompanyRepresentativeId = ConvertHelper.ConvertToNullableInteger(row["owner_rep_id"]),
                    MasterId = ConvertHelper.ConvertToNullableInteger(row["master_id"]),
                    FirstOfficerId = ConvertHelper.ConvertToNullableInteger(row["1stofficer_id"]),
                    SecondOfficerId = ConvertHelper.ConvertToNullableInteger(row["2ndofficer_id"]),
                    ChiefEngineerId = ConvertHelper.ConvertToNullableInteger(row["chief_eng_id"]),
                };
                if (reportCrew.ContainsData())
                {
                    currentlyActiveCrewInformation.Add(reportCrew);
                }
            }

            List<CrewInformation> orderedByImo = currentlyActiveCrewInformation.OrderBy(order => order.Imo).ToList();


            // Seeds the keep-list with every distinct representative id from usable reports,
            // whatever ship the report belongs to.
            var executiveIds = currentlyActiveCrewInformation.Where(@where => @where.ContainsCompanyRepresentative()).Select(proj => proj.CompanyRepresentativeId).Distinct().ToList();

            foreach (var currentShip in this._currentlyActiveShips)
            {
                // Sorting newest inspection first makes the ids collected below come from the most
                // recent reports.
                IOrderedEnumerable<CrewInformation> currentShipCrew = orderedByImo.Where(find => find.Imo == currentShip.Imo).OrderByDescending(order => order.InspectionDate);

                // Each search keeps at most two distinct non-zero ids. For example, masters 11,
                // 11, 12, 13 over four reports, newest first, yield 11 and 12.
                PeopleInformation masterSearch = new PeopleInformation(2);
                PeopleInformation firstOfficerSearch = new PeopleInformation(2);
                PeopleInformation secondOfficerSearch = new PeopleInformation(2);
                PeopleInformation chiefEngineerSearch = new PeopleInformation(2);

                foreach (var crewInformation in currentShipCrew)
                {
                    masterSearch.AddId(crewInformation.MasterId);
                    firstOfficerSearch.AddId(crewInformation.FirstOfficerId);
                    secondOfficerSearch.AddId(crewInformation.SecondOfficerId);
                    chiefEngineerSearch.AddId(crewInformation.ChiefEngineerId);

                    // Stops scanning older reports once all four roles hold two ids. A role with
                    // fewer distinct people just keeps every id it found.
                    if (masterSearch.CounterReached() && firstOfficerSearch.CounterReached() && secondOfficerSearch.CounterReached() && chiefEngineerSearch.CounterReached())
                    {
                        break;
                    }
                }

                AddPersonInformationToCrewList(masterSearch, executiveIds);
                AddPersonInformationToCrewList(firstOfficerSearch, executiveIds);
                AddPersonInformationToCrewList(secondOfficerSearch, executiveIds);
                AddPersonInformationToCrewList(chiefEngineerSearch, executiveIds);
            }

            var crewTable = Datasource.read("FindActiveCrewQuery", "vw_liste_crew", "", "", true);
            // Walks backwards so that removing a row does not shift the rows still to be visited.
            for (int i = crewTable.Rows.Count - 1; i >= 0; i--)
            {
                DataRow row = crewTable.Rows[i];
                // crew_id is converted to int and checked against the int? list, where it is
                // lifted to a nullable value for Contains.
                if (executiveIds.Contains(ConvertHelper.ConvertToInteger(row["crew_id"])) == false)
                {
                    crewTable.Rows.Remove(row);
                }
            }

            // The rank and customer_id columns are dropped from the table handed back to the
            // caller.
            crewTable.Columns.Remove(crewTable.Columns["rank"]);
            crewTable.Columns.Remove(crewTable.Columns["customer_id"]);

            return crewTable;
        }

        /// <summary>
        /// Appends each collected id to the shared list unless it is already there, so the list
        /// keeps one entry per person.
        /// </summary>
        private static void AddPersonInformationToCrewList(PeopleInformation personInformation, List<int?> completeCrewList)
        {
            int[] personInformationIds = personInformation.GetIds();
            foreach (var personId in personInformationIds)
            {
                if (completeCrewList.Contains(personId) == false)
                {
                    completeCrewList.Add(personId);
                }
            }
        }

        /// <summary>
        /// Throws NotSupportedException, because this query's result comes only from
        /// GetOptimizedCrewTable.
        /// </summary>
        public override List<CrewMemberStorage> Execute()
        {
            throw new NotSupportedException();
        }
    }
}
