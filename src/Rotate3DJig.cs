/*
 * An AutoCAD drag jig that rotates a selection about the world X, Y and Z axes through a picked
 * base point. Jig() gets the selection and point, opens each entity for write in one transaction,
 * and calls Editor.Drag again and again. On each pass Sampler stores the typed angle against the
 * current axis, and WorldDraw previews the entities under Transformation without changing them.
 * After three accepted inputs, TransformEntities applies that same matrix and the transaction
 * commits; any other outcome returns false without committing.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

public class Rotate3DJig : DrawJig
{
    private Autodesk.AutoCAD.Geometry.Point3d moveStartPnt;
    private Autodesk.AutoCAD.Geometry.Point3d moveEndPnt;
    private List<Entity> entities = new List<Entity>();
    /// <summary>
    /// Last angle value received, whatever the axis; it is kept only so Sampler can report NoChange
    /// when the same value repeats.
    /// </summary>
    private double angle;
    private double xrotateAngle;//旋转角度
    private double yrotateAngle;
    private double zrotateAngle;
    private double scaleFactor;//缩放比例
    /// <summary>
    /// Counts Drag results that were not keywords. Jig loops while step &lt;= totalStepNum, so
    /// three such results are needed and step ends at 4.
    /// </summary>
    private int step = 1;//操作步骤
    private int totalStepNum = 3;
    /// <summary>
    /// Chooses which of the three angles Sampler writes. It starts at X, changes on the X/Y/Z
    /// keywords and persists across Drag calls.
    /// </summary>
    Autodesk.AutoCAD.Geometry.Vector3d axis = Autodesk.AutoCAD.Geometry.Vector3d.XAxis;
    //当前拖动的轴
    // 构造函数
    public Rotate3DJig(Autodesk.AutoCAD.Geometry.Point3d basePnt)
    {
        moveStartPnt = basePnt;
        moveEndPnt = moveStartPnt;
        xrotateAngle = 0;
        yrotateAngle = 0;
        zrotateAngle = 0;
        scaleFactor = 1;
    }

    //计算变换
    public Autodesk.AutoCAD.Geometry.Matrix3d Transformation
    {
        get
        {
            // PostMultiplyBy multiplies on the right, so the result is S·Rx·Ry·Rz·D and a point is
            // displaced first, then turned about Z, Y and X, then scaled, all about moveEndPnt. As
            // shown, scaleFactor stays 1 and moveEndPnt equals moveStartPnt, so only the rotations
            // act. A Z angle of π/2 sends base+(1,0,0) to base+(0,1,0).
            Autodesk.AutoCAD.Geometry.Matrix3d scaleMat= Autodesk.AutoCAD.Geometry.Matrix3d.Scaling(this.scaleFactor, this.moveEndPnt);//缩放
            scaleMat = scaleMat.PostMultiplyBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(xrotateAngle, Vector3d.XAxis, moveEndPnt));

            scaleMat = scaleMat.PostMultiplyBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(yrotateAngle, Vector3d.YAxis, moveEndPnt));
            scaleMat = scaleMat.PostMultiplyBy(Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(zrotateAngle, Vector3d.ZAxis, moveEndPnt));
            return scaleMat.PostMultiplyBy(Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(moveStartPnt.GetVectorTo(moveEndPnt)));

        }
    }


    //添加带变换的实体
    public void AddEntity(Entity ent)
    {
        entities.Add(ent);
    }


    public void TransformEntities()
    {
        // Uses the same matrix as the last preview, so the stored geometry matches what was drawn;
        // the entities must already be open for write.
        Matrix3d mat = Transformation;
        foreach (Entity ent in entities)
        {
            ent.TransformBy(mat);
        }
    }

    //动态修改图形
    protected override bool WorldDraw(WorldDraw draw)
    {
        Matrix3d mat = Transformation;
        WorldGeometry geometry = draw.Geometry;
        if (geometry != null)
        {
            // Only the drawn image is transformed, not the entities. The pop restores the
            // transform stack for later drawing.
            geometry.PushModelTransform(mat);
            foreach (Entity ent in entities)
            {
                geometry.Draw(ent);
            }
            geometry.PopModelTransform();
        }
        return true;
    }


    //用户操作的捕捉
    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
        JigPromptAngleOptions pAngleOpts = new JigPromptAngleOptions();//Jig
        // Accept3dCoordinates lets a picked point define the angle, and NullResponseAccepted lets
        // Enter end the prompt.
        pAngleOpts.UserInputControls = (UserInputControls.Accept3dCoordinates
            | UserInputControls.NoNegativeResponseAccepted
            | UserInputControls.NullResponseAccepted//允许响应确定按钮的空输入
            );//可以接受点坐标，允许回车结束
        pAngleOpts.SetMessageAndKeywords("\nSpecify endpoint of arc or [X/Y/Z]: ", "X Y Z");
        PromptDoubleResult pAngleRes = prompts.AcquireAngle(pAngleOpts);
        // A keyword changes only the axis and leaves every angle as it is; Jig does not advance
        // step for it.
        if (pAngleRes.Status == PromptStatus.Keyword)
        {
            if (pAngleRes.StringResult == "X")
            {
                axis = Vector3d.XAxis;
            }
            else if (pAngleRes.StringResult == "Y")
            {
                axis = Vector3d.YAxis;
            }
            else if (pAngleRes.StringResult == "Z")
            {
                axis = Vector3d.ZAxis;
            }
            return SamplerStatus.OK;
        }
        else if (pAngleRes.Status == PromptStatus.OK)
        {
            // After typing Y and then 30 degrees, yrotateAngle holds the value in radians and the
            // other angles keep theirs.
            if (axis.Equals(Vector3d.XAxis)) xrotateAngle = pAngleRes.Value; else if (axis.Equals(Vector3d.YAxis)) yrotateAngle = pAngleRes.Value; else zrotateAngle = pAngleRes.Value;
            if (angle == pAngleRes.Value)
            {
                return SamplerStatus.NoChange;
            }
            else
            {
                angle = pAngleRes.Value;
                return SamplerStatus.OK;
            }
        }
        else
        {
            // Cancel, Enter and any other status end the drag; Jig then reaches its failure
            // branch.
            return SamplerStatus.Cancel;
        }

    }

    //调用jig的方法
    public static bool Jig()
    {
        try
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            PromptSelectionResult ssRes = doc.Editor.GetSelection();
            if (ssRes.Status != PromptStatus.OK)
            {
                return false;
            }


            PromptPointResult pointRes = doc.Editor.GetPoint("\nStart point:");
            if (pointRes.Status != PromptStatus.OK)
            {
                return false;
            }
            Point3d basePnt = pointRes.Value;
            // GetPoint returns UCS coordinates. Converting them to WCS matches the entities' world
            // coordinates and the world-axis rotations.
            basePnt = basePnt.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
            Rotate3DJig jig = new Rotate3DJig(basePnt);

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {

                foreach (ObjectId id in ssRes.Value.GetObjectIds())
                {
                    Entity entity = (Entity)trans.GetObject(id, OpenMode.ForWrite);
                    jig.AddEntity(entity);
                }
                //调用Jig进行拖动
                PromptResult Res;
                // Trace: OK makes step 2, keyword leaves 2, OK makes 3, OK makes 4, and the loop
                // exits. A Cancel also increments step but stops the loop.
                do
                {
                    Res = doc.Editor.Drag(jig);
                    if (Res.Status == PromptStatus.Keyword)
                    {
                    }
                    else
                    {
                        jig.step += 1;
                    }
                } while ((Res.Status == PromptStatus.OK || Res.Status == PromptStatus.Keyword) && jig.step <= jig.totalStepNum);
                // Both a final OK and exactly four steps are required, so a cancelled last drag is
                // rejected.
                if (Res.Status == PromptStatus.OK && jig.step == jig.totalStepNum + 1)
                {
                    jig.TransformEntities();
                }
                else
                {
                    // Returning inside the using disposes the transaction without Commit, so
                    // nothing is saved.
                    return false;
                }
                trans.Commit();
                return true;
            }
        }
        catch (System.Exception ex)
        {
            // An exception (an entity that cannot be opened for write, say) is shown on the command
            // line, and the caller gets false.
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\n" + ex.Message);
            return false;
        }
    }
}
