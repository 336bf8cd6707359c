/*
 * Turns raw audit-log column names and stored values into the labels and text shown to users for
 * one report type. ConvertDbValueToReadableValue rewrites flag columns to Yes or No and date
 * columns to date text, passing other values through. ColumnTranslation maps known columns to
 * fixed labels or to descriptions from the report type's field definitions. Both match column
 * names case-insensitively and return unknown input as given.
 */
using LorreLor.Helpers;
using LorreLor.ViewDefinition;

namespace LorreLor.DatabaseLog
{
    public class ReportTypeFieldTranslator
    {
        private readonly ReportTypeFieldDefinitions _definition;

        public ReportTypeFieldTranslator(ReportTypeFieldDefinitions definition)
        {
            _definition = definition;
        }

        /// <summary>
        /// columnName must not be null, since it is lowercased first; FindDatabaseLogQuery only
        /// passes names that passed its blank check.
        /// </summary>
        public string ConvertDbValueToReadableValue(string columnName, string value)
        {
            switch (columnName.ToLower())
            {
                case "reporting_visible":
                    // Only the exact text '0' counts as false; any other value, including empty or
                    // null, gives 'Yes'.
                    if (value == "0")
                        return "No";
                    return "Yes";
                case "reviewneeded":
                    // The mapping is inverted here: '0' shows as 'Yes', which pairs with the
                    // 'Report is approved' label from ColumnTranslation.
                    if (value == "0")
                        return "Yes";
                    return "No";
                case "isarchived":
                    if (value == "0")
                        return "No";
                    return "Yes";
                case "inspection_date":
                case "next_inspection_date":
                case "targetdate":
                case "close":
                    // Date columns are parsed and reformatted, so old and new values compare and
                    // display as date text.
                    return value.ConvertToDate().ToDateString();
                default:
                    return value;
            }
        }

        public string ColumnTranslation(string columnName)
        {
            // Without definitions, or for a blank name, the name is returned unchanged.
            if(_definition==null)
                return columnName;
            if(string.IsNullOrWhiteSpace(columnName))
                return columnName;
            // Matching ignores case and surrounding spaces, but the default returns the original
            // string untouched, so a column such as ModifiedBy keeps its exact spelling for later
            // lookups.
            switch (columnName.ToLower().Trim())
            {
                case "report_id":
                    return "ReportId";
                case "ismcategory":
                    return "ISM category";
                case "lrn":
                    return "IMO";
                case "reporting_visible":
                    return "deficiency";
                case "inspection_date":
                    // Report-specific fields take their label from the definitions, so the same
                    // column can read differently for each report type.
                    return _definition.InspectionDate.Description;
                case "inspection_port":
                    return _definition.InspectionPort.Description;
                case "next_inspection_date":
                    return _definition.NextInspectionDate.Description;
                case "template":
                    return _definition.Template.Description;
                case "inspector_name":
                    return _definition.Inspector.Description;
                case "inspection_cost":
                    return _definition.InspectionCost.Description;
                case "comments":
                    return _definition.Comment.Description;
                case "field1":
                    return _definition.FlexibleField1.Description;
                case "field2":
                    return _definition.FlexibleField2.Description;
                case "field3":
                    return _definition.FlexibleField3.Description;
                case "internalnumb":
                    return _definition.InternalNumber.Description;
                case "isarchived":
                    // Flag and action columns without a definition entry get fixed English labels.
                    return "Archived report";
                case "reviewneeded":
                    return "Report is approved";
                
                case "owner_comment":
                    return _definition.OwnerComment.Description;
                case "inspector_comment":
                    return _definition.InspectorComment.Description;


                case "suggested_action":
                    return _definition.SuggestedCorrectiveAction.Description;
                case "immediate_action":
                    return _definition.ImmediateAction.Description;
                case "preventive_action":
                    return "Preventive Action";
                    

                case "question_no":
                    return _definition.QuestionNumber.Description;
                case "root_cause":
                    return _definition.RootCause.Description;
                case "fup":
                    return "Follow up required";
                case "close":
                    return _definition.CloseOutDate.Description;
                case "closeoutdateresponsible":
                    return _definition.CloseOutDateResponsible.Description;
                case "targetdate":
                    return _definition.TargetDate.Description;
                case "targetdateresponsible":
                    return _definition.TargetDateResponsible.Description;

                case "direct_causes_text":
                    return _definition.DirectCauses.Description;
                case "cause":
                    return _definition.Cause.Description;
                default:
                    return columnName;
            }
        }
    }
}
