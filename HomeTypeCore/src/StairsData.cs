/*
 * Holds the settings of one staircase: the base, step and fence model records with their sizes and
 * rises, where it sits in the world, and the outlines of the openings it cuts in the floor and
 * ceiling. Static helpers copy records, work out how many steps fit a room height, and build the
 * opening outline from the stair type and its footprint rectangle, so a caller can size the stair
 * and cut its hole from the same settings.
 */
using UnityEngine;
using System.Collections.Generic;
using HomeTypeCore;

namespace HomeTypeCore
{
    public class StairsData
    {
		public Rect floorRect;
        
        public string baseMid;
        public string baseModelurl;
        public float baseWidth;
        public float baseHeight;
        public float baseLength;
        public float baseRise;

        public string stepMid;
        public string stepModelurl;
        public float stepWidth;
        public float stepHeight;
        public float stepLength;
        public float stepRise;

        public string fenceMid;
        public string fenceModelurl;
        public float fenceWidth;
        public float fenceHeight;
        public float fenceLength;
        public float fenceRise;

        public string fenceJoinMid;
        public string fenceJoinModelurl;
        public float fenceJoinWidth;
        public float fenceJoinHeight;
        public float fenceJoinLength;
        public float fenceJoinRise;

        public string iconMatResource;
        public LayerName setLayer;
        /// <summary>
        /// Outline of the floor opening; Copy gives the copy its own array through
        /// Utility.CopyVectorList rather than pointing at this one.
        /// </summary>
        public Vector3[] floorHole;
        public Vector3[] ceilingHole;
        public int tilingNum;

        public Vector3 worldCenter;
        public Quaternion worldRotation;
        public int objId;
        public float rectRotation;
        public float roatateAngle;

        public StairsType type;
        public float holeRadius;

        public Vector3[] drawIcon;

        /// <summary>
        /// Builds a new record from the fields named in the initializer; fields not named there,
        /// such as objId, drawIcon and the fenceJoin group, keep their defaults in the result. A
        /// null argument throws when its first field is read.
        /// </summary>
        public static StairsData Copy(StairsData sd)
        {
            return new StairsData
            {
				floorRect=sd.floorRect,

                baseMid = sd.baseMid,
                baseModelurl =sd.baseModelurl,
                baseWidth =sd.baseWidth,
                baseHeight =sd.baseHeight,
                baseLength =sd.baseLength,
                baseRise =sd.baseRise,

                stepMid =sd.stepMid,
                stepModelurl =sd.stepModelurl,
                stepWidth =sd.stepWidth,
                stepHeight =sd.stepHeight,
                stepLength =sd.stepLength,
                stepRise =sd.stepRise,

                fenceMid =sd.fenceMid,
                fenceModelurl =sd.fenceModelurl,
                fenceWidth =sd.fenceWidth,
                fenceHeight =sd.fenceHeight,
                fenceLength =sd.fenceLength,
                fenceRise =sd.fenceRise,

                iconMatResource =sd.iconMatResource,
                setLayer =sd.setLayer,
                floorHole = Utility.CopyVectorList(sd.floorHole),
                ceilingHole = Utility.CopyVectorList(sd.ceilingHole),
                tilingNum =sd.tilingNum,
                worldCenter = sd.worldCenter,
                worldRotation = sd.worldRotation,
                rectRotation = sd.rectRotation,
                roatateAngle =sd.roatateAngle,
                type =sd.type,
                holeRadius = sd.holeRadius
            };
        }
        public static List<StairsData> CopyList(List<StairsData> sds)
        {
            // A null list gives null back, not an empty list, and an empty list gives a new empty
            // list.
            if (sds == null)
                return null;

            List<StairsData> sdl = new List<StairsData>();
            foreach (StairsData sd in sds)
            {
                sdl.Add(Copy(sd));
            }

            return sdl;

        }
        public static int GetTilingNum(StairsData sd, float roomHeight)
        {
            return GetTilingNum(sd.baseRise, sd.stepRise, sd.fenceRise, roomHeight, sd.type);
        }
        /// <summary>
        /// Straight stairs fill the whole room height with steps, while revolving stairs first
        /// leave the base its rise and fill the rest. The int cast drops the fraction: roomHeight
        /// 2.8 and stepRise 0.175 give 16 for Straight, and with baseRise 0.2 a Revolve stair gives
        /// 2.6 / 0.175 = 14.86, so 14. A zero stepRise or any other type gives 0.
        /// </summary>
        public static int GetTilingNum(float baseRise, float stepRise, float fenceRise, float roomHeight, StairsType type)
        {
            int tilingNum = 0;

            if (type == StairsType.Straight)
            {
                if (stepRise != 0)
                    tilingNum = (int)(roomHeight / stepRise);
            }
            else if (type == StairsType.Revolve)
            {
                if (stepRise != 0)
                    tilingNum = (int)((roomHeight - baseRise) / stepRise);
            }
            return tilingNum;
        }
        public static List<Vector3> GetStairsHole(StairsType type, Rect rect, float r, int division)
        {
            List<Vector3> holes = new List<Vector3>();

            if (type == StairsType.Straight)
            {
                // Corners are added as (xMin,yMin), (xMin,yMax), (xMax,yMax), (xMax,yMin) at z 0;
                // r and division play no part for this type.
                holes.Add(new Vector3(rect.xMin, rect.yMin, 0));
                holes.Add(new Vector3(rect.xMin, rect.yMax, 0));
                holes.Add(new Vector3(rect.xMax, rect.yMax, 0));
                holes.Add(new Vector3(rect.xMax, rect.yMin, 0));
            }
            else if (type == StairsType.Revolve)
            {
                holes = Utility.GetCircularRing(r, division);

                // Centre of the footprint rectangle: a rect at (0,0) with size 2 by 4 gives (1,2),
                // and every ring point is shifted by it.
                Vector3 center = (new Vector3(rect.xMin, rect.yMin) + new Vector3(rect.xMax, rect.yMax)) * 0.5f;
                for (int i = 0; i < holes.Count; i++)
                {
                    holes[i] += center;
                }

                // Reversing flips the ring's point order; a type other than these two gives an
                // empty list.
                holes.Reverse();
            }

            return holes;

        }

    }


}
