/*
 * Lets the user drag a label made of entities away from a base point while a leader line follows
 * the cursor. The entities are drawn rotated by the given angle in degrees about the cursor. When
 * the cursor lies behind the base along that direction, the label is first shifted left by its
 * width. Jig runs the drag, and on acceptance it applies the same rotation and shift about the
 * origin to the entities themselves. It then defines block U12 from them, inserts it at the picked
 * point, and adds a leader from the base point to it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace QUANORO
{
    public class JigLabelOut : DrawJig
    {

        /// <summary>
        /// Degrees; each transform converts it to radians with angle / 180 * PI.
        /// </summary>
        private double angle=0;
        //显示实体对象列表 
        private List<Entity> mEntities;

        //构造方法  
        public JigLabelOut(Point3d basePt,double agl=0)
        {
            // The constructor takes the base point in UCS coordinates and maps it through the
            // current UCS to world coordinates, the ones the sampled cursor points are in.
            this.Base = basePt.TransformBy(this.UCS);
            mEntities = new List<Entity>();
            angle = agl;
        }

        public Point3d Base { get; set; }
        public Point3d Location { get; set; }

        public Matrix3d UCS
        {
            get
            {
                return
                  Application.DocumentManager.MdiActiveDocument.
                    Editor.CurrentUserCoordinateSystem;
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
        /// <summary>
        /// The widest single X extent among the entities, not their combined span. Entities 10 and
        /// 4 wide give 10, and an empty list gives Double.MinValue.
        /// </summary>
        public double Width
        {
            get
            {
                double wth = Double.MinValue;
                foreach (Entity ent in mEntities)
                {
                    double dx = ent.GeometricExtents.MaxPoint.X - ent.GeometricExtents.MinPoint.X;
                    if (dx > wth) wth = dx;
                }
                return wth;
            }
        }
        public Matrix3d Transformation
        {
            get
            {
                // The cursor offset is rotated back by the angle into the label's own frame.
                // Negative X there means the cursor is behind the base, so the label is displaced
                // by minus Width and then rotated about the cursor. Entities laid out from X 0 to
                // Width then end at the cursor: with angle 0, base (0,0) and cursor (-5,3), X is
                // -5, so this branch is taken.
                if (((Location - Base).TransformBy(Matrix3d.Rotation(-angle / 180.0 * Math.PI, Vector3d.ZAxis, Base))).X < 0.0)
                {
                  return  Matrix3d.Rotation(angle / 180.0 * Math.PI, Vector3d.ZAxis, Location).PostMultiplyBy(Matrix3d.Displacement(Point3d.Origin.GetVectorTo(Location) - new Vector3d(Width, 0, 0)));
                }
                else //沿正方向指向点
                {
                    return Matrix3d.Rotation(angle / 180.0 * Math.PI, Vector3d.ZAxis, Location).PostMultiplyBy(Matrix3d.Displacement(Point3d.Origin.GetVectorTo(Location)));

                }
            }
        }
        /// <summary>
        /// Uses the same side test and shift as Transformation, but rotates about the origin with
        /// no move to Location, because the block insertion at Location supplies that translation.
        /// </summary>
        public Matrix3d BlockTransformation
        {
            get
            {
                if (((Location - Base).TransformBy(Matrix3d.Rotation(-angle / 180.0 * Math.PI, Vector3d.ZAxis, Base))).X < 0.0)
                    return Matrix3d.Rotation(angle / 180.0 * Math.PI, Vector3d.ZAxis, Point3d.Origin).PostMultiplyBy(Matrix3d.Displacement(new Vector3d(-Width, 0, 0)));
                else
                    return Matrix3d.Rotation(angle / 180.0 * Math.PI, Vector3d.ZAxis, Point3d.Origin);
            }
        }

        /// <summary>
        /// Changes the entity objects in place, which are the caller's own list items. Calling it
        /// twice would rotate and shift them twice.
        /// </summary>
        public void TransformBlkEntities()
        {
            Matrix3d mtx = BlockTransformation;
            foreach (Entity ent in mEntities)
            {

                ent.TransformBy(mtx);
            }
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts =
              new JigPromptPointOptions("\n指定标注位置:");
            opts.UseBasePoint = false;
            PromptPointResult res = prompts.AcquirePoint(opts);
            // Cancel or error ends the drag. A point equal to the last one within 1e-9 returns
            // NoChange, so the view is not redrawn needlessly.
            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            else if (!this.Location.IsEqualTo(res.Value, new Tolerance(1e-9, 1e-9)))
            {
                this.Location = res.Value;
                return SamplerStatus.OK;
            }
            return SamplerStatus.NoChange;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            Matrix3d mtx = this.Transformation;
            WorldGeometry geo = draw.Geometry;
            if (geo != null)
            {
                // The leader runs from the base to the cursor in world coordinates, outside the
                // label's transform.
                geo.WorldLine(this.Base, this.Location);
                // The label entities are drawn under the transform, and the matching pop restores
                // the stack for any later drawing.
                geo.PushModelTransform(mtx);
                foreach (Entity ent in this.mEntities)
                {
                    geo.Draw(ent);
                }
                geo.PopModelTransform();
            }
            return true;
        }
        public static bool Jig(Point3d basept,double angle, List<Entity> ents)
        {
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
              
                 Point3d cenPt = basept;
                  // The base point is mapped through the UCS the same way the jig's Base is, so
                  // the final leader starts where the preview line did.
                  cenPt=cenPt.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
             
             

                JigLabelOut jig = new JigLabelOut(basept, angle);
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    jig.AddEntity(ents);
                    // Drag keeps calling Sampler and WorldDraw until the user accepts or cancels.
                    PromptResult pr = doc.Editor.Drag(jig);
                    if (pr.Status == PromptStatus.OK)
                    {
                        BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                        BlockTableRecord model = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // The entities must be transformed before the block definition is built
                        // from the same list, so the definition carries the rotation and left
                        // shift.
                        jig.TransformBlkEntities();

                        ObjectId blkId = Draw.AddBlockTableRecord(db, "U12", ents);
                        ObjectId objid = Draw.InsertBlockInstance("U12", jig.Location,"");
                        Leader ld = new Leader();
                        ld.AppendVertex(cenPt);
                        ld.AppendVertex(jig.Location);
                        ld.HasArrowHead = false;
                        Draw.AppendEntity(ld);
                        ld.Annotation = objid;
                     

                    
                    }
                    else
                    {
                        // Returning here leaves the transaction uncommitted, and disposing it
                        // aborts any changes.
                        return false;
                    }
                    trans.Commit();
                    return true;
                }
            }
            catch (System.Exception ex) {
                // Any failure is reported on the command line and the drag is treated as not
                // accepted.
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + ex.Message);
                return false;
            }
        }
    }
}
