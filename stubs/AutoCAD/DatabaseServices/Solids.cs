// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
// Solid modelling is not rebuilt: Solid3d and Region record what was asked and keep a bounding box.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum BooleanOperationType { BoolUnite = 0, BoolIntersect = 1 }

    // 记录 + 局部包围盒 (min, max) + 累计变换
    internal sealed class Body
    {
        internal string Record = "";
        internal bool Empty = true;
        internal Point3d Min, Max;
        internal Matrix3d Xf = Matrix3d.Identity;

        internal Body Copy() => (Body)MemberwiseClone();
        internal Extents3d World => Empty ? throw Err.X("eInvalidExtents") : Extents3d.Of(Extents3d.Corners(Min, Max).Select(p => p.TransformBy(Xf)));

        internal void Set(string record, Point3d min, Point3d max)
        {
            Record = record; Min = min; Max = max; Xf = Matrix3d.Identity; Empty = false;
        }

        internal static string F(string what, params double[] v) =>
            what + "(" + string.Join(",", v.Select(d => d.ToString("R", CultureInfo.InvariantCulture))) + ")";
    }

    public partial class Solid3d : Entity
    {
        internal Body body = new Body();
        public Solid3d() { }

        public void CreateSphere(double radius)
        {
            W();
            body.Set(Body.F("Sphere", radius), new Point3d(-radius, -radius, -radius), new Point3d(radius, radius, radius));
        }

        // 轴为 Z, 中心在原点: z 从 -h/2 到 h/2; 顶面 Y 半径按底面比例
        public void CreateFrustum(double height, double xRadius, double yRadius, double topXRadius)
        {
            W();
            double rx = Math.Max(xRadius, topXRadius), ry = Math.Max(yRadius, xRadius == 0 ? 0 : topXRadius * yRadius / xRadius);
            body.Set(Body.F("Frustum", height, xRadius, yRadius, topXRadius), new Point3d(-rx, -ry, -height / 2), new Point3d(rx, ry, height / 2));
        }

        // 包围盒 = 路径范围向外扩截面半径
        public void ExtrudeAlongPath(Region region, Curve path, double taperAngle)
        {
            W();
            Extents3d p = path.GeometricExtents, r = region.GeometricExtents;
            double d = r.MinPoint.DistanceTo(r.MaxPoint) / 2;
            Vector3d v = new Vector3d(d, d, d);
            body.Set(Body.F("ExtrudeAlongPath", taperAngle) + " path " + path.GetType().Name + "(" + path.Handle + ") region " + region.body.Record,
                p.MinPoint - v, p.MaxPoint + v);
        }

        // 并: 盒取并, 另一实体变空; 交: 盒取交
        public void BooleanOperation(BooleanOperationType operation, Solid3d solid)
        {
            W();
            Extents3d a = body.World, b = solid.body.World;
            Point3d lo = a.MinPoint, hi = a.MaxPoint;
            if (operation == BooleanOperationType.BoolUnite) { a.AddExtents(b); lo = a.MinPoint; hi = a.MaxPoint; }
            if (operation == BooleanOperationType.BoolIntersect)
            {
                lo = new Point3d(Math.Max(lo.X, b.MinPoint.X), Math.Max(lo.Y, b.MinPoint.Y), Math.Max(lo.Z, b.MinPoint.Z));
                hi = new Point3d(Math.Min(hi.X, b.MaxPoint.X), Math.Min(hi.Y, b.MaxPoint.Y), Math.Min(hi.Z, b.MaxPoint.Z));
            }
            string rec = body.Record + " " + operation + " [" + solid.body.Record + "]";
            if (lo.X > hi.X || lo.Y > hi.Y || lo.Z > hi.Z) { body.Empty = true; body.Record = rec; }
            else body.Set(rec, lo, hi);
            solid.body = new Body();
        }

        /// <summary>
        /// This tests only whether the two bounding boxes overlap, and boxes that merely touch
        /// count as no overlap. AutoCAD tests the solids themselves, so here solids whose boxes
        /// overlap but whose shapes do not can still report interference.
        /// </summary>
        public bool CheckInterference(Solid3d otherSolid)
        {
            Extents3d a = body.World, b = otherSolid.body.World;
            return a.MinPoint.X < b.MaxPoint.X && b.MinPoint.X < a.MaxPoint.X && a.MinPoint.Y < b.MaxPoint.Y
                && b.MinPoint.Y < a.MaxPoint.Y && a.MinPoint.Z < b.MaxPoint.Z && b.MinPoint.Z < a.MaxPoint.Z;
        }

        internal override Extents3d Extents() => body.World;
        internal override void Transform(Matrix3d m) { body.Xf = m * body.Xf; }
        internal override void CopyState() { body = body.Copy(); }
    }

    public partial class Region : Entity
    {
        internal Body body = new Body();
        public Region() { }

        // 每条闭合曲线一个面域; 其余 (首尾相接成环的) 开曲线合成一个
        public static DBObjectCollection CreateFromCurves(DBObjectCollection curveSegments)
        {
            var res = new DBObjectCollection();
            var open = new List<Curve>();
            foreach (DBObject o in curveSegments)
            {
                if (!(o is Curve c)) throw Err.X("eInvalidInput");
                if (c.Closed || c.StartPoint.IsEqualTo(c.EndPoint)) res.Add(Of(new[] { c }));
                else open.Add(c);
            }
            var ends = open.SelectMany(c => new[] { c.StartPoint, c.EndPoint }).ToList();
            if (open.Count > 0 && ends.All(p => ends.Count(q => q.IsEqualTo(p, new Tolerance(1e-9, 1e-6))) % 2 == 0)) res.Add(Of(open));
            if (res.Count == 0) throw Err.X("eInvalidInput");
            return res;
        }

        private static Region Of(IEnumerable<Curve> cs)
        {
            var r = new Region();
            Extents3d e = Extents3d.Of(cs.SelectMany(c => new[] { c.GeometricExtents.MinPoint, c.GeometricExtents.MaxPoint }));
            r.body.Set("FromCurves(" + string.Join(",", cs.Select(c => c.GetType().Name)) + ")", e.MinPoint, e.MaxPoint);
            return r;
        }

        internal override Extents3d Extents() => body.World;
        internal override void Transform(Matrix3d m) { body.Xf = m * body.Xf; }
        internal override void CopyState() { body = body.Copy(); }
    }

    public partial class PolyFaceMesh : Entity
    {
        internal List<PolyFaceMeshVertex> verts = new List<PolyFaceMeshVertex>();
        internal List<FaceRecord> faces = new List<FaceRecord>();
        public PolyFaceMesh() { }

        public ObjectId AppendVertex(PolyFaceMeshVertex vertexToAppend)
        {
            W();
            if (db == null) throw Err.X("eNoDatabase");
            verts.Add(vertexToAppend);
            return db.Register(vertexToAppend, this);
        }

        public ObjectId AppendFaceRecord(FaceRecord faceRecord)
        {
            W();
            if (db == null) throw Err.X("eNoDatabase");
            faces.Add(faceRecord);
            return db.Register(faceRecord, this);
        }

        internal override void OnAppend(Database d)
        {
            foreach (Vertex v in verts.Cast<Vertex>().Concat(faces).Where(v => v.db == null)) d.Register(v, this);
        }

        internal override Extents3d Extents() => Extents3d.Of(verts.Select(v => v.position));
        internal override void Transform(Matrix3d m) { foreach (PolyFaceMeshVertex v in verts) v.position = v.position.TransformBy(m); }
        internal override void CopyState()
        {
            verts = verts.Select(v => new PolyFaceMeshVertex(v.position)).ToList();
            faces = faces.Select(f => new FaceRecord(f.v[0], f.v[1], f.v[2], f.v[3])).ToList();
        }
    }

    public abstract partial class Vertex : Entity
    {
        internal override Extents3d Extents() => throw Err.X("eInvalidExtents");
        internal override void Transform(Matrix3d m) { }
    }

    public partial class PolyFaceMeshVertex : Vertex
    {
        internal Point3d position;
        public PolyFaceMeshVertex(Point3d position) { this.position = position; }
        internal override Extents3d Extents() => new Extents3d(position, position);
        internal override void Transform(Matrix3d m) { position = position.TransformBy(m); }
    }

    // 顶点号从 1 起, 负号为不可见边, 0 为无 (三角面)
    public partial class FaceRecord : Vertex
    {
        internal short[] v;
        public FaceRecord(short vertexIndex1, short vertexIndex2, short vertexIndex3, short vertexIndex4)
        {
            v = new[] { vertexIndex1, vertexIndex2, vertexIndex3, vertexIndex4 };
        }
        internal override void CopyState() { v = (short[])v.Clone(); }
    }

    public partial class Viewport : Entity
    {
        public Viewport() { }
        internal override Extents3d Extents() => throw Err.X("eInvalidExtents");
        internal override void Transform(Matrix3d m) { }
    }
}
