/*
 * Checks StairsData's static helpers against fixed inputs. It covers the step count GetTilingNum
 * gives for three stairs types, the outline GetStairsHole returns for a rectangular footprint and
 * for a spiral one, and whether Copy gives the copy hole arrays of its own.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class StairsDataTests
    {
        [Fact]
        public void StraightStairsFillTheWholeRoomHeightWithSteps()
        {
            // With a rise of 0.175 the 2.8 room height holds 2.8 / 0.175 = 16 steps.
            Assert.Equal(16, StairsData.GetTilingNum(0.2f, 0.175f, 0.9f, 2.8f, StairsType.Straight));
        }

        [Fact]
        public void RevolvingStairsLeaveTheBaseItsRise()
        {
            // These are the inputs of the straight case, yet the expected count is two fewer.
            Assert.Equal(14, StairsData.GetTilingNum(0.2f, 0.175f, 0.9f, 2.8f, StairsType.Revolve));
        }

        [Fact]
        public void LShapedStairsGetNoComputedSteps()
        {
            // For this type no count is worked out from the inputs, so the result is 0.
            Assert.Equal(0, StairsData.GetTilingNum(0.2f, 0.175f, 0.9f, 2.8f, StairsType.L));
        }

        [Fact]
        public void StraightStairsCutTheirFootprintRectangle()
        {
            List<Vector3> hole = StairsData.GetStairsHole(StairsType.Stone, new Rect(1, 2, 3, 4), 0.5f, 8);

            // Rect(1, 2, 3, 4) spans x 1 to 4 and y 2 to 6; the corners come at z 0, starting at
            // the minimum corner and going up the y side first.
            Assert.Equal(new List<Vector3> { new Vector3(1, 2, 0), new Vector3(1, 6, 0), new Vector3(4, 6, 0), new Vector3(4, 2, 0) }, hole);
        }

        [Fact]
        public void SpiralStairsCutAReversedRingAroundTheFootprintCentre()
        {
            List<Vector3> hole = StairsData.GetStairsHole(StairsType.Spiral, new Rect(0, 0, 2, 4), 1f, 4);

            Assert.Equal(4, hole.Count);
            // Ring points (1,0),(0,1),(-1,0),(0,-1) shifted by the centre (1,2), in reverse order.
            Assert.True((hole[0] - new Vector3(1, 1, 0)).magnitude < 1e-5f);
            Assert.True((hole[1] - new Vector3(0, 2, 0)).magnitude < 1e-5f);
            Assert.True((hole[3] - new Vector3(2, 2, 0)).magnitude < 1e-5f);
        }

        [Fact]
        public void CopyHasItsOwnHoleOutlines()
        {
            StairsData sd = new StairsData { stepRise = 0.18f, type = StairsType.Revolve, floorHole = new[] { new Vector3(1, 1, 0) }, ceilingHole = new[] { new Vector3(2, 2, 0) } };

            StairsData copy = StairsData.Copy(sd);
            // Writing into the source after copying shows whether the copy still shares that
            // array.
            sd.floorHole[0] = Vector3.zero;

            Assert.Equal(new Vector3(1, 1, 0), copy.floorHole[0]);
            Assert.NotSame(sd.ceilingHole, copy.ceilingHole);
            Assert.Equal(StairsType.Revolve, copy.type);
        }
    }
}
