/*
 * Debounces user input for suggestions on a dedicated highest-priority thread that the constructor
 * starts. SetUserInput only swaps a new SuggestionWorkingPackage into a shared slot under the
 * lock. The thread polls that slot, calls Execute once the same package has stayed pending for ten
 * polls, then waits a few more polls before handing its results and input to the UI refresh
 * method. Newer input resets the counters, so a superseded package stops advancing. Dispose sets
 * the exit flag and aborts the thread.
 */
#region

using System;
using System.Threading;

#endregion

namespace LorreLor.AutocompleteSystem
{
    public class AutoSuggestionSystem<T, T1> : IDisposable where T : class where T1 : class
    {
        private readonly object _lockObject = new object();
        private readonly ISuggestionMethod<T, T1> _suggestionMethod;
        private readonly Thread _threadThatProcessesTheResultsForTheAutoSuggestions;
        private readonly IUiRefreshMethod<T, T1> _uiRefreshMethod;
        private bool _exit;
        /// <summary>
        /// The single pending package, read by the worker under _lockObject; the worker never
        /// clears it, so a shown package stays here until replaced.
        /// </summary>
        private SuggestionWorkingPackage<T, T1> _packageToProcess;

        public AutoSuggestionSystem(IUiRefreshMethod<T, T1> uiRefreshMethod, ISuggestionMethod<T, T1> suggestionMethod)
        {
            _threadThatProcessesTheResultsForTheAutoSuggestions = new Thread(DoWork)
                                                                      {Priority = ThreadPriority.Highest};
            _threadThatProcessesTheResultsForTheAutoSuggestions.Start();
            _uiRefreshMethod = uiRefreshMethod;
            _suggestionMethod = suggestionMethod;
        }

        public void Dispose()
        {
            _exit = true;
            if (_threadThatProcessesTheResultsForTheAutoSuggestions != null)
                _threadThatProcessesTheResultsForTheAutoSuggestions.Abort();
        }

        /// <summary>
        /// The package is built outside the lock and only published inside it; any earlier package
        /// that has not been executed yet is dropped.
        /// </summary>
        public void SetUserInput(T1 userInput)
        {
            var currentPackage = new SuggestionWorkingPackage<T, T1>(userInput, _suggestionMethod);
            lock (_lockObject)
            {
                _packageToProcess = currentPackage;
            }
        }

        /// <summary>
        /// The Guid locals start as fresh random ids, so they match no real package. backoff counts
        /// polls of the current package and execlaststep counts polls since it was executed. Trace
        /// for input left alone: on poll 10, Execute runs and execlaststep becomes 1. Polls 11 to
        /// 14 raise it to 5, and on poll 15 the UI is refreshed if IsExecuted is true. That is
        /// roughly 750 ms plus execution time.
        /// </summary>
        private void DoWork()
        {
            int backoff = 0;
            int execlaststep = 0;
            Guid executedPackageId = Guid.NewGuid();
            Guid shownPackageId = Guid.NewGuid();
            Guid? workingid = Guid.NewGuid();
            do
            {
                SuggestionWorkingPackage<T, T1> currpackage;
                Guid? newworking;
                lock (_lockObject)
                {
                    currpackage = _packageToProcess;
                    newworking = _packageToProcess?.UniqueId;

                    // A changed id means new input, so both counters restart.
                    if (workingid != newworking)
                    {
                        backoff = 0;
                        execlaststep = 0;
                    }
                    workingid = newworking;
                }

                if (currpackage == null)
                {
                    Thread.Sleep(10);
                    continue;
                }
                if (newworking == shownPackageId || newworking == null)
                {
                    Thread.Sleep(10);
                    continue;
                }

                if (backoff <= 10) backoff++;

                if (currpackage.IsExecuted && currpackage.UniqueId != shownPackageId && execlaststep >= 5)
                {
                    _uiRefreshMethod.RefreshUi(currpackage.GetReturnValus(), currpackage.UserInput);
                    shownPackageId = newworking.Value;
                }

	            if (backoff >= 10 && executedPackageId != newworking)
	            {
					currpackage.Execute();
	                executedPackageId = newworking.Value;
	            }

                if (executedPackageId == newworking)
                {
                    execlaststep++;
                }

                Thread.Sleep(50);
            } while (!_exit);
        }
    }
}
