using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using GuiDB;
using Xunit;

namespace UpdateEBModel.Tests
{
    public class CreateTests
    {
        [Fact]
        public void CreateColumn_PlacesARotatedColumnBetweenTwoLevelsWithOffsets()
        {
            Model m = new Model();
            GuiColumn col = Model.Column("C1", Model.ColType(500, 500), 1000, 2000);
            col.ZuAngle = 0.5;
            col.ConPts[0].Z = 2900;
            col.ConPts[1].Z = 50;
            m.Build(new List<GuiColumn> { col }, new List<GuiBeam>(), new List<GuiWall>(), new List<GuiPlate>());

            FamilyInstance fi = m.Instances(StructuralType.Column)["C1"];
            LocationPoint lp = fi.Location as LocationPoint;
            Assert.Equal(new[] { 1000.0, 2000.0 }, new[] { Model.Mm(lp.Point.X), Model.Mm(lp.Point.Y) });
            Assert.Equal(0.5, lp.Rotation);
            Assert.Equal(m.Base.Id, fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsElementId());
            Assert.Equal(m.F1.Id, fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId());
            Assert.Equal("50", fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsValueString());
            Assert.Equal("-100", fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsValueString());
            Assert.Equal("500x500", fi.Symbol.Name);
        }

        [Fact]
        public void CreateBeam_MakesStraightAndArcBeamsWithEndElevationsOffTheLevel()
        {
            Model m = new Model();
            GuiBeam straight = Model.Beam("B1", 600, new DbPt(0, 0, 3000), new DbPt(6000, 0, 2800));
            GuiBeam arc = Model.Beam("B2", 600, new DbPt(0, 6000, 3000), new DbPt(6000, 6000, 3000), new DbPt(3000, 7000, 3000));
            m.Build(new List<GuiColumn>(), new List<GuiBeam> { straight, arc }, new List<GuiWall>(), new List<GuiPlate>());

            Dictionary<string, FamilyInstance> beams = m.Instances(StructuralType.Beam);
            FamilyInstance b1 = beams["B1"];
            Assert.Equal(m.F1.Id, b1.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).AsElementId());
            Assert.Equal("0", b1.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsValueString());
            Assert.Equal("-200", b1.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsValueString());
            Assert.Equal(2800.0, Model.Mm((b1.Location as LocationCurve).Curve.GetEndPoint(1).Z));

            Curve c2 = (beams["B2"].Location as LocationCurve).Curve;
            Assert.True(c2.IsCyclic);
            Assert.Equal(new[] { 3000.0, 7000.0, 3000.0 }, new[] { c2.Evaluate(0.5, true).X, c2.Evaluate(0.5, true).Y, c2.Evaluate(0.5, true).Z }.Select(Model.Mm));
        }

        [Fact]
        public void CreateWall_MakesStraightAndArcWallsBetweenTwoLevels()
        {
            Model m = new Model();
            GuiWall straight = Model.Wall("W1", 200, new DbPt(0, 0, 2900), new DbPt(0, 6000, 3000));
            GuiWall arc = Model.Wall("W2", 300, new DbPt(0, 6000, 3000), new DbPt(6000, 6000, 3000), new DbPt(3000, 9000, 3000));
            m.Build(new List<GuiColumn>(), new List<GuiBeam>(), new List<GuiWall> { straight, arc }, new List<GuiPlate>());

            Dictionary<string, Wall> walls = m.ById<Wall>();
            Wall w1 = walls["W1"];
            Assert.Equal(200.0, Model.Mm(w1.Width));
            Assert.Equal(m.Base.Id, w1.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId());
            Assert.Equal(m.F1.Id, w1.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId());
            Assert.Equal("0", w1.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsValueString());
            Assert.Equal(6000.0, Model.Mm((w1.Location as LocationCurve).Curve.Length));

            Curve c2 = (walls["W2"].Location as LocationCurve).Curve;
            Assert.True(c2.IsCyclic);
            Assert.Equal(new[] { 6000.0, 6000.0 }, new[] { Model.Mm(c2.GetEndPoint(0).X), Model.Mm(c2.GetEndPoint(0).Y) });
            Assert.Equal(9000.0, Model.Mm(c2.Evaluate(0.5, true).Y));
            Assert.Equal("剪力墙-300", walls["W2"].WallType.Name);
        }

        [Fact]
        public void CreatePlate_MakesAFloorFromTheOutlineWithItsOffset()
        {
            Model m = new Model();
            GuiPlate plate = Model.Plate("P1", 150, -50, 0, 0, 6000, 0, 6000, 4000, 0, 4000);
            m.Build(new List<GuiColumn>(), new List<GuiBeam>(), new List<GuiWall>(), new List<GuiPlate> { plate });

            Floor floor = m.ById<Floor>()["P1"];
            Assert.Equal("h=150", floor.FloorType.Name);
            Assert.Equal("-50", floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsValueString());
            List<ModelCurve> sketch = new FilteredElementCollector(m.Doc).OfClass(typeof(ModelCurve)).Cast<ModelCurve>().ToList();
            Assert.Equal(4, sketch.Count);
            Assert.All(sketch, s => Assert.Equal("模型线", s.Name));
            Assert.Equal(20000.0, Model.Mm(sketch.Sum(s => s.GeometryCurve.Length)));
        }
    }
}
