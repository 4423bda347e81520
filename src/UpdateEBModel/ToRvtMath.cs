/*
 * Static geometry helpers: snapping a value to a target within a tolerance, measuring distance
 * between two points in 3D or plan only, and rounding a feet value to whole millimetres.
 */
using System;
using Autodesk.Revit.DB;

namespace UpdateEBModel
{
    public class ToRvtMath
    {
        public static double GetModule(double Data, double TargetData, double Dist)
        {
            // Snaps only when the gap is strictly below Dist, e.g. Data 9.98, TargetData 10, Dist
            // 0.05 gives 10; a gap exactly equal to Dist keeps Data.
            if (Math.Abs(TargetData - Data) < Dist)
            {
                Data = TargetData;
                return Data;
            }
            else
            {
                return Data;
            }
        }

        /// <summary>
        /// 计算两点距离
        /// </summary>
        public static double CalDist(XYZ StJd, XYZ EndJd,bool ifZ = true)
        {
            double stX = StJd.X;
            double stY = StJd.Y;
            double stZ;
            double endX = EndJd.X;
            double endY = EndJd.Y;
            double endZ;
            if (ifZ)
            {
                stZ = StJd.Z;
                endZ = EndJd.Z;
            }
            else
            {
                // Zeroing both Z values makes the result the horizontal XY distance.
                stZ = 0;
                endZ = 0;
            }
            double dist = Math.Sqrt((stX - endX) * (stX - endX) + (stY - endY) * (stY - endY) + (stZ - endZ) * (stZ - endZ));
            return dist;
        }
        /// <summary>
        /// 计算楼层
        /// </summary>
        public static int Mlevel(double ele)
        {
            // Multiplies feet by 304.8 to get millimetres and rounds, so 3.0 becomes 914.4 and
            // returns 914.
            return (int)Math.Round(ele * 304.8);
        }
    }
}
