/*
 * A straight segment or, when ptMid is given, an arc through three points; IsSame tests whether
 * two such lines coincide within a tolerance.
 */
namespace GuiDB
{
    /// <summary>
    /// 直线或圆弧 (经过 ptMid); tag 为调用方的整型标记, 本项目不读取
    /// </summary>
    public class DbLine
    {
        /// <summary>
        /// tag is not stored; ptMid stays null and ifArc stays false.
        /// </summary>
        public DbLine(DbPt st, DbPt end, int tag)
        {
            ptSt = st;
            ptEnd = end;
        }

        public DbLine(DbPt st, DbPt end, DbPt mid, int tag) : this(st, end, tag)
        {
            ptMid = mid;
            ifArc = true;
        }

        public DbPt ptSt { get; set; }
        public DbPt ptEnd { get; set; }
        public DbPt ptMid { get; set; }
        public bool ifArc { get; set; }

        /// <summary>
        /// 两线在容差内重合: 两端 (不论方向), 弧线另比中点
        /// </summary>
        internal bool IsSame(DbLine other, double tol, bool ifZ)
        {
            // Either direction counts: (0,0)-(6000,0) matches (6000,0)-(0,0).
            bool sameEnds = (ptSt.IsSame(other.ptSt, tol, ifZ) && ptEnd.IsSame(other.ptEnd, tol, ifZ))
                || (ptSt.IsSame(other.ptEnd, tol, ifZ) && ptEnd.IsSame(other.ptSt, tol, ifZ));
            // ptMid is read only for arcs, and a straight line never matches an arc.
            return ifArc == other.ifArc && sameEnds && (!ifArc || ptMid.IsSame(other.ptMid, tol, ifZ));
        }
    }
}
