/*
 * Runs each table adapter against the test database, which the constructor empties before every
 * test with its identities restarted, so the first rows inserted get IDs from 1. Rows are seeded
 * through Db and read back through the typed tables' Count and indexer, which wrap Rows.
 */
namespace syvoVik.Tests
{
    using System.Linq;
    using syvoVik.belvaroDataSetTableAdapters;
    using Xunit;

    public class TableAdapterTests
    {
        public TableAdapterTests()
        {
            Db.Reset();
        }

        /// <summary>
        /// Collects the ID of every row in table order; the cast expects ID to come back as a
        /// 32-bit integer.
        /// </summary>
        private static int[] Ids(belvaroDataSet.belvaroDataTable table)
        {
            return Enumerable.Range(0, table.Count).Select(i => (int)table[i]["ID"]).ToArray();
        }

        [Fact]
        public void ScalarQueryByClassGivesTheIdOfAKnownResolutionAndNullOtherwise()
        {
            // A second resolution is added first so the lookup has to choose between two;
            // "1024*768" was never added and must give null.
            Db.AddResolution("800*600");
            int id = Db.AddResolution("1366*768");

            ScreenClassTableAdapter adapter = new ScreenClassTableAdapter();
            Assert.Equal(id, adapter.ScalarQueryByClass("1366*768"));
            Assert.Null(adapter.ScalarQueryByClass("1024*768"));
        }

        [Fact]
        public void FillByGivesOneResolutionsPositionsInIdOrder()
        {
            Db.AddResolution("800*600");
            int id = Db.AddResolution("1366*768");
            // An updated row is stored anew at the end of the table, so only ORDER BY keeps it first.
            Db.Run("UPDATE ScreenAbs SET x = x WHERE ID = (SELECT min(ID) FROM ScreenAbs WHERE ClassID = @p0)", id);

            belvaroDataSet.ScreenAbsDataTable table = new belvaroDataSet.ScreenAbsDataTable();
            new ScreenAbsTableAdapter().FillBy(table, id);

            // AddResolution gives each resolution 26 positions, the i-th at (i, 100 + i), so row 0
            // is (0, 100) and row 25 is (25, 125), and no 800*600 row may appear.
            Assert.Equal(26, table.Count);
            for (int i = 0; i < 26; i++)
            {
                Assert.Equal(id, table.Rows[i]["ClassID"]);
                // x and y are compared through their text, so the check holds whatever numeric
                // type the columns have.
                Assert.Equal(i, int.Parse(table.Rows[i]["x"].ToString()));
                Assert.Equal(100 + i, int.Parse(table[i]["y"].ToString()));
            }
        }

        [Fact]
        public void FillGivesOnlyTheUnsentListingsWithTheColumnsThatTimer1Reads()
        {
            // Only one listing is marked sent, directly in SQL, so the view must drop it and
            // return the pending one alone.
            int sent = Db.AddListing("sent %key1%", "old");
            int pending = Db.AddListing("pump %key1%", "2 kW");
            Db.Run("UPDATE AlSendTmp SET Sent = true WHERE ID = @p0", sent);

            belvaroDataSet.v_AlSendTmpDataTable table = new belvaroDataSet.v_AlSendTmpDataTable();
            new v_AlSendTmpTableAdapter().Fill(table);

            Assert.Equal(new[] { pending }, Ids(table));
            // Replacing the %key1% placeholder with the keyvalue "2 kW" turns "pump %key1%" into
            // "pump 2 kW".
            Assert.Equal("pump 2 kW", table[0]["mtitle"].ToString().Replace("%key1%", table[0]["keyvalue"].ToString()));
            // AddListing writes the price as 12.5, which comes back boxed as a decimal.
            Assert.Equal(12.5m, table[0]["danjia"]);
            Assert.All(new[] { "pic1", "pic2", "pic3" }, column => Assert.True(table.Columns.Contains(column)));
        }

        [Fact]
        public void UpdateSendTakesThatListingOutOfTheView()
        {
            int first = Db.AddListing("a", "1");
            int second = Db.AddListing("b", "2");
            int third = Db.AddListing("c", "3");

            // UpdateSend returns the number of rows changed, 1 for an existing ID; only the middle
            // listing is marked, so the view keeps the first and third.
            Assert.Equal(1, new AlSendTmpTableAdapter().UpdateSend(second));

            belvaroDataSet.v_AlSendTmpDataTable table = new belvaroDataSet.v_AlSendTmpDataTable();
            new v_AlSendTmpTableAdapter().Fill(table);
            Assert.Equal(new[] { first, third }, Ids(table));
        }
    }
}
