/*
 * Plain data holder for a vessel type code, its name and a vetting flag.
 */
namespace LorreLor.Queries
{
    public class ShipType
    {
        public string VesselTypeCode { get; set; }
        public string VesselType { get; set; }
        public bool VettingActive { get; set; }
    }
}
