/*
 * Pose of one render camera set by the user. CreateCameraAnimationCurve turns the list of poses
 * into curves over time for a camera flight along them: three position curves (x, y, z) or four
 * rotation curves (x, y, z, w).
 */
using System.Collections.Generic;
using UnityEngine;

namespace HomeTypeCore
{
    public class CameraInfo
    {
        public Vector3 position;
        public Vector3 targetPosition;
        public Vector3 hoverCenter;
        public Quaternion rotation = Quaternion.identity;
        public float fov = 60;
        public bool isOrtho;

        //相机飞行的速度（单位/秒），每段至少 minLegTime 秒
        public static float speed = 1f;
        public static float minLegTime = 1f;

        /// <summary>
        /// kind 为 "camera" 时得到位置的 x、y、z 三条曲线；为 "cameraRotation" 时得到旋转的
        /// x、y、z、w 四条曲线（相邻四元数取同号，保证走短弧）。第 i 个相机的关键帧时间为
        /// 前面各段时间之和，每段时间 = max(距离 / speed, minLegTime)。
        /// </summary>
        public static List<AnimationCurve> CreateCameraAnimationCurve(List<CameraInfo> cameras, string kind)
        {
            bool rotation = kind == "cameraRotation";
            int n = rotation ? 4 : 3;
            List<AnimationCurve> curves = new List<AnimationCurve>();
            for (int k = 0; k < n; k++)
            {
                curves.Add(new AnimationCurve());
            }
            if (cameras == null || cameras.Count == 0)
                return curves;

            float time = 0;
            Quaternion last = cameras[0].rotation;
            for (int i = 0; i < cameras.Count; i++)
            {
                CameraInfo ci = cameras[i];
                if (i > 0)
                {
                    float d = (ci.position - cameras[i - 1].position).magnitude;
                    time += Mathf.Max(d / speed, minLegTime);
                }

                if (rotation)
                {
                    Quaternion q = ci.rotation;
                    if (Quaternion.Dot(q, last) < 0)
                        q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
                    last = q;
                    curves[0].AddKey(time, q.x);
                    curves[1].AddKey(time, q.y);
                    curves[2].AddKey(time, q.z);
                    curves[3].AddKey(time, q.w);
                }
                else
                {
                    curves[0].AddKey(time, ci.position.x);
                    curves[1].AddKey(time, ci.position.y);
                    curves[2].AddKey(time, ci.position.z);
                }
            }
            return curves;
        }
    }
}
