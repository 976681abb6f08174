/*
 * Eases a transform's position and rotation and a camera rectangle from start to end values. The
 * Get methods without an underscore move the stored start value part of the remaining way each
 * call, scaled by Time.deltaTime, and snap to the end with a done flag once close; the underscore
 * versions instead step interval by delta toward a straight blend.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class AnimData
    {
        public string name;
        public Transform targetTransform;

        public Vector3 startPositions;
        public Vector3 endPositions;

        public Quaternion startRotation;
        public Quaternion endRotation;


        public Camera camera;
        public Rect startRect;
        public Rect endRect;

        public float interval = 0f;
        public float endp = 0f;
        public float endq = 0f;

        public string type;

        public void SetDelta(float factor)
        {
            // Scales the current step rather than setting it, so repeated calls compound: factor 2
            // takes 0.033 to 0.066, and the result is held between 0.01 and 1.
            delta = Mathf.Max(0.01f, Mathf.Min(1f, delta * factor));
        }
        public AnimData()
        {

        }
        public AnimData(float factor)
        {
            SetDelta(factor);
        }

        float delta = 0.033f;

        public Rect GetRect()
        {
            var v = Vector4.Lerp(RectToVector4(startRect), RectToVector4(endRect), Time.deltaTime * 5);
            startRect = Vector4ToRect(v);
            // All four edges are checked before snapping, and interval set to 1 marks the rectangle as
            // finished.
            if ((RectToVector4(startRect) - RectToVector4(endRect)).magnitude < 0.00001f)
            {
                startRect = endRect;
                interval = 1;
            }
            return startRect;
        }

        public Rect GetRect_()
        {
            // Vector4.Lerp clamps its factor at 1, so with the default 0.033 the rect reaches
            // endRect after about 31 calls and stays there.
            interval += delta;
            var v = Vector4.Lerp(RectToVector4(startRect), RectToVector4(endRect), interval);

            return Vector4ToRect(v);
        }

        Vector4 RectToVector4(Rect r)
        {
            return new Vector4(r.xMin, r.xMax, r.yMin, r.yMax);
        }

        Rect Vector4ToRect(Vector4 v)
        {
            Rect r = new Rect();
            r.xMin = v.x;
            r.xMax = v.y;
            r.yMin = v.z;
            r.yMax = v.w;
            return r;
        }

        public Vector3 GetPosition()
        {

            // Covers deltaTime times 10 of the remaining distance per call, about a sixth at 60
            // frames a second; endp 1 marks arrival within 0.001.
            startPositions = Vector3.Lerp(startPositions, endPositions, Time.deltaTime * 10);

            if ((startPositions - endPositions).magnitude < 0.001f)
            {
                startPositions = endPositions;
                endp = 1;
            }

            return startPositions;

        }

        public Quaternion GetRotation()
        {
            startRotation = Quaternion.Lerp(startRotation, endRotation, Time.deltaTime * 10);
            if (Quaternion.Angle(startRotation, endRotation) < 0.001f)
            {
                startRotation = endRotation;
                endq = 1;
            }
            return startRotation;

        }

        public Quaternion GetRotation_()
        {
            // Uses the same interval as GetRect_, so rotation and rectangle advance together.
            return Quaternion.Lerp(startRotation, endRotation, interval);
        }

        /// <summary>
        /// Restarts the rectangle blend with a new pair; positions and rotations are left as they
        /// are.
        /// </summary>
        public void Modify(AnimData ad)
        {
            startRect = ad.startRect;
            endRect = ad.endRect;
            interval = 0;
        }
    }
}
