using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GuiDB;
using Xunit;

namespace UpdateEBModel.Tests
{
    public class UpdateTests
    {
        private static readonly List<GuiColumn> NoColumns = new List<GuiColumn>();
        private static readonly List<GuiBeam> NoBeams = new List<GuiBeam>();
        private static readonly List<GuiWall> NoWalls = new List<GuiWall>();
        private static readonly List<GuiPlate> NoPlates = new List<GuiPlate>();

        [Fact]
        public void UpdateLevel_ChangesAddsAndResetsTheBaseLevel_AndCreatesNoneTwice()
        {
            Model m = new Model();
            List<GuiView> views = new List<GuiView> { Model.View("F1", 3300), Model.View("F2", 6300) };
            m.Update.UpdateLevel(m.ById<Level>(), views);
            m.Update.UpdateLevel(m.ById<Level>(), views);

            Dictionary<string, Level> levels = m.ById<Level>();
            Assert.Equal(3, levels.Count);
            Assert.Equal(3300.0, Model.Mm(levels["F1"].Elevation));
            Assert.Equal("6.300", levels["F2"].Name);
            Assert.Equal(300.0, Model.Mm(m.Base.Elevation));
            Assert.Equal("0.300", m.Base.Name);
        }

        [Fact]
        public void UpdateColum_RotatesResetsOffsetsDeletesAndReturnsThoseToCreate()
        {
            Model m = new Model();
            GuiColumnType type = Model.ColType(500, 500);
            List<GuiColumn> cols = new[] { "C1", "C2", "C3", "C4" }.Select((id, i) => Model.Column(id, type, i * 1000, 0)).ToList();
            m.Build(cols, NoBeams, NoWalls, NoPlates);
            cols[0].ZuAngle = 1;
            cols[1].TopOffset = -100;
            cols[2] = Model.Column("C3", Model.ColType(500, 600), 2000, 0);
            cols[3] = Model.Column("C5", type, 0, 5000);

            List<GuiColumn> toCreate = m.Update.UpdateColum(m.Doc, m.Instances(StructuralType.Column), cols.ToList());
            Assert.Equal(new[] { "C3", "C5" }, toCreate.Select(c => c.UniqueId));
            Dictionary<string, FamilyInstance> left = m.Instances(StructuralType.Column);
            Assert.Equal(new[] { "C1", "C2" }, left.Keys.OrderBy(k => k));
            Assert.Equal(1, (left["C1"].Location as LocationPoint).Rotation);
            Assert.Equal("-100", left["C2"].get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsValueString());
        }

        [Fact]
        public void UpdateBeam_KeepsAnUnchangedArcResetsOffsetsDeletesAndReturns()
        {
            Model m = new Model();
            List<GuiBeam> beams = new List<GuiBeam>
            {
                Model.Beam("B1", 600, new DbPt(0, 6000, 3000), new DbPt(6000, 6000, 3000), new DbPt(3000, 7000, 3000)),
                Model.Beam("B2", 600, new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000)),
                Model.Beam("B3", 600, new DbPt(0, 0, 3000), new DbPt(0, 6000, 3000)),
                Model.Beam("B4", 600, new DbPt(6000, 0, 3000), new DbPt(6000, 6000, 3000))
            };
            m.Build(NoColumns, beams, NoWalls, NoPlates);
            beams[1].EndOffset = -150;
            beams[2] = Model.Beam("B3", 700, new DbPt(0, 0, 3000), new DbPt(0, 6000, 3000));
            beams.RemoveAt(3);

            List<GuiBeam> toCreate = m.Update.UpdateBeam(m.Doc, m.Instances(StructuralType.Beam), beams.ToList());
            Assert.Equal(new[] { "B3" }, toCreate.Select(b => b.UniqueId));
            Dictionary<string, FamilyInstance> left = m.Instances(StructuralType.Beam);
            Assert.Equal(new[] { "B1", "B2" }, left.Keys.OrderBy(k => k));
            Assert.Equal("-150", left["B2"].get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsValueString());
        }

