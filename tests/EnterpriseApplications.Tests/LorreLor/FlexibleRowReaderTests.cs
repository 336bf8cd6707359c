/*
 * Runs the four questionnaire column readers the way an import would. Each reader is bound to the
 * first column whose name it accepts, and then every reader maps row 0 of the table onto a new
 * QuestionStorage. The tests use header spellings unlike the configured names and check how
 * chapter status and reporting visibility are derived with and without their own columns.
 */
using System.Data;
using System.Linq;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.QuestionaireImport.FlexibleRowReaders;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// Questionnaire columns mapped onto questions through the four readers.
    /// </summary>
    public class FlexibleRowReaderTests
    {
        /// <summary>
        /// These readers are shared by all tests, so their bound source columns outlive a single
        /// Import, and Import resets them before each use.
        /// </summary>
        private static readonly IFlexibleRowReader[] Readers =
        {
            new QuestionNumberReader("Question number"), new QuestionTextReader("Question text"),
            new IsQuestionAChapterReader("Chapter"), new NonScoringReader("Non scoring")
        };

        private static QuestionStorage Import(DataTable table)
        {
            foreach (var reader in Readers)
            {
                // Clearing first stops a reader from mapping a column of an earlier table when the
                // current table has no matching column.
                reader.SetSourceColumn(null);
                var column = table.Columns.Cast<DataColumn>().FirstOrDefault(candidate => reader.IsThisAMatchingColumnName(candidate.ColumnName));
                if (column != null)
                    reader.SetSourceColumn(column.ColumnName);
            }
            var question = new QuestionStorage();
            foreach (var reader in Readers)
                reader.Map(question, table.Rows[0]);
            return question;
        }

        [Fact]
        public void ColumnsAreMappedOntoTheQuestion()
        {
            var table = new DataTable();
            table.Columns.Add("Question Text");
            table.Columns.Add("Qu. No.");
            table.Columns.Add("Is Chapter");
            table.Columns.Add("Non-Scoring");
            // The text carries an "_x000D_" marker that the text reader drops. "yes" marks a
            // chapter, and the non-scoring value "NS" turns ReportingVisible off.
            table.Rows.Add("Is the hull_x000D_ painted?", "3.1", "yes", "NS");

            var question = Import(table);

            Assert.Equal("3.1", question.QuestionNumber);
            Assert.Equal("Is the hull painted?", question.QuestionText);
            Assert.True(question.IsChapter);
            Assert.False(question.ReportingVisible);
        }

        [Fact]
        public void WithoutAChapterColumnTheNumberDecides()
        {
            var table = new DataTable();
            table.Columns.Add("QUESTION_NUMBER");
            table.Columns.Add("question");
            table.Columns.Add("Non scoring", typeof(string));
            // With no chapter column, "4.0" is read as a chapter, and an empty non-scoring cell
            // leaves the question reporting-visible.
            table.Rows.Add("4.0", "Machinery", null);

            var question = Import(table);

            Assert.True(question.IsChapter);
            Assert.Equal("Machinery", question.QuestionText);
            Assert.True(question.ReportingVisible);
            Assert.False(Readers[2].IsThisAMatchingColumnName("Remarks"));
            // Changing the number to "4.05" and importing again makes the question not a chapter.
            table.Rows[0]["QUESTION_NUMBER"] = "4.05";
            Assert.False(Import(table).IsChapter);
        }
    }
}
