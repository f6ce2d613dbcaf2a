/*
 * Draws wireframe debug shapes through Unity's Gizmos line calls: a unit cube mapped by a
 * Transform, a flat circle and a flat sector. The cube's corners are built once into a shared
 * static array and read back as endpoint pairs. The circle and the arc each approximate their
 * curve with 16 straight segments by rotating a radius vector about the world up axis, so both lie
 * in a horizontal plane through the given position.
 */
using UnityEngine;

namespace Util
{
    public class DrawGizmos
    {
        /// <summary>
        /// Endpoint pairs: entries 2k and 2k+1 form cube edge k, giving 12 edges from 24 points;
        /// null until the first DrawBox call fills it.
        /// </summary>
        public static Vector3[] Box;

        /// <summary>
        /// 立方体
        /// </summary>
        public static void DrawBox(Transform tr)
        {
            if (Box == null)
            {
                // Corners sit at ±0.5, so the cube is one unit wide and centred on the local
                // origin; 0–7 trace the top face, 8–15 the bottom face and 16–23 the four vertical
                // edges.
                Box = new Vector3[24];
                Box[0] = new Vector3(-0.5f, 0.5f, -0.5f);
                Box[1] = new Vector3(-0.5f, 0.5f, 0.5f);

                Box[2] = new Vector3(-0.5f, 0.5f, 0.5f);
                Box[3] = new Vector3(0.5f, 0.5f, 0.5f);

                Box[4] = new Vector3(0.5f, 0.5f, 0.5f);
                Box[5] = new Vector3(0.5f, 0.5f, -0.5f);

                Box[6] = new Vector3(0.5f, 0.5f, -0.5f);
                Box[7] = new Vector3(-0.5f, 0.5f, -0.5f);

                Box[8] = new Vector3(-0.5f, -0.5f, -0.5f);
                Box[9] = new Vector3(-0.5f, -0.5f, 0.5f);

                Box[10] = new Vector3(-0.5f, -0.5f, 0.5f);
                Box[11] = new Vector3(0.5f, -0.5f, 0.5f);

                Box[12] = new Vector3(0.5f, -0.5f, 0.5f);
                Box[13] = new Vector3(0.5f, -0.5f, -0.5f);

                Box[14] = new Vector3(0.5f, -0.5f, -0.5f);
                Box[15] = new Vector3(-0.5f, -0.5f, -0.5f);

                Box[16] = new Vector3(-0.5f, 0.5f, -0.5f);
                Box[17] = new Vector3(-0.5f, -0.5f, -0.5f);
                Box[18] = new Vector3(-0.5f, 0.5f, 0.5f);
                Box[19] = new Vector3(-0.5f, -0.5f, 0.5f);

                Box[20] = new Vector3(0.5f, 0.5f, 0.5f);
                Box[21] = new Vector3(0.5f, -0.5f, 0.5f);
                Box[22] = new Vector3(0.5f, 0.5f, -0.5f);
                Box[23] = new Vector3(0.5f, -0.5f, -0.5f);
            }

            for( int i=0; i<12; ++i )
            {
                // TransformPoint applies the transform's position, rotation and scale, so the cube
                // takes the object's size and pose.
                Gizmos.DrawLine(tr.TransformPoint(Box[i*2]), tr.TransformPoint(Box[i*2+1]));
            }
        }

        /// <summary>
        /// 円
        /// </summary>
        public static void DrawCircle(Vector3 pos, float size)
        {
            var forward = Vector3.forward * size;
            // 360 / 16 gives 22.5 degrees per segment.
            var delta = 360.0f / 16;

            for( int i=0; i<16; ++i )
            {
                var start = pos + Quaternion.AngleAxis(i * delta, Vector3.up) * forward;
                var end = pos + Quaternion.AngleAxis((i + 1) * delta, Vector3.up) * forward;
                Gizmos.DrawLine( start, end );
            }
        }

        /// <summary>
        /// 扇形
        /// </summary>
        public static void DrawArc(Vector3 pos, Vector3 forward, float angle, float size)
        {
            var dir = forward * size;
            // The sector is centred on forward; for angle 90 it sweeps from -45 to +45 in 16 steps
            // of 5.625 degrees.
            var base_angle = -angle / 2.0f;
            var delta = angle / 16;

            for (int i = 0; i < 16; ++i)
            {
                // forward is not normalised, so the drawn radius is size times its length.
                var start = pos + Quaternion.AngleAxis(base_angle + i * delta, Vector3.up) * dir;
                var end = pos + Quaternion.AngleAxis(base_angle + (i + 1) * delta, Vector3.up) * dir;
                Gizmos.DrawLine(start, end);
            }

            // The two radial lines close the sector; base_angle + 16 * delta equals angle / 2.
            Gizmos.DrawLine(pos, pos + Quaternion.AngleAxis(base_angle, Vector3.up) * dir);
            Gizmos.DrawLine(pos, pos + Quaternion.AngleAxis(base_angle + 16 * delta, Vector3.up) * dir);
        }
    }
}
