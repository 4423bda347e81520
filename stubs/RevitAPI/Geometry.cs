// Stand-in for Revit's API, not Autodesk's code: plain geometry (points, lines, arcs, locations, faces, units)
// written from what UpdateEBModel calls, so that the project runs without Revit. Lengths are in feet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0)
        {
        }

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double k) => new XYZ(a.X * k, a.Y * k, a.Z * k);

        public double DotProduct(XYZ o) => X * o.X + Y * o.Y + Z * o.Z;

        public XYZ CrossProduct(XYZ o) => new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X);

        public double GetLength() => Math.Sqrt(DotProduct(this));

        public XYZ Normalize() => this * (1 / GetLength());

        public double DistanceTo(XYZ o) => (this - o).GetLength();

        public bool IsAlmostEqualTo(XYZ o) => DistanceTo(o) < 1e-6;
    }

    public abstract class Curve
    {
        protected XYZ[] ends;

        public XYZ GetEndPoint(int index) => ends[index];

        public abstract double Length { get; }

        public virtual bool IsCyclic => false;

        /// <summary>
        /// normalized: 0 到 1; 否则按长度取参数
        /// </summary>
        public XYZ Evaluate(double parameter, bool normalized) => PointAt(normalized ? parameter : parameter / Length);

        protected abstract XYZ PointAt(double t);
    }

    public class Line : Curve
    {
        public static Line CreateBound(XYZ end0, XYZ end1) => new Line { ends = new[] { end0, end1 } };

        public override double Length => ends[0].DistanceTo(ends[1]);

        protected override XYZ PointAt(double t) => ends[0] + (ends[1] - ends[0]) * t;
    }

    /// <summary>
    /// 圆弧: 从 end0 经 pointOnArc 到 end1
    /// </summary>
    public class Arc : Curve
    {
        private XYZ center, xAxis, yAxis;
        private double radius, angle;

        /// <summary>
        /// Collinear points make w zero and yield non-finite values here, while Revit's Arc.Create
        /// throws for them.
        /// </summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            XYZ a = end0 - pointOnArc, b = end1 - pointOnArc, w = a.CrossProduct(b);
            XYZ center = pointOnArc + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(w) * (1 / (2 * w.DotProduct(w)));
            double radius = end0.DistanceTo(center);
            XYZ xAxis = (end0 - center) * (1 / radius);
            XYZ yAxis = b.CrossProduct(a).Normalize().CrossProduct(xAxis);
            double angle = Math.Atan2((end1 - center).DotProduct(yAxis), (end1 - center).DotProduct(xAxis));
            if (angle <= 0)
            {
                angle += 2 * Math.PI;
            }
            return new Arc { ends = new[] { end0, end1 }, center = center, xAxis = xAxis, yAxis = yAxis, radius = radius, angle = angle };
        }

        public override double Length => radius * angle;

        public override bool IsCyclic => true;

        protected override XYZ PointAt(double t) => center + (xAxis * Math.Cos(t * angle) + yAxis * Math.Sin(t * angle)) * radius;
    }

    public class CurveArray : List<Curve>
    {
        public void Append(Curve curve) => Add(curve);
    }

    public abstract class Location
    {
    }

    public class LocationCurve : Location
    {
        public LocationCurve(Curve curve)
        {
            Curve = curve;
        }

        public Curve Curve { get; }
    }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point)
        {
            Point = point;
        }

        public XYZ Point { get; private set; }
        public double Rotation { get; private set; }

        /// <summary>
        /// 绕竖直轴旋转
        /// </summary>
        public bool Rotate(Line axis, double angle)
        {
            XYZ o = axis.GetEndPoint(0);
            double dx = Point.X - o.X, dy = Point.Y - o.Y, c = Math.Cos(angle), s = Math.Sin(angle);
            Point = new XYZ(o.X + dx * c - dy * s, o.Y + dx * s + dy * c, Point.Z);
            Rotation += angle;
            return true;
        }
    }

    public class CompoundStructure
    {
        private readonly List<double> layers;

        /// <summary>
        /// 各层厚度; 替身的类型只有结构层, 第一层即核心层
        /// </summary>
        public CompoundStructure(params double[] widths)
        {
            layers = new List<double>(widths);
        }

        public int GetFirstCoreLayerIndex() => 0;

        public void SetLayerWidth(int layerIdx, double width) => layers[layerIdx] = width;

        public double GetWidth() => layers.Sum();

        internal CompoundStructure Copy() => new CompoundStructure(layers.ToArray());
    }

    public enum DisplayUnitType
    {
        DUT_MILLIMETERS
    }

    public static class UnitUtils
    {
        /// <summary>
        /// The display unit is ignored and the value is always treated as millimetres; Revit
        /// converts according to the unit passed.
        /// </summary>
        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value / 304.8;
    }

    public class Reference
    {
    }

    public abstract class GeometryObject
    {
    }

    public class Edge
    {
        private readonly Curve curve;

        public Edge(Curve curve)
        {
            this.curve = curve;
        }

        public Curve AsCurve() => curve;
    }

    public class EdgeArray : List<Edge>
    {
    }

    public class PlanarFace : GeometryObject
    {
        public List<EdgeArray> EdgeLoops { get; } = new List<EdgeArray>();
    }

    public static class HostObjectUtils
    {
        /// <summary>
        /// Always gives one empty Reference for any host, whereas Revit returns references to the
        /// host's actual top faces.
        /// </summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject) => new List<Reference> { new Reference() };
    }
}
