namespace LorreLor.DatabaseLog
{
    /// <summary>
    /// One changed column's display name with its old and new display values.
    /// </summary>
    public class DatabaseLogEntity
    {
        public string ColumnField { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
