/*
 * Checks the lookup-list queries of the report and finding forms, each of which reads one view
 * filled by the test, for the rows returned, their order and their filters. Most lists come back
 * ordered by id, name or sort order, while severities follow a fixed order by name. Report types
 * always drop inactive rows and templates do so on request. Responsibles and virtual folders can
 * be narrowed by a name.
 */
using System.Linq;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The lookup lists of the report and finding forms.
    /// </summary>
    public class LookupListTests
    {
        [Fact]
        public void LookupListsHoldTheRowsOfTheirViews()
        {
            // Causes are filled as ids 2 then 1 and expected as 1 then 2, so the query orders them
            // by id.
            TestApplication.Fill("vw_liste_cause", Row("cause_id", 2, "cause_description", "Training"), Row("cause_id", 1, "cause_description", "Maintenance"));
            TestApplication.Fill("vw_liste_acceptance_text", Row("ACCEPTED_ID", 4, "ACCEPTANCE", "Accepted"));
            TestApplication.Fill("vw_gen_reference", Row("gen_ref_id", 6, "gen_ref_text", "SOLAS"));
            TestApplication.Fill("vw_liste_responsibility", Row("responsibility_id", 3, "resp_description", "Deck"));
            TestApplication.Fill("vw_liste_ship_type", Row("SHIP_TYPE", "Tanker", "SHIP_TYPE_CODE", "T", "vetting_active", true));
            TestApplication.Fill("vw_ship_manager", Row("SHIP_MGR_ID", 8, "SHIP_MANAGER", "Blue Seas"));
            // Categories come back ordered by sort order rather than by id, so Safety with 1 comes
            // before Vetting with 3.
            TestApplication.Fill("vw_report_type_categories", Row("ReportTypeCategoryId", 1, "ReportTypeCategory", "Vetting", "ReportTypeCategorySortOrder", 3),
                Row("ReportTypeCategoryId", 2, "ReportTypeCategory", "Safety", "ReportTypeCategorySortOrder", 1));

            Assert.Equal(new[] { "1 Maintenance", "2 Training" }, new FindAllCauseQuery().Execute().Select(c => c.CauseId + " " + c.CauseName));
            Assert.Equal("4 Accepted", new FindAllAcceptancesQuery().Execute().Select(a => a.AcceptanceId + " " + a.AcceptanceText).Single());
            Assert.Equal("6 SOLAS", new FindAllGeneralReferencesQuery().Execute().Select(g => g.GeneralReferenceId + " " + g.GeneralReferenceName).Single());
            Assert.Equal("3 Deck", new FindAllResponsibilityQuery().Execute().Select(r => r.ResponsibilityId + " " + r.ResponsibilityName).Single());
            Assert.Equal("T Tanker True", new FindAllShipTypesQuery().Execute().Select(s => s.VesselTypeCode + " " + s.VesselType + " " + s.VettingActive).Single());
            Assert.Equal("8 Blue Seas", new FindAllShipManagersQuery().Execute().Select(m => m.ShipManagerId + " " + m.ShipManagerName).Single());
            Assert.Equal(new[] { "2 Safety", "1 Vetting" }, new FindAllReportTypeCategories().Execute().Select(c => c.ReportTypeCategoryId + " " + c.ReportTypeCategoryName));
            // No view is filled here for ISM categories or PSC action items. Both are checked
            // against a fixed result: six categories in the order shown, and 28 action codes,
            // where id 11 is named "30".
            Assert.Equal(new[] { 0, 1, 2, 5, 3, 4 }, new FindAllIsmCategoryQuery().Execute().Select(c => c.Id));
            var actionCodes = new FindAllPscActionItemsQuery().Execute();
            Assert.Equal(28, actionCodes.Count);
            Assert.Equal("30", actionCodes.Single(c => c.Id == 11).PscActionCodeName);
        }

        [Fact]
        public void SeveritiesComeHighMediumLowThenOthersOrByIdInTheFullList()
        {
            // Severity 4 has no description, and 5 has " MEDIUM " with padding and in upper case.
            TestApplication.Fill("vw_liste_severity", Row("severity_id", 1, "severity_description", "Low"), Row("severity_id", 2, "severity_description", "Critical"),
                Row("severity_id", 3, "severity_description", "High"), Row("severity_id", 4), Row("severity_id", 5, "severity_description", " MEDIUM "));

            // The short list puts High, Medium and Low first, matching 5 despite its padding and
            // case, then the rest by id: 3, 5, 1, then 2 and 4.
            Assert.Equal(new[] { 3, 5, 1, 2, 4 }, new FindAllSeverityQuery().Execute().Select(s => s.SeverityId));
            // The full list keeps id order and the names exactly as stored, including the null and
            // the padding.
            Assert.Equal(new[] { "Low", "Critical", "High", null, " MEDIUM " }, new FindAllSeveritiesQuery().Execute().Select(s => s.SeverityName));
        }

        /// <summary>
        /// Inactive type 4 is always left out. The rest are ordered by sort order, then name, so
        /// Audit and PSC with 1 come before SIRE with 2. Only PSC is dropped when only ship client
        /// types are wanted.
        /// </summary>
        [Theory]
        [InlineData(false, "Audit,PSC,SIRE")]
        [InlineData(true, "Audit,SIRE")]
        public void ReportTypesAreTheActiveOnesBySortOrderThenName(bool onlyShipclient, string expected)
        {
            TestApplication.Fill("vw_report_types",
                Row("type_id", 1, "report_type", "SIRE", "reporttypesortorder", 2, "ActiveInShipClient", true, "active", true),
                Row("type_id", 2, "report_type", "PSC", "reporttypesortorder", 1, "ActiveInShipClient", false, "active", true),
                Row("type_id", 3, "report_type", "Audit", "reporttypesortorder", 1, "ActiveInShipClient", true, "active", true),
                Row("type_id", 4, "report_type", "Old", "reporttypesortorder", 0, "ActiveInShipClient", true, "active", false));

            var types = new FindAllReportTypesQuery { ShowOnlyShipclientReports = onlyShipclient }.Execute();

            Assert.Equal(expected, string.Join(",", types.Select(t => t.ReportTypeName)));
        }

        [Fact]
        public void TemplatesAreOnlyTheActiveOnesWhenAskedAndAnEmptyTemplateWhenThereIsNone()
        {
            TestApplication.Fill("vw_liste_templates",
                Row("template_id", 1, "questiontemplate_reference_id", 11, "template", "VIQ 7", "report_type_id", 1, "UseAsStandaloneType", true, "StandaloneTypeCategoryId", 2, "active", true),
                Row("template_id", 2, "questiontemplate_reference_id", 12, "template", "VIQ 6", "report_type_id", 1, "active", false));

            // All templates are listed by name, including inactive ones.
            Assert.Equal(new[] { "VIQ 6", "VIQ 7" }, new FindAllTemplatesQuery().Execute().Select(t => t.TemplateName));
            var active = new FindAllTemplatesQuery { ReturnOnlyActiveTemplates = true }.Execute().Single();
            // The template id returned is 11, the row's questiontemplate_reference_id, not its
            // template_id of 1.
            Assert.Equal("11 VIQ 7 1 True 2", string.Join(" ", active.TemplateId, active.TemplateName, active.ReportTypeId, active.UseAsStandaloneType, active.StandaloneTypeCategoryId));

            // Filling the view with no rows makes the query return a single EmptyTemplate instead
            // of an empty list.
            TestApplication.Fill("vw_liste_templates");
            Assert.IsType<global::LorreLor.DisconnectedSystem.Entities.EmptyTemplate>(new FindAllTemplatesQuery().Execute().Single());
        }

        [Fact]
        public void ResponsiblesAreTheActiveOnesOptionallyByUserName()
        {
            TestApplication.Fill("vw_liste_responsible", Row("responsible_id", 2, "Responsible", "O'Neil", "active", true),
                Row("responsible_id", 1, "Responsible", "Smith", "active", true), Row("responsible_id", 3, "Responsible", "Gone", "active", false));

            // Inactive Gone is left out and the others come in id order: Smith with 1 before
            // O'Neil with 2.
            Assert.Equal(new[] { "1 Smith", "2 O'Neil" }, new FindAllResponsiblesQuery().Execute().Select(p => p.PersonId + " " + p.PersonName));
            // A name containing an apostrophe still finds its row, while an inactive person's name
            // finds nothing.
            Assert.Equal(2, new FindAllResponsiblesQuery { UserName = "O'Neil" }.Execute().Single().PersonId);
            Assert.Empty(new FindAllResponsiblesQuery { UserName = "Gone" }.Execute());
        }

        [Fact]
        public void VirtualFoldersAreTheChildrenOfTheGivenParentOptionallyByName()
        {
            TestApplication.Fill("vw_virtual_document_directories", Row("VirtualDirectoryId", 1, "VirtualDirectoryName", "Ships"),
                Row("VirtualDirectoryId", 2, "ParentDirectoryId", 1, "VirtualDirectoryName", "Tanker"), Row("VirtualDirectoryId", 3, "ParentDirectoryId", 1, "VirtualDirectoryName", "Bulk"));

            // With no parent given, only folder 1, which has no parent, is returned. Its empty
            // ParentId leaves "1 - Ships" in the joined text.
            Assert.Equal("1 - Ships", new FindAllVirtualFoldersQuery().Execute().Select(f => f.Id + " " + f.ParentId + "- " + f.Name).Single());
            // The children of folder 1 are ordered by name, Bulk before Tanker.
            Assert.Equal(new[] { "Bulk", "Tanker" }, new FindAllVirtualFoldersQuery { ParentFolderId = 1 }.Execute().Select(f => f.Name));
            Assert.Equal(2, new FindAllVirtualFoldersQuery { ParentFolderId = 1, FolderName = "Tanker" }.Execute().Single().Id);
        }
    }
}
