/*
 * Reads templates from vw_liste_templates, passing "template" and optionally filtering to active
 * ones, and maps each row into a Template.
 */
using System.Collections.ObjectModel;
using LorreLor.Helpers;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;

namespace LorreLor.Queries
{
    public class FindAllTemplatesQuery : QueryBase<Collection<Template>>
    {
        public bool ReturnOnlyActiveTemplates{get;set;}
      
        public override Collection<Template> Execute()
        {
            string filter = string.Empty;
            if (ReturnOnlyActiveTemplates)
            {
                // The filter starts empty, so this yields just the active condition.
                filter = filter.AddWithSeperator("active = 1", " and ");
            }

            DataTable datatable = Datasource.read(this, @"vw_liste_templates", @"template", filter);
            Collection<Template> result = new Collection<Template>();

            if (datatable.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in datatable.Rows)
                {
                    // Ids, report type and category id default to 0, and the standalone flag
                    // defaults to false, when their values cannot be converted.
                    result.Add(new Template()
                    {
                        TemplateId = ConvertHelper.ConvertToInteger(row["questiontemplate_reference_id"], 0),
                        TemplateName = row["template"] as string,
                        ReportTypeId = ConvertHelper.ConvertToInteger(row["report_type_id"], 0),
                        UseAsStandaloneType = ConvertHelper.ConvertToBoolean(row["UseAsStandaloneType"], false),
                        StandaloneTypeCategoryId = ConvertHelper.ConvertToInteger(row["StandaloneTypeCategoryId"],0)
                    });
                }

                return result;
            }

            // An empty read does not give an empty list: callers always get at least one item, an
            // EmptyTemplate placeholder.
            return new Collection<Template> {new EmptyTemplate()};
        }
    }
}
