// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Entity : DBObject
    {
        internal string layer = "0", linetype = "ByLayer";
        internal Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        internal double ltScale = 1;
        internal bool visible = true;

        // 图层须已在图形中 (不在图形中的实体查当前工作图形), 否则 eKeyNotFound
        public string Layer
        {
            get => layer;
            set
            {
                W();
                Database d = db ?? HostApplicationServices.WorkingDatabase;
                SymbolTableRecord r = d?.layers.Find(value);
                if (d != null && r == null) throw Err.X("eKeyNotFound");
                layer = r?.name ?? value;
            }
        }
        public Color Color { get => color; set { W(); color = value; } }
        public double LinetypeScale { get => ltScale; set { W(); ltScale = value; } }

        public Extents3d GeometricExtents => Extents();
        public void TransformBy(Matrix3d transform) { W(); Transform(transform); }
        public Entity GetTransformedCopy(Matrix3d transform)
        {
            Entity c = (Entity)Clone();
            c.Transform(transform);
            return c;
        }

        internal abstract Extents3d Extents();
        internal abstract void Transform(Matrix3d m);
        internal virtual void OnAppend(Database d) { }
    }

    // 实体坐标系 (任意轴算法)
    internal static class Ecs
    {
        internal static Vector3d Ax(Vector3d n)
        {
            n = n.GetNormal();
            Vector3d a = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis.CrossProduct(n) : Vector3d.ZAxis.CrossProduct(n);
            return a.GetNormal();
        }
        internal static Vector3d Ay(Vector3d n) => n.GetNormal().CrossProduct(Ax(n));
        internal static Vector3d Dir(Vector3d n, double angle) => Ax(n) * Math.Cos(angle) + Ay(n) * Math.Sin(angle);
        internal static double Angle(Vector3d v, Vector3d n)
        {
            double a = Math.Atan2(v.DotProduct(Ay(n)), v.DotProduct(Ax(n)));
            return a < 0 ? a + 2 * Math.PI : a;
        }
        internal static double Norm(double a)
        {
            a %= 2 * Math.PI;
            return a < 0 ? a + 2 * Math.PI : a;
        }
    }

    // 曲线的一段: 直线 A + D·t (t 0..1), 或圆弧 C + U·cos t + V·sin t (t 0..Sweep, |U| = |V| = R, 绕法向逆时针)
    internal struct Seg
    {
        internal bool Arc;
        internal Point3d A, C;
        internal Vector3d D, U, V;
        internal double R, Sweep;

        internal static Seg Line(Point3d a, Point3d b) => new Seg { A = a, D = b - a };
        internal static Seg ArcOf(Point3d c, Vector3d u, Vector3d n, double sweep) =>
            new Seg { Arc = true, C = c, U = u, V = n.GetNormal().CrossProduct(u), R = u.Length, Sweep = sweep, A = c + u };

        // 由凸度: 从 a 到 b, 凸度为正时绕 n 逆时针
        internal static Seg Bulge(Point3d a, Point3d b, double bulge, Vector3d n)
        {
            if (bulge == 0 || a.IsEqualTo(b)) return Line(a, b);
            double th = 4 * Math.Atan(Math.Abs(bulge));
            if (bulge < 0) n = -n;
            Vector3d ch = b - a;
            double c = ch.Length;
            Point3d ctr = a + ch / 2 + n.GetNormal().CrossProduct(ch / c) * (c / 2 / Math.Tan(th / 2));
            return ArcOf(ctr, a - ctr, n, th);
        }

        internal double Len => Arc ? R * Sweep : D.Length;
        internal Point3d B => Arc ? At(Len) : A + D;

        internal Point3d At(double d)
        {
            if (!Arc) return Len == 0 ? A : A + D * (d / Len);
            double t = R == 0 ? 0 : d / R;
            return C + U * Math.Cos(t) + V * Math.Sin(t);
        }

        // 最近点沿本段的距离 (只有延伸时才可超出两端)
        internal double Near(Point3d p, bool extStart, bool extEnd)
        {
            if (!Arc)
            {
                double l2 = D.DotProduct(D), t = l2 == 0 ? 0 : (p - A).DotProduct(D) / l2;
                if (!extStart) t = Math.Max(t, 0);
                if (!extEnd) t = Math.Min(t, 1);
                return t * Math.Sqrt(l2);
            }
            Vector3d w = p - C;
            double a = Ecs.Norm(Math.Atan2(w.DotProduct(V), w.DotProduct(U)));
            if (a <= Sweep || extStart || extEnd) return a * R;
            return p.DistanceTo(A) <= p.DistanceTo(B) ? 0 : Len;
        }

        internal IEnumerable<Point3d> Bounds()
        {
            yield return A;
            yield return B;
            if (!Arc) yield break;
            for (int k = 0; k < 3; k++)
                for (int j = 0; j < 2; j++)
                {
                    double t = Ecs.Norm(Math.Atan2(V[k], U[k]) + j * Math.PI);
                    if (t <= Sweep) yield return At(t * R);
                }
        }
    }

    public abstract partial class Curve : Entity
    {
        internal abstract List<Seg> Segs();
        internal virtual Point3d Vertex0 => throw Err.X("eDegenerateGeometry");
        internal virtual bool IsClosed => false;
        internal double Total => Segs().Sum(s => s.Len);

        public bool Closed => IsClosed;
        public virtual Point3d StartPoint
        {
            get { List<Seg> s = Segs(); return s.Count > 0 ? s[0].A : Vertex0; }
        }
        public virtual Point3d EndPoint
        {
            get { List<Seg> s = Segs(); return s.Count > 0 ? s[s.Count - 1].B : Vertex0; }
        }
        public double StartParam => DistToParam(0);
        public double EndParam => DistToParam(Total);

        // 多段线: 参数 i = 第 i 个顶点, 段内按长度比例
        internal virtual double DistToParam(double d)
        {
            List<Seg> s = Segs();
            for (int i = 0; i < s.Count; i++)
            {
                if (d <= s[i].Len || i == s.Count - 1) return i + (s[i].Len == 0 ? 0 : d / s[i].Len);
                d -= s[i].Len;
            }
            return 0;
        }

        internal virtual double ParamToDist(double p)
        {
            List<Seg> s = Segs();
            double acc = 0;
            for (int i = 0; i < s.Count; i++)
            {
                if (p <= i + 1 || i == s.Count - 1) return acc + (p - i) * s[i].Len;
                acc += s[i].Len;
            }
            return 0;
        }

        public Point3d GetPointAtParameter(double value)
        {
            if (value < StartParam - 1e-9 || value > EndParam + 1e-9) throw Err.X("eInvalidInput");
            return GetPointAtDist(Math.Max(0, Math.Min(Total, ParamToDist(value))));
        }

        public Point3d GetPointAtDist(double value)
        {
            List<Seg> s = Segs();
            double total = Total;
            if (value < -1e-9 * Math.Max(1, total) || value > total * (1 + 1e-12) + 1e-9) throw Err.X("eInvalidInput");
            if (s.Count == 0) return Vertex0;
            foreach (Seg g in s)
            {
                if (value <= g.Len) return g.At(Math.Max(0, value));
                value -= g.Len;
            }
            return s[s.Count - 1].B;
        }

        // extend: 开曲线的首末段延长 (直线成无限长, 圆弧成整圆)
        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            List<Seg> s = Segs();
            if (s.Count == 0) return Vertex0;
            Point3d best = s[0].A;
            double bd = double.MaxValue;
            bool ext = extend && !IsClosed;
            for (int i = 0; i < s.Count; i++)
            {
                Point3d q = s[i].At(s[i].Near(givenPoint, ext && i == 0, ext && i == s.Count - 1));
                if (q.DistanceTo(givenPoint) < bd) { bd = q.DistanceTo(givenPoint); best = q; }
            }
            return best;
        }

        internal override Extents3d Extents()
        {
            List<Seg> s = Segs();
            return s.Count == 0 ? new Extents3d(Vertex0, Vertex0) : Extents3d.Of(s.SelectMany(g => g.Bounds()));
        }
    }

    public partial class Line : Curve
    {
        internal Point3d s, e;
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { s = pointer1; e = pointer2; }
        public override Point3d StartPoint { get => s; }
        public override Point3d EndPoint { get => e; }
        public double Length => s.DistanceTo(e);
        internal override List<Seg> Segs() => new List<Seg> { Seg.Line(s, e) };
        internal override double DistToParam(double d) => d;
        internal override double ParamToDist(double p) => p;
        internal override void Transform(Matrix3d m) { s = s.TransformBy(m); e = e.TransformBy(m); }
    }

    // 从起始角逆时针 (绕 Normal) 到终止角; 角度在实体坐标系中量取
    public partial class Arc : Curve
    {
        internal Point3d center;
        internal Vector3d normal = Vector3d.ZAxis;
        internal double radius, start, end;
        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle) : this(center, Vector3d.ZAxis, radius, startAngle, endAngle) { }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            this.center = center; this.normal = normal.GetNormal(); this.radius = radius;
            start = Ecs.Norm(startAngle); end = Ecs.Norm(endAngle);
        }
        public Point3d Center { get => center; }
        public double Radius { get => radius; }
        public double StartAngle { get => start; }
        public double EndAngle { get => end; }
        internal double TotalAngle => Ecs.Norm(end - start);
        internal override List<Seg> Segs() => new List<Seg> { Seg.ArcOf(center, Ecs.Dir(normal, start) * radius, normal, TotalAngle) };
        internal override double DistToParam(double d) => start + d / radius;
        internal override double ParamToDist(double p) => (p - start) * radius;

        internal override void Transform(Matrix3d m)
        {
            // A non-uniform scale is not refused here; the radius follows the transformed X axis
            // alone, whereas AutoCAD throws eCannotScaleNonUniformly for an arc.
            Seg g = Segs()[0];
            double sweep = TotalAngle;
            Point3d c = center.TransformBy(m), ps = g.A.TransformBy(m), pe = g.B.TransformBy(m);
            Vector3d u = g.U.TransformBy(m), n = u.CrossProduct(g.V.TransformBy(m)).GetNormal();
            if (n.DotProduct(normal.TransformBy(m)) < 0) { n = -n; Point3d t = ps; ps = pe; pe = t; }
            center = c; normal = n; radius = u.Length;
            start = Ecs.Angle(ps - c, n);
            end = Ecs.Norm(start + sweep);
        }
    }

    public partial class Circle : Curve
    {
        internal Point3d center;
        internal Vector3d normal = Vector3d.ZAxis;
        internal double radius;
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { this.center = center; this.normal = normal.GetNormal(); this.radius = radius; }
        internal override bool IsClosed => true;
        internal override List<Seg> Segs() => new List<Seg> { Seg.ArcOf(center, Ecs.Ax(normal) * radius, normal, 2 * Math.PI) };
        internal override double DistToParam(double d) => d / radius;
        internal override double ParamToDist(double p) => p * radius;

        internal override void Transform(Matrix3d m)
        {
            // A non-uniform scale is not refused here; the radius comes from the transformed X
            // axis alone, whereas AutoCAD throws eCannotScaleNonUniformly for a circle.
            Seg g = Segs()[0];
            Vector3d u = g.U.TransformBy(m), n = u.CrossProduct(g.V.TransformBy(m)).GetNormal();
            if (n.DotProduct(normal.TransformBy(m)) < 0) n = -n;
            center = center.TransformBy(m); normal = n; radius = u.Length;
        }
    }

    // 平面多段线的顶点 (实体坐标系中的二维点 + 标高), Polyline 与 Polyline2d 共用
    internal sealed class Plan
    {
        internal List<Point2d> P = new List<Point2d>();
        internal List<double> Bulge = new List<double>(), Sw = new List<double>(), Ew = new List<double>();
        internal double Elevation;
        internal Vector3d Normal = Vector3d.ZAxis;
        internal bool Closed;

        internal Plan Copy() => new Plan
        {
            P = new List<Point2d>(P), Bulge = new List<double>(Bulge), Sw = new List<double>(Sw), Ew = new List<double>(Ew),
            Elevation = Elevation, Normal = Normal, Closed = Closed
        };

        internal void Insert(int i, Point2d p, double bulge, double sw, double ew)
        {
            P.Insert(i, p); Bulge.Insert(i, bulge); Sw.Insert(i, sw); Ew.Insert(i, ew);
        }

        internal void RemoveAt(int i) { P.RemoveAt(i); Bulge.RemoveAt(i); Sw.RemoveAt(i); Ew.RemoveAt(i); }

        internal Point3d W(int i) => Point3d.Origin + Ecs.Ax(Normal) * P[i].X + Ecs.Ay(Normal) * P[i].Y + Normal * Elevation;

        internal List<Seg> Segs()
        {
            var s = new List<Seg>();
            int n = P.Count;
            for (int i = 0; i < (Closed ? n : n - 1); i++) s.Add(Seg.Bulge(W(i), W((i + 1) % n), Bulge[i], Normal));
            return s;
        }

        // 镜像时法向保持 (与变换后的法向同侧), 凸度变号
        internal void Transform(Matrix3d m)
        {
            Vector3d ax = Ecs.Ax(Normal).TransformBy(m), ay = Ecs.Ay(Normal).TransformBy(m);
            Vector3d n = ax.CrossProduct(ay).GetNormal();
            List<Point3d> pts = Enumerable.Range(0, P.Count).Select(i => W(i).TransformBy(m)).ToList();
            if (n.DotProduct(Normal.TransformBy(m)) < 0)
            {
                n = -n;
                for (int i = 0; i < Bulge.Count; i++) Bulge[i] = -Bulge[i];
            }
            double k = ax.Length;
            Normal = n;
            Vector3d x = Ecs.Ax(n), y = Ecs.Ay(n);
            if (pts.Count > 0) Elevation = pts[0].GetAsVector().DotProduct(n);
            for (int i = 0; i < pts.Count; i++)
            {
                P[i] = new Point2d(pts[i].GetAsVector().DotProduct(x), pts[i].GetAsVector().DotProduct(y));
                Sw[i] *= k; Ew[i] *= k;
            }
        }
    }

    public partial class Polyline : Curve
    {
        internal Plan pl = new Plan();
        public Polyline() { }
        public int NumberOfVertices => pl.P.Count;
        public double Elevation { get => pl.Elevation; set { W(); pl.Elevation = value; } }
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            W();
            pl.Insert(index, pt, bulge, startWidth, endWidth);
        }
        public void RemoveVertexAt(int index) { W(); pl.RemoveAt(index); }
        public void SetPointAt(int index, Point2d pt) { W(); pl.P[index] = pt; }
        public Point2d GetPoint2dAt(int index) => pl.P[index];
        public Point3d GetPoint3dAt(int index) => pl.W(index);
        public void SetBulgeAt(int index, double bulge) { W(); pl.Bulge[index] = bulge; }
        public double GetBulgeAt(int index) => pl.Bulge[index];
        internal override bool IsClosed => pl.Closed;
        internal override Point3d Vertex0 => pl.P.Count > 0 ? pl.W(0) : base.Vertex0;
        internal override List<Seg> Segs() => pl.Segs();
        internal override void Transform(Matrix3d m) { pl.Transform(m); }
        internal override void CopyState() { pl = pl.Copy(); }
    }

    public enum Poly2dType { SimplePoly = 0 }
    public enum Poly3dType { SimplePoly = 0 }

    public sealed partial class DoubleCollection
    {
        internal readonly List<double> items = new List<double>();
        public DoubleCollection() { }
        public double this[int index] { get => items[index]; }
        public int Count => items.Count;
    }

    // 拟合/样条类型只记下, 按顶点间的直线段 (或凸度弧) 计算
    public partial class Polyline2d : Curve
    {
        internal Plan pl = new Plan();
        internal Poly2dType type;
        public Polyline2d() { }
        public Polyline2d(Poly2dType type, Point3dCollection vertices, double elevation, bool closed, double startWidth, double endWidth, DoubleCollection bulges)
        {
            this.type = type;
            for (int i = 0; i < vertices.Count; i++)
                pl.Insert(i, new Point2d(vertices[i].X, vertices[i].Y), bulges != null && i < bulges.Count ? bulges[i] : 0, startWidth, endWidth);
            pl.Elevation = elevation;
            pl.Closed = closed;
        }
        internal override bool IsClosed => pl.Closed;
        internal override Point3d Vertex0 => pl.P.Count > 0 ? pl.W(0) : base.Vertex0;
        internal override List<Seg> Segs() => pl.Segs();
        internal override void Transform(Matrix3d m) { pl.Transform(m); }
        internal override void CopyState() { pl = pl.Copy(); }
    }

    public partial class Polyline3d : Curve
    {
        internal List<Point3d> pts = new List<Point3d>();
        internal bool closed;
        internal Poly3dType type;
        public Polyline3d() { }
        public Polyline3d(Poly3dType polyType, Point3dCollection vertices, bool closed)
        {
            type = polyType;
            this.closed = closed;
            foreach (Point3d p in vertices) pts.Add(p);
        }
        public double Length => Total;
        internal override bool IsClosed => closed;
        internal override Point3d Vertex0 => pts.Count > 0 ? pts[0] : base.Vertex0;
        internal override List<Seg> Segs() => Chain(pts, closed);
        internal override void Transform(Matrix3d m) { pts = pts.Select(p => p.TransformBy(m)).ToList(); }
        internal override void CopyState() { pts = new List<Point3d>(pts); }

        internal static List<Seg> Chain(List<Point3d> p, bool closed)
        {
            var s = new List<Seg>();
            for (int i = 0; i < (closed ? p.Count : p.Count - 1); i++) s.Add(Seg.Line(p[i], p[(i + 1) % p.Count]));
            return s;
        }
    }

    public partial class Leader : Curve
    {
        internal List<Point3d> pts = new List<Point3d>();
        internal bool arrow = true;
        internal ObjectId annotation;
        public Leader() { }
        public bool AppendVertex(Point3d vertex) { W(); pts.Add(vertex); return true; }
        public bool HasArrowHead { get => arrow; set { W(); arrow = value; } }
        public ObjectId Annotation { get => annotation; set { W(); annotation = value; } }
        internal override Point3d Vertex0 => pts.Count > 0 ? pts[0] : base.Vertex0;
        internal override List<Seg> Segs() => Polyline3d.Chain(pts, false);
        internal override void Transform(Matrix3d m) { pts = pts.Select(p => p.TransformBy(m)).ToList(); }
        internal override void CopyState() { pts = new List<Point3d>(pts); }
        internal override void Remap(Func<ObjectId, ObjectId> map) { annotation = map(annotation); }
    }
}
