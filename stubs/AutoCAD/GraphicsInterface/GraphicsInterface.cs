// Stand-in for AutoCAD (Autodesk.AutoCAD.GraphicsInterface): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract partial class Drawable : RXObject
    {
        protected Drawable() { }
    }

    public abstract partial class Geometry
    {
        protected Geometry() { }
        public abstract bool Draw(Drawable value);
        public abstract bool WorldLine(Point3d startPoint, Point3d endPoint);
        public abstract bool PushModelTransform(Matrix3d matrix);
        public abstract bool PopModelTransform();
    }

    public abstract partial class WorldGeometry : Geometry
    {
        protected WorldGeometry() { }
    }

    public abstract partial class WorldDraw
    {
        protected WorldDraw() { }
        public abstract WorldGeometry Geometry { get; }
    }

    // 记录 DrawJig.WorldDraw 画了什么: Drawn = 画的对象, Lines = 线段 (已按当前模型变换换到世界坐标)
    public sealed partial class RecordingWorldDraw : WorldDraw
    {
        private readonly Recorder recorder;
        public RecordingWorldDraw() { recorder = new Recorder(this); }
        public List<Drawable> Drawn { get; } = new List<Drawable>();
        public List<Point3d[]> Lines { get; } = new List<Point3d[]>();
        public override WorldGeometry Geometry => recorder;

        private sealed partial class Recorder : WorldGeometry
        {
            private readonly RecordingWorldDraw owner;
            private readonly Stack<Matrix3d> transforms = new Stack<Matrix3d>();
            internal Recorder(RecordingWorldDraw owner) { this.owner = owner; }
            private Matrix3d Current => transforms.Count == 0 ? Matrix3d.Identity : transforms.Peek();
            public override bool Draw(Drawable value) { owner.Drawn.Add(value); return true; }
            public override bool WorldLine(Point3d startPoint, Point3d endPoint)
            {
                owner.Lines.Add(new[] { startPoint.TransformBy(Current), endPoint.TransformBy(Current) });
                return true;
            }
            public override bool PushModelTransform(Matrix3d matrix) { transforms.Push(Current * matrix); return true; }
            public override bool PopModelTransform() { transforms.Pop(); return true; }
        }
    }
}