        [Fact]
        public void UpdateWall_KeepsAnUnchangedArcResetsOffsetsDeletesAndReturns()
        {
            Model m = new Model();
            List<GuiWall> walls = new List<GuiWall>
            {
                Model.Wall("W1", 200, new DbPt(0, 6000, 3000), new DbPt(6000, 6000, 3000), new DbPt(3000, 7000, 3000)),
                Model.Wall("W2", 200, new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000)),
                Model.Wall("W3", 200, new DbPt(0, 0, 3000), new DbPt(0, 6000, 3000)),
                Model.Wall("W4", 200, new DbPt(6000, 0, 3000), new DbPt(6000, 6000, 3000))
            };
            m.Build(NoColumns, NoBeams, walls, NoPlates);
            walls[1].BotStOffset = walls[1].BotEndOffset = 100;
            walls[2].WallType = new GuiWallType { B = 250 };
            walls.RemoveAt(3);

            List<GuiWall> toCreate = m.Update.UpdateWall(m.Doc, m.ById<Wall>(), walls.ToList());
            Assert.Equal(new[] { "W3" }, toCreate.Select(w => w.UniqueId));
            Dictionary<string, Wall> left = m.ById<Wall>();
            Assert.Equal(new[] { "W1", "W2" }, left.Keys.OrderBy(k => k));
            Assert.Equal("100", left["W2"].get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsValueString());
        }

        [Fact]
        public void GetFloorOutCurves_ReadsTheSketchAndLeavesTheFloor()
        {
            Model m = new Model();
            m.Build(NoColumns, NoBeams, NoWalls, new List<GuiPlate> { Model.Plate("P1", 120, 0, 0, 0, 6000, 0, 6000, 4000, 0, 4000) });
            Floor floor = m.ById<Floor>()["P1"];

            List<Curve> curves = m.Update.GetFloorOutCurves(m.Doc, new List<Floor> { floor })[floor];
            Assert.Equal(new[] { 0.0, 6000.0, 6000.0, 0.0 }, curves.Select(c => Model.Mm(c.GetEndPoint(0).X)));
            Assert.Equal(new[] { 0.0, 0.0, 4000.0, 4000.0 }, curves.Select(c => Model.Mm(c.GetEndPoint(0).Y)));
            Assert.Same(floor, m.Doc.GetElement(floor.Id));
            Assert.Equal(4, new FilteredElementCollector(m.Doc).OfClass(typeof(ModelCurve)).Count());
        }

        [Fact]
        public void UpdatePlate_ResetsOffsetsDeletesAndReturnsButNotHoles()
        {
            Model m = new Model();
            List<GuiPlate> plates = new List<GuiPlate>
            {
                Model.Plate("P1", 120, 0, 0, 0, 6000, 0, 6000, 4000, 0, 4000),
                Model.Plate("P2", 120, 0, 0, 4000, 6000, 4000, 6000, 8000),
                Model.Plate("P3", 120, 0, 6000, 0, 9000, 0, 9000, 4000),
                Model.Plate("P4", 120, 0, 9000, 0, 12000, 0, 12000, 4000),
                Model.Plate("P5", 130, 0, 12000, 0, 15000, 0, 15000, 4000)
            };
            m.Build(NoColumns, NoBeams, NoWalls, plates);
            m.ById<Floor>()["P5"].FloorType.Name = "楼板";
            plates[1].Offset = -50;
            plates[2] = Model.Plate("P3", 120, 0, 6000, 0, 9000, 0, 9000, 5000);
            plates[3] = Model.Plate("H1", 0, 0, 100, 100, 200, 100, 200, 200);
            plates[3].IfHole = true;

            Dictionary<string, Floor> floors = m.ById<Floor>();
            Dictionary<Floor, List<Curve>> fcd = m.Update.GetFloorOutCurves(m.Doc, floors.Values.ToList());
            List<GuiPlate> toCreate = m.Update.UpdatePlate(m.Doc, floors, plates.ToList(), fcd);
            Assert.Equal(new[] { "P3", "P5" }, toCreate.Select(p => p.UniqueId).OrderBy(u => u));
            Dictionary<string, Floor> left = m.ById<Floor>();
            Assert.Equal(new[] { "P1", "P2" }, left.Keys.OrderBy(k => k));
            Assert.Equal("-50", left["P2"].get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsValueString());
        }
    }
}
