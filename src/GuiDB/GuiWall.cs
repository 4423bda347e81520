/*
 * Wall thickness and wall data; IfRelate compares an EB wall with one read back from the model by
 * thickness, axis line and four end offsets.
 */
using System.Collections.Generic;
using GuiMath;

namespace GuiDB
{
    /// <summary>
    /// 墙截面: 厚度 B (mm)
    /// </summary>
    public class GuiWallType
    {
        public int B { get; set; }
    }

    /// <summary>
    /// 墙
    /// </summary>
    public class GuiWall
    {
        public string UniqueId { get; set; }
        public GuiWallType WallType { get; set; }

        /// <summary>
        /// 连接点 (墙顶): [0] 起点, [1] 终点, 弧墙 [2] 中点
        /// </summary>
        public List<DbPt> ConPts { get; set; }

        public DbLine axisLine_cal { get; set; }
        public bool ifArc { get; set; }
        public int TopStOffset { get; set; }
        public int TopEndOffset { get; set; }
        public int BotStOffset { get; set; }
        public int BotEndOffset { get; set; }

        /// <summary>
        /// 与模型中读回的墙比较: 0 相同, 2 仅偏移不同, 1 截面或位置不同
        /// </summary>
        public int IfRelate(GuiWall other, double tol, bool ifZ, ref string msg)
        {
            // All four offsets, top and bottom at each end, must match within tol.
            bool sameOffset = GMath.IsEqual(TopStOffset, other.TopStOffset, tol) && GMath.IsEqual(TopEndOffset, other.TopEndOffset, tol)
                && GMath.IsEqual(BotStOffset, other.BotStOffset, tol) && GMath.IsEqual(BotEndOffset, other.BotEndOffset, tol);
            // Thickness B alone is the section, so 200 against 250 gives 1 with 截面不同.
            return GMath.Relate(WallType.B == other.WallType.B, axisLine_cal.IsSame(other.axisLine_cal, tol, ifZ), sameOffset, ref msg);
        }
    }
}
