/*
 * Checks how AnimData steps a rectangle, and the rotation tied to it, from a start value to an end
 * value. Each GetRect_ call advances the blend by a step of 0.033 scaled by the constructor
 * factor, with a floor of 0.01, and stops at the end. Modify starts the blend again.
 */
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class AnimDataTests
    {
        /// <summary>
        /// The rectangle keeps its 10 × 10 size and only moves from x = 0 to x = 100, so xMin shows
        /// the blend fraction times 100.
        /// </summary>
        static AnimData RectBlend(float factor)
        {
            AnimData ad = new AnimData(factor);
            ad.startRect = new Rect(0, 0, 10, 10);
            ad.endRect = new Rect(100, 0, 10, 10);
            return ad;
        }

        [Fact]
        public void EachStepMovesTheRectangleByTheStepSize()
        {
            AnimData ad = RectBlend(1);

            Rect r1 = ad.GetRect_();
            Rect r2 = ad.GetRect_();

            // With factor 1, the step is 0.033. One call gives 3.3 and two calls give 6.6, which
            // shows each call advances the same state.
            Assert.Equal(3.3f, r1.xMin, 3);
            Assert.Equal(6.6f, r2.xMin, 3);
            Assert.Equal(10f, r2.width, 3);
        }

        [Fact]
        public void TheRectangleStopsAtItsEnd()
        {
            AnimData ad = RectBlend(1);
            Rect r = new Rect();

            // Forty steps of 0.033 would pass 1, so the blend must be clamped at the end
            // rectangle.
            for (int i = 0; i < 40; i++)
                r = ad.GetRect_();

            Assert.Equal(100f, r.xMin, 3);
            Assert.Equal(110f, r.xMax, 3);
        }

        [Fact]
        public void StepSizeIsScaledAndHeldAtTheMinimum()
        {
            AnimData ad = RectBlend(0.1f);

            Rect r = ad.GetRect_();

            // 0.033 * 0.1 is below the minimum step of 0.01.
            Assert.Equal(1f, r.xMin, 3);
        }

        [Fact]
        public void RotationFollowsTheRectangleInterval()
        {
            AnimData ad = RectBlend(1);
            ad.startRotation = Quaternion.identity;
            ad.endRotation = Quaternion.AngleAxis(90, Vector3.up);
            // Fifteen steps reach 0.495 of the way, and 0.495 × 90° is about 44.6°.
            for (int i = 0; i < 15; i++)
                ad.GetRect_();

            Quaternion q = ad.GetRotation_();

            // Precision 0 rounds both values to whole degrees, so 44.6 counts as 45. This shows
            // GetRotation_ reads the fraction the rectangle steps have reached.
            Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, q), 0);
        }

        [Fact]
        public void ModifyRestartsTheRectangleBlend()
        {
            AnimData ad = RectBlend(1);
            for (int i = 0; i < 40; i++)
                ad.GetRect_();

            // The finished blend is given a fresh one. The next step gives 3.3 again, not the end
            // rectangle.
            ad.Modify(RectBlend(1));
            Rect r = ad.GetRect_();

            Assert.Equal(3.3f, r.xMin, 3);
        }
    }
}
