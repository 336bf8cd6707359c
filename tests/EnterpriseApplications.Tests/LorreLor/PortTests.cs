/*
 * Tests port search and PortDuplicateCheck against a fixed list of UN/LOCODE ports, in which
 * Hamburg appears twice and one entry has a blank name. FindAllPortsQuery is checked for phonetic,
 * exact, distinct and country-limited searches, and GetSelection for the choices offered. Start is
 * checked for how the ports typed into reports are grouped, matched and scored, with its callback
 * counted as steps.
 */
using System.Linq;
using LorreLor.DuplicateCheck;
using LorreLor.Queries;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Port search and the matching of the ports used in reports to UN/LOCODE ports.
    /// </summary>
    public class PortTests
    {
        private static void FillPorts()
        {
            TestApplication.Fill("vw_ports_unlocode",
                Row("Id", 1, "Name", "Hamburg", "PhoneticName", "anbarg", "UNLOCODE", "DEHAM", "CountryName", "Germany"),
                Row("Id", 2, "Name", "Hamburg", "PhoneticName", "anbarg", "UNLOCODE", "DEHBU", "CountryName", "Germany"),
                Row("Id", 3, "Name", "Rotterdam", "PhoneticName", "raddardan", "UNLOCODE", "NLRTM", "CountryName", "Netherlands"),
                Row("Id", 4, "Name", "Antwerp", "PhoneticName", "andwarb", "UNLOCODE", "BEANR", "CountryName", "Belgium"),
                Row("Id", 5, "Name", " ", "UNLOCODE", "XXNON", "CountryName", "Xland"));
        }

        /// <summary>
        /// Non-exact "Hamburgh" finds both Hamburg entries by sound, and distinct keeps only the
        /// first of them. Exact matching finds "Ham" and the code NLRTM but not the misspelling. An
        /// empty text with Belgium lists Antwerp, and the country Germany rules out Rotterdam for
        /// "Rodderdam".
        /// </summary>
        [Theory]
        [InlineData("Hamburgh", false, false, null, "1,2")]
        [InlineData("Hamburgh", false, true, null, "1")]
        [InlineData("Ham", true, false, null, "1,2")]
        [InlineData("NLRTM", true, false, null, "3")]
        [InlineData("Hamburgh", true, false, null, "")]
        [InlineData("", false, false, "Belgium", "4")]
        [InlineData("Rodderdam", false, false, "Germany", "")]
        public void PortsAreFoundExactlyPhoneticallyDistinctAndByCountry(string text, bool exact, bool distinct, string country, string expectedIds)
        {
            FillPorts();

            var ports = new FindAllPortsQuery { UserSearchText = text, ExactMatch = exact, DistinctPorts = distinct, CountryName = country }.Execute();

            Assert.Equal(expectedIds, string.Join(",", ports.Select(port => port.Id)));
        }

        [Fact]
        public void SelectionOffersEveryNamedPortAndAtSea()
        {
            FillPorts();

            var selection = new PortDuplicateCheck().GetSelection().ToList();

            // The blank-named port 5 is not offered. Both Hamburg entries are, placed between the
            // leading "Do not change" choice and the closing "at sea".
            Assert.Equal(new[] { "Do not change", "Antwerp", "Hamburg", "Hamburg", "Rotterdam", "at sea" }, selection.Select(choice => choice.Text));
            Assert.Null(selection[0].Value);
        }

        [Fact]
        public void PortsUsedInReportsAreMatchedWithTheirAccuracy()
        {
            FillPorts();
            // Report 7 has no port, and "Rotterdam " and "rotterdam" differ only by a trailing
            // space and case.
            TestApplication.Fill("vw_reports",
                Row("report_id", 1, "inspection_port", "Hamburgh", "IsArchived", false),
                Row("report_id", 2, "inspection_port", "Rotterdam ", "IsArchived", false),
                Row("report_id", 3, "inspection_port", "rotterdam", "IsArchived", false),
                Row("report_id", 4, "inspection_port", "At Sea", "IsArchived", false),
                Row("report_id", 5, "inspection_port", "Antwerp anchorage", "IsArchived", false),
                Row("report_id", 6, "inspection_port", "Nowhere", "IsArchived", false),
                Row("report_id", 7, "IsArchived", false));
            int steps = 0;

            var matches = new PortDuplicateCheck().Start(() => steps++).ToList();

            // Five steps for seven reports, because report 7 is skipped and the two Rotterdam
            // spellings become one lowercase, trimmed value.
            Assert.Equal(5, steps);
            // Results are ordered by that normalized original value.
            Assert.Equal(new[] { "antwerp anchorage", "at sea", "hamburgh", "nowhere", "rotterdam" }, matches.Select(match => match.OriginalValue));
            Assert.Equal(new[] { "Antwerp", "at sea", "Hamburg", "nowhere", "Rotterdam" }, matches.Select(match => match.DestinationValue));
            // Only the three ports matched to a UN/LOCODE name use it, with accuracy 16, 50 and
            // 100. "at sea" and "nowhere" score 0 and keep their own text.
            Assert.Equal(new[] { 16, 0, 50, 0, 100 }, matches.Select(match => match.Accuracy));
            Assert.Equal(new[] { true, false, true, false, true }, matches.Select(match => match.UseUnPort));
        }
    }
}
