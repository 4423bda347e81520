using GuiDB;
using Xunit;

namespace UpdateEBModel.Tests
{
    public class RelateTests
    {
        [Fact]
        public void IfRelate_PlaceIgnoresDirectionAndZButNotArcOrMiddle()
        {
            string msg = null;
            GuiBeam beam = Model.Beam("B", 600, new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000));
            Assert.Equal(0, beam.IfRelate(Model.Beam("B", 600, new DbPt(6000, 0, 0), new DbPt(0.5, 0, 0)), 1.0, false, ref msg));
            Assert.Equal(1, beam.IfRelate(Model.Beam("B", 600, new DbPt(6000, 0, 0), new DbPt(0, 0, 0)), 1.0, true, ref msg));
            Assert.Equal("位置不同", msg);
            Assert.Equal(1, beam.IfRelate(Model.Beam("B", 700, new DbPt(0, 0, 3000), new DbPt(6000, 0, 3000)), 1.0, false, ref msg));
            Assert.Equal("截面不同", msg);

            GuiWall arc = Model.Wall("W", 200, new DbPt(0, 0), new DbPt(6000, 0), new DbPt(3000, 1000));
            Assert.Equal(0, arc.IfRelate(Model.Wall("W", 200, new DbPt(6000, 0), new DbPt(0, 0), new DbPt(3000, 1000)), 1.0, false, ref msg));
            Assert.Equal(1, arc.IfRelate(Model.Wall("W", 200, new DbPt(0, 0), new DbPt(6000, 0), new DbPt(3000, -1000)), 1.0, false, ref msg));
            Assert.Equal(1, arc.IfRelate(Model.Wall("W", 200, new DbPt(0, 0), new DbPt(6000, 0)), 1.0, false, ref msg));
            GuiWall offset = Model.Wall("W", 200, new DbPt(0, 0), new DbPt(6000, 0), new DbPt(3000, 1000));
            offset.TopEndOffset = -100;
            Assert.Equal(2, arc.IfRelate(offset, 1.0, false, ref msg));
            Assert.Equal("偏移不同", msg);

            GuiColumn col = Model.Column("C", Model.ColType(500, 500), 0, 0);
            GuiColumn turned = Model.Column("C", Model.ColType(500, 500), 0, 0);
            turned.ZuAngle = 1;
            Assert.Equal(0, col.IfRelate(turned, 1.0, false, ref msg));
            turned.ifVer = false;
            Assert.Equal(1, col.IfRelate(turned, 1.0, false, ref msg));

            GuiPlate plate = Model.Plate("P", 120, 0, 0, 0, 6000, 0, 6000, 4000);
            Assert.Equal(0, plate.IfRelate(Model.Plate("P", 120, 1, 6000, 4000, 0, 0, 6000, 0), 2.0, false, ref msg));
            Assert.Equal(1, plate.IfRelate(Model.Plate("P", 120, 0, 0, 0, 6000, 0, 6000, 4000, 0, 4000), 2.0, false, ref msg));
            Assert.Equal(2, plate.IfRelate(Model.Plate("P", 120, 5, 0, 0, 6000, 0, 6000, 4000), 2.0, false, ref msg));
        }
    }
}
