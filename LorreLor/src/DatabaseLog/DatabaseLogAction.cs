/*
 * Logged database action kinds; Unknown is last, so the zero default is Insert.
 */
namespace LorreLor.DatabaseLog
{
    public enum DatabaseLogAction
    {
        Insert,
        Update,
        Delete,
        Unknown
    }
}
