/*
 * Beam section sizes and beam data; IfRelate compares an EB beam with one read back from the model
 * by section sizes, axis line and end offsets, and lets GMath.Relate pick the result.
 */
using System.Collections.Generic;
using System.Linq;
using GuiMath;

namespace GuiDB
{
    /// <summary>
    /// 梁截面 (mm), Type 为截面种类
    /// </summary>
    public class GuiBeamType
    {
        public int Type { get; set; }
        public string Name { get; set; }
        public int B { get; set; }
        public int H { get; set; }
        public int U { get; set; }
        public int T { get; set; }
        public int D { get; set; }
        public int F { get; set; }

        /// <summary>
        /// The order is fixed as B, H, U, T, D, F, and IfRelate compares these arrays element by
        /// element, so Type and Name do not count. GetSecName skips zeros, so B 300, H 0, U 600
        /// also gives 300x600.
        /// </summary>
        internal int[] Sizes() => new[] { B, H, U, T, D, F };

        /// <summary>
        /// 非零尺寸的个数
        /// </summary>
        public int GetNotZeroParaNum() => Sizes().Count(s => s != 0);

        /// <summary>
        /// 由非零尺寸组成的类型名, 如 300x600
        /// </summary>
        public string GetSecName() => string.Join("x", Sizes().Where(s => s != 0));
    }

    /// <summary>
    /// 梁; tag 为调用方的整型标记, 本项目不读取
    /// </summary>
    public class GuiBeam
    {
        /// <summary>
        /// tag, tag2 and tag3 are not stored, and axisLine_cal and ifArc are left unset; IfRelate
        /// reads axisLine_cal, so the caller must set it first.
        /// </summary>
        public GuiBeam(GuiBeamType type, DbPt st, DbPt end, int tag, int stOffset, int endOffset, int tag2, int tag3, string uniqueId)
        {
            BeamType = type;
            ConPts = new List<DbPt> { st, end };
            StOffset = stOffset;
            EndOffset = endOffset;
            UniqueId = uniqueId;
        }

        public GuiBeam(GuiBeamType type, DbPt st, DbPt end, DbPt mid, int tag, int stOffset, int endOffset, int tag2, int tag3, string uniqueId)
            : this(type, st, end, tag, stOffset, endOffset, tag2, tag3, uniqueId)
        {
            // The arc midpoint becomes ConPts[2].
            ConPts.Add(mid);
        }

        public string UniqueId { get; set; }
        public GuiBeamType BeamType { get; set; }

        /// <summary>
        /// 连接点: [0] 起点, [1] 终点, 弧梁 [2] 中点
        /// </summary>
        public List<DbPt> ConPts { get; set; }

        public DbLine axisLine_cal { get; set; }
        public bool ifArc { get; set; }
        public int StOffset { get; set; }
        public int EndOffset { get; set; }

        /// <summary>
        /// 与模型中读回的梁比较: 0 相同, 2 仅偏移不同, 1 截面或位置不同
        /// </summary>
        public int IfRelate(GuiBeam other, double tol, bool ifZ, ref string msg)
        {
            // Integer offsets are compared within tol; for example, 0 and 5 match when tol is
            // above 5.
            bool sameOffset = GMath.IsEqual(StOffset, other.StOffset, tol) && GMath.IsEqual(EndOffset, other.EndOffset, tol);
            // The place is judged on axisLine_cal through DbLine.IsSame, not on ConPts.
            return GMath.Relate(BeamType.Sizes().SequenceEqual(other.BeamType.Sizes()), axisLine_cal.IsSame(other.axisLine_cal, tol, ifZ), sameOffset, ref msg);
        }
    }
}
