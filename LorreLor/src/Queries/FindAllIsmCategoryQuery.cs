/*
 * Returns a fixed, in-memory list of six ISM categories without touching the data source. The last
 * three listed are flagged as deficiencies by default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorreLor.Helpers;


namespace LorreLor.Queries
{
    public class FindAllIsmCategoryQuery : QueryBase<Collection<LorreLor.DisconnectedSystem.Entities.IsmCategory>>
    {
        public override Collection<LorreLor.DisconnectedSystem.Entities.IsmCategory> Execute()
        {
            // A new list and new objects are built on every call, so callers can change them
            // freely. The list order is not Id order: Near Miss (Id 5) comes fourth, ahead of Ids
            // 3 and 4.
            return new Collection<LorreLor.DisconnectedSystem.Entities.IsmCategory>(new List<LorreLor.DisconnectedSystem.Entities.IsmCategory>
            {
                new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 0, IsmCategoryName = "Unclassified", ByDefaultFlagAsDeficiency = false},
                new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 1, IsmCategoryName = "Best Practice", ByDefaultFlagAsDeficiency = false},
                new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 2, IsmCategoryName = "Observation", ByDefaultFlagAsDeficiency = false},

				new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 5, IsmCategoryName = "Near Miss", ByDefaultFlagAsDeficiency = true},
				new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 3, IsmCategoryName = "Non Conformity", ByDefaultFlagAsDeficiency = true},
                new LorreLor.DisconnectedSystem.Entities.IsmCategory{ Id = 4, IsmCategoryName = "Major Non Conformity", ByDefaultFlagAsDeficiency = true}
            });
        }
    }
}
