/*
 * Exercises FileStorageService, the on-disk cache of server tables, in a new temporary folder for
 * each test so that no state carries over between tests. Items builds the shape most tests use: an
 * id-keyed table with changedate and deletedate columns. That table is stored, paged, merged
 * through UpdateTable, queried with SQL, and then removed along with the database file. The other
 * tests check that column types round-trip, that an empty table reports a zero change date, and
 * which server schemas count as different from the stored one.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LorreLor.Cache;
using Xunit;

namespace EnterpriseApplications.Tests.LorreLor
{
    /// <summary>
    /// The local cache of server tables, FileStorageService used directly.
    /// </summary>
    public class FileStorageServiceTests
    {
        /// <summary>
        /// Each row array gives id, name, changedate and deletedate in column order. With no rows
        /// the result is an empty table of the same schema, which the schema and empty-table tests
        /// rely on.
        /// </summary>
        private static DataTable Items(params object[][] rows)
        {
            var table = new DataTable("items");
            table.Columns.Add("id", typeof(long));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("changedate", typeof(double));
            table.Columns.Add("deletedate", typeof(DateTime));
            table.PrimaryKey = new[] { table.Columns["id"] };
            foreach (var row in rows)
                table.Rows.Add(row);
            return table;
        }

        [Fact]
        public void TableIsStoredPagedUpdatedQueriedAndRemoved()
        {
            using (var folder = new TempFolder())
            {
                var storage = new FileStorageService(folder.Path);
                storage.StoreTable(Items(new object[] { 1L, "a", 10.5, null }, new object[] { 2L, "b", 20.0, null },
                    new object[] { 3L, "c", 30.0, null }, new object[] { 4L, "d", 5.0, null }));
                // A schema built the same way as the stored one is reported as matching.
                Assert.True(storage.CheckSchema(Items()));

                // The filter changedate > 6 keeps ids 1, 2 and 3, so TotalItemCount is 3. Sorted
                // by name descending they read c, b, a. With both paging arguments set to 1, the
                // single row returned is b, the second of them.
                var page = storage.GetTable("items", "changedate > 6", new[] { "name desc" }, 1, 1);
                Assert.Equal(3, page.ExtendedProperties["TotalItemCount"]);
                Assert.Equal("b", page.Rows.Cast<DataRow>().Single()["name"]);

                // In this update id 1 changes, id 5 is new, and ids 2 and 3 carry a deletedate, so
                // the cache should end with ids 1, 4 and 5. Id 4 is absent from the update and
                // must stay.
                storage.UpdateTable(Items(new object[] { 1L, "a2", 40.0, null }, new object[] { 5L, "e", 35.0, null },
                    new object[] { 2L, "b", 20.0, DateTime.Now }, new object[] { 3L, "c", 30.0, DateTime.Now }));
                var rows = storage.GetTable("items", null, new[] { "id" });
                Assert.Equal(new[] { "a2", "d", "e" }, rows.Rows.Cast<DataRow>().Select(row => (string)row["name"]));
                // The highest remaining changedate is 40.0, from row a2, and the expected value is
                // that plus 1e-10 rather than the maximum itself.
                Assert.Equal(40.0 + 0.0000000001, storage.GetLatestChangedate("items"));
                Assert.Equal(3L, storage.ExecuteSql("SELECT count(*) FROM items").Rows[0][0]);

                storage.RemoveTable("items");
                Assert.False(storage.TableExists("items"));
                // Removing the table also deletes its file from the folder. DeleteDb then removes
                // the db.lite database file and reports true.
                Assert.False(File.Exists(folder.File("items")));
                Assert.True(storage.DeleteDb());
                Assert.False(File.Exists(folder.File("db.lite")));
            }
        }

        [Fact]
        public void DecimalGuidBinaryAndSmallNumberColumnsAreStoredAndReadBack()
        {
            using (var folder = new TempFolder())
            {
                var table = new DataTable("prices");
                table.Columns.Add("price", typeof(decimal));
                table.Columns.Add("key", typeof(Guid));
                table.Columns.Add("picture", typeof(byte[]));
                table.Columns.Add("count", typeof(short));
                var key = Guid.NewGuid();
                table.Rows.Add(12.5m, key, new byte[] { 1, 2 }, (short)3);
                var storage = new FileStorageService(folder.Path);

                storage.StoreTable(table);

                // Each value must come back with its original .NET type (decimal, Guid, byte
                // array, short), not just an equal value of some other type.
                Assert.Equal(new object[] { 12.5m, key, new byte[] { 1, 2 }, (short)3 }, storage.GetTable("prices").Rows[0].ItemArray);
            }
        }

        [Fact]
        public void LatestChangedateOfAnEmptyTableIsZero()
        {
            using (var folder = new TempFolder())
            {
                var storage = new FileStorageService(folder.Path);
                storage.StoreTable(Items());
                // Unlike for a filled table, no 1e-10 is added when the table has no rows.
                Assert.Equal(0, storage.GetLatestChangedate("items"));
            }
        }

        /// <summary>
        /// In the null case nothing is stored, so there is no local table to compare against. In
        /// the "name" case that column is re-added as an int, and "extra" is a column the stored
        /// table lacks.
        /// </summary>
        [Theory]
        [InlineData("name", typeof(int))]
        [InlineData("extra", typeof(string))]
        [InlineData(null, null)]
        public void SchemaDiffersWithATypeAColumnOrNoLocalTable(string column, Type type)
        {
            using (var folder = new TempFolder())
            {
                var storage = new FileStorageService(folder.Path);
                var fromServer = Items();
                if (column != null)
                {
                    storage.StoreTable(Items());
                    // Removing the column first lets it be added again under the same name with a
                    // different type.
                    if (fromServer.Columns.Contains(column)) fromServer.Columns.Remove(column);
                    fromServer.Columns.Add(column, type);
                }
                Assert.False(storage.CheckSchema(fromServer));
            }
        }
    }
}
