/*
 * Builds a document with a base level, a 300 mm wall type and a 120 mm floor type, and describes a
 * two-storey EB model. It creates the model's levels, types and members through UpdateModel and
 * Function3, passing ExtensionData so that each member can be found again by its EB UniqueId. It
 * then edits the EB model and runs each UpdateModel update inside one transaction, printing what
 * changed. Levels must exist before members are placed on levels["F1"]. The element dictionaries
 * and floor outlines are read before the update transaction starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GuiDB;

namespace UpdateEBModel.Example
{
    /// <summary>
    /// 宿主和调用方的部分: 在替身文档中由 EB 模型创建 Revit 模型, 修改 EB 模型后更新
    /// </summary>
    internal class Program
    {
        private static void Main()
        {
            // 替身文档, 如项目样板: 基准标高, 剪力墙-300, h=120
            Document doc = new Document();
            // The base level gets no EB id, so ById keys it by its Revit UniqueId and Describe
            // leaves it out.
            Level.Create(doc, 0).Name = "0.000";
            // Revit lengths are in feet: 300 / 304.8 ≈ 0.984, which is a 300 mm layer.
            doc.Add(new WallType { Name = "剪力墙-300" }).SetCompoundStructure(new CompoundStructure(300 / 304.8));
            doc.Add(new FloorType { Name = "h=120" }).SetCompoundStructure(new CompoundStructure(120 / 304.8));
            // The folder next to the executable, handed to the type-creation calls for family
            // files.
            string faPath = Path.Combine(AppContext.BaseDirectory, "families");
            // Created before any element is looked up; every ById and Describe call reads EB ids
            // through this one instance.
            ExtensionData ed = new ExtensionData(doc);
            UpdateModel update = new UpdateModel();

            // EB 模型: 两层, 一层有四根柱, 直梁和弧梁, 一片墙, 一块板
            List<GuiView> views = new List<GuiView> { View("F1", 3000), View("F2", 6000) };
            // Type 1 with B and H both 500, so GetSecName gives 500x500; all four columns share
            // this one type.
            GuiColumnType colType = new GuiColumnType { Type = 1, B = 500, H = 500 };
            // Four vertical columns at the corners of a 6000 mm square.
            List<GuiColumn> columns = new List<GuiColumn>
            {
                Column("C1", colType, 0, 0), Column("C2", colType, 6000, 0), Column("C3", colType, 6000, 6000), Column("C4", colType, 0, 6000)
            };
            GuiBeamType beamType = new GuiBeamType { Type = 1, B = 300, H = 600 };
            // B1 runs along y = 0; B2 is an arc from (0, 6000) to (6000, 6000) through (3000,
            // 7000), bulging 1000 mm past the square.
            List<GuiBeam> beams = new List<GuiBeam>
            {
                Beam("B1", beamType, new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000), null),
                Beam("B2", beamType, new DbPt(0, 6000, 3000), new DbPt(6000, 6000, 3000), new DbPt(3000, 7000, 3000))
            };
            // The wall runs along x = 0 for 6000 mm; its axis line has Z 0, while its connection
            // points sit at 3000.
            GuiWall wall = new GuiWall
            {
                UniqueId = "W1", WallType = new GuiWallType { B = 200 },
                ConPts = new List<DbPt> { new DbPt(0, 0, 3000), new DbPt(0, 6000, 3000) },
                axisLine_cal = new DbLine(new DbPt(0, 0), new DbPt(0, 6000), 9)
            };
            DbPt[] corners = { new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000), new DbPt(6000, 6000, 3000), new DbPt(0, 6000, 3000) };
            // The index (i + 1) % 4 closes the loop: edge 3 runs from corners[3] back to
            // corners[0], giving four edges.
            List<DbLine> edges = corners.Select((p, i) => new DbLine(p, corners[(i + 1) % 4], 9)).ToList();
            GuiPlate plate = new GuiPlate(new GuiPlateType { B = 150 }, edges, 0, false, "P1");

            // 标高, 类型, 构件
            using (Transaction trans = new Transaction(doc, "标高"))
            {
                trans.Start();
                // Before this call the only level is the base one, keyed by its Revit UniqueId.
                update.UpdateLevel(ById<Level>(doc, ed), views);
                trans.Commit();
            }
            // These lists are outputs filled by the Create*Types calls; the [0] uses below assume
            // each list received at least one type.
            List<FamilySymbol> colSys = new List<FamilySymbol>();
            List<FamilySymbol> beamSys = new List<FamilySymbol>();
            List<WallType> wallSys = new List<WallType>();
            List<FloorType> floorSys = new List<FloorType>();
            Function3.CreateColumnTypes(doc, faPath, new List<GuiColumnType> { colType }, colSys);
            Function3.CreateBeamTypes(doc, faPath, new List<GuiBeamType> { beamType }, beamSys);
            Function3.CreateWallTypes(doc, new List<GuiWallType> { wall.WallType }, wallSys);
            Function3.CreatePlateTypes(doc, new List<GuiPlateType> { plate.PlateType }, floorSys);
            // Read again after UpdateLevel so the new levels are included; levels["F1"] throws
            // KeyNotFoundException unless some level is keyed F1.
            Dictionary<string, Level> levels = ById<Level>(doc, ed);
            // The lowest level by elevation, used as the base for the columns and the wall.
            Level baseLevel = levels.Values.OrderBy(l => l.Elevation).First();
            using (Transaction trans = new Transaction(doc, "创建构件"))
            {
                trans.Start();
                columns.ForEach(c => Function3.CreateColumn(doc, levels["F1"], baseLevel, colSys[0], c, "F1", ed));
                beams.ForEach(b => Function3.CreateBeam(doc, levels["F1"], beamSys[0], b, "F1", ed));
                Function3.CreateWall(doc, levels["F1"], baseLevel, wallSys[0], wall, "F1", ed);
                Function3.CreatePlate(doc, levels["F1"], floorSys[0], plate, "F1", ed);
                trans.Commit();
            }
            Console.WriteLine("created, types " + string.Join(", ", new Element[] { colSys[0], beamSys[0], wallSys[0], floorSys[0] }.Select(t => t.Name)) + ":");
            // Describe lists only elements with an EB id, so the base level and the template types
            // are not shown.
            foreach (KeyValuePair<string, string> e in Describe(doc, ed))
            {
                Console.WriteLine("  " + e.Key + ": " + e.Value);
            }

            // 修改 EB 模型: 转一根柱, 移一根柱, 改一根柱的顶偏移, 墙加厚, 删去直梁, 一层升高
            columns[0].ZuAngle = Math.PI / 2;
            // C2 is replaced by a new column 500 mm further along y, so its place differs. C1's
            // π/2 turn above changes only ZuAngle, which IfRelate does not compare.
            columns[1] = Column("C2", colType, 6000, 500);
            // Only an offset changes, so IfRelate gives 2 for C3.
            columns[2].TopOffset = -100;
            // The thickness goes from 200 to 250, so IfRelate gives 1 with 截面不同.
            wall.WallType = new GuiWallType { B = 250 };
            // B1 is no longer in the list handed to UpdateBeam.
            beams.RemoveAt(0);
            // F1's storey level moves from 3000 to 3300 mm.
            views[0].GLevel = 3300;

            // 按 EB Id 找到元素, 然后更新
            Dictionary<string, FamilyInstance> instances = ById<FamilyInstance>(doc, ed);
            // These dictionaries are read once before the transaction, so they hold the members as
            // created; instances is split below into columns and beams by StructuralType.
            Dictionary<string, Floor> floors = ById<Floor>(doc, ed);
            // Floor outline curves are taken before any update runs, then handed to UpdatePlate.
            Dictionary<Floor, List<Curve>> fcd = update.GetFloorOutCurves(doc, floors.Values.ToList());
            using (Transaction trans = new Transaction(doc, "更新模型"))
            {
                trans.Start();
                // UpdateLevel returns nothing, so the lambda returns null and Run prints the name
                // alone.
                Run(doc, ed, "UpdateLevel", () => { update.UpdateLevel(ById<Level>(doc, ed), views); return null; });
                // ToList passes a new list; the EB ids of whatever the update returns are printed
                // as to create again.
                Run(doc, ed, "UpdateColum", () => update.UpdateColum(doc, OfType(instances, StructuralType.Column), columns.ToList()).Select(c => c.UniqueId));
                Run(doc, ed, "UpdateBeam", () => update.UpdateBeam(doc, OfType(instances, StructuralType.Beam), beams.ToList()).Select(b => b.UniqueId));
                // Walls are looked up at call time, after the earlier updates in this transaction
                // have run.
                Run(doc, ed, "UpdateWall", () => update.UpdateWall(doc, ById<Wall>(doc, ed), new List<GuiWall> { wall }).Select(w => w.UniqueId));
                Run(doc, ed, "UpdatePlate", () => update.UpdatePlate(doc, floors, new List<GuiPlate> { plate }, fcd).Select(p => p.UniqueId));
                trans.Commit();
            }
        }

        /// <summary>
        /// Every storey is 3000 high; the view id is the floor id with a V prefix, e.g. F1 gives
        /// VF1.
        /// </summary>
        private static GuiView View(string floorId, int level)
        {
            return new GuiView { UniqueId = "V" + floorId, GLevel = level, GHeight = 3000, GFloor = new GuiFloor { UniqueId = floorId } };
        }

        private static GuiColumn Column(string id, GuiColumnType type, double x, double y)
        {
            // ConPts runs from top to bottom, while ptSt_cal and ptEnd_cal run from bottom to top;
            // z always spans 0 to 3000, whatever the storey.
            return new GuiColumn
            {
                UniqueId = id, ColType = type, ifVer = true,
                ConPts = new List<DbPt> { new DbPt(x, y, 3000), new DbPt(x, y, 0) },
                ptSt_cal = new DbPt(x, y, 0), ptEnd_cal = new DbPt(x, y, 3000)
            };
        }

        private static GuiBeam Beam(string id, GuiBeamType type, DbPt st, DbPt end, DbPt mid)
        {
            // A null mid picks the straight constructor; the tags are 1 and 0, and both offsets
            // are 0.
            GuiBeam beam = mid == null ? new GuiBeam(type, st, end, 1, 0, 0, 0, 0, id) : new GuiBeam(type, st, end, mid, 1, 0, 0, 0, 0, id);
            // Sets the axis line that IfRelate compares, because neither constructor sets it.
            beam.axisLine_cal = mid == null ? new DbLine(st, end, 9) : new DbLine(st, end, mid, 9);
            beam.ifArc = mid != null;
            return beam;
        }

        /// <summary>
        /// 按 EB UniqueId 建字典; 没有 EB Id 的元素 (基准标高) 用其 Revit UniqueId
        /// </summary>
        private static Dictionary<string, T> ById<T>(Document doc, ExtensionData ed) where T : Element
        {
            // ToDictionary throws ArgumentException if two elements of type T share a key, such as
            // two with the same EB id.
            return new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToDictionary(e => ed.GetUniqueId(e) ?? e.UniqueId);
        }

        private static Dictionary<string, FamilyInstance> OfType(Dictionary<string, FamilyInstance> instances, StructuralType type)
        {
            // Keeps the EB-id keys, so the column and beam dictionaries are keyed the same way as
            // instances.
            return instances.Where(i => i.Value.StructuralType == type).ToDictionary(i => i.Key, i => i.Value);
        }

        private static Dictionary<string, string> Describe(Document doc, ExtensionData ed)
        {
            // Untagged elements are dropped first, so no key here is null.
            return new FilteredElementCollector(doc).Where(e => ed.GetUniqueId(e) != null).ToDictionary(e => ed.GetUniqueId(e), Describe);
        }

        private static string Describe(Element e)
        {
            // Reads a built-in parameter as its display string.
            string Mm(BuiltInParameter p) => e.get_Parameter(p).AsValueString();
            switch (e)
            {
                case Level level:
                    // Converts feet back to mm: 9.8425 × 304.8 ≈ 3000.
                    return "level at " + Math.Round(level.Elevation * 304.8);
                // Point-located instances are treated as columns; beams carry a LocationCurve and
                // fall through to the next case.
                case FamilyInstance column when column.Location is LocationPoint lp:
                    // Coordinates are in mm and rotation is in radians with two decimals, so π/2
                    // prints as 1.57.
                    return $"column {column.Symbol.Name} at ({lp.Point.X * 304.8:0}, {lp.Point.Y * 304.8:0}), rotated {lp.Rotation:0.00}, "
                        + $"offsets {Mm(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM)}/{Mm(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM)}";
                case FamilyInstance beam:
                    // An arc's curve is cyclic, so B2 prints as arc and B1 as straight.
                    return $"{((beam.Location as LocationCurve).Curve.IsCyclic ? "arc" : "straight")} beam {beam.Symbol.Name}";
                case Wall w:
                    return "wall " + w.WallType.Name;
                case Floor f:
                    return $"floor {f.FloorType.Name}, offset {Mm(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM)}";
                default:
                    return e.Name;
            }
        }

        /// <summary>
        /// 运行一项更新, 打印它改了和删了什么, 以及返回待重新创建的构件
        /// </summary>
        private static void Run(Document doc, ExtensionData ed, string name, Func<IEnumerable<string>> update)
        {
            // Snapshots of all tagged elements before and after the update, keyed by EB id.
            Dictionary<string, string> before = Describe(doc, ed);
            List<string> toCreate = update()?.ToList();
            Dictionary<string, string> after = Describe(doc, ed);
            Console.WriteLine(name + (toCreate == null ? ":" : ", to create again: [" + string.Join(", ", toCreate) + "]"));
            // Only keys present beforehand are reported, either as old -> new or as deleted;
            // elements the update adds are not printed.
            foreach (KeyValuePair<string, string> e in before.Where(e => !after.ContainsKey(e.Key) || after[e.Key] != e.Value))
            {
                Console.WriteLine("  " + e.Key + ": " + (after.ContainsKey(e.Key) ? e.Value + " -> " + after[e.Key] : "deleted"));
            }
        }
    }
}
