// Stand-in for Revit's API, not Autodesk's code: a plain in-memory document, its creation methods and collector,
// written from what UpdateEBModel calls, so that the project runs without Revit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        internal readonly SortedDictionary<int, Element> Items = new SortedDictionary<int, Element>();
        private int lastId;

        public Document()
        {
            Create = new Creation.Document(this);
        }

        public Creation.Document Create { get; }

        internal Transaction Current { get; set; }

        internal IEnumerable<Element> Elements => Items.Values;

        /// <summary>
        /// 宿主的部分: 把元素放进文档 (如项目样板里的类型), 给它 Id 和 UniqueId
        /// </summary>
        public T Add<T>(T element) where T : Element
        {
            element.Id = new ElementId(++lastId);
            element.UniqueId = Guid.NewGuid().ToString();
            element.Document = this;
            Items.Add(element.Id.IntegerValue, element);
            Current?.Created.Add(element);
            return element;
        }

        public Element GetElement(ElementId id) => Items.TryGetValue(id.IntegerValue, out Element e) ? e : null;

        /// <summary>
        /// 删除元素, 楼板连同其草图线; 返回删除的 Id
        /// </summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            // This stub deletes even when no transaction is open; Revit throws when a document is
            // changed outside a transaction.
            Element element = GetElement(elementId);
            List<Element> deleted = Elements.Where(e => e == element || (e is ModelCurve m && m.Floor == element)).ToList();
            foreach (Element e in deleted)
            {
                Items.Remove(e.Id.IntegerValue);
            }
            Current?.Deleted.AddRange(deleted);
            return deleted.Select(e => e.Id).ToList();
        }

        public void PostFailure(FailureMessage message) => Current?.Failures.Add(message);

        /// <summary>
        /// 替身族文件: 每行 名称=值 (毫米), 即一个与文件同名的族和一个带这些参数的类型; 路径中的 \ 为目录分隔符
        /// </summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            string path = filename.Replace('\\', Path.DirectorySeparatorChar);
            string name = Path.GetFileNameWithoutExtension(path);
            family = null;
            if (!File.Exists(path))
            {
                return false;
            }
            Family found = Elements.OfType<Family>().FirstOrDefault(f => f.Name == name);
            if (found != null)
            {
                // 已有的族: 由选项决定是否重新载入; 替身不改已有类型的参数值
                bool inUse = Elements.OfType<FamilyInstance>().Any(i => i.Symbol.Family == found);
                bool reload = familyLoadOptions.OnFamilyFound(inUse, out _);
                family = reload ? found : null;
                return reload;
            }
            family = Add(new Family { Name = name });
            FamilySymbol symbol = Add(new FamilySymbol { Name = name, Family = family });
            foreach (string[] pair in File.ReadAllLines(path).Where(l => l.Contains('=')).Select(l => l.Split('=')))
            {
                symbol.AddParameter(pair[0].Trim(), double.Parse(pair[1], CultureInfo.InvariantCulture) / 304.8);
            }
            return true;
        }
    }

    /// <summary>
    /// OfClass 缩小收集器本身
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private Type type = typeof(Element);

        public FilteredElementCollector(Document document)
        {
            this.document = document;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            this.type = type;
            return this;
        }

        public IList<Element> ToElements() => this.ToList();

        /// <summary>
        /// This stub iterates even when no filter was applied, as Program's Describe does; Revit
        /// throws when a collector without a filter is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => document.Elements.Where(type.IsInstanceOfType).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType
    {
        Beam,
        Column
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// 点上的实例 (竖直柱)
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType)
            => document.Add(new FamilyInstance { Symbol = symbol, StructuralType = structuralType, Location = new LocationPoint(location) });

        /// <summary>
        /// 线上的实例 (梁, 或斜柱)
        /// </summary>
        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType)
            => document.Add(new FamilyInstance { Symbol = symbol, StructuralType = structuralType, IsSlantedColumn = structuralType == StructuralType.Column, Location = new LocationCurve(curve) });

        /// <summary>
        /// 楼板, 其草图线为名为 模型线 的 ModelCurve, 顺序同轮廓
        /// </summary>
        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural)
        {
            // The level and structural arguments are ignored here; Revit's NewFloor places the
            // floor on the given level.
            Floor floor = document.Add(new Floor { FloorType = floorType });
            foreach (Curve curve in profile)
            {
                document.Add(new ModelCurve { Name = "模型线", GeometryCurve = curve, Floor = floor });
            }
            return floor;
        }
    }
}
