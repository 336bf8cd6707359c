/*
 * Collects up to a fixed number of distinct ids. FindActiveCrewQuery uses one instance per crew
 * role to gather the most recent people in that role.
 */
using System.Collections.Generic;
using LorreLor.Helpers;

namespace LorreLor.Queries.Optimizations
{
    public class PeopleInformation
    {
        private readonly List<int> _currentUsedIds;

        private readonly int _maxCount;

        private int _counter;

        public PeopleInformation(int maxCount)
        {
            this._maxCount = maxCount;
            this._currentUsedIds = new List<int>();
        }

        public void AddId(int? id)
        {
            // Ids rejected by IntegerHelper.IsNotNullOrZero are ignored, ids beyond maxCount are
            // dropped, and repeats do not use up a slot. For example, with maxCount 2, adding 5,
            // 5, 7, 9 keeps 5 and 7.
            if (IntegerHelper.IsNotNullOrZero(id) == false) return;
            if (_counter >= _maxCount) return;
            if (_currentUsedIds.Contains(id.Value)) return;

            this._counter++;
            this._currentUsedIds.Add(id.Value);
        }

        public bool CounterReached()
        {
            if (_counter >= _maxCount)
            {
                return true;
            }
            return false;
        }

        public int[] GetIds()
        {
            return this._currentUsedIds.ToArray();
        }
    }
}
