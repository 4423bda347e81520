using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GuiDB;
using Xunit;

namespace UpdateEBModel.Tests
{
    public class TypeTests
    {
        [Fact]
        public void ToRvtMath_SnapsMeasuresAndRoundsToWholeMm()
        {
            Assert.Equal(10.0, ToRvtMath.GetModule(10.00003, 10.0, 4e-05));
            Assert.Equal(10.1, ToRvtMath.GetModule(10.1, 10.0, 4e-05));
            Assert.Equal(5.0, ToRvtMath.CalDist(new XYZ(0, 0, 7), new XYZ(3, 4, 7)));
            Assert.Equal(13.0, ToRvtMath.CalDist(new XYZ(0, 0, 0), new XYZ(3, 4, 12)));
            Assert.Equal(5.0, ToRvtMath.CalDist(new XYZ(0, 0, 0), new XYZ(3, 4, 12), false));
            Assert.Equal(3000, ToRvtMath.Mlevel(3000 / 304.8 + 1e-7));
        }

        [Fact]
        public void CreateColumnTypes_LoadsFamilyReusesMatchingTypeAndDuplicatesOthers()
        {
            Model m = new Model();
            List<GuiColumnType> types = new List<GuiColumnType> { Model.ColType(400, 400), Model.ColType(500, 600) };
            List<FamilySymbol> sys = new List<FamilySymbol>();
            Function3.CreateColumnTypes(m.Doc, Model.Families, types, sys);
            Assert.Equal(new[] { "混凝土柱-矩形", "500x600" }, sys.Select(s => s.Name));
            Assert.Equal(new[] { 500.0, 600.0 }, new[] { "B", "H" }.Select(n => Model.Mm(sys[1].LookupParameter(n).AsDouble())));
            Assert.All(sys, s => Assert.True(s.IsActive));

            // 族已在项目中: 不再载入 (路径不存在), 已复制的类型被重用
            List<FamilySymbol> again = new List<FamilySymbol>();
            Function3.CreateColumnTypes(m.Doc, "/no/such/folder", types, again);
            Assert.Equal(sys, again);
            Assert.Single(new FilteredElementCollector(m.Doc).OfClass(typeof(Family)));

            // 族载入不到的种类, 及同名类型已被改过尺寸 (复制失败): 列表中为 null, 与输入对齐
            sys[1].LookupParameter("B").Set(550 / 304.8);
            List<FamilySymbol> withNull = new List<FamilySymbol>();
            Function3.CreateColumnTypes(m.Doc, Model.Families, new List<GuiColumnType> { new GuiColumnType { Type = 19, D = 500 }, Model.ColType(500, 600), Model.ColType(400, 400) }, withNull);
            Assert.Equal(new[] { null, null, sys[0] }, withNull);
        }

        [Fact]
        public void CreateBeamTypes_GivesNullForAKindWithNoFamily()
        {
            Model m = new Model();
            List<GuiBeamType> types = new List<GuiBeamType> { new GuiBeamType { Type = 1, B = 300, H = 600 }, new GuiBeamType { Type = 5, B = 300, H = 600 } };
            List<FamilySymbol> sys = new List<FamilySymbol>();
            Function3.CreateBeamTypes(m.Doc, Model.Families, types, sys);
            Assert.Equal("300x600", sys[0].Name);
            Assert.Equal("混凝土梁-矩形", sys[0].FamilyName);
            Assert.Null(sys[1]);
        }

        [Fact]
        public void CreateWallTypes_DuplicatesShearWall300WithTheThickness()
        {
            Model m = new Model();
            List<WallType> sys = new List<WallType>();
            Function3.CreateWallTypes(m.Doc, new List<GuiWallType> { new GuiWallType { B = 200 }, new GuiWallType { B = 300 } }, sys);
            Assert.Equal(new[] { "剪力墙-200", "剪力墙-300" }, sys.Select(t => t.Name));
            Assert.Equal(new[] { 200.0, 300.0 }, sys.Select(t => Model.Mm(t.GetCompoundStructure().GetWidth())));

            // 没有剪力墙-300 可复制: 列表中为 null, 与输入对齐
            m.Doc.Delete(sys[1].Id);
            List<WallType> withNull = new List<WallType>();
            Function3.CreateWallTypes(m.Doc, new List<GuiWallType> { new GuiWallType { B = 250 }, new GuiWallType { B = 200 } }, withNull);
            Assert.Equal(new[] { null, sys[0] }, withNull);
        }

        [Fact]
        public void CreatePlateTypes_DuplicatesH120AndSkipsZeroThickness()
        {
            Model m = new Model();
            List<FloorType> sys = new List<FloorType>();
            List<GuiPlateType> types = new List<GuiPlateType> { new GuiPlateType { B = 0 }, new GuiPlateType { B = 150 }, new GuiPlateType { B = 120 } };
            Function3.CreatePlateTypes(m.Doc, types, sys);
            Assert.Null(sys[0]);
            Assert.Equal(new[] { "h=150", "h=120" }, sys.Skip(1).Select(t => t.Name));
            Assert.Equal(150.0, Model.Mm(sys[1].GetCompoundStructure().GetWidth()));
        }

        [Fact]
        public void IfMatch_CountsEqualSizesAgainstTheNonZeroOnes()
        {
            Model m = new Model();
            Family family = Function3.LoadFamily(m.Doc, Model.Families, "混凝土柱-矩形");
            FamilySymbol symbol = m.Doc.GetElement(family.GetFamilySymbolIds().First()) as FamilySymbol;
            Assert.True(Function3.IfMatch(symbol, Model.ColType(400, 400)));
            Assert.False(Function3.IfMatch(symbol, Model.ColType(400, 500)));
            Assert.False(Function3.IfMatch(symbol, new GuiColumnType { B = 400, H = 400, T1 = 20 }));
            Assert.True(Function3.IfMatch(symbol, new GuiBeamType { B = 400, H = 400 }));
            Assert.Null(Function3.LoadFamily(m.Doc, Model.Families, "钢柱-圆形"));

            GuiColumnType col = new GuiColumnType { B = 800, U = 20, D1 = 30 };
            Assert.Equal(3, col.GetNotZeroParaNum());
            Assert.Equal("800x20x30", col.GetSecName());
            Assert.NotEqual(Model.ColType(500, 600).GetSecName(), Model.ColType(600, 500).GetSecName());
            Assert.Equal("200x300", new GuiBeamType { B = 200, D = 300 }.GetSecName());
        }
    }
}
