/*
 * Maps a DataRow onto an entity from a configurable source column, with a display name and
 * settable visibility.
 */
using System.Data;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    public interface IFlexibleRowReader
    {
        void Map(object entity, DataRow row);
        void SetSourceColumn(string sourceColumn);
        bool IsThisAMatchingColumnName(string columnName);
        string DisplayName { get; }
        DestinationFieldDefinitionVisiblity Visibility { get; set; }
    }
}
