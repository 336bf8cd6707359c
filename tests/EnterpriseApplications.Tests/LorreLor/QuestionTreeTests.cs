/*
 * Fills test views with rows, runs the question and finding-tree queries over them, and checks the
 * results. Rows go in through TestApplication.Fill, built with ViewRows.Row as alternating column
 * names and values. FindQuestionsByTemplateIdQuery.Init has to run after vw_questions is filled
 * and before Execute: the second test reads questions back after the pool file is gone, so Init's
 * result is kept in memory. CreateObservationTreeForThisInspectionQuery builds a root whose
 * children are chapter nodes, each holding the finding or question nodes of that chapter. The
 * state of each node is derived from its finding's deficiency flag, target date and close-out
 * date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LorreLor.DisconnectedSystem.Entities;
using LorreLor.DisconnectedSystem.Model;
using LorreLor.Helpers;
using LorreLor.Queries;
using LorreLor.Queries.Optimizations;
using LorreLor.TreeSystem;
using Xunit;
using static EnterpriseApplications.Tests.LorreLor.ViewRows;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The question cache, a finding's question and chapter, the finding tree and its node states.
    /// </summary>
    public class QuestionTreeTests
    {
        /// <summary>
        /// Rows are given out of position order, and one row belongs to template 8, so that the
        /// cache must sort by pos1 then pos2 and filter by template. Only "1.0" has pos2 0.
        /// IsVisibleInReporting is true, false or left out.
        /// </summary>
        private static void FillQuestions()
        {
            TestApplication.Fill("vw_questions",
                Row("question_id", 3, "template_id", 7, "question_no", "1.2", "question_text", "Deck", "IsVisibleInReporting", true, "pos1", 1, "pos2", 2),
                Row("question_id", 1, "template_id", 7, "question_no", "1.0", "question_text", "General", "pos1", 1, "pos2", 0),
                Row("question_id", 2, "template_id", 7, "question_no", "1.1", "question_text", "Hull", "IsVisibleInReporting", false, "pos1", 1, "pos2", 1),
                Row("question_id", 4, "template_id", 7, "question_no", "2.1", "question_text", "Engine", "pos1", 2, "pos2", 1),
                Row("question_id", 9, "template_id", 8, "question_no", "1.1", "question_text", "Other", "pos1", 1, "pos2", 1));
        }

        /// <summary>
        /// Builds one vw_all_observations row for report 50 on template 7. The deficiency flag goes
        /// into "reporting_visible", and "fup" is true exactly when a target date is given.
        /// </summary>
        private static Dictionary<string, object> Finding(int id, string number, string text, bool deficiency, DateTime? targetDate = null)
        {
            return Row("observation_id", id, "report_id", 50L, "template_id", 7, "question_no", number, "Question_Text", text,
                "reporting_visible", deficiency, "fup", targetDate.HasValue, "targetdate", targetDate);
        }

        [Fact]
        public void QuestionsOfATemplateAreCachedInPositionOrder()
        {
            FillQuestions();
            // Passing false loads only the view rows. The next test passes true and then also sees
            // entries from the static pool.
            FindQuestionsByTemplateIdQuery.Init(false);

            var questions = new FindQuestionsByTemplateIdQuery { TemplateId = 7 }.Execute();

            // Sorted by (pos1, pos2): (1,0) 1.0, (1,1) 1.1, (1,2) 1.2, (2,1) 2.1. The template 8
            // row "Other" is left out.
            Assert.Equal(new[] { "1.0", "1.1", "1.2", "2.1" }, questions.Select(question => question.QuestionNumber));
            // Only the number whose part after the dot is 0 counts as a chapter. 2.1 is not a
            // chapter even though chapter 2 has no "2.0" question.
            Assert.Equal(new[] { true, false, false, false }, questions.Select(question => question.IsChapter));
            // DisplayText is the number, " - ", then the question text.
            Assert.Equal("1.1 - Hull", questions[1].DisplayText);
            // Chapter is the part of the number before the dot.
            Assert.Equal("2", questions[3].Chapter);
        }

        [Fact]
        public void QuickFillerQuestionsAreCompletedFromTheStaticQuestionPool()
        {
            FillQuestions();
            // Adds a template row whose questiontemplate_reference_id is 7, the template the pool
            // entries use.
            TestApplication.Fill("vw_liste_templates", Row("template_id", 70, "questiontemplate_reference_id", 7, "template", "Vetting"));
            // Four pool cases. "1.1" already exists in the view. "3.0" is new. "3.1" is marked
            // deleted. The last entry uses template 5, for which the assertions expect no
            // questions.
            var pool = new List<QuestionStorage>
            {
                new QuestionStorage { TemplateId = 7, QuestionNumber = "1.1", QuestionText = "Hull (pool)" },
                new QuestionStorage { TemplateId = 7, QuestionNumber = "3.0", QuestionText = "Cargo" },
                new QuestionStorage { TemplateId = 7, QuestionNumber = "3.1", QuestionText = "Pumps", IsDeleted = true },
                new QuestionStorage { TemplateId = 5, QuestionNumber = "1.1", QuestionText = "Unknown template" }
            };
            // The current DB directory is saved so the finally block can put it back. Without
            // that, later tests would point at a temp folder that is deleted when the using block
            // ends.
            var previousDirectory = QuickFillerRegistryService.GetCurrentDbDirectory();
            using (var folder = new TempFolder())
            {
                // The pool is serialized with BinaryFormatter under the file name
                // ReadStaticQuestionPool looks for, inside the folder that becomes the DB
                // directory.
                using (var file = File.Create(folder.File(ReadStaticQuestionPool.StaticQuestionPoolFileName)))
                    new BinaryFormatter().Serialize(file, pool);
                QuickFillerRegistryService.SetCurrentDbDirectory(folder.Path);
                try
                {
                    // The pool is read during Init, so Init must run while the directory points at
                    // the temp folder. The queries below run after the folder is gone.
                    FindQuestionsByTemplateIdQuery.Init(true);
                }
                finally
                {
                    QuickFillerRegistryService.SetCurrentDbDirectory(previousDirectory);
                }
            }

            var questions = new FindQuestionsByTemplateIdQuery { TemplateId = 7 }.Execute();
            // "3.0" from the pool is appended after the view questions. The deleted "3.1" is
            // dropped.
            Assert.Equal(new[] { "1.0", "1.1", "1.2", "2.1", "3.0" }, questions.Select(question => question.QuestionNumber));
            // For a number present in both sources, the view text "Hull" wins over the pool text.
            Assert.Equal("Hull", questions[1].QuestionText);
            Assert.True(questions[4].IsChapter);
            Assert.Equal("3.0 - Cargo", questions[4].DisplayText);
            Assert.Empty(new FindQuestionsByTemplateIdQuery { TemplateId = 5 }.Execute());
            // Template 8 keeps just its one view row; the pool adds nothing there.
            Assert.Single(new FindQuestionsByTemplateIdQuery { TemplateId = 8 }.Execute());
        }

        [Fact]
        public void FindingIsMatchedToItsQuestionAndChapter()
        {
            // These rows carry no pos columns. The "Note" column becomes GuidanceNotes on the
            // question.
            TestApplication.Fill("vw_questions",
                Row("question_id", 5, "template_id", 7, "question_no", "4.0", "question_text", "Navigation"),
                Row("question_id", 6, "template_id", 7, "question_no", "4.1", "question_text", "Charts", "IsVisibleInReporting", true, "Note", "Check the charts"),
                Row("question_id", 7, "template_id", 7, "question_no", "4.10", "question_text", "Pilot"));

            Func<int, string, QuestionStorage> find = (templateId, number) =>
                new FindQuestionByObservationQuery { Observation = new ObservationStorage { TemplateId = templateId, QuestionNumber = number } }.Execute();
            var question = find(7, "4.1");
            // Template 8 has no rows here, so the query returns a placeholder question whose
            // number and text are both the finding's number.
            var missing = find(8, "4.1");

            Assert.True(find(7, "4.0").IsChapter);
            // "4.10" ends in 0 but is not a chapter: the whole part after the dot must be 0.
            Assert.False(find(7, "4.10").IsChapter);
            Assert.Equal(new object[] { false, "Charts", true, "Check the charts" }, new object[] { question.IsChapter, question.QuestionText, question.ReportingVisible, question.GuidanceNotes });
            Assert.Equal(new[] { "4.1", "4.1" }, new[] { missing.QuestionNumber, missing.QuestionText });
            Assert.Equal("4", new FindChapterForThisObservationQuery { QuestionName = "4.1" }.Execute());
            // A name without a dot gives an empty chapter rather than the whole string.
            Assert.Equal(string.Empty, new FindChapterForThisObservationQuery { QuestionName = "General" }.Execute());
        }

        [Fact]
        public void TreeHoldsChaptersWithTheirFindingsInQuestionOrder()
        {
            FillQuestions();
            FindQuestionsByTemplateIdQuery.Init(false);
            // Findings are inserted out of question order. Finding 15's number is "3.4 - ..." text
            // that matches no template question.
            TestApplication.Fill("vw_all_observations",
                Finding(11, "1.2", "Deck", true, DateTime.Today.AddDays(-3)),
                Finding(12, "2.1", "Engine", false, DateTime.Today.AddDays(5)),
                Finding(13, "1.0", "General", false),
                Finding(14, "1.1", "Hull", true),
                Finding(15, "3.4 - Is the hatch / ramp tight", "3.4 - Is the hatch / ramp tight", true));

            var root = new CreateObservationTreeForThisInspectionQuery { TemplateId = 7, ReportId = 50 }.Execute();

            // Chapter 1 has its own "1.0" question, so its node reads "1 - General". Chapters 2
            // and 3 have no ".0" question and get "(Custom Chapter)".
            Assert.Equal(new[] { "1 - General", "2 - (Custom Chapter)", "3 - (Custom Chapter)" }, root.ChildNodes.Select(node => node.TreeNodeText));
            var chapter1 = root.ChildNodes[0];
            // Finding 13 answers the chapter question 1.0 itself, so it sits on the chapter node,
            // not among its children. It is neither a deficiency nor dated, so its state is plain
            // Observation.
            Assert.Equal(13, chapter1.Observation.ObservationId);
            Assert.Equal(ObservationState.Observation, chapter1.ObservationState);
            Assert.Equal(new[] { "1.1 - Hull", "1.2 - Deck" }, chapter1.ChildNodes.Select(node => node.TreeNodeText));
            // Children follow question order (1.1, 1.2), not insertion order (11, 14). Finding 14
            // is a deficiency with no date, so Deficiency. Finding 11 is a deficiency whose target
            // was 3 days ago, so DeficiencyWithOverdueDate.
            Assert.Equal(new[] { ObservationState.Deficiency, ObservationState.DeficiencyWithOverdueDate }, chapter1.ChildNodes.Select(node => node.ObservationState).ToArray());
            // Chapter 2 has no finding of its own, so its state is Chapter.
            Assert.Equal(ObservationState.Chapter, root.ChildNodes[1].ObservationState);
            // Finding 12 is not a deficiency and its target is 5 days ahead, so
            // ObservationWithTargetDate.
            Assert.Equal(ObservationState.ObservationWithTargetDate, root.ChildNodes[1].ChildNodes.Single().ObservationState);
            var custom = root.ChildNodes[2].ChildNodes.Single();
            Assert.True(custom.Question.CustomQuestion);
            // The unmatched number is split at " - ": "3.4" becomes the number and the rest
            // becomes the text. The question is marked CustomQuestion.
            Assert.Equal(new[] { "3.4 - Is the hatch / ramp tight", "3.4", "Is the hatch / ramp tight" }, new[] { custom.TreeNodeText, custom.Question.QuestionNumber, custom.Question.QuestionText });
            Assert.All(root.ChildNodes, chapter =>
            {
                Assert.Same(root, chapter.GetParentNode());
                Assert.All(chapter.ChildNodes, node => Assert.Same(chapter, node.GetParentNode()));
            });
        }

        [Fact]
        public void TreeOfAllQuestionsHoldsTheUnansweredQuestionsOfTheTemplate()
        {
            FillQuestions();
            FindQuestionsByTemplateIdQuery.Init(false);
            TestApplication.Fill("vw_all_observations", Finding(14, "1.1", "Hull", true));

            // With ObservationsFilterMode.All, template questions without a finding also get
            // nodes.
            var root = new CreateObservationTreeForThisInspectionQuery { TemplateId = 7, ReportId = 50, Filter = ObservationsFilterMode.All }.Execute();

            // 1.1 carries finding 14. 1.2 appears with no finding. 1.0 is the chapter node itself,
            // not a child.
            Assert.Equal(new[] { "1.1 - Hull", "1.2 - Deck" }, root.ChildNodes[0].ChildNodes.Select(node => node.TreeNodeText));
            Assert.Equal(14, root.ChildNodes[0].ChildNodes[0].Observation.ObservationId);
            Assert.Equal("2.1 - Engine", root.ChildNodes[1].ChildNodes.Single().TreeNodeText);
        }

        /// <summary>
        /// Three cases. A deficiency due in 5 days is DeficiencyWithTargetDate. A deficiency 5 days
        /// overdue but closed is plain Deficiency, so close-out removes the overdue state. A
        /// non-deficiency 5 days overdue and open is ObservationWithOverdueDate.
        /// </summary>
        [Theory]
        [InlineData(1, 5, false, ObservationState.DeficiencyWithTargetDate)]
        [InlineData(1, -5, true, ObservationState.Deficiency)]
        [InlineData(0, -5, false, ObservationState.ObservationWithOverdueDate)]
        public void FindingStateFollowsDeficiencyTargetDateAndCloseOut(int reportingVisible, int? targetDays, bool closed, ObservationState expected)
        {
            // DateTime.Now plus or minus 5 days keeps each target clearly on one side of today.
            var finding = new ObservationStorage
            {
                ReportingVisible = reportingVisible,
                TargetDate = targetDays.HasValue ? DateTime.Now.AddDays(targetDays.Value) : (DateTime?)null,
                CloseOutDate = closed ? DateTime.Today : (DateTime?)null
            };
            Assert.Equal(expected, ReportingVisibleStateHelper.GetObservationState(finding, new QuestionStorage { IsChapter = true }));
        }

        [Fact]
        public void CloneIsAnEqualCopy()
        {
            var question = new QuestionStorage { TemplateId = 7, QuestionNumber = "1.1", QuestionText = "Hull", ReportingVisible = true, DisplayText = "1.1 - Hull" };
            // Equality is by value: the clone equals the original until one field, IsDeleted,
            // differs.
            var copy = question.Clone();
            Assert.NotSame(question, copy);
            Assert.Equal(question, copy);
            copy.IsDeleted = true;
            Assert.NotEqual(question, copy);
        }
    }
}
