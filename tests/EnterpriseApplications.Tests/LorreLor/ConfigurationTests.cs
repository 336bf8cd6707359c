/*
 * Tests configuration read from the test views. It covers the client configuration from user data
 * or a cached table and the layout and chapter rules of the report-type oracle. It also covers
 * field definitions merged from a report type's XML over the defaults, error counting and the next
 * inspection date.
 */
using System;
using System.Data;
using LorreLor.Configuration;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.Queries;
using LorreLor.ViewDefinition;
using log4net;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;
using Oracle = LorreLor.ReportTypeOracle.ReportTypeOracle;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The client configuration, the report-type rules and field definitions, form errors.
    /// </summary>
    public class ConfigurationTests
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ConfigurationTests));

        [Fact]
        public void ClientConfigurationIsReadFromTheUserData()
        {
            // DefaultTargetDateDays arrives as TargetDateStandardDayInterval, and a set password
            // turns on UpdateProtectionEnabled.
            TestApplication.Fill("vw_userdata", Row("Client_Name", "Acme", "ShipclientEnabled", true, "DefaultTargetDateDays", 21,
                "UpdateProtectionPassword", "secret", "AllowCloseOutFromShipclient", true));

            var configuration = new ConfigurationQuery(Logger).Execute();

            Assert.Equal(new object[] { "Acme", true, 21, true, true, false }, new object[] { configuration.ClientName, configuration.ShipclientEnabled,
                configuration.TargetDateStandardDayInterval, configuration.UpdateProtectionEnabled, configuration.AllowCloseOutFromShipclient, configuration.DocumentManagementEnabled });
        }

        [Fact]
        public void CachedTableWithoutAColumnGivesItsDefaultAndAnEmptyTableTheEmptyConfiguration()
        {
            var cached = new DataTable();
            cached.Columns.Add("Client_Name");
            cached.Rows.Add("Cached");

            // The cached table is read instead of the view and lacks every column but Client_Name,
            // so the rest take their defaults.
            var configuration = new ConfigurationQuery(Logger, cached).Execute();
            // A view with no rows makes the next query return the empty configuration.
            TestApplication.Fill("vw_userdata");

            Assert.Equal(new object[] { "Cached", true, 14, true }, new object[] { configuration.ClientName, configuration.DocumentManagementEnabled,
                configuration.TargetDateStandardDayInterval, configuration.AllowDeficiencyFlagToChangeFromShipclient });
            Assert.IsType<EmptyClientConfiguration>(new ConfigurationQuery(Logger).Execute());
        }

        [Theory]
        [InlineData(120, 6, 13, true)]
        [InlineData(121, 7, 60, true)]
        [InlineData(122, 3, 3, false)]
        [InlineData(123, null, 123, true)]
        public void LayoutStyleOfTheReportTypeDecidesChapters(int reportTypeId, int? layoutCode, int expectedLayout, bool chapters)
        {
            TestApplication.Fill("vw_report_types", Row("type_id", reportTypeId, "report_type", "Vetting", "def_code", layoutCode));

            Assert.Equal(expectedLayout, Oracle.GetReportLayoutStyleCode(reportTypeId));
            Assert.Equal(chapters, Oracle.ShouldChaptersBeUsedInObservationView(reportTypeId));
        }

        [Fact]
        public void LayoutEightAllowsTextInChaptersWhereTheReportTypeWouldNot()
        {
            // Type 13 has layout code 8; type 20 has none.
            TestApplication.Fill("vw_report_types", Row("type_id", 13, "def_code", 8), Row("type_id", 20));

            Assert.True(Oracle.CanTextBeSavedInChaptersInThisReportType(13));
            Assert.False(Oracle.CanTextBeSavedInChaptersInThisReportType(20));
        }

        [Fact]
        public void FieldDefinitionsComeFromTheConfigurationXmlOverTheDefaults()
        {
            TestApplication.Fill("vw_report_types",
                Row("type_id", 130, "Configuration", "<ReportTypeFieldDefinitions><OilMajor><Description>Charterer</Description><Active>true</Active>"
                    + "<Required>false</Required></OilMajor></ReportTypeFieldDefinitions>"),
                Row("type_id", 131));

            // The XML only names OilMajor, so all other fields, such as Vessel, keep their default
            // descriptions.
            var configured = new ReportTypeQuery { ReportTypeId = 130 }.Execute().UiDescription;
            var plain = new ReportTypeQuery { ReportTypeId = 131 }.Execute().UiDescription;

            Assert.Equal(new object[] { "Charterer", true, false }, new object[] { configured.OilMajor.Description, configured.OilMajor.Active, configured.OilMajor.Required });
            Assert.Equal("Vessel Name", configured.Vessel.Description);
            // Without configuration OilMajor has its defaults: described "Oil Major", inactive,
            // required.
            Assert.Equal(new object[] { "Oil Major", false, true }, new object[] { plain.OilMajor.Description, plain.OilMajor.Active, plain.OilMajor.Required });
        }

        [Fact]
        public void ErrorCountLeavesOutClearedErrors()
        {
            var errors = new FormErrorProvider();
            errors.SetError("Vessel is required", "vessel");
            errors.SetError("Port is required", "port");
            // A whitespace message on "port" counts as cleared: the count drops to 1 while the map
            // still holds both keys.
            errors.SetError(" ", "port");

            Assert.Equal(1, errors.GetErrorCount());
            Assert.Equal(2, errors.GetErrorMap().Count);
        }

        [Fact]
        public void NextInspectionIsOneYearLater()
        {
            // 29 February 2028 plus one year lands on 28 February 2029; a missing date gives no
            // next date.
            Assert.Equal(new DateTime(2029, 2, 28), ReportDetailsConfiguration.GetNextInspectionDateForThisReportType(2, new DateTime(2028, 2, 29)));
            Assert.Null(ReportDetailsConfiguration.GetNextInspectionDateForThisReportType(2, null));
        }
    }
}
