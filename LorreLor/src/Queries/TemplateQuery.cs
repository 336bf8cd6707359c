/*
 * Reads one template row from vw_liste_templates by TemplateId and maps it to a Template, or
 * returns EmptyTemplate when nothing matches.
 */
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class TemplateQuery : QueryBase<Template>
    {
        /// <summary>
        /// Defaults to 0 when it is never set, which puts "template_id=0" into the filter.
        /// </summary>
        public int TemplateId { get; set; }

        public override Template Execute()
        {
            const bool returnTable = true;
            var table = Datasource.read(this, "vw_liste_templates", "", "template_id=" + TemplateId, returnTable);

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                {
                    return new Template
                    {
                        TemplateId = ConvertHelper.ConvertToInteger(row["questiontemplate_reference_id"]),
                        TemplateName = row["template"] as string,
                        ReportTypeId = ConvertHelper.ConvertToInteger(row["report_type_id"]),
                        UseAsStandaloneType = ConvertHelper.ConvertToBoolean(row["UseAsStandaloneType"]),
                        StandaloneTypeCategoryId = ConvertHelper.ConvertToInteger(row["StandaloneTypeCategoryId"])
                    };
                }
            }
            return new EmptyTemplate();
        }
    }
}
