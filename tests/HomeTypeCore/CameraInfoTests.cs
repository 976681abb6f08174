/*
 * Checks that CameraInfo.CreateCameraAnimationCurve builds one AnimationCurve per component for a
 * camera path. Position gives three curves and rotation gives four. Keys are placed at times that
 * follow the distance along the path.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;
using Xunit;

namespace Tests.HomeTypeCoreTests
{
    public class CameraInfoTests
    {
        [Fact]
        public void PositionCurvesPassThroughEachCameraAtItsTimeAlongThePath()
        {
            List<CameraInfo> cams = new List<CameraInfo>
            {
                new CameraInfo { position = new Vector3(0, 1, 0) },
                new CameraInfo { position = new Vector3(3, 1, 4) },
                new CameraInfo { position = new Vector3(3, 1, 4.5f) }
            };

            // The distance from (0,1,0) to (3,1,4) is 5, which puts the second key at time 5. The
            // last leg is only 0.5 long but is held to one second.
            List<AnimationCurve> curves = CameraInfo.CreateCameraAnimationCurve(cams, "camera");

            Assert.Equal(3, curves.Count);
            // 5 units at 1 unit a second, then a short leg of at least a second.
            Assert.Equal(new[] { 0f, 5f, 6f }, new[] { curves[0][0].time, curves[0][1].time, curves[0][2].time });
            // The z curve at time 5 gives back the second camera's z of 4.
            Assert.Equal(4f, curves[2].Evaluate(5f), 4);
        }

        [Fact]
        public void RotationCurvesKeepNeighbouringQuaternionsOnTheSameSide()
        {
            Quaternion a = Quaternion.Euler(0, 10, 0);
            Quaternion b = Quaternion.Euler(0, 20, 0);
            List<CameraInfo> cams = new List<CameraInfo>
            {
                new CameraInfo { rotation = a },
                new CameraInfo { rotation = new Quaternion(-b.x, -b.y, -b.z, -b.w), position = Vector3.right }
            };

            List<AnimationCurve> curves = CameraInfo.CreateCameraAnimationCurve(cams, "cameraRotation");

            Assert.Equal(4, curves.Count);
            // The w key for the second camera equals b.w, not -b.w, so the curve builder flipped
            // the sign to keep neighbours on the same side.
            Assert.Equal(b.w, curves[3][1].value, 4);
        }
    }
}
