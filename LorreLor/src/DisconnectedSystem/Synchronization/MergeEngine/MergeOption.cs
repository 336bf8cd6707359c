/*
 * Chooses whether merge comparison treats whitespace, empty and null as equal; that is the zero
 * default.
 */
namespace LorreLor.DisconnectedSystem.Synchronization.MergeEngine
{
    public enum MergeOption
    {
        TreatWhiteSpaceEmptyAndNullAsSame,
        DifferenciateBetweenWhiteSpaceEmptyAndNull
    }
}
