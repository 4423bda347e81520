/*
 * Plate thickness and plate data; IfRelate compares an EB plate with one read back from the model
 * by thickness, edges and offset.
 */
using System.Collections.Generic;
using System.Linq;
using GuiMath;

namespace GuiDB
{
    /// <summary>
    /// 板截面: 厚度 B (mm)
    /// </summary>
    public class GuiPlateType
    {
        public int B { get; set; }
    }

    /// <summary>
    /// 板, IfHole 为洞口
    /// </summary>
    public class GuiPlate
    {
        public GuiPlate(GuiPlateType type, List<DbLine> lines, int offset, bool ifHole, string uniqueId)
        {
            PlateType = type;
            plateLines = lines;
            Offset = offset;
            IfHole = ifHole;
            UniqueId = uniqueId;
        }

        public string UniqueId { get; set; }
        public GuiPlateType PlateType { get; set; }
        public List<DbLine> plateLines { get; set; }
        public int Offset { get; set; }
        public bool IfHole { get; set; }

        /// <summary>
        /// 与模型中读回的板比较: 0 相同, 2 仅偏移不同, 1 截面或边线不同; 边线逐条按端点配对
        /// </summary>
        public int IfRelate(GuiPlate other, double tol, bool ifZ, ref string msg)
        {
            // Edge order and direction do not matter. Matches are not paired one to one, so the
            // equal count is the only check on size.
            bool samePlace = plateLines.Count == other.plateLines.Count
                && plateLines.All(l => other.plateLines.Any(o => l.IsSame(o, tol, ifZ)));
            // Only the thickness B counts as the section, and IfHole is not compared.
            return GMath.Relate(PlateType.B == other.PlateType.B, samePlace, GMath.IsEqual(Offset, other.Offset, tol), ref msg);
        }
    }
}
