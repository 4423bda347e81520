using System;
using Autodesk.Revit.DB;

namespace UpdateEBModel
{
    public class ToRvtMath
    {
        public static double GetModule(double Data, double TargetData, double Dist)
        {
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
            double newx = StJd.X;
            double newy = StJd.Y;
            double? newz;
            double StJdx = EndJd.X;
            double StJdy = EndJd.Y;
            double? StJdz;
            if (ifZ)
            {
                newz = StJd.Z;
                StJdz = EndJd.Z;
            }
            else
            {
                newz = 0;
                StJdz = 0;
            }
            double dist = Math.Sqrt((newx - StJdx) * (newx - StJdx) + (newy - StJdy) * (newy - StJdy) + (newz.Value - StJdz.Value) * (newz.Value - StJdz.Value));
            return dist;
        }
        /// <summary>
        /// 计算楼层
        /// </summary>
        public static int Mlevel(double ele)
        {
            return (int)Math.Round(ele * 304.8);
        }
    }
}
