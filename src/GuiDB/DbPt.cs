/*
 * A point in millimetres whose IsSame tests the distance to another point within a tolerance,
 * optionally ignoring Z.
 */
using System;

namespace GuiDB
{
    /// <summary>
    /// 点 (mm)
    /// </summary>
    public class DbPt
    {
        public DbPt(double x, double y) : this(x, y, 0)
        {
        }

        public DbPt(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// 两点在容差内重合, ifZ 时比较 Z
        /// </summary>
        internal bool IsSame(DbPt other, double tol, bool ifZ)
        {
            double dz = ifZ ? Z - other.Z : 0;
            // The test is strictly less than tol, so a distance equal to tol does not match; with
            // ifZ false, (0,0,0) and (0,0,3000) match.
            return Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y) + dz * dz) < tol;
        }
    }
}
