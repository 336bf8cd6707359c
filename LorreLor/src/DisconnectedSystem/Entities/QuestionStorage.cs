/*
 * Holds one checklist entry, either a question or a chapter, together with its template, text,
 * guidance and position fields. Value equality and the hash code are built from the same fixed
 * subset of properties, so instances work together as keys in sets and dictionaries. Clone makes a
 * separate copy by running the object through SerializationHelper.
 */
using LorreLor.DisconnectedSystem.Helper;
using System;

namespace LorreLor.DisconnectedSystem.Entities
{
    [Serializable]
    public class QuestionStorage
    {
        public bool CustomQuestion { get; set; }
        public string QuestionNumber { get; set; }
        public int TemplateId { get; set; }
        public bool IsChapter { get; set; }
        public string Chapter { get; set; }
        public int QuestionId { get; set; }
        public string QuestionText { get; set; }
        public bool? ReportingVisible { get; set; }
        public string Answertype { get; set; }
        public int GeneralReferenceId { get; set; }
        public string GuidanceNotes { get; set; }
        public string StatutoryReference { get; set; }
        public string DisplayText { get; set; }
        public bool IsDeleted { get; set; }
        public int? ParentId { get; set; }
        public int? SortOrder { get; set;  }
        public int Pos1 { get; set; }
        public int Pos2 { get; set; }
        public int Pos3 { get; set; }

        public string ChapterNumber { get; set; }
		public string ChapterText { get; set; }
		public int ChapterId { get; set; }

		/// <summary>
		/// Compares 14 properties. ParentId, SortOrder, Pos1 to Pos3, ChapterNumber, ChapterText
		/// and ChapterId are left out, so two entries that differ only in position or chapter
		/// fields count as equal.
		/// </summary>
		protected bool Equals(QuestionStorage other)
        {
            return CustomQuestion == other.CustomQuestion && string.Equals(QuestionNumber, other.QuestionNumber) && TemplateId == other.TemplateId && IsChapter == other.IsChapter && string.Equals(Chapter, other.Chapter) && QuestionId == other.QuestionId && string.Equals(QuestionText, other.QuestionText) && ReportingVisible == other.ReportingVisible && string.Equals(Answertype, other.Answertype) && GeneralReferenceId == other.GeneralReferenceId && string.Equals(GuidanceNotes, other.GuidanceNotes) && string.Equals(StatutoryReference, other.StatutoryReference) && string.Equals(DisplayText, other.DisplayText) && IsDeleted == other.IsDeleted;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a subclass never equals a
            // plain QuestionStorage with the same values.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((QuestionStorage)obj);
        }

        public override int GetHashCode()
        {
            // Uses the same 14 properties as Equals, so equal instances get equal hashes. Each
            // step multiplies by 397 and XORs in the next value, and unchecked lets the
            // multiplication wrap on overflow instead of throwing.
            unchecked
            {
                var hashCode = CustomQuestion.GetHashCode();
                hashCode = (hashCode * 397) ^ (QuestionNumber != null ? QuestionNumber.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ TemplateId;
                hashCode = (hashCode * 397) ^ IsChapter.GetHashCode();
                hashCode = (hashCode * 397) ^ (Chapter != null ? Chapter.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ QuestionId;
                hashCode = (hashCode * 397) ^ (QuestionText != null ? QuestionText.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ReportingVisible.GetHashCode();
                hashCode = (hashCode * 397) ^ (Answertype != null ? Answertype.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ GeneralReferenceId;
                hashCode = (hashCode * 397) ^ (GuidanceNotes != null ? GuidanceNotes.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (StatutoryReference != null ? StatutoryReference.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DisplayText != null ? DisplayText.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ IsDeleted.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Returns null when DisplayText is unset.
            return DisplayText;
        }

        public QuestionStorage Clone()
        {
            // Serializes and deserializes this instance, so the caller gets a separate object
            // instead of this one.
            var xml = SerializationHelper.Serialize(this);
            return SerializationHelper.Deserialize(xml, new QuestionStorage());
        } 
    }
}
