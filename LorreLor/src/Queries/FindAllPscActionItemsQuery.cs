/*
 * Builds the fixed list of port state control action codes in memory, without reading any data
 * source. Each entry pairs a numeric Id, a two-digit code held as text, and an English
 * description. Every call to Execute creates new item objects, so a caller can set IsSelected on
 * the returned items without affecting what a later call returns.
 */
namespace LorreLor.Queries
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;    

    /// <summary>
    /// The answer comes entirely from constants, so none of the static Datasource, UserId or
    /// DisconnectedMode members inherited from QueryBase are needed here.
    /// </summary>
    public class FindAllPscActionItemsQuery : QueryBase<Collection<PscActionCodeItem>>
    {
        /// <summary>
        /// Returns 28 items in the order written, which is ascending by both Id and code. The Id is
        /// neither the code nor the list position: Id 11 pairs with code "30", and the next entry
        /// carries Id 13. From that point on, Id and one-based position differ by one, so code "99"
        /// has Id 29 at position 28. Look items up by Id or by PscActionCodeName, never by index.
        /// </summary>
        public override Collection<PscActionCodeItem> Execute()
        {
            // Codes are strings, so any match against them must use text such as "20", not the
            // integer 20.
            var list = new List<PscActionCodeItem>
                           {
                               new PscActionCodeItem { Id = 1, PscActionCodeName = "10", PscActionCodeDescription = "deficiency rectified"},
                               new PscActionCodeItem { Id = 2, PscActionCodeName = "12", PscActionCodeDescription = "all deficiencies rectified"},
                               new PscActionCodeItem { Id = 3, PscActionCodeName = "15", PscActionCodeDescription = "rectify deficiency at next port"},
                               new PscActionCodeItem { Id = 4, PscActionCodeName = "16", PscActionCodeDescription = "rectify deficiency within 14 days"},
                               new PscActionCodeItem { Id = 5, PscActionCodeName = "17", PscActionCodeDescription = "rectify deficiency before departure"},
                               new PscActionCodeItem { Id = 6, PscActionCodeName = "18", PscActionCodeDescription = "rectify non conformity within 3 months"},
                               new PscActionCodeItem { Id = 7, PscActionCodeName = "19", PscActionCodeDescription = "rectify major non-conformity before departure"},
                               new PscActionCodeItem { Id = 8, PscActionCodeName = "20", PscActionCodeDescription = "ship banned"},
                               new PscActionCodeItem { Id = 9, PscActionCodeName = "26", PscActionCodeDescription = "Competent Security Authority informed"},
                               new PscActionCodeItem { Id = 10, PscActionCodeName = "27", PscActionCodeDescription = "ship expelled on security grounds"},
                               new PscActionCodeItem { Id = 11, PscActionCodeName = "30", PscActionCodeDescription = "detainable deficiency"}, 
                               new PscActionCodeItem { Id = 13, PscActionCodeName = "35", PscActionCodeDescription = "ship allowed to sail after detention"},
                               new PscActionCodeItem { Id = 14, PscActionCodeName = "36", PscActionCodeDescription = "ship allowed to sail after re-detention"},
                               new PscActionCodeItem { Id = 15, PscActionCodeName = "40", PscActionCodeDescription = "next port informed"},
                               new PscActionCodeItem { Id = 16, PscActionCodeName = "45", PscActionCodeDescription = "rectify detainable deficiencies at next port (next port to re-detain)"},
                               new PscActionCodeItem { Id = 17, PscActionCodeName = "46", PscActionCodeDescription = "rectify detainable deficiencies at agreed repair port (repair port to re-detain)"},
                               new PscActionCodeItem { Id = 18, PscActionCodeName = "47", PscActionCodeDescription = "as in the agreed class condition"},
                               new PscActionCodeItem { Id = 19, PscActionCodeName = "50", PscActionCodeDescription = "flag state/consul informed"},
                               new PscActionCodeItem { Id = 20, PscActionCodeName = "55", PscActionCodeDescription = "flag state consulted"},
                               new PscActionCodeItem { Id = 21, PscActionCodeName = "60", PscActionCodeDescription = "inspection suspended"},
                               new PscActionCodeItem { Id = 22, PscActionCodeName = "65", PscActionCodeDescription = "operation stopped"},
                               new PscActionCodeItem { Id = 23, PscActionCodeName = "70", PscActionCodeDescription = "classification society informed"},
                               new PscActionCodeItem { Id = 24, PscActionCodeName = "80", PscActionCodeDescription = "temp. substitution of equipment"},
                               new PscActionCodeItem { Id = 25, PscActionCodeName = "81", PscActionCodeDescription = "temp. repair to be carried out"},
                               new PscActionCodeItem { Id = 26, PscActionCodeName = "85", PscActionCodeDescription = "investigation of contravention of discharge provision (MARPOL)"},
                               new PscActionCodeItem { Id = 27, PscActionCodeName = "95", PscActionCodeDescription = "letter of warning issued"},
                               new PscActionCodeItem { Id = 28, PscActionCodeName = "96", PscActionCodeDescription = "letter of warning withdrawn"},
                               new PscActionCodeItem { Id = 29, PscActionCodeName = "99", PscActionCodeDescription = "master instructed to……"}};
            // The Collection wraps the list as its storage rather than copying it. Because the
            // list is local, the returned collection is the only reference to it.
            return new Collection<PscActionCodeItem>(list);
        }
    }
}
