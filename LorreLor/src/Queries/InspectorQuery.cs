namespace LorreLor.Queries
{
    using System.Data;
    using DisconnectedSystem.Entities;
    using Helpers;

    /// <summary>
    /// Reads one inspector by its identifier; the name is shown as "Last, First".
    /// </summary>
    public class InspectorQuery : QueryBase<Inspector>
    {
        public int InspectorId { get; set; }

        public override Inspector Execute()
        {
            var query = Datasource.read(this, "vw_liste_inspectors", "", "Inspector_ID=" + this.InspectorId);
            if (query.Rows.Count > 0)
            {
                DataRow row = query.Rows[0];
                return new Inspector
                           {
                               InspectorId = ConvertHelper.ConvertToInteger(row["Inspector_ID"]),
                               InspectorName = row["Name"] as string
                           };
            }
            // Unknown ids give an EmptyInspector object instead of null.
            return new EmptyInspector();
        }
    }
}
