namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    /// <summary>
    /// This enum describes the possible result after a 3-way merge.
    /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
    /// </summary>
    public enum MergeResult
    {
        /// <summary>
        /// No inspections founds to merge / no changes
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        NoConflictNoChanges,

        /// <summary>
        /// A has changed and B has not changed - A needs update
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        NoConflictAhasChanged,

        /// <summary>
        /// A has not changed and B has changed B - may be update A
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        NoConflictBhasChanged,

        /// <summary>
        /// Both are equal A has, changed and B has changed, both are already exactly same dont need to update
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        NoConflictAandBhasChangedAndAreSame,

        /// <summary>
        /// CONFLICT: A has changed AND B has changed, but not in the same way!
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        ConflictAndBhasChanged,

        /// <summary>
        /// The merge currently cannot decide a final result, need next level analysis
        /// Document structre is listed in  LorreLor.Core.MyDisconnectedMergeLogic.txt
        /// </summary>
        ContinueProcessing
    }
}
