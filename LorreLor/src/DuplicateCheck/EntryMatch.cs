/*
 * Tracks a match from an original port name to a proposed destination and reports whether that
 * destination changed since it was first set or last accepted.
 */
namespace LorreLor.DuplicateCheck
{
    public class EntryMatch
    {
        private string _originalValue;
        private string _destinationValue;
        private string _destinationValueBeforeChanges;

        public bool IsModified()
        {
            // DestinationValue must have been set first, because Equals is called on it directly.
            return !_destinationValue.Equals(_destinationValueBeforeChanges);

        }

        public void AcceptChanges()
        {
            _destinationValueBeforeChanges = _destinationValue;
        }

        public string OriginalValue
        {
            get { return _originalValue; }
            set
            {
                _originalValue = value;
            }
        }

        public string DestinationValue
        {
            get { return _destinationValue; }
            set
            {
                _destinationValue = value;

                // The baseline is captured only on the first non-blank assignment, so later sets
                // leave it alone until AcceptChanges: set "hamburg" gives baseline "hamburg", set
                // "bremen" makes IsModified true, and AcceptChanges makes "bremen" the new
                // baseline.
                if (string.IsNullOrWhiteSpace(_destinationValueBeforeChanges))
                {
                    _destinationValueBeforeChanges = value;
                }
            }
        }

        public int Accuracy { get; set; }
        public bool UseUnPort { get; set; }
    }
}
