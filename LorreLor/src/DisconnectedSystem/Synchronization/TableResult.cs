/*
 * Holds a DataTable together with a flag recording whether producing it failed.
 */
using System.Data;

namespace LorreLor.DisconnectedSystem.Synchronization{
    public class TableResult{
        public DataTable DataTable { get; set; }
        public bool      HasErrored { get; set; }
        public TableResult(){
        }
    }
}
