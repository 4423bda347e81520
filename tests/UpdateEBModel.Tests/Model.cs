using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GuiDB;

namespace UpdateEBModel.Tests
{
    /// <summary>
    /// 替身文档 (基准标高, 剪力墙-300, h=120), 由 UpdateLevel 建的一层 F1 (3000), 及 EB 构件的写法
    /// </summary>
    internal class Model
    {
        public static readonly string Families = Path.Combine(AppContext.BaseDirectory, "families");
        public readonly Document Doc = new Document();
        public readonly UpdateModel Update = new UpdateModel();
        public readonly ExtensionData Ed;
        public readonly Level Base;
        public readonly Level F1;

        public Model()
        {
            Base = Level.Create(Doc, 0);
            Doc.Add(new WallType { Name = "剪力墙-300" }).SetCompoundStructure(new CompoundStructure(300 / 304.8));
            Doc.Add(new FloorType { Name = "h=120" }).SetCompoundStructure(new CompoundStructure(120 / 304.8));
            Ed = new ExtensionData(Doc);
            Update.UpdateLevel(ById<Level>(), new List<GuiView> { View("F1", 3000) });
            F1 = ById<Level>()["F1"];
        }

        public Dictionary<string, T> ById<T>() where T : Element
        {
            return new FilteredElementCollector(Doc).OfClass(typeof(T)).Cast<T>().ToDictionary(e => Ed.GetUniqueId(e) ?? e.UniqueId);
        }

        public Dictionary<string, FamilyInstance> Instances(StructuralType type)
        {
            return ById<FamilyInstance>().Where(i => i.Value.StructuralType == type).ToDictionary(i => i.Key, i => i.Value);
        }

        /// <summary>
        /// 像调用方一样: 先建类型, 再在一个事务中建构件
        /// </summary>
        public void Build(List<GuiColumn> columns, List<GuiBeam> beams, List<GuiWall> walls, List<GuiPlate> plates)
        {
            List<FamilySymbol> colSys = new List<FamilySymbol>();
            List<FamilySymbol> beamSys = new List<FamilySymbol>();
            List<WallType> wallSys = new List<WallType>();
            List<FloorType> floorSys = new List<FloorType>();
            Function3.CreateColumnTypes(Doc, Families, columns.Select(c => c.ColType).ToList(), colSys);
            Function3.CreateBeamTypes(Doc, Families, beams.Select(b => b.BeamType).ToList(), beamSys);
            Function3.CreateWallTypes(Doc, walls.Select(w => w.WallType).ToList(), wallSys);
            Function3.CreatePlateTypes(Doc, plates.Select(p => p.PlateType).ToList(), floorSys);
            using (Transaction trans = new Transaction(Doc, "创建构件"))
            {
                trans.Start();
                for (int i = 0; i < columns.Count; i++)
                {
                    Function3.CreateColumn(Doc, F1, Base, colSys[i], columns[i], "F1", Ed);
                }
                for (int i = 0; i < beams.Count; i++)
                {
                    Function3.CreateBeam(Doc, F1, beamSys[i], beams[i], "F1", Ed);
                }
                for (int i = 0; i < walls.Count; i++)
                {
                    Function3.CreateWall(Doc, F1, Base, wallSys[i], walls[i], "F1", Ed);
                }
                for (int i = 0; i < plates.Count; i++)
                {
                    Function3.CreatePlate(Doc, F1, floorSys[i], plates[i], "F1", Ed);
                }
                trans.Commit();
            }
        }

        public static GuiView View(string floorId, int level, int height = 3000)
        {
            return new GuiView { UniqueId = "V" + floorId, GLevel = level, GHeight = height, GFloor = new GuiFloor { UniqueId = floorId } };
        }

        public static GuiColumnType ColType(int b, int h)
        {
            return new GuiColumnType { Type = 1, B = b, H = h };
        }

        /// <summary>
        /// 一层的竖直柱, 顶 3000 底 0
        /// </summary>
        public static GuiColumn Column(string id, GuiColumnType type, double x, double y)
        {
            return new GuiColumn
            {
                UniqueId = id, ColType = type, ifVer = true,
                ConPts = new List<DbPt> { new DbPt(x, y, 3000), new DbPt(x, y, 0) },
                ptSt_cal = new DbPt(x, y, 0), ptEnd_cal = new DbPt(x, y, 3000)
            };
        }

        public static GuiBeam Beam(string id, int h, DbPt st, DbPt end, DbPt mid = null)
        {
            GuiBeamType type = new GuiBeamType { Type = 1, B = 300, H = h };
            GuiBeam beam = mid == null ? new GuiBeam(type, st, end, 1, 0, 0, 0, 0, id) : new GuiBeam(type, st, end, mid, 1, 0, 0, 0, 0, id);
            beam.axisLine_cal = mid == null ? new DbLine(st, end, 9) : new DbLine(st, end, mid, 9);
            beam.ifArc = mid != null;
            return beam;
        }

        /// <summary>
        /// 一层的墙, 连接点在墙顶 3000
        /// </summary>
        public static GuiWall Wall(string id, int b, DbPt st, DbPt end, DbPt mid = null)
        {
            return new GuiWall
            {
                UniqueId = id, WallType = new GuiWallType { B = b }, ifArc = mid != null,
                ConPts = new List<DbPt> { st, end, mid },
                axisLine_cal = mid == null ? new DbLine(st, end, 9) : new DbLine(st, end, mid, 9)
            };
        }

        /// <summary>
        /// 一层的多边形板 (3000)
        /// </summary>
        public static GuiPlate Plate(string id, int b, int offset, params double[] xy)
        {
            List<DbPt> pts = Enumerable.Range(0, xy.Length / 2).Select(i => new DbPt(xy[2 * i], xy[2 * i + 1], 3000)).ToList();
            List<DbLine> lines = pts.Select((p, i) => new DbLine(p, pts[(i + 1) % pts.Count], 9)).ToList();
            return new GuiPlate(new GuiPlateType { B = b }, lines, offset, false, id);
        }

        public static double Mm(double feet)
        {
            return Math.Round(feet * 304.8, 6);
        }
    }
}
