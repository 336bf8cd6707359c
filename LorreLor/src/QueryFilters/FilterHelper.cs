/*
 * Turns a free-text search string into an SQL WHERE fragment over column lists that each subclass
 * supplies. The string has its single quotes doubled and is split into words. For each word, a
 * text clause is built over every text column; an integer word adds a number clause and a date
 * word adds a one-day range clause. Text clauses are joined across words by
 * GetConnectionOperationForTextColumn, which is and unless a subclass overrides it. Finally the
 * text, number and date groups are joined with or, so a row can match through any one of them.
 * Subclasses may also change the text operator or transform each word before it is formatted in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorreLor.Helpers;

namespace LorreLor.QueryFilters
{
    public abstract class FilterHelper
    {
        protected abstract List<string> GetNumberFilterColumns();
        protected abstract List<string> GetTextFilterColumns();
        protected abstract List<string> GetDateFilterColumns();

        protected virtual string TransformSearchWordForTextColumn(string searchword)
        {
            return searchword;
        }

        protected virtual string GetEqualOperatorForTextColumn()
        {
            return " like '%{0}%'";
        }

        protected virtual string GetConnectionOperationForTextColumn()
        {
            return " and ";
        }

        /// <summary>
        /// Each column gets the column token plus equalOperator, with the word put in {0}, and the
        /// pieces are joined through StringHelper.AddWithSeperator using the given operation.
        /// Number columns are cast to text so they can use like. An empty column list gives an
        /// empty string instead of "()".
        /// </summary>
        private string CreateFilterForColumn(string searchtext, string equalOperator, string operation, List<string> affectedColumns, bool numberColumn)
        {
            var columnToken = "{0}";
            if (numberColumn)
            {
                columnToken = "cast({0} as text)";
            }

            var columnFilter =
                affectedColumns.Aggregate(string.Empty, (current, textFilterColumn) => StringHelper.AddWithSeperator(current, string.Format(columnToken,textFilterColumn)+string.Format(equalOperator,searchtext), operation));

            if (!string.IsNullOrWhiteSpace(columnFilter))
                return "(" + columnFilter + ")";

            return string.Empty;
        }

        /// <summary>
        /// The date is parsed again from the word. Each date column gets a range from the parsed
        /// moment up to midnight at the start of the next day, and the columns are joined with or.
        /// </summary>
        private string CreateFilterForDateColumn(string searchword)
        {
            var filterDate = ConvertHelper.ConvertToNullableDate(searchword);
            var columnFilter = string.Empty;
            if (!filterDate.HasValue)
                return string.Empty;

            var dateColoumns = GetDateFilterColumns();
            var date = filterDate.Value;
            return dateColoumns.Select(dateColumn => string.Format("{0} >='{1:yyyy-MM-dd HH:mm:ss}' AND {0} < '{2:yyyy-MM-dd HH:mm:ss}'", dateColumn, date, date.AddDays(1).Date)).Aggregate(columnFilter, (current, operation) => StringHelper.Combine(current, operation, "{0} or {1}"));
        }

        public string CreateFilter(string searchString, bool nokeywordsplitting = false)
        {
            var sqlFilterForText = string.Empty;
            var sqlFilterForNumbers = string.Empty;
            var sqlFilterForDate = string.Empty;
            // Quotes are doubled before splitting, so each word and every clause built from it
            // carries the escaped form.
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                searchString = searchString.Replace("'", "''");
            }

            if (!string.IsNullOrWhiteSpace(searchString))
            {
                string[] splittedSearchWords;
                // With nokeywordsplitting the whole trimmed string is one word; otherwise space,
                // comma, semicolon, hyphen and slash all split it, which also cuts apart any date
                // or number written with those signs.
                if (nokeywordsplitting)
                    splittedSearchWords = new[] {searchString.Trim()};
                else
                    splittedSearchWords = searchString.Split(new[] {" ", ",", ";", "-", "/"},
                        StringSplitOptions.RemoveEmptyEntries);

                foreach (var searchword in splittedSearchWords)
                {
                    // TransformSearchWordForTextColumn applies only to text columns; the number
                    // and date clauses use the word as typed.
                    sqlFilterForText = StringHelper.AddWithSeperator(sqlFilterForText,
                        CreateFilterForColumn(TransformSearchWordForTextColumn(searchword), GetEqualOperatorForTextColumn(), " or ",
                            GetTextFilterColumns(), false), GetConnectionOperationForTextColumn());

                    // Integer words prefix-match the number columns, and the number clauses for
                    // separate words are always joined with and.
                    if (ConvertHelper.ConvertToNullableInteger(searchword).HasValue)
                        sqlFilterForNumbers = StringHelper.AddWithSeperator(sqlFilterForNumbers,
                            CreateFilterForColumn(searchword, " like '{0}%'", " or ", GetNumberFilterColumns(), true),
                            " and ");

                    // Date clauses for separate words are combined through StringHelper.Combine
                    // with the pattern ({0}) and ({1}).
                    var filterDate = ConvertHelper.ConvertToNullableDate(searchword);
                    if (filterDate.HasValue)
                        sqlFilterForDate = StringHelper.Combine(sqlFilterForDate, CreateFilterForDateColumn(searchword), "({0}) and ({1})");
                }
            }
            // The text, number and date groups are joined with or; for a blank search no word is
            // processed, so all three start empty.
            sqlFilterForText = StringHelper.Combine(sqlFilterForText, sqlFilterForNumbers, "({0}) or ({1})");
            sqlFilterForText = StringHelper.Combine(sqlFilterForText, sqlFilterForDate, "({0}) or ({1})");

            return sqlFilterForText;
        }

       
    }
}
