/*
 * Reads the e-book references for one question from the cached view and maps each row to an
 * immutable EBookReference. The query filters on question_ID and orders by sequence, so the
 * sequence column decides which reference the controller opens first. A null table or a table with
 * no rows yields an empty list, never null.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Dralerix3d.Library.Interfaces;

namespace EBookIntegration.Core.Repositories
{
    public class EBookReferenceRepository : IEBookReferenceRepository
    {
        private readonly ISpeedCache _cache;

        public EBookReferenceRepository(ISpeedCache cache)
        {
            _cache = cache;
        }

        public List<EBookReference> GetEBookReferenceByQuestionId(int questionId)
        {
            var returnValues = new List<EBookReference>();
            // The invariant culture keeps the number in plain form, so the filter reads
            // question_ID=1234 whatever the current culture is.
            var filter = string.Format("question_ID={0}", questionId.ToString(CultureInfo.InvariantCulture));
            var table = _cache.read(this, "vw_ebook_references", "sequence",
                filter, true, 0, null, false);
            if (table == null)
                return returnValues;
            if (table.Rows.Count == 0)
                return returnValues;
            foreach (DataRow row in table.Rows)
            {
                // The text columns use "as", so a DBNull becomes a null string instead of
                // throwing. question_id is cast directly and must hold an int.
                returnValues.Add(new EBookReference((int)row["question_id"], row["display_text"] as string, row["ebook_title"] as string, row["ebook_subtitle"] as string, row["ebook_page"] as string));
            }
            return returnValues;
        }
    }

    /// <summary>
    /// Holds one reference row; the constructor sets all values and only read-only properties
    /// expose them.
    /// </summary>
    public class EBookReference
    {
        private readonly string _displayText;
        private readonly string _ebookPage;
        private readonly string _ebookSubTitle;
        private readonly string _ebookTitle;
        private readonly int _questionId;

        public EBookReference(int questionId, string displayText, string ebookTitle, string ebookSubTitle, string ebookPage)
        {
            _questionId = questionId;
            _displayText = displayText;
            _ebookTitle = ebookTitle;
            _ebookSubTitle = ebookSubTitle;
            _ebookPage = ebookPage;
        }

        public int QuestionId
        {
            get { return _questionId; }
        }

        public string DisplayText
        {
            get { return _displayText; }
        }

        public string EbookTitle
        {
            get { return _ebookTitle; }
        }

        public string EbookSubTitle
        {
            get { return _ebookSubTitle; }
        }

        public string EbookPage
        {
            get { return _ebookPage; }
        }
    }
}
