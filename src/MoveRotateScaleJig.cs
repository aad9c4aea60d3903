using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace QUANORO
{
    /// <summary>
    /// 拖动放置一个实体：先移动(指定插入点)，再旋转(指定角度)，再缩放(指定比例)。
    /// 旋转、缩放两步可回车跳过。
    /// </summary>
    public class MoveRotateScaleJig : DrawJig
    {
        private readonly Entity entity;
        private readonly Point3d basePoint;
        private readonly Vector3d normal;
        private int step;
        private Point3d location;
        private double angle;
        private double scale = 1;

        private MoveRotateScaleJig(Entity ent, Point3d basePt, Matrix3d ucs)
        {
            entity = ent;
            basePoint = basePt;
            location = basePt;
            normal = Vector3d.ZAxis.TransformBy(ucs);
        }

        /// <summary>先平移，再绕插入点旋转，最后以插入点为基点缩放。</summary>
        public Matrix3d Transformation
        {
            get
            {
                return Matrix3d.Scaling(scale, location)
                    .PostMultiplyBy(Matrix3d.Rotation(angle, normal, location))
                    .PostMultiplyBy(Matrix3d.Displacement(basePoint.GetVectorTo(location)));
            }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            if (step == 0)
            {
                JigPromptPointOptions opts = new JigPromptPointOptions("\n指定插入点:");
                opts.UseBasePoint = true;
                opts.BasePoint = basePoint;
                PromptPointResult res = prompts.AcquirePoint(opts);
                if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
                if (res.Value.IsEqualTo(location, new Tolerance(1e-9, 1e-9))) return SamplerStatus.NoChange;
                location = res.Value;
            }
            else if (step == 1)
            {
                JigPromptAngleOptions opts = new JigPromptAngleOptions("\n指定旋转角度<0>:");
                opts.UseBasePoint = true;
                opts.BasePoint = location;
                opts.UserInputControls = UserInputControls.NullResponseAccepted;
                PromptDoubleResult res = prompts.AcquireAngle(opts);
                if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
                if (res.Value == angle) return SamplerStatus.NoChange;
                angle = res.Value;
            }
            else
            {
                JigPromptDistanceOptions opts = new JigPromptDistanceOptions("\n指定比例因子<1>:");
                opts.UseBasePoint = true;
                opts.BasePoint = location;
                opts.UserInputControls = UserInputControls.NullResponseAccepted | UserInputControls.NoNegativeResponseAccepted;
                PromptDoubleResult res = prompts.AcquireDistance(opts);
                if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
                if (res.Value == scale) return SamplerStatus.NoChange;
                scale = res.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geo = draw.Geometry;
            if (geo != null)
            {
                geo.PushModelTransform(Transformation);
                geo.Draw(entity);
                geo.PopModelTransform();
            }
            return true;
        }

        /// <summary>
        /// 以 basePoint 为基点拖动放置实体 id；移动一步被取消时实体不动并返回 false。
        /// </summary>
        public static bool Jig(Point3d basePoint, ObjectId id)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                Entity ent = (Entity)tr.GetObject(id, OpenMode.ForWrite);
                MoveRotateScaleJig jig = new MoveRotateScaleJig(ent, basePoint, ed.CurrentUserCoordinateSystem);
                for (jig.step = 0; jig.step < 3; jig.step++)
                {
                    PromptStatus status = ed.Drag(jig).Status;
                    // 旋转、缩放两步回车即保持原值
                    if (status != PromptStatus.OK && !(jig.step > 0 && status == PromptStatus.None)) return false;
                }
                ent.TransformBy(jig.Transformation);
                tr.Commit();
                return true;
            }
        }
    }
}
