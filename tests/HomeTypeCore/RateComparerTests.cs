/*
 * Checks that RateComparer orders holes by ascending rate along the wall.
 */
using System.Collections.Generic;
using HomeTypeCore;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class RateComparerTests
    {
        [Fact]
        public void SortPutsHolesInOrderAlongTheWall()
        {
            List<HoleData> holes = new List<HoleData> { new HoleData { id = 1, rate = 0.8f }, new HoleData { id = 2, rate = 0.1f }, new HoleData { id = 3, rate = 0.5f } };

            // Rates of 0.8, 0.1 and 0.5 end up as 0.1, 0.5 and 0.8.
            holes.Sort(new RateComparer());

            Assert.Equal(new[] { 2, 3, 1 }, holes.ConvertAll(h => h.id));
        }
    }
}
