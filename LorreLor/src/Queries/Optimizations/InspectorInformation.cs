/*
 * Per-inspector summary holding a report counter and the newest inspection date. The counter is
 * read through GetCounter and is either set in one step by SetCounter or raised one at a time by
 * IncreaseCounter.
 */
using System;

namespace LorreLor.Queries.Optimizations
{
    public class InspectorInformation
    {
        private int _counter;

        public int Id { get; set; }

        public string FullName { get; set; }

        public int ReportTypeId { get; set; }

        public DateTime? InspectionDate { get; set; }

        public bool Finished { get; private set; }

        /// <summary>
        /// Once FlagAsFinished has run, further calls change neither the counter nor the date.
        /// Otherwise each call adds one, and a later non-null date replaces an earlier or missing
        /// one.
        /// </summary>
        public void IncreaseCounter(DateTime? newInspectionDate)
        {
            if (Finished)
            {
                return;
            }
            this._counter++;
            if (newInspectionDate.HasValue)
            {
                if (!InspectionDate.HasValue || newInspectionDate > InspectionDate)
                {
                    InspectionDate = newInspectionDate;
                }
            }
        }

        public int GetCounter()
        {
            return this._counter;
        }

        public void FlagAsFinished()
        {
            Finished = true;
        }

        public void SetCounter(int inspectorCounter)
        {
            _counter = inspectorCounter;
        }
    }
}
