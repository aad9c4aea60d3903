/*
 * Lets the user drag a set of entities to a new point with a live preview. Entities are added
 * first. While the jig runs, Sampler stores each new cursor point in mLocation, and WorldDraw
 * draws the entities displaced by the vector from mBase to mLocation without changing the entities
 * themselves. Only a later call to TransformEntities moves them by that same vector, so the
 * entities must then be open for write.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace QUANORO.MoveMultipleEntityJig
{
    public class JigMoveMultipleEntity : DrawJig
    {
        Point3d mBase;
        /// <summary>
        /// Starts at the origin and holds the last sampled cursor point.
        /// </summary>
        Point3d mLocation;
        List<Entity> mEntities;

        public JigMoveMultipleEntity(Point3d basePt)
        {
            // The base point is taken in world coordinates, as the caller builds it and as the
            // sampled cursor points come.
            mBase = basePt;
            mEntities = new List<Entity>();
        }

        /// <summary>
        /// 移动的目标点
        /// </summary>
        public Point3d Base
        {
            get
            {
                return mLocation;
            }
            set
            {
                mLocation = value;
            }
        }

        public Point3d Location
        {
            get
            {
                return mLocation;
            }
            set
            {
                mLocation = value;
            }
        }

        /// <summary>
        /// 用户坐标系
        /// </summary>
        public Matrix3d UCS
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            }
        }

        public void AddEntity(Entity ent)
        {
            mEntities.Add(ent);
        }

        public void AddEntity(List<Entity> ents)
        {
            foreach (Entity ent in ents)
                mEntities.Add(ent);
        }

        public void TransformEntities()
        {
            // For example, base (1,2,0) and location (4,6,0) give a displacement of (3,4,0).
            Matrix3d displacement = Matrix3d.Displacement(mBase.GetVectorTo(mLocation));

            foreach (Entity ent in mEntities)
            {
                ent.TransformBy(displacement);
            }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opt = new JigPromptPointOptions("\n新的位置:");
            // Setting UseBasePoint with mBase shows a rubber-band line from the base to the cursor
            // while the point is being picked.
            opt.UseBasePoint = true;
            opt.BasePoint = mBase;
            PromptPointResult res = prompts.AcquirePoint(opt);

            // Cancel or an error ends the drag. A point within 1e-9 of the last one returns
            // NoChange, which spares a redraw when the cursor has not moved.
            if (res.Status == PromptStatus.Cancel | res.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            else if (!mLocation.IsEqualTo(res.Value, new Tolerance(1.0E-9, 1.0E-9)))
            {
                mLocation = res.Value;
                return SamplerStatus.OK;
            }
            else
                return SamplerStatus.NoChange;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            Matrix3d displacement = Matrix3d.Displacement(mBase.GetVectorTo(mLocation));
            WorldGeometry geo = draw.Geometry;
            if (geo != null)
            {
                // Pushing the displacement makes every entity drawn before the pop appear moved,
                // without changing its own geometry.
                geo.PushModelTransform(displacement);
                foreach (Entity ent in mEntities)
                {
                    geo.Draw(ent);
                }
                geo.PopModelTransform();
                // The rubber-band line is drawn after the pop, so it runs from the base to the cursor.
                geo.WorldLine(mBase, mLocation);
            }
            return true;
        }
    }
}
