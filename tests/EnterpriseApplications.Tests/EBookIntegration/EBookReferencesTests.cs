using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace EnterpriseApplications.Tests.EBookIntegration
{
    /// <summary>
    /// The e-book pages of a question, opened in the reader stand-in (which records its
    /// command lines in the file named by EBOOK_READER_RECORD) and picked in ContentsView.
    /// </summary>
    public class EBookReferencesTests : IDisposable
    {
        private readonly TempFolder _folder = new TempFolder();
        private readonly string _record;

        public EBookReferencesTests()
        {
            _record = _folder.File("reader.txt");
            // Environment variables belong to the whole process, and the reader processes started
            // from it inherit this one.
            Environment.SetEnvironmentVariable("EBOOK_READER_RECORD", _record);
            // Question 2's rows are added out of sequence (3, 1, 2), with an empty subtitle and a
            // null one. The tests expect the title alone and the buttons ordered First, Second,
            // Third, which checks both the ordering and the handling of an empty subtitle.
            TestApplication.Fill("vw_ebook_references",
                Reference(1, "Only", "title", "subtitle", "page", 1),
                Reference(2, "Third", "Manual", "", "30", 3),
                Reference(2, "First", "Manual", "", "10", 1),
                Reference(2, "Second", "Manual", null, "20", 2));
        }

        public void Dispose()
        {
            WaitUntilNoReaderRuns();
            Environment.SetEnvironmentVariable("EBOOK_READER_RECORD", null);
            _folder.Dispose();
        }

        [Fact]
        public void OneReferenceStartsTheReaderWithBookAndPageAndShowsNoPicker()
        {
            TestApplication.Instance.EBook.ShowReferencesForThisQuestionId(1);

            // Title and subtitle are joined by a space into one quoted argument, and the page is
            // the second argument.
            Assert.Equal(new[] { "\"title subtitle\" \"page\"" }, Recorded(1));
            Assert.False(TestApplication.Instance.EBookContents.Visible);
        }

        [Fact]
        public void SeveralReferencesOpenTheFirstPageAndAPickerWithOneButtonEach()
        {
            var contents = TestApplication.Instance.EBookContents;
            TestApplication.Instance.EBook.ShowReferencesForThisQuestionId(2);

            // Only one line is recorded: the page of the reference with the lowest sequence, "10".
            Assert.Equal(new[] { "\"Manual\" \"10\"" }, Recorded(1));
            Assert.True(contents.Visible);
            var buttons = Buttons(contents);
            Assert.Equal(new[] { "First", "Second", "Third" }, buttons.Select(button => button.Text));
            Assert.All(buttons, button => Assert.NotNull(button.Image));

            // The third button, "Third", opens page 30, which becomes the second recorded line.
            buttons[2].PerformClick();
            Assert.Equal("\"Manual\" \"30\"", Recorded(2)[1]);

            contents.Close();
            Assert.False(contents.Visible);
            // Closing hides the view and does not dispose it.
            Assert.False(contents.IsDisposed);
        }

        [Fact]
        public void QuestionWithoutReferencesOpensNothing()
        {
            var controller = TestApplication.Instance.EBook;
            controller.ShowReferencesForThisQuestionId(3);
            controller.ShowReferencesForThisQuestionId(1);

            // Question 3 is asked first, so any line it wrote would come before question 1's line.
            // Waiting for one line and then for every reader to end makes sure late writes are in
            // before the count is checked.
            Recorded(1);
            WaitUntilNoReaderRuns();
            Assert.Equal(new[] { "\"title subtitle\" \"page\"" }, Recorded(1));
            Assert.False(controller.IsEBookReferenceExisting(3));
            Assert.False(controller.IsEBookReferenceExisting(null));
            Assert.True(controller.IsEBookReferenceExisting(1));
            Assert.True(controller.IsEBookReferenceExisting(2));
        }

        [Fact]
        public void PagesOpenWhenShownOnlyWhileTheReaderRuns()
        {
            var controller = TestApplication.Instance.EBook;
            WaitUntilNoReaderRuns();
            controller.ShowReferencesForThisQuestionIdWhenEBookReaderIsShown(1);
            controller.ShowReferencesForThisQuestionId(1);
            Recorded(1);
            // The reader started just before sleeps two seconds, so it still runs here and the
            // page opens again.
            controller.ShowReferencesForThisQuestionIdWhenEBookReaderIsShown(1);
            Recorded(2);

            WaitUntilNoReaderRuns();
            Assert.Equal(2, Recorded(2).Length);
        }

        /// <summary>
        /// Builds one row in the column names of vw_ebook_references, for TestApplication.Fill.
        /// </summary>
        private static Dictionary<string, object> Reference(int questionId, string displayText, string title, string subtitle, string page, int sequence)
        {
            return new Dictionary<string, object> { { "question_id", questionId }, { "display_text", displayText }, { "ebook_title", title }, { "ebook_subtitle", subtitle }, { "ebook_page", page }, { "sequence", sequence } };
        }

        private static List<Button> Buttons(Control parent)
        {
            // Walks the control tree depth first and keeps the buttons in Controls order, which is
            // the order the picker test asserts.
            return parent.Controls.Cast<Control>().SelectMany(control => control is Button ? new List<Button> { (Button)control } : Buttons(control)).ToList();
        }

        /// <summary>
        /// The reader's command lines, once it has recorded at least the given number.
        /// </summary>
        private string[] Recorded(int count)
        {
            // Polls every 100 ms, up to 100 times (about ten seconds). After that it returns
            // whatever lines there are, so a missing line fails the assertion instead of hanging.
            for (var waited = 0; waited < 100 && (!File.Exists(_record) || File.ReadAllLines(_record).Length < count); waited++)
                Thread.Sleep(100);
            return File.Exists(_record) ? File.ReadAllLines(_record) : new string[0];
        }

        private static void WaitUntilNoReaderRuns()
        {
            for (var waited = 0; waited < 100 && Process.GetProcessesByName("ebook reader").Length > 0; waited++)
                Thread.Sleep(100);
        }
    }
}
