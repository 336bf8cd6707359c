/*
 * Loads one report type from vw_report_types by id and maps its row into a ReportType through
 * ReportTypeMapper. The mapper reads fixed columns directly but treats ActiveInShipClient and
 * Configuration as optional, so rows from tables lacking those columns still map. When no row
 * matches, the query returns an EmptyReportType instead of null.
 */
using System;
using System.Data;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Helpers;

namespace LorreLor.Queries
{
    public class ReportTypeMapper
    {
        public ReportType Map(DataRow dataRow)
        {
            var reportType = new ReportType
            {
                ReportTypeId = ConvertHelper.ConvertToInteger(dataRow["type_id"]),
                ReportTypeName = ConvertHelper.ConvertToNullableString(dataRow["report_type"]),
                UseDefaultReportStates = ConvertHelper.ConvertToBoolean(dataRow["UseDefaultStates"]),
                UiDescription = CreateReportTypeDefinitionFromXml(dataRow),
                DefaultTemplate = ConvertHelper.ConvertToNullableInteger(dataRow["default_template"]),
                ReportLayoutStyleCode = ConvertHelper.ConvertToNullableInteger(dataRow["def_code"]),
                ReportTypeCategoryId = ConvertHelper.ConvertToInteger(dataRow["reporttypecategoryid"]),
                ReportTypeCategoryName = ConvertHelper.ConvertToNullableString(dataRow["reporttypecategory"]),
                ReportTypeCategorySortOrder = ConvertHelper.ConvertToNullableInteger(dataRow["reporttypecategorysortorder"]),
                ReportTypeSortOrder = ConvertHelper.ConvertToNullableInteger(dataRow["reporttypesortorder"]),
                SingleObservationReport = ConvertHelper.ConvertToBoolean(dataRow["singleobservationreport"]),
            };

            // A table without an ActiveInShipClient column makes the report type count as active
            // in the ship client.
            if (dataRow.Table.Columns.Contains("ActiveInShipClient"))
            {
                reportType.IsShipclientActive = ConvertHelper.ConvertToBoolean(dataRow["ActiveInShipClient"]);
            }
            else
            {
                reportType.IsShipclientActive = true;
            }

            return reportType;
        }

        /// <summary>
        /// Returns a field-definition object even when Configuration is absent, blank or
        /// deserializes to null, so UiDescription is always set.
        /// </summary>
        private ViewDefinition.ReportTypeFieldDefinitions CreateReportTypeDefinitionFromXml(DataRow row)
        {
            var reportFieldDefinition = new ViewDefinition.ReportTypeFieldDefinitions();

            if (row.Table.Columns.Contains("Configuration"))
            {
                var config = ConvertHelper.ConvertToNullableString(row["Configuration"]);
                if (!string.IsNullOrWhiteSpace(config))
                {
                    // The empty definition is passed in together with the text and is replaced by
                    // the result, and a null result is caught below.
                    reportFieldDefinition = DisconnectedSystem.Helper.SerializationHelper.Deserialize(config, reportFieldDefinition);
                }
            }
            if (reportFieldDefinition == null)
            {
                return new ViewDefinition.ReportTypeFieldDefinitions();
            }

            return reportFieldDefinition;
        }
    }

    public class ReportTypeQuery : QueryBase<ReportType>
    {
        public int? ReportTypeId { get; set; }

        public override ReportType Execute()
        {
            const bool returnTable = true;
            // A null ReportTypeId concatenates as an empty string, which gives the filter
            // "type_id=".
            var table = Datasource.read(this, "vw_report_types", "", "type_id=" + ReportTypeId, returnTable);
            var mapper = new ReportTypeMapper();
            // If several rows match, only the first one is mapped.
            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                {
                    return mapper.Map(row);
                }
            }
            return new EmptyReportType();
        }
    }
}
