/*
 * Brings an existing Revit model in line with incoming GuiDB data: levels, columns, beams, walls
 * and floors are matched to their Gui counterparts by UniqueId, then left alone, adjusted in place
 * or deleted. Each element Update method turns the Revit element back into a Gui object with a
 * private Rv…ToEB converter. It then lets the incoming object's IfRelate compare the two and acts
 * on the code it returns. It returns the incoming objects that end up with no Revit element.
 * Lengths are feet on the Revit side and millimetres on the Gui side, converted with 304.8 mm per
 * foot. UpdatePlate needs the boundary dictionary built by GetFloorOutCurves, which opens and
 * rolls back its own transaction, while the Update methods delete elements and set parameters
 * inside the caller's transaction.
 */
using Autodesk.Revit.DB;
using GuiDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UpdateEBModel
{
    /// <summary>
    /// 修改已有的模型
    /// 主要包括对修改数据的判断，并对模型中发生修改的部分进行修改
    /// </summary>
    public class UpdateModel
    {
        /// <summary>
        /// 修改标高
        /// </summary>
        /// <param name="levDic"></param>
        /// <param name="guiViews"></param>
        public void UpdateLevel(Dictionary<string, Level> levDic, List<GuiView> guiViews)
        {
            string ss = null;
            // The document is taken from the first level, so levDic must hold at least one level;
            // First throws on an empty dictionary.
            Document doc = levDic.Values.First().Document;
            // Sorting high to low makes guiViews[0] the top story and guiViews.Last() the bottom
            // story, which the new-level tagging and the base-level step below rely on.
            guiViews = guiViews.OrderByDescending(u => u.GLevel).ToList(); //从高到低排序 
            levDic = levDic.OrderByDescending(u => u.Value.Elevation)
               .ToDictionary(o => o.Key, p => p.Value);
            ExtensionData extension = new ExtensionData(doc);

            // The keys are copied to a list so that matched levels can be removed from levDic
            // during the loop; whatever is left in levDic afterwards had no matching view.
            List<string> LevIDs = levDic.Keys.ToList<string>();
            foreach (GuiView view in guiViews)
            {
                int count = 0;
                for (int i = 0; i < LevIDs.Count; i++)
                {
                    if (view.GFloor.UniqueId == LevIDs[i])
                    {
                        count++;
                        Level revitLevel = levDic[LevIDs[i]];
                        // Elevation is in feet; multiplying by 304.8 and rounding gives whole
                        // millimetres comparable with GLevel, e.g. 9.8425 ft gives 2999.99, which
                        // rounds to 3000 mm.
                        int revitHei = Convert.ToInt32((revitLevel.Elevation) * 304.8);
                        int studHei = view.GLevel;
                        ss += revitHei.ToString() + "   " + studHei.ToString() + "\n";
                        // The comparison is in whole millimetres. On a mismatch, the elevation is
                        // written back in feet and the level is renamed to its height in metres
                        // with three decimals, e.g. GLevel 3600 gives 11.811 ft and the name
                        // "3.600".
                        if (revitHei != studHei)
                        {
                            revitLevel.Elevation = view.GLevel / 304.8;
                            revitLevel.Name = (view.GLevel / 1000.0).ToString("0.000");
                        }

                        // Removing the matched level leaves only unmatched levels in levDic for
                        // the base-level check after the loop.
                        levDic.Remove(LevIDs[i]);
                        break;
                    }
                }
                // A view with no matching level gets a new level at its height. ExtensionData tags
                // that level with the view floor's UniqueId and the top view's UniqueId.
                if (count == 0)
                {
                    Level newFloor = Level.Create(doc, view.GLevel / 304.8);
                    newFloor.Name = (view.GLevel / 1000.0).ToString("F3");
                    extension.AddFieldToElement(newFloor, view.GFloor.UniqueId, guiViews[0].UniqueId);
                }
            }
            // Exactly one leftover level is treated as the base under the lowest story and moved
            // to that story's GLevel minus GHeight, e.g. 3000 − 3000 = 0 mm. With no leftovers, or
            // with several, nothing changes.
            if (levDic.Count == 1)
            {
                Level Floor = levDic.First().Value;
                int levHei = Convert.ToInt16((Floor.Elevation) * 304.8);
                int theoryHei = guiViews.Last().GLevel - guiViews.Last().GHeight;
                if (levHei != theoryHei)
                {
                    Floor.Elevation = theoryHei / 304.8;
                    Floor.Name = (theoryHei / 1000.0).ToString("0.000");
                }
            }

        }

       /// <summary>
       /// 修改柱子
       /// </summary>
       /// <param name="colDic"></param>
       /// <param name="guiColumns"></param>
        public List<GuiColumn> UpdateColum(Document doc, Dictionary<string, FamilyInstance> colDic, List<GuiColumn> guiColumns)
        {
            string ss = null;
            // Collects the incoming columns whose Revit instance is deleted here; incoming columns
            // with no Revit instance at all are appended before returning.
            List<GuiColumn> deleteColumns = new List<GuiColumn>();
            // Each Revit column is looked up in guiColumns by UniqueId. Matched entries are
            // removed from the caller's list, so this call changes guiColumns, and only unmatched
            // entries remain in it afterwards.
            foreach (string uid in colDic.Keys)
            {
                FamilyInstance instance = colDic[uid];
                int count = 0;
                for (int i = 0; i < guiColumns.Count; i++)
                {
                    if (guiColumns[i].UniqueId == uid)
                    {
                        count++;
                        //对模型进行修改
                        GuiColumn newGuiCol = RvColumnToEB(instance);
                        string msg = null;
                        // The incoming Type is copied onto the converted column before comparing,
                        // so that field never counts as a difference.
                        newGuiCol.ColType.Type = guiColumns[i].ColType.Type;
                        // IfRelate compares with a tolerance of 1.0. The code treats 0 as a match
                        // where only rotation is synced, and 2 as a change fixed by rewriting the
                        // level offsets. Any other code makes it delete the instance.
                        int result = guiColumns[i].IfRelate(newGuiCol, 1.0, false, ref msg);
                        if (result == 0)
                        {
                            LocationPoint lp = (colDic[uid].Location as LocationPoint);
                            if (lp != null)
                            {
                                // Rotation is compared exactly. A difference is applied as a turn
                                // about a vertical axis through the insertion point by ZuAngle
                                // minus the current rotation, e.g. 0.5 to 1.2 turns by 0.7.
                                // Slanted columns have no LocationPoint and skip this step.
                                if (lp.Rotation != guiColumns[i].ZuAngle)
                                {
                                    lp.Rotate((Line.CreateBound(lp.Point, new XYZ(lp.Point.X, lp.Point.Y, lp.Point.Z + 1))),
                                        guiColumns[i].ZuAngle - lp.Rotation);
                                }
                            }
                        }
                        else if (result == 2)
                        {
                            // Gui offsets are millimetres; dividing by 304.8 gives the feet Revit
                            // stores, e.g. 300 mm becomes about 0.984 ft.
                            instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(guiColumns[i].BotOffset / 304.8);
                            instance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).Set(guiColumns[i].TopOffset / 304.8);
                        }
                        else
                        {
                            // The instance is removed from the model, and its incoming data goes
                            // into the returned list.
                            doc.Delete(instance.Id);
                            deleteColumns.Add(guiColumns[i]);
                        }
                        if (result != 0)
                        {
                            ss += uid + "   " + result.ToString() + "\n";
                            GuiColumnType dataInModel = newGuiCol.ColType;
                            GuiColumnType newCol = guiColumns[i].ColType;
                            ss += dataInModel.B.ToString() + " " + dataInModel.H.ToString() + " " + dataInModel.D.ToString() + " " + dataInModel.T.ToString() + " " + dataInModel.F.ToString() + " " + dataInModel.U.ToString() + " " + dataInModel.U1.ToString() + " " + dataInModel.T1.ToString() + " " + dataInModel.D1.ToString() +
                                   " " + dataInModel.F1.ToString() + "\n";

                            ss += newCol.B.ToString() + " " + newCol.H.ToString() + " " + newCol.D.ToString() + " " + newCol.T.ToString() + " " + newCol.F.ToString() + " " + newCol.U.ToString() + " " + newCol.U1.ToString() + " " + newCol.T1.ToString() + " " + newCol.D1.ToString() +
                     " " + newCol.F1.ToString() + "\n";
                        }
                        // Removing the matched entry is what lets the final AddRange treat the
                        // remaining entries as columns with no Revit instance.
                        guiColumns.Remove(guiColumns[i]);
                    }
                }
                // Revit columns with no incoming counterpart are deleted and not reported in the
                // returned list.
                if (count == 0)
                {
                    doc.Delete(instance.Id);
                }
            }
            if (guiColumns.Count != 0)
            {
                // The returned list therefore holds both the deleted matches and the incoming
                // columns that never had a Revit instance.
                deleteColumns.AddRange(guiColumns);
            }
            return deleteColumns;
        }

       /// <summary>
       /// 修改梁
       /// </summary>
       /// <param name="beamDic"></param>
       /// <param name="guiBeams"></param>
        public List<GuiBeam> UpdateBeam(Document doc, Dictionary<string, FamilyInstance> beamDic, List<GuiBeam> guiBeams)
        {
            string ss = null;
            List<GuiBeam> deleteBeams = new List<GuiBeam>();
            foreach (string uid in beamDic.Keys)
            {
                FamilyInstance instance = beamDic[uid];
                int count = 0;
                for (int i = 0; i < guiBeams.Count; i++)
                {
                    if (guiBeams[i].UniqueId == uid)
                    {
                        count++;
                        // Converting the Revit beam gives an object of the same shape as the
                        // incoming one, so IfRelate can compare them field by field.
                        GuiBeam newGuiBeam = RvBeamToEB(instance);
                        //对梁属性的改变
                        string msg = null;
                        // As with columns, the Type is copied over so it never counts as a
                        // difference.
                        newGuiBeam.BeamType.Type = guiBeams[i].BeamType.Type;
                        // Tolerance 1.0. Code 0 leaves the beam untouched, 2 rewrites its end
                        // elevations, and anything else deletes it.
                        int result = guiBeams[i].IfRelate(newGuiBeam, 1.0, false, ref msg);
                        if (result == 0)
                        {
                        }
                        else if (result == 2)
                        {
                            // RvBeamToEB folds the Z offset into both end offsets, so the new end
                            // values are written whole and Z_OFFSET_VALUE is zeroed to keep their
                            // sums right. For example, end 0 at 100 with Z 50 reads as 150;
                            // writing StOffset 200 sets end 0 to 200 and Z to 0.
                            instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).Set(guiBeams[i].StOffset / 304.8);
                            instance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).Set(guiBeams[i].EndOffset / 304.8);
                            instance.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).Set(0);
                        }
                        else
                        {
                            doc.Delete(instance.Id);
                            deleteBeams.Add(guiBeams[i]);

                        }
                        if (result != 0)
                        {
                            ss += uid + "   " + result.ToString() + "\n";
                            GuiBeamType dataInModel = newGuiBeam.BeamType;
                            GuiBeamType newBeam = guiBeams[i].BeamType;
                            ss += dataInModel.B.ToString() + " " + dataInModel.H.ToString() + " " + dataInModel.D.ToString() + " " + dataInModel.T.ToString() + " " + dataInModel.F.ToString() + " " + dataInModel.U.ToString() + "\n";
                            ss += newBeam.B.ToString() + " " + newBeam.H.ToString() + " " + newBeam.D.ToString() + " " + newBeam.T.ToString() + " " + newBeam.F.ToString() + " " + newBeam.U.ToString() + "\n";
                        }
                        // Removing the matched beam leaves only beams with no Revit instance for
                        // the final AddRange.
                        guiBeams.Remove(guiBeams[i]);
                    }
                }
                if (count == 0)
                {
                    // Revit beams with no incoming counterpart are deleted without being reported.
                    doc.Delete(instance.Id);
                }
            }
            if (guiBeams.Count != 0)
            {
                deleteBeams.AddRange(guiBeams);
            }
            return deleteBeams;
        }

       /// <summary>
       /// 修改墙
       /// </summary>
       /// <param name="wallDic"></param>
       /// <param name="guiWalls"></param>
        public List<GuiWall> UpdateWall(Document doc, Dictionary<string, Wall> wallDic, List<GuiWall> guiWalls)
        {
            List<GuiWall> deleteWalls = new List<GuiWall>();
            foreach (string uid in wallDic.Keys)
            {
                Wall instance = wallDic[uid];
                int count = 0;
                for (int i = 0; i < guiWalls.Count; i++)
                {
                    if (guiWalls[i].UniqueId == uid)
                    {
                        count++;
                        //对模型进行修改
                        GuiWall newGuiWall = RvWallToEB(instance);
                        string msg = null;
                        // Unlike columns and beams, no type field is copied before the comparison
                        // here.
                        int result = guiWalls[i].IfRelate(newGuiWall, 1.0, false, ref msg);
                        if (result == 0)
                        {

                        }
                        else if (result == 2)
                        {
                            // A Revit wall has one base offset and one top offset, so the Gui
                            // start and end offsets are averaged. For example, BotStOffset 100 and
                            // BotEndOffset 300 give 200 mm, written as 200 / 304.8 ft.
                            instance.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set((guiWalls[i].BotStOffset + guiWalls[i].BotEndOffset) / 304.8 / 2);
                            instance.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set((guiWalls[i].TopStOffset + guiWalls[i].TopEndOffset) / 304.8 / 2);

                        }
                        else
                        {
                            doc.Delete(instance.Id);
                            deleteWalls.Add(guiWalls[i]);

                        }
                        // Removing the matched wall leaves only walls with no Revit instance for
                        // the final AddRange.
                        guiWalls.Remove(guiWalls[i]);

                    }
                }
                if (count == 0)
                {
                    // Revit walls with no incoming counterpart are deleted without being reported.
                    doc.Delete(instance.Id);
                }
            }
            if (guiWalls.Count != 0)
            {
                deleteWalls.AddRange(guiWalls);
            }
            return deleteWalls;
        }

       /// <summary>
       /// 修改板件
       /// </summary>
       /// <param name="floorDic"></param>
       /// <param name="guiPlates"></param>
        public List<GuiPlate> UpdatePlate(Document doc, Dictionary<string, Floor> floorDic, List<GuiPlate> guiPlates, Dictionary<Floor, List<Curve>> fcd)
        {
            string ss = null;
            List<GuiPlate> deletePlates = new List<GuiPlate>();

            foreach (string uid in floorDic.Keys)
            {
                Floor instance = floorDic[uid];
                int count = 0;
                for (int i = 0; i < guiPlates.Count; i++)
                {
                    if (guiPlates[i].UniqueId == uid)
                    {
                        count++;
                        // fcd must contain every floor in floorDic, or the indexer throws
                        // KeyNotFoundException; the dictionary from GetFloorOutCurves supplies it.
                        GuiPlate newGuiPlate = RvFloorToEB(instance, fcd[instance]);
                        string msg = null;
                        // Plates use a looser tolerance of 2.0. Code 2 rewrites only the height
                        // offset above the level.
                        int result = guiPlates[i].IfRelate(newGuiPlate, 2.0, false, ref msg);
                        if (result == 0)
                        {

                        }
                        else if (result == 2)
                        {
                            instance.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(guiPlates[i].Offset / 304.8);

                        }
                        else
                        {
                            doc.Delete(instance.Id);

                            deletePlates.Add(guiPlates[i]);
                        }
                        if (result != 0)
                        {
                            ss += uid + "   " + result.ToString() + "\n";
                            GuiPlateType dataInModel = newGuiPlate.PlateType;
                            GuiPlateType newPlate = guiPlates[i].PlateType;
                            ss += dataInModel.B.ToString() + "\n";
                            ss += newPlate.B.ToString() + "\n";
                        }
                        // Removing the matched plate leaves only plates with no Revit floor for
                        // the final AddRange.
                        guiPlates.Remove(guiPlates[i]);
                    }
                }
                if (count == 0)
                {
                    doc.Delete(instance.Id);
                }
            }
            if (guiPlates.Count != 0)
            {
                deletePlates.AddRange(guiPlates);
            }
            if (deletePlates.Count != 0)
            {
                // Plates flagged IfHole are dropped from the returned list, whether their floor
                // was deleted here or never existed.
                deletePlates.RemoveAll(p => p.IfHole);                

            }
            return deletePlates;
        }

        /// <summary>
        /// 将Revit族实例柱转ebmodel
        /// </summary>
        /// <param name="rvColumn"></param>
        /// <returns></returns>
        private GuiColumn RvColumnToEB(FamilyInstance rvColumn)
        {
            FamilySymbol rvColumnType = rvColumn.Symbol;
            string familyname = rvColumnType.FamilyName;

            GuiColumn guiColumn = new GuiColumn();
            GuiColumnType guiColumnType = new GuiColumnType();

            // Section values are filled first; the family name is then set on the same object.
            guiColumnType = SetColumnParameter(guiColumnType, rvColumn);
            guiColumnType.Name = familyname;

            guiColumn.ColType = guiColumnType;
            // Offsets are parsed from the parameter's display string, so they arrive in the
            // project's display units. Convert.ToInt32 throws if that text is not a plain whole
            // number.
            guiColumn.BotOffset = Convert.ToInt32(rvColumn.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsValueString());
            guiColumn.TopOffset = Convert.ToInt32(rvColumn.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsValueString());
            //双向偏心
            if (rvColumn.IsSlantedColumn)
            {
                // A slanted column is placed by a curve. Its 3D axis end points in millimetres
                // become ptSt_cal and ptEnd_cal, and its angle comes from the instance rotation
                // parameter.
                guiColumn.ifVer = false;
                Curve Axiscurve = (rvColumn.Location as LocationCurve).Curve;
                guiColumn.ZuAngle = rvColumn.get_Parameter(BuiltInParameter.INSTANCE_ROTATION_PARAM).AsDouble();
                DbPt st = new DbPt(Axiscurve.GetEndPoint(0).X * 304.8, Axiscurve.GetEndPoint(0).Y * 304.8, Axiscurve.GetEndPoint(0).Z * 304.8);
                DbPt end = new DbPt(Axiscurve.GetEndPoint(1).X * 304.8, Axiscurve.GetEndPoint(1).Y * 304.8, Axiscurve.GetEndPoint(1).Z * 304.8);
                guiColumn.ptSt_cal = st;
                guiColumn.ptEnd_cal = end;
            }
            else
            {
                // A vertical column is placed by a point, so start and end are the same 2D point
                // in millimetres. Its angle is the LocationPoint rotation, the value UpdateColum
                // compares with ZuAngle.
                guiColumn.ifVer = true;
                LocationPoint lp = rvColumn.Location as LocationPoint;
                XYZ lpPt = lp.Point;
                guiColumn.ZuAngle = lp.Rotation;
                DbPt st = new DbPt(lpPt.X * 304.8, lpPt.Y * 304.8);
                DbPt end = new DbPt(lpPt.X * 304.8, lpPt.Y * 304.8);
                guiColumn.ptSt_cal = st;
                guiColumn.ptEnd_cal = end;
            }
            return guiColumn;
        }

        /// <summary>
        /// 更改柱子数据
        /// </summary>
        /// <param name="colType"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        private GuiColumnType SetColumnParameter(GuiColumnType colType, FamilyInstance instance)
        {
            // Section values are read by name from the type (symbol) parameters, not the instance.
            // A name missing on the symbol gives 0.
            Parameter b = instance.Symbol.LookupParameter("B");
            Parameter h = instance.Symbol.LookupParameter("H");
            Parameter u = instance.Symbol.LookupParameter("U");
            Parameter t = instance.Symbol.LookupParameter("T");
            Parameter d = instance.Symbol.LookupParameter("D");
            Parameter f = instance.Symbol.LookupParameter("F");
            Parameter u1 = instance.Symbol.LookupParameter("U1");
            Parameter t1 = instance.Symbol.LookupParameter("T1");
            Parameter d1 = instance.Symbol.LookupParameter("D1");
            Parameter f1 = instance.Symbol.LookupParameter("F1");
            // A present parameter must display as a whole number within Int16 range, or
            // Convert.ToInt16 throws.
            if (b != null) { colType.B = Convert.ToInt16(b.AsValueString()); } else { colType.B = 0; }
            if (h != null) { colType.H = Convert.ToInt16(h.AsValueString()); } else { colType.H = 0; }
            if (u != null) { colType.U = Convert.ToInt16(u.AsValueString()); } else { colType.U = 0; }
            if (t != null) { colType.T = Convert.ToInt16(t.AsValueString()); } else { colType.T = 0; }
            if (d != null) { colType.D = Convert.ToInt16(d.AsValueString()); } else { colType.D = 0; }
            if (f != null) { colType.F = Convert.ToInt16(f.AsValueString()); } else { colType.F = 0; }
            if (u1 != null) { colType.U1 = Convert.ToInt16(u1.AsValueString()); } else { colType.U1 = 0; }
            if (t1 != null) { colType.T1 = Convert.ToInt16(t1.AsValueString()); } else { colType.T1 = 0; }
            if (d1 != null) { colType.D1 = Convert.ToInt16(d1.AsValueString()); } else { colType.D1 = 0; }
            if (f1 != null) { colType.F1 = Convert.ToInt16(f1.AsValueString()); } else { colType.F1 = 0; }

            return colType;
        }

        /// <summary>
        /// 将Revit族实例梁转Eb
        /// </summary>
        /// <param name="rvBeam"></param>
        /// <returns></returns>
        private GuiBeam RvBeamToEB(FamilyInstance rvBeam)
        {
            FamilySymbol rvBeamType = rvBeam.Symbol;
            string familyname = rvBeamType.FamilyName;
            // End elevations and the Z offset are parsed from display strings into Int16.
            int bInitialOffset = Convert.ToInt16(rvBeam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION).AsValueString());
            int hInitialOffset = Convert.ToInt16(rvBeam.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION).AsValueString());
            // Each end offset is later its end elevation plus this Z offset. For example, ends 100
            // and 0 with Z 50 become 150 and 50.
            int initialHeight = Convert.ToInt16(rvBeam.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE).AsValueString());
            Curve Axiscurve = (rvBeam.Location as LocationCurve).Curve;
            GuiBeamType guiBeamType = new GuiBeamType();
            guiBeamType.Name = familyname;
            // SetBeamParameter fills and returns the same object, so the Name set above is kept.
            guiBeamType = SetBeamParameter(guiBeamType, rvBeam);
            // IsCyclic is taken to mean the curve is an arc. The arc case keeps Z and adds the
            // point at normalized parameter 0.5 as a third point; the line case keeps only X and
            // Y.
            if (Axiscurve.IsCyclic)
            {
                Arc arc = Axiscurve as Arc;
                XYZ startPt = arc.GetEndPoint(0);
                XYZ endPt = arc.GetEndPoint(1);
                DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8, startPt.Z * 304.8);
                DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8, endPt.Z * 304.8);
                XYZ midPt = arc.Evaluate(0.5, true);
                DbPt dbMidPt = new DbPt(midPt.X * 304.8, midPt.Y * 304.8, midPt.Z * 304.8);
                DbLine axisLine = new DbLine(dbStartPt, dbEndPt, dbMidPt, 9);
                GuiBeam guiBeam = new GuiBeam(guiBeamType, dbStartPt, dbEndPt, dbMidPt, 1,
                    bInitialOffset + initialHeight, hInitialOffset + initialHeight, 0, 0,
                    "xxxx");
                guiBeam.BeamType = guiBeamType;
                guiBeam.axisLine_cal = axisLine;
                guiBeam.ifArc = true;
                return guiBeam;
            }
            else
            {
                Line line = Axiscurve as Line;
                XYZ startPt = line.GetEndPoint(0);
                XYZ endPt = line.GetEndPoint(1);
                DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8);
                DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8);
                DbLine axisLine = new DbLine(dbStartPt, dbEndPt, 9);
                GuiBeam guiBeam = new GuiBeam(guiBeamType, dbStartPt, dbEndPt, 1,
                    bInitialOffset + initialHeight, hInitialOffset + initialHeight, 0, 0,
                    "xxxx");
                guiBeam.BeamType = guiBeamType;
                guiBeam.axisLine_cal = axisLine;
                guiBeam.ifArc = false;
                return guiBeam;
            }

        }

        /// <summary>
        /// Fills B, H, U, T, D and F from type parameters of the symbol the same way
        /// SetColumnParameter does; a missing name gives 0, and a present value must display as a
        /// whole number within Int16 range.
        /// </summary>
        private GuiBeamType SetBeamParameter(GuiBeamType beamType, FamilyInstance instance)
        {
            Parameter b = instance.Symbol.LookupParameter("B");
            Parameter h = instance.Symbol.LookupParameter("H");
            Parameter u = instance.Symbol.LookupParameter("U");
            Parameter t = instance.Symbol.LookupParameter("T");
            Parameter d = instance.Symbol.LookupParameter("D");
            Parameter f = instance.Symbol.LookupParameter("F");
            if (b != null) { beamType.B = Convert.ToInt16(b.AsValueString()); } else { beamType.B = 0; }
            if (h != null) { beamType.H = Convert.ToInt16(h.AsValueString()); } else { beamType.H = 0; }
            if (u != null) { beamType.U = Convert.ToInt16(u.AsValueString()); } else { beamType.U = 0; }
            if (t != null) { beamType.T = Convert.ToInt16(t.AsValueString()); } else { beamType.T = 0; }
            if (d != null) { beamType.D = Convert.ToInt16(d.AsValueString()); } else { beamType.D = 0; }
            if (f != null) { beamType.F = Convert.ToInt16(f.AsValueString()); } else { beamType.F = 0; }
            return beamType;
        }

        /// <summary>
        /// 将Revit族实例墙转Eb
        /// </summary>
        /// <param name="rvWall"></param>
        /// <returns></returns>
        private GuiWall RvWallToEB(Wall rvWall)
        {
            GuiWall wall = new GuiWall();
            GuiWallType wallType = new GuiWallType();
            // The wall width is converted from feet to whole millimetres, e.g. 0.65617 ft gives
            // 199.999, which rounds to 200 mm.
            wallType.B = Convert.ToInt32(rvWall.Width * 304.8);
            wall.WallType = wallType;
            // Revit holds one top offset and one base offset, so start and end are set equal here;
            // UpdateWall averages them when writing back.
            wall.TopStOffset = Convert.ToInt32(rvWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsValueString());
            wall.TopEndOffset = wall.TopStOffset;
            wall.BotStOffset = Convert.ToInt32(rvWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsValueString());
            wall.BotEndOffset = wall.BotStOffset;
            Curve Axiscurve = (rvWall.Location as LocationCurve).Curve;
            // Arc walls keep start, end and the mid point at parameter 0.5. Line walls keep both
            // end points, and unlike beams they keep Z.
            if (Axiscurve.IsCyclic)
            {
                Arc arc = Axiscurve as Arc;
                XYZ startPt = arc.GetEndPoint(0);
                XYZ endPt = arc.GetEndPoint(1);
                DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8, startPt.Z * 304.8);
                DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8, endPt.Z * 304.8);
                XYZ midPt = arc.Evaluate(0.5, true);
                DbPt dbMidPt = new DbPt(midPt.X * 304.8, midPt.Y * 304.8, midPt.Z * 304.8);
                DbLine axisLine = new DbLine(dbStartPt, dbEndPt, dbMidPt, 9);
                wall.axisLine_cal = axisLine;
                return wall;
            }
            else
            {
                Line line = Axiscurve as Line;
                XYZ startPt = line.GetEndPoint(0);
                XYZ endPt = line.GetEndPoint(1);
                DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8, startPt.Z * 304.8);
                DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8, endPt.Z * 304.8);
                DbLine axisLine = new DbLine(dbStartPt, dbEndPt, 9);
                wall.axisLine_cal = axisLine;
                return wall;
            }
        }

        /// <summary>
        /// 将Revit族实例板转Eb
        /// </summary>
        /// <param name="rvFloor"></param>
        /// <returns></returns>
        private GuiPlate RvFloorToEB(Floor rvFloor, List<Curve> modleCurves)
        {
            GuiPlateType f = new GuiPlateType();
            // Thickness comes from the digits in the floor type name with every non-digit run
            // removed. "Generic 150mm" gives 150, a name with no digits gives 0, and separate
            // digit groups join, so "C30 200" gives 30200.
            string str = Regex.Replace(rvFloor.FloorType.Name, @"[^0-9]+", "");
            f.B = str == "" ? 0 : Convert.ToInt16(str);
            // The height offset is parsed from its display string and must be a whole number
            // within Int16 range.
            int AbsHeight = Convert.ToInt16(rvFloor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsValueString());
            List<DbLine> lines = new List<DbLine>();
            // Boundary curves are flattened to XY in millimetres. Lines keep two points, and any
            // other curve adds its point at normalized parameter 0.5.
            foreach (Curve curve in modleCurves)
            {
                if (curve is Line)
                {
                    XYZ startPt = curve.GetEndPoint(0);
                    XYZ endPt = curve.GetEndPoint(1);
                    DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8);
                    DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8);
                    DbLine line = new DbLine(dbStartPt, dbEndPt, 9);
                    lines.Add(line);
                }
                else
                {
                    XYZ startPt = curve.GetEndPoint(0);
                    XYZ endPt = curve.GetEndPoint(1);
                    XYZ midPt = curve.Evaluate(0.5, true);
                    DbPt dbStartPt = new DbPt(startPt.X * 304.8, startPt.Y * 304.8);
                    DbPt dbEndPt = new DbPt(endPt.X * 304.8, endPt.Y * 304.8);
                    DbPt dbMidPt = new DbPt(midPt.X * 304.8, midPt.Y * 304.8);
                    DbLine line = new DbLine(dbStartPt, dbEndPt, dbMidPt, 9);
                    lines.Add(line);
                }

            }
            GuiPlate guiPlate = new GuiPlate(f, lines, AbsHeight, false, "xxxx");
            return guiPlate;
        }

        /// <summary>
        /// 获取楼板边线
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="floors"></param>
        /// <returns></returns>
        public Dictionary<Floor, List<Curve>> GetFloorOutCurves(Document doc, List<Floor> floors)
        {
            Dictionary<Floor, List<Curve>> dict = new Dictionary<Floor, List<Curve>>();
            List<ICollection<ElementId>> lists = new List<ICollection<ElementId>>();
            // Each floor is deleted inside a transaction that is then rolled back, only to collect
            // the ids Delete reports, which include the floor's sketch curves; the model is
            // unchanged afterwards. Because it starts its own transaction, this method must be
            // called while no other transaction is open.
            using (Transaction transaction = new Transaction(doc, "删除楼板"))
            {
                transaction.Start();
                foreach (Floor floor in floors)
                {
                    ICollection<ElementId> list = doc.Delete(floor.Id);
                    lists.Add(list);
                }
                transaction.RollBack();
            }
            // lists[i] belongs to floors[i] because both loops walk floors in the same order.
            for (int i = 0; i < floors.Count; i++)
            {
                List<ModelCurve> modelCurves = new List<ModelCurve>();
                foreach (ElementId elemenrId in lists[i])
                {
                    ModelCurve m = doc.GetElement(elemenrId) as ModelCurve;
                    // Only ModelCurve elements with this exact Name are kept as boundary pieces.
                    if (m != null && m.Name == "模型线")
                    {
                        modelCurves.Add(m);
                    }
                }

                // Indexing modelCurves[0] throws if a floor yields no matching curves.
                ModelCurve mc = modelCurves[0];
                int count = 0;
                List<List<Curve>> curves = new List<List<Curve>>();
                // Curves are chained into loops. The next curve is any remaining one whose start
                // point coincides with the current curve's start or end point. When none is found
                // the loop closes, and a new one starts from the first remaining curve until every
                // curve is used.
                do
                {
                    List<Curve> curs = new List<Curve>();
                    do
                    {
                        curs.Add(mc.GeometryCurve);
                        modelCurves.Remove(mc);
                        mc = modelCurves.Find(u => (u.GeometryCurve.GetEndPoint(0).IsAlmostEqualTo(mc.GeometryCurve.GetEndPoint(0)))
                       || (u.GeometryCurve.GetEndPoint(0).IsAlmostEqualTo(mc.GeometryCurve.GetEndPoint(1))));
                        count++;
                    } while (mc != null);
                    curves.Add(curs);
                    if (modelCurves.Count != 0) { mc = modelCurves[0]; }
                }
                while (modelCurves.Count != 0);
                // The loop with the greatest total length is kept as the floor's outline, e.g. a
                // 40 ft perimeter is kept over a 12 ft opening.
                List<Curve> cs = curves.OrderByDescending(u => GetCurvesLength(u)).First();
                dict.Add(floors[i], cs);
            }
            return dict;
        }

        /// <summary>
        /// 获取面偏移平板的边线
        /// </summary>
        /// <param name="floor"></param>
        /// <returns></returns>
        private List<Curve> GetFloorOutCurves2(Floor floor)
        {
            // Takes the first top face, which must be planar or the cast gives null, and gathers
            // each of its edge loops as a list of curves.
            Reference topFace = HostObjectUtils.GetTopFaces(floor).First();
            PlanarFace face = floor.GetGeometryObjectFromReference(topFace) as PlanarFace;
            List<List<Curve>> lists = new List<List<Curve>>();
            foreach (EdgeArray ea in face.EdgeLoops)
            {
                List<Curve> ls = new List<Curve>();
                foreach (Edge ed in ea)
                {
                    ls.Add(ed.AsCurve());
                }
                lists.Add(ls);
            }
            // Of these loops, the one with the greatest total length is returned, the same choice
            // GetFloorOutCurves makes.
            List<Curve> fristCurves = lists.OrderByDescending(u => GetCurvesLength(u)).First();
            return fristCurves;
        }

        /// <summary>
        /// Sums Curve.Length over the list, in feet; an empty list gives 0.
        /// </summary>
        private double GetCurvesLength(List<Curve> curves)
        {
            double length = 0;
            foreach (Curve curve in curves)
            {
                length += curve.Length;
            }
            return length;
        }


    }
}
