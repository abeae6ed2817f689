/*
 * Unit tests for the string and table helpers of _02_BLL, each run on small tables of text columns
 * built by Table. The assembly-wide attribute below turns off parallel runs, so every test class
 * in this assembly, including those sharing files or the database server, runs one test at a time.
 */
using System.Collections.Generic;
using System.Data;
using _02_BLL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace _02_BLL.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Columns are named c0, c1 and so on after the first row's width, so every row must have
        /// that many cells; an empty argument list fails at rows[0].
        /// </summary>
        private static DataTable Table(params string[][] rows)
        {
            DataTable table = new DataTable();
            for (int i = 0; i < rows[0].Length; i++)
                table.Columns.Add("c" + i);
            foreach (string[] row in rows)
                table.Rows.Add(row);
            return table;
        }

        [Fact]
        public void TableToTextAndBack()
        {
            Common_StringDeal deal = new Common_StringDeal();
            string text = "";
            deal.StringDeal_2DtoString(Table(new[] { "a", "b" }, new[] { "c", "d" }), ref text);
            Assert.Equal("a@b$c@d", text);

            // The one-row, two-column table is cleared so StringDeal_2D has columns but no rows to
            // fill, and "a@b$c@d" should come back as two rows with "d" last.
            DataTable back = Table(new[] { "x", "y" });
            back.Rows.Clear();
            deal.StringDeal_2D(ref back, text);
            Assert.Equal(2, back.Rows.Count);
            Assert.Equal("d", back.Rows[1][1]);

            string list = "";
            deal.StringDeal_1DtoString(new List<string> { "p", "q" }, ref list);
            Assert.Equal("p$q", list);
        }

        [Fact]
        public void TableHelpers()
        {
            Common_TableDeal deal = new Common_TableDeal();
            DataTable table = Table(new[] { "1", "A", "x" }, new[] { " ", "", "" }, new[] { "2", "A", "y" }, new[] { "3", "F", "z" }, new[] { "4", "", "w" });
            // Of five rows only the second, holding " " and "", is expected to go. TableIndex then
            // expects "3","F" at index 2 rather than 3, so removeEmpty must drop that row from
            // table itself, not from a copy.
            Assert.Equal(4, deal.removeEmpty(table).Rows.Count);
            Assert.Equal(2, deal.TableIndex("3", "F", table));
            Assert.Equal(-1, deal.TableIndex("3", "A", table));

            List<string> names = new List<string>(), values = new List<string>();
            deal.DiffTable(table, ref names, ref values);
            // One entry per distinct c1 value in order of first appearance, paired with c2 of that
            // first row: A gives x, F gives z, "" gives w.
            Assert.Equal(new[] { "A", "F", "" }, names);
            Assert.Equal(new[] { "x", "z", "w" }, values);

            List<string> runs = new List<string>();
            deal.Diff2Table(table, ref runs, 1, 2);
            Assert.Equal(new[] { "x", "z", "其他" }, runs);

            List<string> grades = new List<string> { "0", "0", "0", "0" };
            deal.Diff3Table(table, ref grades, 1, 1);
            Assert.Equal(new[] { "1", "0", "1", "1" }, grades);

            DataRow found = table.NewRow();
            Assert.True(deal.SerachTabel(table, "c1 = 'F'", ref found));
            Assert.Equal("3", found[0]);
            Assert.False(deal.SerachTabel(table, "c1 = 'Q'", ref found));

            DataTable filtered = null;
            deal.IndexTabel(table, ref filtered, "c1 = 'A'");
            Assert.Equal(2, filtered.Rows.Count);
        }
    }
}
