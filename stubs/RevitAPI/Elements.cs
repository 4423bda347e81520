// Stand-in for Revit's API, not Autodesk's code: plain elements, types and parameters
// written from what UpdateEBModel calls, so that the project runs without Revit. Lengths are in feet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public record ElementId(int IntegerValue);

    public enum BuiltInParameter
    {
        FAMILY_BASE_LEVEL_PARAM,
        FAMILY_TOP_LEVEL_PARAM,
        FAMILY_BASE_LEVEL_OFFSET_PARAM,
        FAMILY_TOP_LEVEL_OFFSET_PARAM,
        INSTANCE_ROTATION_PARAM,
        INSTANCE_REFERENCE_LEVEL_PARAM,
        STRUCTURAL_ANALYTICAL_MODEL,
        STRUCTURAL_START_BEARING,
        STRUCTURAL_BEAM_END0_ELEVATION,
        STRUCTURAL_BEAM_END1_ELEVATION,
        Z_OFFSET_VALUE,
        WALL_BASE_CONSTRAINT,
        WALL_HEIGHT_TYPE,
        WALL_BASE_OFFSET,
        WALL_TOP_OFFSET,
        FLOOR_HEIGHTABOVELEVEL_PARAM
    }

    public class Definition
    {
        internal Definition(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class Parameter
    {
        private double value;
        private ElementId elementId;

        internal Parameter(string name)
        {
            Definition = new Definition(name);
        }

        public Definition Definition { get; }

        /// <summary>
        /// Always returns true and stores any value, with no storage-type or read-only check; in
        /// Revit each parameter has one storage type.
        /// </summary>
        public bool Set(double value)
        {
            this.value = value;
            return true;
        }

        public bool Set(ElementId value)
        {
            elementId = value;
            return true;
        }

        public double AsDouble() => value;

        public ElementId AsElementId() => elementId;

        /// <summary>
        /// 长度按整毫米显示, 与毫米单位的项目一样
        /// </summary>
        public string AsValueString() => Math.Round(value * 304.8).ToString(CultureInfo.InvariantCulture);

        internal Parameter Copy() => (Parameter)MemberwiseClone();
    }

    public class Element
    {
        private Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();
        private Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        public ElementId Id { get; internal set; }
        public string UniqueId { get; internal set; }
        public Document Document { get; internal set; }
        public string Name { get; set; }
        public Location Location { get; internal set; }

        public IEnumerable<Parameter> Parameters => parameters.Values;

        public Parameter LookupParameter(string name) => parameters.TryGetValue(name, out Parameter p) ? p : null;

        /// <summary>
        /// 内置参数在第一次取用时建立, 初值为 0
        /// </summary>
        public Parameter get_Parameter(BuiltInParameter parameterId) => LookupParameter(parameterId.ToString()) ?? AddParameter(parameterId.ToString(), 0);

        internal Parameter AddParameter(string name, double value)
        {
            Parameter p = new Parameter(name);
            p.Set(value);
            parameters[name] = p;
            return p;
        }

        public void SetEntity(Entity entity) => entities[entity.Schema.GUID] = entity;

        public Entity GetEntity(Schema schema) => entities.TryGetValue(schema.GUID, out Entity e) ? e : new Entity();

        internal Element Copy()
        {
            Element copy = (Element)MemberwiseClone();
            copy.parameters = parameters.Values.Select(p => p.Copy()).ToDictionary(p => p.Definition.Name);
            copy.entities = new Dictionary<Guid, Entity>();
            return copy;
        }
    }

    public class ElementType : Element
    {
        /// <summary>
        /// 复制类型及其参数; 名称已被占用时拒绝
        /// </summary>
        public ElementType Duplicate(string name)
        {
            if (NameTaken(name))
            {
                throw new ArgumentException("The name is already in use: " + name);
            }
            ElementType copy = (ElementType)Copy();
            copy.Name = name;
            return Document.Add(copy);
        }

        protected virtual bool NameTaken(string name) => new FilteredElementCollector(Document).OfClass(GetType()).Any(e => e.Name == name);
    }

    public class HostObjAttributes : ElementType
    {
        private CompoundStructure structure;

        public CompoundStructure GetCompoundStructure() => structure.Copy();

        public void SetCompoundStructure(CompoundStructure structure) => this.structure = structure;
    }

    public class WallType : HostObjAttributes
    {
    }

    public class FloorType : HostObjAttributes
    {
    }

    public class Family : Element
    {
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        public Family Family { get; internal set; }
        public string FamilyName => Family.Name;
        public bool IsActive { get; private set; }

        public void Activate() => IsActive = true;

        protected override bool NameTaken(string name) => Family.GetFamilySymbolIds().Any(id => Document.GetElement(id).Name == name);
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol { get; internal set; }
        public StructuralType StructuralType { get; internal set; }
        public bool IsSlantedColumn { get; internal set; }
    }

    public class Level : Element
    {
        public double Elevation { get; set; }

        /// <summary>
        /// This stub creates the level with no open transaction, as Program does; Revit throws for
        /// changes made outside a transaction.
        /// </summary>
        public static Level Create(Document document, double elevation) => document.Add(new Level { Elevation = elevation });
    }

    public class HostObject : Element
    {
    }

    public class Wall : HostObject
    {
        public WallType WallType { get; private set; }

        /// <summary>
        /// 墙厚随墙类型各层厚度
        /// </summary>
        public double Width => WallType.GetCompoundStructure().GetWidth();

        /// <summary>
        /// height, flip and structural are ignored here; Revit's Wall.Create applies them to the
        /// new wall.
        /// </summary>
        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            Wall wall = document.Add(new Wall { WallType = (WallType)document.GetElement(wallTypeId), Location = new LocationCurve(curve) });
            wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).Set(levelId);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(offset);
            return wall;
        }
    }

    public class Floor : HostObject
    {
        public FloorType FloorType { get; internal set; }

        /// <summary>
        /// 顶面: 一圈由草图线组成的边
        /// </summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            // The reference is ignored in this stub; Revit returns the geometry object that the
            // reference points to.
            EdgeArray loop = new EdgeArray();
            loop.AddRange(Document.Elements.OfType<ModelCurve>().Where(m => m.Floor == this).Select(m => new Edge(m.GeometryCurve)));
            PlanarFace face = new PlanarFace();
            face.EdgeLoops.Add(loop);
            return face;
        }
    }

    /// <summary>
    /// 楼板的草图线, 随楼板删除
    /// </summary>
    public class ModelCurve : Element
    {
        public Curve GeometryCurve { get; internal set; }
        internal Floor Floor { get; set; }
    }
}
