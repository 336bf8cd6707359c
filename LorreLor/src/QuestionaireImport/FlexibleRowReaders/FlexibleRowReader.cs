using System;
using System.Data;

namespace LorreLor.QuestionaireImport.FlexibleRowReaders
{
    /// <summary>
    /// Base of the readers: matches column names in lower case and maps the content of the source
    /// column onto an entity of type T; an empty cell, or no source column where the reader always
    /// applies, gets the reader's default.
    /// </summary>
    public abstract class FlexibleRowReader<T> : IFlexibleRowReader where T : class
    {
        private string _sourceColumn;

        protected FlexibleRowReader(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }

        public DestinationFieldDefinitionVisiblity Visibility { get; set; }

        public void SetSourceColumn(string sourceColumn)
        {
            _sourceColumn = sourceColumn;
        }

        public bool IsThisAMatchingColumnName(string columnName)
        {
            return columnName != null && IsThisAMatchingColumnNameImplementation(columnName.Trim().ToLowerInvariant());
        }

        public void Map(object entity, DataRow row)
        {
            var target = entity as T;
            if (target == null)
                return;
            if (string.IsNullOrEmpty(_sourceColumn) || !row.Table.Columns.Contains(_sourceColumn))
            {
                if (AlwaysApplyEvenWithoutSourceColumn())
                    DefaultWhenNull(target);
                return;
            }
            var content = row[_sourceColumn];
            if (content == null || content == DBNull.Value)
                DefaultWhenNull(target);
            else
                MapContent(target, content);
        }

        protected abstract bool IsThisAMatchingColumnNameImplementation(string columnName);

        protected abstract void MapContent(T entity, object content);

        protected virtual void DefaultWhenNull(T entity)
        {
        }

        protected virtual bool AlwaysApplyEvenWithoutSourceColumn()
        {
            return false;
        }
    }
}
