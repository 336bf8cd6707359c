/*
 * Fills the lookup views and checks that query objects turn ids into records, and that unknown,
 * missing or malformed ids give the matching Empty* record instead of null. TranslationMapper is
 * checked as the name-only path over the same views; it returns an empty string for an unknown or
 * null id. CrewQuery resolves several role ids in one call, each against vw_liste_crew.
 */
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Mappers;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Ids to records and names.
    /// </summary>
    public class RecordQueryTests
    {
        /// <summary>
        /// One row per lookup view, plus five crew rows for the CrewQuery roles. Every test calls
        /// this first, since the views are shared.
        /// </summary>
        private static void FillRecords()
        {
            TestApplication.Fill("vw_ships", Row("lrn", "9123456", "ship_name", "Nordic Star", "ship_type", "Tanker", "ship_manager", "Blue Seas", "ship_mgr_id", 8));
            TestApplication.Fill("vw_liste_insp_status", Row("status_id", 3, "status", "Approved"));
            // The template row's questiontemplate_reference_id (50) differs from its template_id
            // (5). The assertions show which one ends up in the record.
            TestApplication.Fill("vw_liste_templates", Row("template_id", 5, "questiontemplate_reference_id", 50, "template", "VIQ 7", "report_type_id", 2, "UseAsStandaloneType", true, "StandaloneTypeCategoryId", 4));
            TestApplication.Fill("vw_report_types", Row("type_id", 2, "report_type", "SIRE", "reporttypesortorder", 1, "singleobservationreport", true));
            TestApplication.Fill("vw_liste_oil_majors", Row("company_id", 7, "company_name", "PetroOne"));
            TestApplication.Fill("vw_liste_psc_organisations", Row("psc_org_id", 9, "psc_org_name", "Paris MOU"));
            TestApplication.Fill("vw_liste_psc_authorities", Row("psc_auth_id", 4, "psc_auth_name", "Hamburg PSC", "psc_org_id", 9));
            TestApplication.Fill("vw_liste_inspectors", Row("Inspector_ID", 6, "Name", "Berg, Anna"));
            TestApplication.Fill("vw_liste_crew", Row("CREW_ID", 21, "Name", "Master Moe"), Row("CREW_ID", 22, "Name", "Chief Mate"), Row("CREW_ID", 23, "Name", "Second Mate"),
                Row("CREW_ID", 24, "Name", "Chief Engineer"), Row("CREW_ID", 25, "Name", "Superintendent"));
        }

        [Fact]
        public void IdsGiveTheirRecordsAndNames()
        {
            FillRecords();

            var ship = new ShipQuery { Imo = "9123456" }.Execute();
            // "ship_manager" maps to ShipManagerName, and "ship_mgr_id" to ShipManagerId.
            Assert.Equal("9123456 Nordic Star Tanker Blue Seas 8", string.Join(" ", ship.Imo, ship.ShipName, ship.ShipType, ship.ShipManagerName, ship.ShipManagerId));
            Assert.Equal("Approved", new StatusQuery { StatusId = 3 }.Execute().StatusName);
            var template = new TemplateQuery { TemplateId = 5 }.Execute();
            // Queried by id 5, the record's TemplateId is 50, the questiontemplate_reference_id,
            // not the template_id.
            Assert.Equal("50 VIQ 7 2 True 4", string.Join(" ", template.TemplateId, template.TemplateName, template.ReportTypeId, template.UseAsStandaloneType, template.StandaloneTypeCategoryId));
            var reportType = new ReportTypeQuery { ReportTypeId = 2 }.Execute();
            Assert.Equal("2 SIRE 1 True", string.Join(" ", reportType.ReportTypeId, reportType.ReportTypeName, reportType.ReportTypeSortOrder, reportType.SingleObservationReport));
            Assert.Equal("7 PetroOne", Join(new OilMajorQuery { OilMajorId = 7 }.Execute()));
            Assert.Equal("9 Paris MOU", Join(new PscOrganisationQuery { PscOrganistationId = 9 }.Execute()));
            Assert.Equal("4 Hamburg PSC 9", Join(new PscAuthorityQuery { PscAuthorityId = 4 }.Execute()));
            Assert.Equal("6 Berg, Anna", Join(new InspectorQuery { InspectorId = 6 }.Execute()));

            // Each role id is looked up on its own, so every role gets its own crew row.
            var crew = new CrewQuery { MasterId = 21, FirstOfficerId = 22, SecondOfficerId = 23, ChiefEngineerId = 24, CompanyRepresentativeId = 25 }.Execute();
            Assert.Equal("Master Moe,Chief Mate,Second Mate,Chief Engineer,Superintendent", string.Join(",", crew.Master.PersonName,
                crew.FirstOfficer.PersonName, crew.SecondOfficer.PersonName, crew.ChiefEngineer.PersonName, crew.CompanyRepresentative.PersonName));

            // The names come from the same rows, looked up by id only.
            Assert.Equal("Nordic Star VIQ 7 PetroOne Paris MOU Hamburg PSC Approved", string.Join(" ", TranslationMapper.GetVesselName("9123456"),
                TranslationMapper.GetTemplateName(5), TranslationMapper.GetOilMajorName(7), TranslationMapper.GetPscOrganisationName(9),
                TranslationMapper.GetPscAuthorityName(4), TranslationMapper.GetStatusName(3)));
        }

        /// <summary>
        /// null, a value with text in front of the digits, and a well-formed but unknown number all
        /// give EmptyShip.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("IMO 9123456")]
        [InlineData("9999999")]
        public void AMissingMalformedOrUnknownImoGivesTheEmptyShip(string imo)
        {
            FillRecords();

            Assert.IsType<EmptyShip>(new ShipQuery { Imo = imo }.Execute());
        }

        [Fact]
        public void UnknownIdsGiveTheEmptyRecordsAndNoIdGivesNoName()
        {
            FillRecords();

            Assert.IsType<EmptyStatus>(new StatusQuery { StatusId = 99 }.Execute());
            Assert.IsType<EmptyTemplate>(new TemplateQuery { TemplateId = 99 }.Execute());
            Assert.IsType<EmptyReportType>(new ReportTypeQuery { ReportTypeId = 99 }.Execute());
            Assert.IsType<EmptyOilMajor>(new OilMajorQuery { OilMajorId = 99 }.Execute());
            Assert.IsType<EmptyPscOrganisation>(new PscOrganisationQuery { PscOrganistationId = 99 }.Execute());
            Assert.IsType<EmptyPscAuthority>(new PscAuthorityQuery { PscAuthorityId = 99 }.Execute());
            Assert.IsType<EmptyInspector>(new InspectorQuery { InspectorId = 99 }.Execute());
            // An unknown id gives an empty name, and each nullable id passed as null also gives an
            // empty name.
            Assert.Equal(string.Empty, TranslationMapper.GetStatusName(99));
            Assert.Equal(string.Empty, TranslationMapper.GetTemplateName(null) + TranslationMapper.GetOilMajorName(null)
                + TranslationMapper.GetPscOrganisationName(null) + TranslationMapper.GetPscAuthorityName(null) + TranslationMapper.GetStatusName(null));
        }

        [Fact]
        public void CrewRolesWithoutOrWithAnUnknownIdHoldAnEmptyPerson()
        {
            FillRecords();

            // One crew id may fill two roles. An unknown id (99) and a role left unset both give
            // EmptyPerson.
            var crew = new CrewQuery { MasterId = 21, ChiefEngineerId = 21, SecondOfficerId = 99 }.Execute();

            Assert.Equal("Master Moe", crew.Master.PersonName);
            Assert.Equal("Master Moe", crew.ChiefEngineer.PersonName);
            Assert.IsType<EmptyPerson>(crew.FirstOfficer);
            Assert.IsType<EmptyPerson>(crew.SecondOfficer);
            Assert.IsType<EmptyPerson>(crew.CompanyRepresentative);
        }

        /// <summary>
        /// Flattens each record into a space-separated string so one assertion checks all its
        /// fields.
        /// </summary>
        private static string Join(OilMajor o) { return o.OilMajorId + " " + o.OilMajorName; }
        private static string Join(PscOrganisation o) { return o.PscOrganisationId + " " + o.PscOrganisationName; }
        private static string Join(PscAuthority a) { return a.PscAuthorityId + " " + a.PscAuthorityName + " " + a.PscOrganisationId; }
        private static string Join(Inspector i) { return i.InspectorId + " " + i.InspectorName; }
    }
}
