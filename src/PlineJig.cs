using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    /// <summary>
    /// 逐点拖动绘制多段线。最后一个顶点是跟随光标的"哑"顶点：每取得一点就固定它并另加一个
    /// (AddDummyVertex)；关键字 Arc/Line 切换下一段的类型(圆弧段与上一段相切)，Undo 去掉最后一点；
    /// 回车结束时去掉哑顶点(RemoveDummyVertex)。顶点取当前 UCS 的 XY 坐标。
    /// </summary>
    public class PlineJig : EntityJig
    {
        private readonly Matrix3d ucs;
        private Point3d tempPoint;
        private bool isArcSeg;
        private bool isUndoing;

        public PlineJig(Matrix3d ucs) : base(new Polyline())
        {
            this.ucs = ucs;
            Pline.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
        }

        private Polyline Pline { get { return (Polyline)Entity; } }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions();
            opts.UserInputControls = UserInputControls.NullResponseAccepted | UserInputControls.Accept3dCoordinates;
            if (Pline.NumberOfVertices == 1)
            {
                opts.Message = "\n指定起点:";
            }
            else
            {
                opts.SetMessageAndKeywords(isArcSeg ? "\n指定下一点或 [Line/Undo]:" : "\n指定下一点或 [Arc/Undo]:", isArcSeg ? "Line Undo" : "Arc Undo");
                opts.UseBasePoint = true;
                opts.BasePoint = Pline.GetPoint3dAt(Pline.NumberOfVertices - 2).TransformBy(ucs);
            }
            PromptPointResult res = prompts.AcquirePoint(opts);
            isUndoing = false;
            if (res.Status == PromptStatus.Keyword)
            {
                if (res.StringResult == "Undo") isUndoing = true;
                else isArcSeg = res.StringResult == "Arc";
                return SamplerStatus.OK;
            }
            if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            Point3d pt = res.Value.TransformBy(ucs.Inverse());
            if (pt.IsEqualTo(tempPoint, new Tolerance(1e-9, 1e-9))) return SamplerStatus.NoChange;
            tempPoint = pt;
            return SamplerStatus.OK;
        }

        protected override bool Update()
        {
            int last = Pline.NumberOfVertices - 1;
            Pline.SetPointAt(last, new Point2d(tempPoint.X, tempPoint.Y));
            SetLastBulge();
            return true;
        }

        // 最后一段的凸度：直线段为 0；圆弧段与上一段(没有上一段时与 X 轴)相切
        private void SetLastBulge()
        {
            int n = Pline.NumberOfVertices;
            if (n < 2) return;
            double bulge = 0;
            Vector2d chord = Pline.GetPoint2dAt(n - 1) - Pline.GetPoint2dAt(n - 2);
            if (isArcSeg && chord.Length > 0)
            {
                double tangent = 0;
                if (n > 2)
                {
                    Vector2d prev = Pline.GetPoint2dAt(n - 2) - Pline.GetPoint2dAt(n - 3);
                    // 上一段末端切线 = 其弦方向转过半个圆心角(2·atan 凸度)
                    tangent = prev.Angle + 2 * Math.Atan(Pline.GetBulgeAt(n - 3));
                }
                double alpha = Math.IEEERemainder(chord.Angle - tangent, 2 * Math.PI);
                bulge = Math.Tan(alpha / 2);
            }
            Pline.SetBulgeAt(n - 2, bulge);
        }

        /// <summary>固定当前点，另加一个跟随光标的顶点。</summary>
        public void AddDummyVertex()
        {
            Pline.AddVertexAt(Pline.NumberOfVertices, new Point2d(tempPoint.X, tempPoint.Y), 0, 0, 0);
        }

        /// <summary>去掉最后一个顶点(放弃时上一点成为跟随光标的顶点)。</summary>
        public void RemoveDummyVertex()
        {
            if (Pline.NumberOfVertices > 0) Pline.RemoveVertexAt(Pline.NumberOfVertices - 1);
            if (Pline.NumberOfVertices > 0)
            {
                Point2d p = Pline.GetPoint2dAt(Pline.NumberOfVertices - 1);
                tempPoint = new Point3d(p.X, p.Y, 0);
                Pline.SetBulgeAt(Pline.NumberOfVertices - 1, 0);
            }
        }

        public bool IsUndoing()
        {
            return isUndoing;
        }

        public bool IsArcSegment()
        {
            return isArcSeg;
        }

        /// <summary>把正在画的一段改为圆弧或直线。</summary>
        public void AdjustSegmentType(bool isArc)
        {
            isArcSeg = isArc;
            SetLastBulge();
        }

        /// <summary>画好的多段线(已放到当前 UCS 中)。</summary>
        public Entity GetEntity()
        {
            return Entity.GetTransformedCopy(ucs);
        }
    }
}
