/*
 * Checks that Quads.ParseQuads makes a strip along a line. The last argument sets the strip width,
 * and the one before sets the length a short line is held to.
 */
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class QuadsTests
    {
        [Fact]
        public void StripRunsAlongTheLineWithTheGivenWidth()
        {
            Quads q = Quads.ParseQuads(new Vector3(0, 0, 0), new Vector3(2, 0, 0), 0.2f, 0.1f);

            // Width 0.1 puts the corners 0.05 either side of the line.
            Assert.True((q.v0 - new Vector3(0, 0.05f, 0)).magnitude < 1e-5f);
            Assert.True((q.v2 - new Vector3(2, -0.05f, 0)).magnitude < 1e-5f);
        }

        [Fact]
        public void ShortLineStillGetsAStripOfTheMinimumLength()
        {
            Quads q = Quads.ParseQuads(new Vector3(0, 0, 0), new Vector3(0.05f, 0, 0), 0.2f, 0.1f);

            // The line is only 0.05 long, yet the strip still reaches x = 0.2.
            Assert.Equal(0.2f, q.v1.x, 4);
        }
    }
}
