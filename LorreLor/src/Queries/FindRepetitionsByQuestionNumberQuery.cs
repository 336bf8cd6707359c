/*
 * Finds observations of the same question in the same template from other reports, newest
 * inspection first. Each row becomes a Repetition that records whether it came from the same
 * vessel and whether it is a deficiency.
 */
namespace LorreLor.Queries
{
    using System.Data;
    using System.Collections.Generic;
    using DisconnectedSystem.Entities;
    using Helpers;
    
    public class FindRepetitionsByQuestionNumberQuery : QueryBase<IEnumerable<Repetition>>
    {
        public string QuestionNumber { get; set; }
        public int Template { get; set; }
        public int ReportId { get; set; }
        public string Imo { get; set; }

        public override IEnumerable<Repetition> Execute()
        {
            var repetitions = new List<Repetition>();
            // Doubles single quotes so the number can sit inside a quoted literal in the filter; a
            // null number becomes an empty string.
            string escapedQuestionNumber = (QuestionNumber ?? string.Empty).Replace("'", "''");
            // Example: Template 5, QuestionNumber "2.1" and ReportId 42 give "TEMPLATE_ID= 5 AND
            // QuestionNo='2.1' AND Report_id<>'42'", which leaves out the report itself.
            string condition = string.Format("TEMPLATE_ID= {0} AND QuestionNo='{1}' AND Report_id<>'{2}'", Template, escapedQuestionNumber, ReportId);
            DataTable query = Datasource.read(this, "vw_all_observations", "Inspection_date DESC", condition, true);
            foreach (DataRow row in query.Rows)
            {
                var repetition = new Repetition
                                     {
                                         VesselName = ConvertHelper.ConvertToNullableString(row["Ship_Name"]),
                                         InspectionDate = ConvertHelper.ConvertToDate(row["Inspection_Date"]),
                                         InspectionPort = ConvertHelper.ConvertToString(row["Inspection_port"]),
                                         InspectorComment = ConvertHelper.ConvertToNullableString(row["inspector_comment"]),
                                         OwnerComment = ConvertHelper.ConvertToNullableString(row["owner_comment"]),
                                         RepetitionOnSameVessel = this.Imo == ConvertHelper.ConvertToNullableString(row["Lrn"]),
                                         IsDeficiency = ConvertHelper.ConvertToBoolean(row["reporting_visible"])
                                     };

                repetitions.Add(repetition);
            }
            return repetitions;
        }        
    }
}
