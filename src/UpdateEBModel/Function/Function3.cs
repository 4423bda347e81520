/*
 * Turns column, beam, wall and plate data from the GuiDB model into Revit elements. It first finds
 * or creates family symbols, wall types and floor types that match given dimensions, then places
 * members with them. Each Create...Types method runs in its own transaction and appends to a
 * caller-supplied list in input order, adding null where a type cannot be found or made, so
 * callers can read the list alongside their input. Family symbols come from families already in
 * the document or loaded from a library folder through LoadFamily, and IfMatch is tried before a
 * new symbol is duplicated. CreateColumn, CreateBeam, CreateWall and CreatePlate start no
 * transaction, so they must run inside one the caller has open, and each records the member's
 * UniqueId and a floor ID on the new element through ExtensionData. Input lengths are millimetres
 * and are divided by 304.8 to get Revit's internal feet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GuiDB;
using GuiMath;
using Autodesk.Revit.DB;

namespace UpdateEBModel
{
    public class Function3
    {
        public static Family LoadFamily(Document Doc, string LibPath, string FamilyName)
        {
            // MyFamilyLoadOption is passed to Revit as the load-options callback, which Revit
            // consults when a family of the same name is already in the document.
            MyFamilyLoadOption myflo = new MyFamilyLoadOption();
            Family fa = null;
            // The path is built by plain concatenation: LibPath "Lib" and FamilyName "X" give
            // "Lib\X.rfa". The returned Family is whatever the out parameter holds; if it is null,
            // the caller's slot stays empty and later yields a null entry in the result list.
            Doc.LoadFamily(LibPath + @"\" + FamilyName + ".rfa", myflo, out fa);
            return fa;
        }

        #region 构件类型匹配
        //判断系统族实例类型是否符合当前类型
        public static bool IfMatch(FamilySymbol FaSymbol, GuiColumnType colType)
        {
            // Counts how many of the symbol's dimension parameters equal the matching colType
            // fields, and reports a match when that count equals colType.GetNotZeroParaNum().
            // Revit stores lengths in feet, so each value is multiplied by 304.8 and compared in
            // millimetres, using tolerance 0.001 in GMath.IsEqual. Example: a symbol storing B as
            // 400/304.8 ft and H as 600/304.8 ft, checked against a 400 by 600 colType, gives
            // count 2, which is a match if GetNotZeroParaNum returns 2.
            int count = 0;
            // Parameters whose names are not among the ten listed are skipped, so extra type
            // parameters in the family do not change the count.
            foreach (Parameter para in FaSymbol.Parameters)
            {
                if (para.Definition.Name == "B")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.B, 0.001)) count++;
                }
                if (para.Definition.Name == "H")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.H, 0.001)) count++;
                }
                if (para.Definition.Name == "U")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.U, 0.001)) count++;
                }
                if (para.Definition.Name == "T")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.T, 0.001)) count++;
                }
                if (para.Definition.Name == "D")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.D, 0.001)) count++;
                }
                if (para.Definition.Name == "F")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.F, 0.001)) count++;
                }
                if (para.Definition.Name == "U1")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.U1, 0.001)) count++;
                }
                if (para.Definition.Name == "T1")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.T1, 0.001)) count++;
                }
                if (para.Definition.Name == "D1")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.D1, 0.001)) count++;
                }
                if (para.Definition.Name == "F1")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, colType.F1, 0.001)) count++;
                }
            }
            // Only exact equality with the nonzero count passes, so a symbol that lacks one of the
            // needed parameters, or holds a different value for it, fails the match.
            if (count == colType.GetNotZeroParaNum())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The beam counterpart of the column IfMatch. It checks only B, H, U, T, D and F, and
        /// passes the looser tolerance 0.1 to GMath.IsEqual instead of 0.001. The result is again
        /// true only when the number of matching parameters equals beamType.GetNotZeroParaNum().
        /// </summary>
        public static bool IfMatch(FamilySymbol FaSymbol, GuiBeamType beamType)
        {
            int count = 0;
            foreach (Parameter para in FaSymbol.Parameters)
            {
                if (para.Definition.Name == "B")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.B, 0.1)) count++;
                }
                if (para.Definition.Name == "H")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.H, 0.1)) count++;
                }
                if (para.Definition.Name == "U")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.U, 0.1)) count++;
                }
                if (para.Definition.Name == "T")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.T, 0.1)) count++;
                }
                if (para.Definition.Name == "D")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.D, 0.1)) count++;
                }
                if (para.Definition.Name == "F")
                {
                    if (GMath.IsEqual(para.AsDouble() * 304.8, beamType.F, 0.1)) count++;
                }
            }
            if (count == beamType.GetNotZeroParaNum())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 构件类型创建
        //在系统库中创建一定数量的特定参数的柱类型
        public static void CreateColumnTypes(Document doc, string faPath, List<GuiColumnType> colTypes, List<FamilySymbol> ColSys)
        {
            // Works in three passes inside one transaction, using myFas as a table from column
            // type code to Family. The first pass maps families already in the document to their
            // codes. The second loads the still-missing families from faPath. The third, for each
            // colType, reuses a matching symbol or duplicates the family's first symbol and writes
            // the dimensions into the copy.
            using (Transaction trans = new Transaction(doc, "创建柱类型"))
            {
                // Failures posted while this transaction runs go to MyFailuresPreProcessor, and
                // SetClearAfterRollback(true) clears them if the transaction is rolled back. The
                // options only take effect once they are set back on trans, which happens before
                // Start.
                FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                MyFailuresPreProcessor preproccessor = new MyFailuresPreProcessor();
                failOpt.SetFailuresPreprocessor(preproccessor);
                failOpt.SetClearAfterRollback(true);
                trans.SetFailureHandlingOptions(failOpt);
                trans.Start();
                // Slots are indexed directly by col.Type, so every code must lie in 0..49. Several
                // codes can share one family: 10 and 12, 11 and 13, and 14 to 17.
                Family[] myFas = new Family[50];
                // Records which codes already have a family, so the load pass below calls
                // LoadFamily at most once per code even when colTypes repeats a code.
                List<int> FamilyLoaded = new List<int>();
                FilteredElementCollector FaCollector = new FilteredElementCollector(doc);
                // OfClass narrows the collector itself, so the foreach below sees only Family
                // elements even though the ToElements result is discarded.
                FaCollector.OfClass(typeof(Family)).ToElements();
                foreach (Element e in FaCollector)
                {
                    // Each recognised family name fills the slot or slots of its codes and marks
                    // them loaded. Family names not listed here are ignored.
                    if (e.Name == "钢柱-焊接H形")
                    {
                        myFas[2] = e as Family;
                        FamilyLoaded.Add(2);
                    }
                    if (e.Name == "钢柱-焊接箱形")
                    {
                        myFas[18] = e as Family;
                        FamilyLoaded.Add(18);
                    }
                    if (e.Name == "钢柱-圆形")
                    {
                        myFas[19] = e as Family;
                        FamilyLoaded.Add(19);
                    }
                    if (e.Name == "混凝土柱-矩形")
                    {
                        myFas[1] = e as Family;
                        FamilyLoaded.Add(1);
                    }
                    if (e.Name == "混凝土柱-圆形")
                    {
                        myFas[3] = e as Family;
                        FamilyLoaded.Add(3);
                    }
                    if (e.Name == "混凝土柱-十字形")
                    {
                        myFas[9] = e as Family;
                        FamilyLoaded.Add(9);
                    }
                    if (e.Name == "混凝土柱-L形")
                    {
                        // One family serves codes 10 and 12, so both slots receive it and both
                        // codes are marked, which keeps the load pass from loading it again for
                        // either code.
                        myFas[10] = myFas[12] = e as Family;
                        FamilyLoaded.Add(10);
                        FamilyLoaded.Add(12);
                    }
                    if (e.Name == "混凝土柱-L形(镜像)")
                    {
                        // Codes 11 and 13 share this family in the same way.
                        myFas[11] = myFas[13] = e as Family;
                        FamilyLoaded.Add(13);
                        FamilyLoaded.Add(11);
                    }
                    if (e.Name == "混凝土柱-T形")
                    {
                        // This one family fills the four slots 14 to 17 and marks all four codes.
                        myFas[14] = myFas[15] = myFas[16] = myFas[17] = e as Family;
                        FamilyLoaded.Add(17);
                        FamilyLoaded.Add(16);
                        FamilyLoaded.Add(15);
                        FamilyLoaded.Add(14);
                    }
                    if (e.Name == "型钢混凝土柱-矩形内H形钢")
                    {
                        myFas[26] = e as Family;
                        FamilyLoaded.Add(26);
                    }
                    if (e.Name == "型钢混凝土柱-矩形内箱形钢")
                    {
                        myFas[27] = e as Family;
                        FamilyLoaded.Add(27);
                    }
                    if (e.Name == "型钢混凝土柱-矩形内交叉H形钢")
                    {
                        myFas[29] = e as Family;
                        FamilyLoaded.Add(29);
                    }
                    if (e.Name == "型钢混凝土柱-矩形内交叉H形钢(不对称)")
                    {
                        myFas[32] = e as Family;
                        FamilyLoaded.Add(32);
                    }
                    if (e.Name == "型钢混凝土柱-圆形内H形钢")
                    {
                        myFas[34] = e as Family;
                        FamilyLoaded.Add(34);
                    }
                    if (e.Name == "型钢混凝土柱-圆形内交叉H形钢")
                    {
                        myFas[36] = e as Family;
                        FamilyLoaded.Add(36);
                    }
                    if (e.Name == "钢管混凝土柱-圆形")
                    {
                        myFas[25] = e as Family;
                        FamilyLoaded.Add(25);
                    }
                    if (e.Name == "钢管混凝土柱-矩形")
                    {
                        myFas[28] = e as Family;
                        FamilyLoaded.Add(28);
                    }
                    if (e.Name == "斜杆-圆管")
                    {
                        myFas[41] = e as Family;
                        FamilyLoaded.Add(41);
                    }
                }
                // Second pass: for each requested code with no family yet, the code is marked
                // before loading, so a later entry with the same code skips the load. A code with
                // no branch below leaves its slot null, and the third pass turns that into a null
                // entry.
                foreach (GuiColumnType col in colTypes)
                {
                    if (!FamilyLoaded.Contains(col.Type))
                    {
                        FamilyLoaded.Add(col.Type);
                        if (col.Type == 2)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "钢柱-焊接H形");
                        }
                        if (col.Type == 18)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "钢柱-焊接箱形");
                        }
                        if (col.Type == 19)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "钢柱-圆形");
                        }
                        if (col.Type == 1)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-矩形");
                        }
                        if (col.Type == 3)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-圆形");
                        }
                        if (col.Type == 9)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-十字形");
                        }
                        // Here a load for code 10 or 12 fills only the slot of the code being
                        // handled, unlike the scan above, which filled both slots.
                        if (col.Type == 12 || col.Type == 10)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-L形");
                        }
                        if (col.Type == 11 || col.Type == 13)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-L形(镜像)");
                        }
                        if (col.Type == 17 || col.Type == 16 || col.Type == 15 || col.Type == 14)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "混凝土柱-T形");
                        }
                        if (col.Type == 26)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-矩形内H形钢");
                        }
                        if (col.Type == 27)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-矩形内箱形钢");
                        }
                        if (col.Type == 29)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-矩形内交叉H形钢");
                        }
                        if (col.Type == 32)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-矩形内交叉H形钢(不对称)");
                        }
                        if (col.Type == 34)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-圆形内H形钢");
                        }
                        if (col.Type == 36)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "型钢混凝土柱-圆形内交叉H形钢");
                        }
                        if (col.Type == 25)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "钢管混凝土柱-圆形");
                        }
                        if (col.Type == 28)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "钢管混凝土柱-矩形");
                        }
                        if (col.Type == 41)
                        {
                            myFas[col.Type] = LoadFamily(doc, faPath, "斜杆-圆管");
                        }
                    }
                }
                // Third pass, in colTypes order, so each appended ColSys entry follows the
                // position of its colType. A code whose slot is still null adds a null placeholder
                // and moves on.
                foreach (GuiColumnType col in colTypes)
                {
                    if (myFas[col.Type] == null)
                    {
                        ColSys.Add(null);
                        continue;
                    }
                    // The candidates are the types already defined in that family, including any
                    // created by earlier iterations of this loop.
                    ISet<ElementId> AllFaIds = myFas[col.Type].GetFamilySymbolIds();
                    int IfCreated = 0;//是否已经创建该类型
                    foreach (ElementId fsid in AllFaIds)
                    {
                        FamilySymbol fasym = doc.GetElement(fsid) as FamilySymbol;
                        // The first symbol whose dimensions match is activated, because Revit
                        // needs an active symbol before instances of it can be placed, and is
                        // reused. The search stops there.
                        if (IfMatch(fasym, col))
                        {
                            fasym.Activate();
                            ColSys.Add(fasym);
                            IfCreated = 1;
                            break;
                        }
                    }
                    //如果该系统族没有创建该类型，就创建该类型
                    if (IfCreated == 0)
                    {
                        // No existing type matched, so the family's first type is used as the
                        // template for duplication.
                        FamilySymbol fasym = doc.GetElement(AllFaIds.First()) as FamilySymbol;
                        FamilySymbol myfasym = null;
                        // The new type's name comes from col.GetSecName(). Duplicate throws when a
                        // type of that name already exists in the family, and the catch below
                        // turns that into a null entry.
                        string TypeName = col.GetSecName();
                        try
                        {
                            myfasym = fasym.Duplicate(TypeName) as FamilySymbol;
                            if (myfasym != null)
                            {
                                // Each listed dimension is written in feet. For example, col.B =
                                // 500 mm becomes 500 / 304.8 = 1.6404 ft. Template parameters not
                                // listed here keep the values copied from the template.
                                foreach (Parameter para in myfasym.Parameters)
                                {
                                    if (para.Definition.Name == "B")
                                    {
                                        para.Set(col.B / 304.8);
                                    }
                                    if (para.Definition.Name == "H")
                                    {
                                        para.Set(col.H / 304.8);
                                    }
                                    if (para.Definition.Name == "U")
                                    {
                                        para.Set(col.U / 304.8);
                                    }
                                    if (para.Definition.Name == "T")
                                    {
                                        para.Set(col.T / 304.8);
                                    }
                                    if (para.Definition.Name == "D")
                                    {
                                        para.Set(col.D / 304.8);
                                    }
                                    if (para.Definition.Name == "F")
                                    {
                                        para.Set(col.F / 304.8);
                                    }
                                    if (para.Definition.Name == "U1")
                                    {
                                        para.Set(col.U1 / 304.8);
                                    }
                                    if (para.Definition.Name == "T1")
                                    {
                                        para.Set(col.T1 / 304.8);
                                    }
                                    if (para.Definition.Name == "D1")
                                    {
                                        para.Set(col.D1 / 304.8);
                                    }
                                    if (para.Definition.Name == "F1")
                                    {
                                        para.Set(col.F1 / 304.8);
                                    }
                                }
                                // The new type is activated so instances of it can be placed
                                // straight away.
                                myfasym.Activate();
                                ColSys.Add(myfasym);
                            }
                        }
                        catch
                        {
                            // Any exception thrown while duplicating or setting parameters leaves
                            // a null in ColSys for this colType.
                            ColSys.Add(null);
                        }
                    }
                }
                // Commit makes the loaded families and new types permanent; failures raised at
                // this point pass through MyFailuresPreProcessor.
                trans.Commit();
            }
        }
        
        
        //在系统库中创建一定数量的特定参数的梁类型
        public static void CreateBeamTypes(Document doc, string faPath, List<GuiBeamType> beamTypes, List<FamilySymbol> BeamSys)
        {
            // Follows the same three passes as CreateColumnTypes, but with beam family names and
            // beam type codes. Results go into BeamSys in beamTypes order, only six dimension
            // parameters are written, and the beam overload of IfMatch is used.
            using (Transaction trans = new Transaction(doc, "创建梁类型"))
            {
                FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                MyFailuresPreProcessor preproccessor = new MyFailuresPreProcessor();
                failOpt.SetFailuresPreprocessor(preproccessor);
                failOpt.SetClearAfterRollback(true);
                trans.SetFailureHandlingOptions(failOpt);
                trans.Start();
                // This is the same code-indexed table as for columns, so beam codes must also lie
                // in 0..49. One family serves both codes 30 and 31.
                Family[] myFas = new Family[50];
                List<int> FamilyLoaded = new List<int>();
                FilteredElementCollector FaCollector = new FilteredElementCollector(doc);
                // As in CreateColumnTypes, OfClass filters FaCollector in place.
                FaCollector.OfClass(typeof(Family)).ToElements();
                foreach (Element e in FaCollector)
                {
                    if (e.Name == "混凝土梁-矩形")
                    {
                        myFas[1] = e as Family;
                        FamilyLoaded.Add(1);
                    }
                    if (e.Name == "混凝土梁-矩形变截面梁")
                    {
                        myFas[30] = myFas[31] = e as Family;
                        FamilyLoaded.Add(31);
                        FamilyLoaded.Add(30);
                    }
                    if (e.Name == "钢梁-焊接H形")
                    {
                        myFas[2] = e as Family;
                        FamilyLoaded.Add(2);
                    }
                    if (e.Name == "钢梁-焊接箱形")
                    {
                        myFas[18] = e as Family;
                        FamilyLoaded.Add(18);
                    }
                    if (e.Name == "型钢混凝土梁-矩形内H形钢")
                    {
                        myFas[26] = e as Family;
                        FamilyLoaded.Add(26);
                    }
                    if (e.Name == "钢梁-热轧工字钢")
                    {
                        myFas[39] = e as Family;
                        FamilyLoaded.Add(39);
                    }
                    if (e.Name == "钢梁-热轧槽钢")
                    {
                        myFas[40] = e as Family;
                        FamilyLoaded.Add(40);
                    }
                }
                // Loads the library family for each code not yet present, marking the code first
                // so repeated codes load once. Codes without a branch here stay null.
                foreach (GuiBeamType beam in beamTypes)
                {
                    if (!FamilyLoaded.Contains(beam.Type))
                    {
                        FamilyLoaded.Add(beam.Type);
                        if (beam.Type == 1)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "混凝土梁-矩形");
                        }
                        if (beam.Type == 31 || beam.Type == 30)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "混凝土梁-矩形变截面梁");
                        }
                        if (beam.Type == 2)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "钢梁-焊接H形");
                        }
                        if (beam.Type == 18)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "钢梁-焊接箱形");
                        }
                        if (beam.Type == 26)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "型钢混凝土梁-矩形内H形钢");
                        }
                        if (beam.Type == 39)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "钢梁-热轧工字钢");
                        }
                        if (beam.Type == 40)
                        {
                            myFas[beam.Type] = LoadFamily(doc, faPath, "钢梁-热轧槽钢");
                        }
                    }
                }
                // Third pass in beamTypes order. A code whose family is still missing takes the
                // else branch and adds a null placeholder.
                foreach (GuiBeamType beam in beamTypes)
                {
                    if (myFas[beam.Type] != null)
                    {
                        ISet<ElementId> AllFaIds = myFas[beam.Type].GetFamilySymbolIds();
                        int IfCreated = 0;//是否已经创建该类型
                        foreach (ElementId fsid in AllFaIds)
                        {
                            FamilySymbol fasym = doc.GetElement(fsid) as FamilySymbol;
                            // The first type within the 0.1 mm tolerance is activated and reused.
                            if (IfMatch(fasym, beam))
                            {
                                fasym.Activate();
                                BeamSys.Add(fasym);
                                IfCreated = 1;
                                break;
                            }
                        }
                        //如果该系统族没有创建该类型，就创建该类型
                        if (IfCreated == 0)
                        {
                            // Without a match, the family's first type becomes the template for
                            // the new one.
                            FamilySymbol fasym = doc.GetElement(AllFaIds.First()) as FamilySymbol;
                            FamilySymbol myfasym = null;
                            // The name comes from beam.GetSecName(). A clash with an existing type
                            // name makes Duplicate throw, which ends in a null entry.
                            string TypeName = beam.GetSecName();
                            try
                            {
                                myfasym = fasym.Duplicate(TypeName) as FamilySymbol;
                                if (myfasym != null)
                                {
                                    // Only B, H, U, T, D and F are written, in feet. For example,
                                    // beam.H = 700 mm sets 700 / 304.8 = 2.2966 ft.
                                    foreach (Parameter para in myfasym.Parameters)
                                    {
                                        if (para.Definition.Name == "B")
                                        {
                                            para.Set(beam.B / 304.8);
                                        }
                                        if (para.Definition.Name == "H")
                                        {
                                            para.Set(beam.H / 304.8);
                                        }
                                        if (para.Definition.Name == "U")
                                        {
                                            para.Set(beam.U / 304.8);
                                        }
                                        if (para.Definition.Name == "T")
                                        {
                                            para.Set(beam.T / 304.8);
                                        }
                                        if (para.Definition.Name == "D")
                                        {
                                            para.Set(beam.D / 304.8);
                                        }
                                        if (para.Definition.Name == "F")
                                        {
                                            para.Set(beam.F / 304.8);
                                        }
                                    }
                                    // Activation lets the new beam type be placed without a
                                    // further step.
                                    myfasym.Activate();
                                    BeamSys.Add(myfasym);
                                }
                            }
                            catch
                            {
                                BeamSys.Add(null);
                            }
                        }
                    }
                    else
                    {
                        BeamSys.Add(null);
                    }
                }
                // All family loads and new beam types are committed together.
                trans.Commit();
            }
        }

        //创建参数指定的墙类型
        public static void CreateWallTypes(Autodesk.Revit.DB.Document doc, List<GuiWallType> wallTypes, List<Autodesk.Revit.DB.WallType> WallSys)
        {
            // For each wallTypes entry, reuses the wall type named "剪力墙-" plus the thickness B, or
            // else duplicates the type named "剪力墙-300" and sets its first layer's width to B
            // millimetres. Every iteration appends exactly one entry to WallSys: the found type,
            // the new type, or null when duplication fails.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc, "创建需要的墙类型"))
            {
                Autodesk.Revit.DB.FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                MyFailuresPreProcessor preproccessor = new MyFailuresPreProcessor();
                failOpt.SetFailuresPreprocessor(preproccessor);
                failOpt.SetClearAfterRollback(true);
                trans.SetFailureHandlingOptions(failOpt);
                trans.Start();
                FilteredElementCollector FaCollector = new FilteredElementCollector(doc);
                // OfClass filters the collector to wall types in place.
                FaCollector.OfClass(typeof(WallType)).ToElements();
                string nowTypeName = null;
                // Once found, the template stays set across iterations.
                WallType HaveType300 = null;//族系统已有的类型
                WallType MyType = null;//族系统已有的类型
                for (int i = 0; i < wallTypes.Count; i++)
                {
                    // For example, B = 250 gives the name "剪力墙-250".
                    nowTypeName = "剪力墙-" + wallTypes[i].B.ToString();
                    int count = 0;
                    // The whole collector is rescanned for every entry. The scan records the
                    // template as it passes it and stops at the first exact name match.
                    foreach (var e in FaCollector)
                    {
                        if (e.Name == "剪力墙-300")
                        {
                            HaveType300 = e as Autodesk.Revit.DB.WallType;
                        }
                        if (e.Name == nowTypeName)
                        {
                            MyType = e as Autodesk.Revit.DB.WallType;
                            count = 1;
                            break;
                        }
                    }
                    // count 0 means no wall type with the wanted name was found.
                    if (count == 0)
                    {
                        try
                        {
                            Autodesk.Revit.DB.WallType newType = null;
                            // If no template has been found, HaveType300 is null and the call
                            // throws. That case, and a name clash, both end in the catch, which
                            // adds null.
                            newType = HaveType300.Duplicate(nowTypeName) as Autodesk.Revit.DB.WallType;
                            Autodesk.Revit.DB.CompoundStructure CS = newType.GetCompoundStructure();
                            // Layer 0 is the first layer of the compound structure.
                            // ConvertToInternalUnits turns B millimetres into feet, so 250 mm
                            // gives 0.8202 ft. The change only takes effect once written back with
                            // SetCompoundStructure.
                            CS.SetLayerWidth(0, Autodesk.Revit.DB.UnitUtils.ConvertToInternalUnits(wallTypes[i].B, Autodesk.Revit.DB.DisplayUnitType.DUT_MILLIMETERS));
                            newType.SetCompoundStructure(CS);
                            WallSys.Add(newType);
                        }
                        catch
                        {
                            WallSys.Add(null);
                        }
                    }
                    else
                    {
                        // MyType here is the type matched by name in this iteration.
                        WallSys.Add(MyType);
                    }
                }
                trans.Commit();
            }
        }

        //创建一定数量的特定参数的板类型
        public static void CreatePlateTypes(Autodesk.Revit.DB.Document doc, List<GuiPlateType> plateTypes, List<Autodesk.Revit.DB.FloorType> FloorSys)
        {
            // Uses the same find-or-duplicate scheme as CreateWallTypes, for floor types named
            // "h=" plus the thickness. The template is a type named "h=120" or "h=120-挑板", and the
            // thickness goes to the first core layer. Every iteration appends exactly one entry to
            // FloorSys.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc, "创建需要的板类型"))
            {
                Autodesk.Revit.DB.FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();
                MyFailuresPreProcessor preproccessor = new MyFailuresPreProcessor();
                failOpt.SetFailuresPreprocessor(preproccessor);
                failOpt.SetClearAfterRollback(true);
                trans.SetFailureHandlingOptions(failOpt);
                trans.Start();
                FilteredElementCollector FaCollector = new FilteredElementCollector(doc);
                FaCollector.OfClass(typeof(FloorType)).ToElements();
                string nowTypeName = null;
                FloorType HaveType120 = null;//族系统已有的类型
                FloorType MyType = null;//族系统已有的类型
                for (int i = 0; i < plateTypes.Count; i++)
                {
                    // A zero thickness creates and looks up nothing. The slot is filled with
                    // MyType as it stands, which is null until an earlier entry has matched a type
                    // by name.
                    if (plateTypes[i].B == 0) 
                    {
                        FloorSys.Add(MyType);
                        continue;
                    }
                    // For example, B = 150 gives the name "h=150".
                    nowTypeName = "h="+plateTypes[i].B.ToString();
                    int count = 0;
                    foreach (var e in FaCollector)
                    {
                        // Either name is accepted as the template; if both exist, the one seen
                        // last before the scan stops is used.
                        if (e.Name == "h=120" || e.Name=="h=120-挑板")
                        {
                            HaveType120 = e as Autodesk.Revit.DB.FloorType;
                        }
                        if (e.Name == nowTypeName)
                        {
                            MyType = e as Autodesk.Revit.DB.FloorType;
                            count = 1;
                            break;
                        }
                    }
                    if (count == 0)
                    {
                        try
                        {
                            Autodesk.Revit.DB.FloorType newType = null;
                            newType = HaveType120.Duplicate(nowTypeName) as Autodesk.Revit.DB.FloorType;
                            Autodesk.Revit.DB.CompoundStructure CS = newType.GetCompoundStructure();
                            // The width goes to the first core layer, so layers outside the core
                            // keep their widths. For example, B = 150 sets 150 / 304.8 = 0.4921
                            // ft.
                            int nowIndex = CS.GetFirstCoreLayerIndex();
                            CS.SetLayerWidth(nowIndex, plateTypes[i].B / 304.8);
                            newType.SetCompoundStructure(CS);
                            FloorSys.Add(newType);
                        }
                        catch
                        {
                            // On failure the slot gets MyType as it stands rather than a new null,
                            // so it holds the type last matched by name, or null if there is none.
                            FloorSys.Add(MyType);
                        }
                    }
                    else
                    {
                        FloorSys.Add(MyType);
                    }
                }
                // The new floor types become permanent at commit.
                trans.Commit();
            }
        }
        #endregion

        #region 创建构件
        //创建柱，col:柱，lev柱顶标高、lowLev柱底标高
        public static void CreateColumn(Autodesk.Revit.DB.Document doc, Level lev, Level lowlev, FamilySymbol faSymbol, GuiColumn col, string guiFloorID, ExtensionData ed)
        {
            // Places one column from col.ConPts: the first point gives the top on lev and the
            // second the bottom on lowlev. Coordinates are millimetres converted to feet. Only
            // when col.ifVer is true is an element created; otherwise the method returns without
            // changing the document.
            double px = col.ConPts[0].X / 304.8;
            double py = col.ConPts[0].Y / 304.8;
            double pz = col.ConPts[0].Z / 304.8;//考虑到由于单位换算产生的浮点数误差，提到UI主线程中做四舍五入
            // The top z is passed with lev.Elevation and tolerance 4e-05 to ToRvtMath.GetModule,
            // and the bottom z with lowlev.Elevation. Both results feed the offsets set below.
            pz = ToRvtMath.GetModule(pz, lev.Elevation, 4e-05);
            double px2 = col.ConPts[1].X / 304.8;
            double py2 = col.ConPts[1].Y / 304.8;
            double pz2 = col.ConPts[1].Z / 304.8;
            pz2 = ToRvtMath.GetModule(pz2, lowlev.Elevation, 4e-05);
            XYZ org = new XYZ(px, py, pz);
            XYZ org2 = new XYZ(px2, py2, pz2);
            if (col.ifVer==true)
            {
                // The instance is placed at the top point on lev as a structural column, and its
                // analytical model and start bearing parameters are set to 0 right after creation.
                FamilyInstance FaInstance = doc.Create.NewFamilyInstance(org, faSymbol, lev, Autodesk.Revit.DB.Structure.StructuralType.Column);
                FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
                FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_START_BEARING).Set(0);
                // Records col.UniqueId and guiFloorID on the new element through ed.
                ed.AddFieldToElement(FaInstance, col.UniqueId, guiFloorID);
                LocationPoint lP = FaInstance.Location as LocationPoint;
                // The rotation axis is a vertical unit line through the bottom point. When both
                // points share X and Y, the column turns in place by col.ZuAngle, which Rotate
                // reads in radians.
                Line axis = Line.CreateBound(org2, new XYZ(org2.X, org2.Y, org2.Z + 1));
                //result为柱，lowlev为柱底标高、lev为柱顶标高
                lP.Rotate(axis, col.ZuAngle);
                if (FaInstance != null)
                {
                    //Type BTO
                    Parameter pa_BTO = FaInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                    // After creation, the base and top levels and both offsets are set so the
                    // column spans from lowlev to lev. Each parameter is fetched and checked for
                    // null before Set.
                    if (pa_BTO != null)
                    {
                        pa_BTO.Set(lowlev.Id);
                    }
                    //Type TTO  
                    Parameter pa_TTO = FaInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                    if (pa_TTO != null)
                    {
                        pa_TTO.Set(lev.Id);
                    }
                    //Top Offset From Level
                    Parameter pa_TO = FaInstance.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
                    if (pa_TO != null)
                    {
                        // The top offset is the top z above lev after ToRvtMath.GetModule with
                        // tolerance 0.01. For example, pz = 10.5 ft on a level at 10 ft passes 0.5
                        // ft to GetModule.
                        pa_TO.Set(ToRvtMath.GetModule(pz - lev.Elevation, 0, 0.01));
                    }
                    //Base Offset From Level
                    Parameter pa_BO = FaInstance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                    if (pa_BO != null)
                    {
                        // The base offset is worked out the same way from the bottom z against
                        // lowlev's elevation.
                        pa_BO.Set(ToRvtMath.GetModule(pz2 - lowlev.Elevation, 0, 0.01));
                    }
                }

            }
        }


        //创建梁，直线梁或弧形梁，lev为标高，faSymbol为梁类型
        public static void CreateBeam(Autodesk.Revit.DB.Document doc, Level lev, FamilySymbol faSymbol,  GuiBeam beam, string guiFloorID, ExtensionData ed)
        {
            // Places one straight or arc beam on lev from beam.ConPts in millimetres. Both end
            // heights are passed through ToRvtMath.GetModule against lev.Elevation. The end
            // elevations are written as offsets from lev only when an end lies off the level.
            double px = beam.ConPts[0].X / 304.8;
            double py = beam.ConPts[0].Y / 304.8;
            double pz = beam.ConPts[0].Z / 304.8;//考虑到由于单位换算产生的浮点数误差，提到UI主线程中做四舍五入
            pz = ToRvtMath.GetModule(pz, lev.Elevation, 4e-05);
            double px2 = beam.ConPts[1].X / 304.8;
            double py2 = beam.ConPts[1].Y / 304.8;
            double pz2 = beam.ConPts[1].Z / 304.8;
            pz2 = ToRvtMath.GetModule(pz2, lev.Elevation, 4e-05);
            XYZ org = new XYZ();
            XYZ org2 = new XYZ();
            // For type code 31 the ends are swapped before the line is built, so the beam runs
            // from ConPts[1] to ConPts[0]. Code 30 shares the same family but keeps the given
            // order. The arc branch builds its own points and does not use this swap.
            if (beam.BeamType.Type == 31) 
            {
                org = new XYZ(px2, py2, pz2);
                org2 = new XYZ(px, py, pz);
            }
            else
            {
                org = new XYZ(px, py, pz);
                org2 = new XYZ(px2, py2, pz2);
            }
            if (!beam.ifArc)
            {
                // Line.CreateBound throws when the two ends are closer together than Revit's
                // shortest allowed curve.
                Line line = Line.CreateBound(org, org2);
                FamilyInstance FaInstance = doc.Create.NewFamilyInstance(line, faSymbol, lev, Autodesk.Revit.DB.Structure.StructuralType.Beam);
                FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
                ed.AddFieldToElement(FaInstance, beam.UniqueId, guiFloorID);
                // Each end is compared with the level using tolerance 0.035 ft. Example: on a
                // level at 12 ft with ends at 11.5 and 12 ft, the first end is 0.5 off, so the
                // reference level is set, End 0 elevation becomes -0.5 ft and End 1 becomes 0 ft.
                if (!GMath.IsEqual(pz, lev.Elevation, 0.035) || !GMath.IsEqual(pz2, lev.Elevation, 0.035))
                {
                    Parameter para = FaInstance.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                    para.Set(lev.Id);
                    Parameter para2 = FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
                    para2.Set(pz - lev.Elevation);
                    Parameter para3 = FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
                    para3.Set(pz2 - lev.Elevation);
                }
            }
            if (beam.ifArc)
            {
                // The third point ConPts[2] lies on the arc. Its z is used as converted, without
                // GetModule.
                double px3 = beam.ConPts[2].X / 304.8;
                double py3 = beam.ConPts[2].Y / 304.8;
                double pz3 = beam.ConPts[2].Z / 304.8;
                XYZ org3 = new XYZ(px, py, pz);
                XYZ org4 = new XYZ(px2, py2, pz2);
                XYZ org5 = new XYZ(px3, py3, pz3);
                // Arc.Create takes the two ends first and a point on the arc last, so the arc
                // starts at ConPts[1], ends at ConPts[0] and passes through ConPts[2]. The three
                // points must not be collinear.
                Arc line1 = Arc.Create(org4, org3, org5);
                FamilyInstance FaInstance = doc.Create.NewFamilyInstance(line1, faSymbol, lev, Autodesk.Revit.DB.Structure.StructuralType.Beam);
                FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
                ed.AddFieldToElement(FaInstance, beam.UniqueId, guiFloorID);
                if (!GMath.IsEqual(pz, lev.Elevation, 0.035) || !GMath.IsEqual(pz2, lev.Elevation, 0.035))
                {
                    Parameter para = FaInstance.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                    para.Set(lev.Id);
                    Parameter para2 = FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
                    para2.Set(pz - lev.Elevation);
                    Parameter para3 = FaInstance.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
                    para3.Set(pz2 - lev.Elevation);
                }
            }
        }
        /// <summary>
        /// Places one structural wall along a line or an arc from wall.ConPts. The wall's base is
        /// on lowlev and its top is tied to lev plus an offset. All coordinates are millimetres
        /// converted to feet.
        /// </summary>
        public static void CreateWall(Document doc, Level lev, Level lowlev, WallType wallType, GuiWall wall, string guiFloorID, ExtensionData ed)
        {
            double px = wall.ConPts[0].X / 304.8;
            double py = wall.ConPts[0].Y / 304.8;
            double pz = wall.ConPts[0].Z / 304.8;//考虑到由于单位换算产生的浮点数误差，提到UI主线程中做四舍五入
            pz = ToRvtMath.GetModule(pz, lev.Elevation, 4e-05);
            double px2 = wall.ConPts[1].X / 304.8;
            double py2 = wall.ConPts[1].Y / 304.8;
            double pz2 = wall.ConPts[1].Z / 304.8;
            pz2 = ToRvtMath.GetModule(pz2, lev.Elevation, 4e-05);
            // Both ends take the higher of the two z values. For example, ends at 9.8 and 10 ft
            // both become 10 ft, and that height sets the top offset below.
            pz = Math.Max(pz, pz2);
            pz2 = pz;
            if (!wall.ifArc)
            {
                XYZ org = new XYZ(px, py, pz);
                XYZ org2 = new XYZ(px2, py2, pz2);
                Line line = Line.CreateBound(org, org2);
                // After the level come height 200 and offset 0 in feet, then flip true and
                // structural true. The top constraint set next ties the wall's height to lev.
                Autodesk.Revit.DB.Wall rvWall = Autodesk.Revit.DB.Wall.Create(doc, line, wallType.Id, lev.Id, 200, 0, true, true);
                ed.AddFieldToElement(rvWall, wall.UniqueId, guiFloorID);
                rvWall.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
                // The base is moved to lowlev with base offset 0, and WALL_HEIGHT_TYPE ties the
                // top to lev. The top offset is the wall's top z above lev after
                // ToRvtMath.GetModule with tolerance 0.01.
                Parameter p = rvWall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);
                p.Set(lowlev.Id);
                Parameter p1 = rvWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                p1.Set(lev.Id);
                Parameter p2 = rvWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                p2.Set(ToRvtMath.GetModule(pz - lev.Elevation, 0, 0.01));
                Parameter p3 = rvWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                p3.Set(0);
            }
            if (wall.ifArc)
            {
                double px3 = wall.ConPts[2].X / 304.8;
                double py3 = wall.ConPts[2].Y / 304.8;
                // The middle point's z is used as converted, without the level adjustment or the
                // max step applied to the ends.
                double pz3 = wall.ConPts[2].Z / 304.8;
                
                XYZ org = new XYZ(px, py, pz);
                XYZ org2 = new XYZ(px2, py2, pz2);
                XYZ org3 = new XYZ(px3, py3, pz3);
                // The arc starts at ConPts[1], ends at ConPts[0] and passes through ConPts[2]. The
                // constraints that follow are the same as in the straight branch.
                Arc line = Arc.Create(org2, org, org3);
                Autodesk.Revit.DB.Wall rvWall = Autodesk.Revit.DB.Wall.Create(doc, line, wallType.Id, lev.Id, 200, 0, true, true);
                ed.AddFieldToElement(rvWall, wall.UniqueId, guiFloorID);
                rvWall.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
                Parameter p = rvWall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);
                p.Set(lowlev.Id);
                Parameter p1 = rvWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                p1.Set(lev.Id);
                Parameter p2 = rvWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                p2.Set(ToRvtMath.GetModule(pz - lev.Elevation, 0, 0.01));
                Parameter p3 = rvWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                p3.Set(0);
            }
        }




        /// <summary>
        /// Builds the floor boundary from plate.plateLines in the given order: a line for each
        /// straight edge, and an arc from ptSt to ptEnd through ptMid for each arc edge. Every z is
        /// passed through ToRvtMath.GetModule against lev.Elevation. NewFloor needs these edges to
        /// form one closed loop. The floor is made structural on lev, tagged through ed, and offset
        /// from the level by plate.Offset millimetres.
        /// </summary>
        public static void CreatePlate(Document doc, Level lev, FloorType floorType, GuiPlate plate, string guiFloorID, ExtensionData ed)
        {
            CurveArray curveArrayPlateEdge = new CurveArray();
            foreach (DbLine plateLine in plate.plateLines)
            {
                if (!plateLine.ifArc)
                {
                    XYZ pt1 = new XYZ((plateLine.ptSt.X / 304.8), (plateLine.ptSt.Y / 304.8), ToRvtMath.GetModule(plateLine.ptSt.Z / 304.8, lev.Elevation, 4e-05));
                    XYZ pt2 = new XYZ((plateLine.ptEnd.X / 304.8), (plateLine.ptEnd.Y / 304.8), ToRvtMath.GetModule(plateLine.ptEnd.Z / 304.8, lev.Elevation, 4e-05));
                    curveArrayPlateEdge.Append(Line.CreateBound(pt1, pt2));
                }
                else
                {
                    XYZ pt1 = new XYZ((plateLine.ptSt.X / 304.8), (plateLine.ptSt.Y/ 304.8), ToRvtMath.GetModule(plateLine.ptSt.Z / 304.8, lev.Elevation, 4e-05));
                    XYZ pt2 = new XYZ((plateLine.ptEnd.X / 304.8), (plateLine.ptEnd.Y / 304.8), ToRvtMath.GetModule(plateLine.ptEnd.Z / 304.8, lev.Elevation, 4e-05));
                    XYZ pt3 = new XYZ((plateLine.ptMid.X / 304.8), (plateLine.ptMid.Y / 304.8), ToRvtMath.GetModule(plateLine.ptMid.Z / 304.8, lev.Elevation, 4e-05));
                    curveArrayPlateEdge.Append(Arc.Create(pt1, pt2, pt3));
                }
                

            }
            // The final argument true makes the new floor structural.
            Floor myPlate = doc.Create.NewFloor(curveArrayPlateEdge, floorType, lev, true);
            ed.AddFieldToElement(myPlate, plate.UniqueId, guiFloorID);
            myPlate.get_Parameter(BuiltInParameter.STRUCTURAL_ANALYTICAL_MODEL).Set(0);
            // For example, plate.Offset = -50 mm sets -50 / 304.8 = -0.1640 ft, which puts the
            // floor below lev.
            myPlate.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(plate.Offset / 304.8);

        }
        #endregion

    }
}
