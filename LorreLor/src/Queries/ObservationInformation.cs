/*
 * Plain data holder for an observation id, an integer deficiency value and a follow-up flag.
 */
namespace LorreLor.Queries
{
    public class ObservationInformation
    {
        public int ObservationId { get; set; }
        public int IsDeficiency { get; set; }
        public bool FollowUpRequired { get; set; }
    }
}
