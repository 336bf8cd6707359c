/*
 * Plain data holder for an inspection port: name, country, id, UnLoCode, location, coordinates and
 * a Similarity value.
 */
namespace LorreLor.Queries
{
    public class InspectionPort
    {
        public string PortName { get; set; }
        public string Country { get; set; }
        public int Id { get; set; }
        public string CountryName { get; set; }
        public string UnLoCode { get; set; }

        public string Location { get; set; }
        public string Coordinates { get; set; }
        public int Similarity { get; set; }
    }
}
