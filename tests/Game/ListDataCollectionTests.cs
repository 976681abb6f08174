/*
 * Checks ListDataCollection's paging. Numbers(n) builds the values v0 to v(n-1) with keys k0 to
 * k(n-1), GetByPos(0, -1) returns every item, and Filter cuts pages out of that list.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests.Game
{
    public class ListDataCollectionTests
    {
        /// <summary>
        /// The two arrays run in parallel, so value i and key i share index i; the tests read these
        /// back as content, pkey and index.
        /// </summary>
        static ListDataCollection Numbers(int n)
        {
            string[] values = new string[n];
            string[] keys = new string[n];
            for (int i = 0; i < n; i++)
            {
                values[i] = "v" + i;
                keys[i] = "k" + i;
            }
            return new ListDataCollection(values, keys);
        }

        static string Contents(List<ListData> list)
        {
            List<string> s = new List<string>();
            foreach (ListData d in list)
            {
                s.Add(d.content);
            }
            return string.Join(",", s.ToArray());
        }

        [Fact]
        public void FilterTakesOnePageAndStopsAtTheEnd()
        {
            ListDataCollection c = Numbers(10);
            List<ListData> all = c.GetByPos(0, -1);

            // Filter(start, count, list) with start 3 and count 4 gives items 3 to 6. Start 8
            // finds only two items left. Start 12 lies past the 10 items and gives an empty list,
            // not an error.
            Assert.Equal("v3,v4,v5,v6", Contents(c.Filter(3, 4, all)));
            Assert.Equal("v8,v9", Contents(c.Filter(8, 4, all)));
            Assert.Empty(c.Filter(12, 4, all));
        }

        [Fact]
        public void GetByPosTakesTheRangeWithItsEndAndMinusOneMeansToTheEnd()
        {
            ListDataCollection c = Numbers(6);

            // Both ends are included, so positions 2 to 4 give three items.
            Assert.Equal("v2,v3,v4", Contents(c.GetByPos(2, 4)));
            Assert.Equal(6, c.GetByPos(0, -1).Count);
        }

        [Fact]
        public void EachValueKeepsItsKeyAndItsPosition()
        {
            ListDataCollection c = Numbers(3);
            List<ListData> all = c.GetByPos(0, -1);

            Assert.Equal("k2", all[2].pkey);
            Assert.Equal(2, all[2].index);
            Assert.Equal(3, c.Length);
        }
    }
}
