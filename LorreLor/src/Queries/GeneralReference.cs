/*
 * Plain data holder pairing a general reference id with its name.
 */
namespace LorreLor.Queries
{
    public class GeneralReference
    {
        public int GeneralReferenceId { get; set; }
        public string GeneralReferenceName { get; set; }
    }
}
