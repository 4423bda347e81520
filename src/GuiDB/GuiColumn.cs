/*
 * Column section sizes and column data; IfRelate compares an EB column with one read back from the
 * model by section sizes, verticality, axis and offsets.
 */
using System.Collections.Generic;
using System.Linq;
using GuiMath;

namespace GuiDB
{
    /// <summary>
    /// 柱截面 (mm), Type 为截面种类
    /// </summary>
    public class GuiColumnType
    {
        public int Type { get; set; }
        public string Name { get; set; }
        public int B { get; set; }
        public int H { get; set; }
        public int U { get; set; }
        public int T { get; set; }
        public int D { get; set; }
        public int F { get; set; }
        public int U1 { get; set; }
        public int T1 { get; set; }
        public int D1 { get; set; }
        public int F1 { get; set; }

        /// <summary>
        /// Ten sizes in a fixed order, compared element by element in IfRelate, so Type and Name do
        /// not count.
        /// </summary>
        internal int[] Sizes() => new[] { B, H, U, T, D, F, U1, T1, D1, F1 };

        /// <summary>
        /// 非零尺寸的个数
        /// </summary>
        public int GetNotZeroParaNum() => Sizes().Count(s => s != 0);

        /// <summary>
        /// 由非零尺寸组成的类型名, 如 500x600
        /// </summary>
        public string GetSecName() => string.Join("x", Sizes().Where(s => s != 0));
    }

    /// <summary>
    /// 柱
    /// </summary>
    public class GuiColumn
    {
        public string UniqueId { get; set; }
        public GuiColumnType ColType { get; set; }

        /// <summary>
        /// 连接点: [0] 柱顶, [1] 柱底
        /// </summary>
        public List<DbPt> ConPts { get; set; }

        public DbPt ptSt_cal { get; set; }
        public DbPt ptEnd_cal { get; set; }
        public bool ifVer { get; set; }

        /// <summary>
        /// 转角 (弧度)
        /// </summary>
        public double ZuAngle { get; set; }

        public int BotOffset { get; set; }
        public int TopOffset { get; set; }

        /// <summary>
        /// 与模型中读回的柱比较: 0 相同, 2 仅偏移不同, 1 截面或位置不同; 转角不比较
        /// </summary>
        public int IfRelate(GuiColumn other, double tol, bool ifZ, ref string msg)
        {
            // The axis is built from ptSt_cal and ptEnd_cal, not ConPts, and either direction
            // matches. Moving C2 from (6000, 0) to (6000, 500) puts both ends 500 mm away, so the
            // place differs and the result is 1.
            bool samePlace = ifVer == other.ifVer
                && new DbLine(ptSt_cal, ptEnd_cal, 0).IsSame(new DbLine(other.ptSt_cal, other.ptEnd_cal, 0), tol, ifZ);
            // Bottom and top offsets must both match; ZuAngle is never read, so a column that is
            // only rotated gives 0.
            bool sameOffset = GMath.IsEqual(BotOffset, other.BotOffset, tol) && GMath.IsEqual(TopOffset, other.TopOffset, tol);
            return GMath.Relate(ColType.Sizes().SequenceEqual(other.ColType.Sizes()), samePlace, sameOffset, ref msg);
        }
    }
}
