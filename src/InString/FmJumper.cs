/*
 * Draws a double-V rigid jumper in the active AutoCAD drawing, using sizes typed into this
 * WinForms dialog and four hanging points the user picks. btnDraw_Click builds one arm line and
 * one rounded-rectangle ring outline and tilts them with two rotations derived from the picked
 * points. It copies them with 180° turns about vertical axes to make the other three arms and
 * rings, then adds a bundle cross-section chosen by the split count. It appends everything in one
 * locked transaction and tags the four ring outlines through Common.ExDic. The text boxes are
 * filled from the 双V硬跳 INI section on Load and written back on FormClosed, so the last inputs
 * carry over to the next time the form opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using Application = System.Windows.Forms.Application;

namespace QUANORO.InString
{
    /// <summary>
    /// The controls are created and placed in InitializeComponent. The fields hold no drawing state
    /// between clicks, because every click reparses all text boxes.
    /// </summary>
    public class FmJumper : System.Windows.Forms.Form
    {
        #region
        private Label label1;
        /// <summary>
        /// Each text box holds a raw string that btnDraw_Click parses on every click. The same box
        /// is the value source for the INI read on Load and the write on FormClosed.
        /// </summary>
        private TextBox txtArmL;
        private Label label2;
        private TextBox txtHengL;
        private TextBox txtDownL;
        private Label label3;
        private TextBox txtSpace;
        private Label label4;
        private TextBox txtTubeL;
        private Label label5;
        private TextBox txtJunR;
        private Label label6;
        private TextBox txtJunW;
        private Label label7;
        private TextBox txtJunL;
        private Label label8;
        private TextBox txtJunH;
        private Label label9;
        private Button btnDraw;
        private TextBox txtSplitNum;
        private Label label10;
        private TextBox txtSplitSpace;
        private Label label11;
        private System.ComponentModel.IContainer components = null;
        #endregion

        public FmJumper()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Every box is parsed before the document is locked or any point is prompted. An empty or
        /// non-numeric field throws FormatException here, before the drawing is touched.
        /// </summary>
        private void btnDraw_Click(object sender, EventArgs e)
        {
            double armL = Double.Parse(txtArmL.Text);     //双V硬跳肢长
            double hengL = Double.Parse(txtHengL.Text);   //双V硬跳横档长
            double junH = Double.Parse(txtJunH.Text);     //均压环位置
            double junL = Double.Parse(txtJunL.Text);     //均压环长
            double junW = Double.Parse(txtJunW.Text);     //均压环宽
            double junR = Double.Parse(txtJunR.Text);     //均压环倒角
            int splitNum = Int32.Parse(txtSplitNum.Text);   //分裂数
            double splitSpace = Double.Parse(txtSplitSpace.Text);   //分裂间距
            double downL = Double.Parse(txtDownL.Text);   //下金具长
            double tubeL = Double.Parse(txtTubeL.Text);   //硬跳长
            double space = Double.Parse(txtSpace.Text); //硬跳挂点间距

            // Uses whichever drawing is active at the moment of the click. Model space of that
            // drawing receives all new entities.
            Document acDoc = AcAp.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            // Writing to the drawing from a form event needs the document locked, until the
            // transaction ends.
            using (acDoc.LockDocument())
            using (Transaction trans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTable acBlkTbl = trans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                // Model space is opened for write because the entities are appended to it at the
                // end of this transaction.
                BlockTableRecord acBlkTblRec = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Editor ed = acDoc.Editor;
                // Collects every new entity so that all of them are appended in one pass just
                // before the commit.
                List<Entity> entities = new List<Entity>();
                PromptPointOptions ppo1 = new PromptPointOptions("选择小号侧挂点1：\n");
                PromptPointOptions ppo2 = new PromptPointOptions("选择小号侧挂点2：\n");
                PromptPointOptions ppo3 = new PromptPointOptions("选择大号侧挂点1：\n");
                PromptPointOptions ppo4 = new PromptPointOptions("选择大号侧挂点2：\n");
                // The picking order matters: pt1/pt2 are the small-side pair and pt3/pt4 the large
                // side. The pt1→pt3 direction is the first tilt axis, and the midpoint of pt1 and
                // pt4 centres the large-side copy.
                // A cancelled point ends here, with nothing drawn.
                PromptPointResult r1 = ed.GetPoint(ppo1);
                if (r1.Status != PromptStatus.OK) return;
                PromptPointResult r2 = ed.GetPoint(ppo2);
                if (r2.Status != PromptStatus.OK) return;
                PromptPointResult r3 = ed.GetPoint(ppo3);
                if (r3.Status != PromptStatus.OK) return;
                PromptPointResult r4 = ed.GetPoint(ppo4);
                if (r4.Status != PromptStatus.OK) return;
                Point3d pt1 = r1.Value;
                Point3d pt2 = r2.Value;
                Point3d pt3 = r3.Value;
                Point3d pt4 = r4.Value;

                // The gap between the two small-side points feeds the arm angle deltaAngle below.
                double initJumperL = pt1.DistanceTo(pt2);     //跳间距
                // The ring centre sits junH straight down world Z from pt1, while the arm starts
                // vertical with length armL. Both get tilted later, so they are built in this
                // untilted pose.
                Point3d p1 = pt1.Add(new Vector3d(0, 0, -junH));

                Point3d p2 = pt1.Add(new Vector3d(0, 0, -armL));
                Point3dCollection p_c = new Point3dCollection();
                Point3dCollection p_c2 = new Point3dCollection();

                Point3d p_center = p1;
                // Both offsets are zero, so p_center2 and p_center3 equal p_center, and p_c and
                // p_c2 receive identical points.
                Point3d p_center2 = p_center.Add(new Vector3d(0, 0, 0));
                Point3d p_center3 = p_center.Add(new Vector3d(0, 0, 0));

                // These are the centre offsets of the four corner arcs of a rounded rectangle that
                // is junW wide in X and junL long in Y. Example: junW=400, junL=600, junR=50 gives
                // x0=150 and y0=250.
                double p_line_x0 = junW / 2 - junR;
                double p_line_y0 = junL / 2 - junR;
                int angle;
                // Takes 36 steps of 10°, 9 per corner. The arc centre switches by quadrant: 0–80°
                // uses (+x0,+y0), 90–170° uses (+x0,−y0), 180–260° uses (−x0,−y0), and 270–350°
                // uses (−x0,+y0). With the example numbers, step 0 gives (150,300) and step 9
                // gives (200,−250) relative to the centre.
                for (angle = 0; angle < 36; angle++)
                {
                    // Converts the step to radians. Sin gives the X offset and Cos the Y offset,
                    // so the outline is traced clockwise from +Y in plan.
                    double temp_angle = angle * 10.0 / 180 * Math.PI;
                    if (angle < 9)
                    {
                        p_c.Add(new Point3d(p_center2.X + p_line_x0 + Math.Sin(temp_angle) * junR, p_center2.Y + p_line_y0 + Math.Cos(temp_angle) * junR, p_center2.Z));
                        p_c2.Add(new Point3d(p_center3.X + p_line_x0 + Math.Sin(temp_angle) * junR, p_center3.Y + p_line_y0 + Math.Cos(temp_angle) * junR, p_center3.Z));
                    }
                    else if (angle < 18)
                    {
                        p_c.Add(new Point3d(p_center2.X + p_line_x0 + Math.Sin(temp_angle) * junR, p_center2.Y - p_line_y0 + Math.Cos(temp_angle) * junR, p_center2.Z));
                        p_c2.Add(new Point3d(p_center3.X + p_line_x0 + Math.Sin(temp_angle) * junR, p_center3.Y - p_line_y0 + Math.Cos(temp_angle) * junR, p_center3.Z));

                    }
                    else if (angle < 27)
                    {
                        p_c.Add(new Point3d(p_center2.X - p_line_x0 + Math.Sin(temp_angle) * junR, p_center2.Y - p_line_y0 + Math.Cos(temp_angle) * junR, p_center2.Z));
                        p_c2.Add(new Point3d(p_center3.X - p_line_x0 + Math.Sin(temp_angle) * junR, p_center3.Y - p_line_y0 + Math.Cos(temp_angle) * junR, p_center3.Z));

                    }
                    else if (angle < 36)
                    {
                        p_c.Add(new Point3d(p_center2.X - p_line_x0 + Math.Sin(temp_angle) * junR, p_center2.Y + p_line_y0 + Math.Cos(temp_angle) * junR, p_center2.Z));
                        p_c2.Add(new Point3d(p_center3.X - p_line_x0 + Math.Sin(temp_angle) * junR, p_center3.Y + p_line_y0 + Math.Cos(temp_angle) * junR, p_center3.Z));

                    }
                }
                Entity LeftLine = new Line(pt1, p2);
                // The closed flag joins the last corner point back to the first. The ring lies
                // flat at p1's height until it is rotated.
                Entity LeftJunLoop = new Polyline3d(Poly3dType.SimplePoly, p_c, true);
                List<string> exList = new List<string>();
                // This one-entry list is attached to each of the four ring outlines after they are
                // in the database.
                exList.Add("类型:0");


                // Makes the arm's horizontal run equal half the picked gap minus half the
                // crossbar. Example: initJumperL=1000, hengL=400, armL=600 gives
                // acos(300/600)=60°, so the vertical arm turns by 90°−60°=30°. If the ratio is
                // outside −1..1, Math.Acos returns NaN and every point built from it is NaN.
                double deltaAngle = Math.Acos((initJumperL / 2 - hengL / 2) / armL);
                // The axis is pt3→pt1 through pt1, so the tilt direction depends on which pair was
                // picked first.
                Matrix3d m_rotateBeforeLeft = Matrix3d.Rotation(Math.PI / 2 - deltaAngle, new Vector3d(pt1.X - pt3.X, pt1.Y - pt3.Y, pt1.Z - pt3.Z), pt1);
                LeftLine.TransformBy(m_rotateBeforeLeft);
                LeftJunLoop.TransformBy(m_rotateBeforeLeft);

                // A half turn about the vertical through the pt1–pt2 midpoint moves the left arm
                // and ring to pt2's side in plan. The copy then leans back toward the middle.
                Matrix3d m_rotate = Matrix3d.Rotation(Math.PI, new Vector3d(0, 0, 1), Common.Base.MidPoint(pt1, pt2));
                Entity RightLine = LeftLine.GetTransformedCopy(m_rotate);
                Entity RightJLoop = LeftJunLoop.GetTransformedCopy(m_rotate);

                //计算垂线
                Vector3d lineVec = pt2 - pt1; //线长的方向
                // Computes the arm's lower end directly from the angle instead of reading it from
                // the rotated line. With the example numbers, it is 519.6 down and 300 along
                // pt1→pt2.
                Point3d strPt1 = pt1.Add(new Vector3d(0, 0, -armL * Math.Sin(deltaAngle)));
                strPt1 = strPt1.Add(lineVec.GetNormal() * armL * Math.Cos(deltaAngle));
                strPt1.TransformBy(m_rotateBeforeLeft);
                // The crossbar runs hengL further along the same direction. Example: 300+400=700
                // from pt1, which is 1000−300, where the mirrored arm ends.
                Point3d strPt2 = strPt1.Add(lineVec.GetNormal() * hengL);
                Entity middleLine = new Line(strPt1, strPt2);
                Point3d mPt1 = Common.Base.MidPoint(strPt1, strPt2);
                // The lower fitting hangs downL straight down from the crossbar midpoint. Its end
                // is the attachment point used for the tube below.
                Point3d mPt2 = mPt1.Add(new Vector3d(0, 0, -downL));
                Entity middleDownLine = new Line(mPt1, mPt2);

                // The span between the small-side and large-side first points.
                double initJumperL2 = pt1.DistanceTo(pt3);

                // The denominator is the drop from pt1 to the bottom of the lower fitting, and the
                // numerator is how far that bottom must swing so the two sides' bottoms end up
                // space apart. Example: space=3000, initJumperL2=2000, drop 519.6+480=999.6 gives
                // asin(500/999.6)≈30°. A ratio outside −1..1 yields NaN.
                double deltaAngle2 = Math.Asin((space / 2 - initJumperL2 / 2) / (armL * Math.Sin(deltaAngle) + downL));
                // Swings the whole small-side assembly about the pt2→pt1 axis through pt2. All six
                // entities must be transformed together so they stay joined.
                Matrix3d m_rotateBeforeMiddle = Matrix3d.Rotation(deltaAngle2, new Vector3d(pt1.X - pt2.X, pt1.Y - pt2.Y, pt1.Z - pt2.Z), pt2);
                LeftLine.TransformBy(m_rotateBeforeMiddle);
                LeftJunLoop.TransformBy(m_rotateBeforeMiddle);
                RightLine.TransformBy(m_rotateBeforeMiddle);
                RightJLoop.TransformBy(m_rotateBeforeMiddle);
                middleLine.TransformBy(m_rotateBeforeMiddle);
                middleDownLine.TransformBy(m_rotateBeforeMiddle);

                // A half turn about the vertical through the pt1–pt4 midpoint creates the
                // large-side copy. It lands on pt3/pt4 only when the four picks are laid out
                // symmetrically in plan.
                Matrix3d m_rotate2 = Matrix3d.Rotation(Math.PI, new Vector3d(0, 0, 1), Common.Base.MidPoint(pt1, pt4));
                Entity LeftLine2 = LeftLine.GetTransformedCopy(m_rotate2);
                Entity RightLine2 = RightLine.GetTransformedCopy(m_rotate2);

                Entity LeftJLoop2 = LeftJunLoop.GetTransformedCopy(m_rotate2);
                Entity RightJLoop2 = RightJLoop.GetTransformedCopy(m_rotate2);

                Entity middleLine2 = middleLine.GetTransformedCopy(m_rotate2);
                Line mm1 = middleDownLine as Line;
                Line mm2 = middleDownLine.GetTransformedCopy(m_rotate2) as Line;
                // The bottoms of the two lower fittings. v points from the large-side bottom
                // toward the small-side bottom.
                Point3d mStartPt = mm1.EndPoint;
                Point3d mEndPt = mm2.EndPoint;
                Vector3d v = mStartPt - mEndPt;
                // Both ends move outward by (tubeL−space)/2: the start along v, and the end
                // against v. If the bottoms are space apart, TMStartPt–TMEndPt is tubeL long.
                // Example: tubeL=3400, space=3000 extends each end by 200.
                Point3d TMStartPt = mStartPt.Add(v.GetNormal() * (tubeL - space) / 2);
                Point3d TMEndPt = mEndPt.Add(v.GetNormal() * (space - tubeL) / 2);
                // rectParm1=1 and rectParm2=0 put the second axis of every cross-section on world
                // Z, so sections lie in the world XZ plane through startPoint.
                int rectParm1 = 1, rectParm2 = 0;
                Point3d startPoint = TMStartPt;

                #region 绘制金具类型
                // Split count 1, and any count other than 2, 3, 4, 6 or 8, adds no section lines.
                if (splitNum == 1)
                {

                }
                else if (splitNum == 2)
                {
                    // Draws a vertical segment splitSpace long, centred on startPoint.
                    Point3d s_p1 = new Point3d(startPoint.X, startPoint.Y - rectParm2 * splitSpace / 2, startPoint.Z - rectParm1 * splitSpace / 2);
                    Point3d s_p2 = new Point3d(startPoint.X, startPoint.Y + rectParm2 * splitSpace / 2, startPoint.Z + rectParm1 * splitSpace / 2);
                    entities.Add(new Line(s_p1, s_p2));
                }
                else if (splitNum == 3)
                {
                    // Draws an equilateral triangle of side splitSpace. The apex is splitSpace/√3
                    // above the centre and the base is splitSpace/√12 below it. Example: 450 gives
                    // 259.8 up, 129.9 down and a base of ±225 in X.
                    Point3d s_p1 = new Point3d(startPoint.X, startPoint.Y + rectParm2 * splitSpace / Math.Sqrt(3), startPoint.Z + rectParm1 * splitSpace / Math.Sqrt(3));
                    Point3d s_p2 = new Point3d(startPoint.X - splitSpace / 2, startPoint.Y - rectParm2 * splitSpace / Math.Sqrt(12), startPoint.Z - rectParm1 * splitSpace / Math.Sqrt(12));
                    Point3d s_p3 = new Point3d(startPoint.X + splitSpace / 2, startPoint.Y - rectParm2 * splitSpace / Math.Sqrt(12), startPoint.Z - rectParm1 * splitSpace / Math.Sqrt(12));
                    entities.Add(new Line(s_p1, s_p2));
                    entities.Add(new Line(s_p3, s_p2));
                    entities.Add(new Line(s_p1, s_p3));
                }
                else if (splitNum == 4)
                {
                    // The corners of a square of side splitSpace. Only its two diagonals, p1–p4
                    // and p3–p2, are drawn.
                    Point3d s_p1 = new Point3d(startPoint.X - splitSpace / 2, startPoint.Y - rectParm2 * splitSpace / 2, startPoint.Z - rectParm1 * splitSpace / 2);
                    Point3d s_p2 = new Point3d(startPoint.X - splitSpace / 2, startPoint.Y + rectParm2 * splitSpace / 2, startPoint.Z + rectParm1 * splitSpace / 2);
                    Point3d s_p3 = new Point3d(startPoint.X + splitSpace / 2, startPoint.Y - rectParm2 * splitSpace / 2, startPoint.Z - rectParm1 * splitSpace / 2);
                    Point3d s_p4 = new Point3d(startPoint.X + splitSpace / 2, startPoint.Y + rectParm2 * splitSpace / 2, startPoint.Z + rectParm1 * splitSpace / 2);
                    entities.Add(new Line(s_p1, s_p4));
                    entities.Add(new Line(s_p3, s_p2));
                }
                else if (splitNum == 6)
                {
                    Point3d s_p1 = new Point3d(startPoint.X - splitSpace, startPoint.Y, startPoint.Z);
                    Point3d s_p2 = new Point3d(startPoint.X + splitSpace, startPoint.Y, startPoint.Z);
                    Point3d s_p3 = new Point3d(startPoint.X - splitSpace / 2, startPoint.Y - rectParm2 * splitSpace * Math.Sqrt(3) / 2, startPoint.Z - rectParm1 * splitSpace * Math.Sqrt(3) / 2);
                    Point3d s_p4 = new Point3d(startPoint.X + splitSpace / 2, startPoint.Y - rectParm2 * splitSpace * Math.Sqrt(3) / 2, startPoint.Z - rectParm1 * splitSpace * Math.Sqrt(3) / 2);
                    Point3d s_p5 = new Point3d(startPoint.X - splitSpace / 2, startPoint.Y + rectParm2 * splitSpace * Math.Sqrt(3) / 2, startPoint.Z + rectParm1 * splitSpace * Math.Sqrt(3) / 2);
                    Point3d s_p6 = new Point3d(startPoint.X + splitSpace / 2, startPoint.Y + rectParm2 * splitSpace * Math.Sqrt(3) / 2, startPoint.Z + rectParm1 * splitSpace * Math.Sqrt(3) / 2);
                    Line Line1 = new Line(s_p1, s_p2);
                    Line Line2 = new Line(s_p3, s_p6);
                    Line Line3 = new Line(s_p4, s_p5);
                    // Shifts the three diagonals by TMEndPt−TMStartPt to repeat the section at the
                    // far end of the tube.
                    Matrix3d m = Matrix3d.Displacement(TMEndPt - TMStartPt);
                    Entity Line11 = Line1.GetTransformedCopy(m);
                    Entity Line22 = Line2.GetTransformedCopy(m);
                    Entity Line33 = Line3.GetTransformedCopy(m);
                    Point3dCollection temp = new Point3dCollection();
                    temp.Add(Line1.StartPoint);
                    temp.Add((Line11 as Line).StartPoint);
                    // Line44 joins vertex s_p1 to its copy at the far end. It is the first
                    // lengthwise line.
                    Entity Line44 = new Polyline3d(Poly3dType.SimplePoly, temp, false);
                    // Each copy is the previous one turned 60° about the TMStartPt→TMEndPt axis,
                    // so five copies give six lengthwise lines spaced 60° around that axis.
                    Matrix3d m2 = Matrix3d.Rotation(Math.PI / 3, TMEndPt - TMStartPt, TMStartPt);
                    Entity Line111 = Line44.GetTransformedCopy(m2);
                    Entity Line333 = Line111.GetTransformedCopy(m2);
                    Entity Line444 = Line333.GetTransformedCopy(m2);
                    Entity Line555 = Line444.GetTransformedCopy(m2);
                    Entity Line666 = Line555.GetTransformedCopy(m2);

                    entities.Add(Line1);
                    entities.Add(Line2);
                    entities.Add(Line3);
                    entities.Add(Line11);
                    entities.Add(Line22);
                    entities.Add(Line33);
                    entities.Add(Line44);
                    entities.Add(Line111);
                    entities.Add(Line333);
                    entities.Add(Line444);
                    entities.Add(Line555);
                    entities.Add(Line666);
                }
                else if (splitNum == 8)
                {
                    double parm = splitSpace / 2;
                    // For a regular octagon of side splitSpace, parm is half the side and parm2 is
                    // the apothem. Example: 400 gives parm=200 and parm2≈482.8. The four lines
                    // join opposite vertices.
                    double parm2 = (splitSpace / 2) / Math.Tan(22.5 * Math.PI / 180);
                    Point3d p_75 = new Point3d(startPoint.X + parm, startPoint.Y + rectParm2 * parm2, startPoint.Z + rectParm1 * parm2);
                    Point3d p_76 = new Point3d(startPoint.X + parm2, startPoint.Y + rectParm2 * parm, startPoint.Z + rectParm1 * parm);
                    Point3d p_77 = new Point3d(startPoint.X + parm2, startPoint.Y - rectParm2 * parm, startPoint.Z - rectParm1 * parm);
                    Point3d p_78 = new Point3d(startPoint.X + parm, startPoint.Y - rectParm2 * parm2, startPoint.Z - rectParm1 * parm2);
                    Point3d p_79 = new Point3d(startPoint.X - parm, startPoint.Y - rectParm2 * parm2, startPoint.Z - rectParm1 * parm2);
                    Point3d p_80 = new Point3d(startPoint.X - parm2, startPoint.Y - rectParm2 * parm, startPoint.Z - rectParm1 * parm);
                    Point3d p_81 = new Point3d(startPoint.X - parm2, startPoint.Y + rectParm2 * parm, startPoint.Z + rectParm1 * parm);
                    Point3d p_82 = new Point3d(startPoint.X - parm, startPoint.Y + rectParm2 * parm2, startPoint.Z + rectParm1 * parm2);
                    entities.Add(new Line(p_75, p_79));
                    entities.Add(new Line(p_80, p_76));
                    entities.Add(new Line(p_81, p_77));
                    entities.Add(new Line(p_78, p_82));
                }
                // The arms, rings, crossbars and lower fittings of both sides are added after the
                // section lines.
                entities.Add(LeftLine);
                entities.Add(RightLine);
                entities.Add(RightLine2);
                entities.Add(LeftLine2);
                entities.Add(LeftJunLoop);
                entities.Add(RightJLoop);
                entities.Add(RightJLoop2);
                entities.Add(LeftJLoop2);
                entities.Add(middleLine);
                entities.Add(middleLine2);
                entities.Add(middleDownLine);
                entities.Add(mm2);
                #endregion

                // Each entity is appended to model space before AddNewlyCreatedDBObject, so the
                // transaction tracks it: commit keeps it and an abort discards it.
                foreach (Entity entity in entities)
                {
                    acBlkTblRec.AppendEntity(entity);
                    trans.AddNewlyCreatedDBObject(entity, true);
                }
                // Runs after the loop, when all four ring outlines are already in the database,
                // and gives each the same exList.
                QUANORO.Common.ExDic.SetExDic(LeftJunLoop, trans, exList);
                QUANORO.Common.ExDic.SetExDic(RightJLoop, trans, exList);
                QUANORO.Common.ExDic.SetExDic(RightJLoop2, trans, exList);
                QUANORO.Common.ExDic.SetExDic(LeftJLoop2, trans, exList);
                // Without Commit, disposing the transaction rolls back every append above.
                trans.Commit();
                // Marks the dialog result OK only after a completed draw. The earlier returns on
                // cancelled picks leave it unchanged.
                this.DialogResult = DialogResult.OK;
            }
            using (Transaction mTran = acCurDb.TransactionManager.StartTransaction())
            {
            }
        }

        /// <summary>
        /// Each box is filled from the 双V硬跳 section with "" as the default argument. Any exception
        /// is swallowed, so the form still opens with whatever was filled before the failure.
        /// </summary>
        private void FmJumper_Load(object sender, EventArgs e)
        {
            try
            {
                // The keys must match the ones written in FmJumper_FormClosed character for
                // character, including the trailing apostrophe on some, or values will not
                // round-trip.
                txtArmL.Text = INI.Read("双V硬跳", "肢长", "", Common.Base.IniPath);
                txtHengL.Text = INI.Read("双V硬跳", "横档长", "", Common.Base.IniPath);
                txtJunH.Text = INI.Read("双V硬跳", "均压环位置", "", Common.Base.IniPath);
                txtJunL.Text = INI.Read("双V硬跳", "均压环长", "", Common.Base.IniPath);
                txtJunW.Text = INI.Read("双V硬跳", "均压环宽'", "", Common.Base.IniPath);
                txtJunR.Text = INI.Read("双V硬跳", "均压环倒角", "", Common.Base.IniPath);
                txtSplitNum.Text = INI.Read("双V硬跳", "分裂数'", "", Common.Base.IniPath);
                txtSplitSpace.Text = INI.Read("双V硬跳", "分裂间距'", "", Common.Base.IniPath);
                txtDownL.Text = INI.Read("双V硬跳", "下金具长'", "", Common.Base.IniPath);
                txtTubeL.Text = INI.Read("双V硬跳", "硬跳长'", "", Common.Base.IniPath);
                txtSpace.Text = INI.Read("双V硬跳", "挂点间距'", "", Common.Base.IniPath);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Saves the current text as typed, even if it is not a valid number. Any failure while
        /// writing is ignored so closing is never blocked.
        /// </summary>
        private void FmJumper_FormClosed(object sender, FormClosedEventArgs e)
        {
            //写入窗体的数据
            try
            {
                INI.Write("双V硬跳", "肢长", txtArmL.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "横档长", txtHengL.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "均压环位置", txtJunH.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "均压环长", txtJunL.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "均压环宽'", txtJunW.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "均压环倒角", txtJunR.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "分裂数'", txtSplitNum.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "分裂间距'", txtSplitSpace.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "下金具长'", txtDownL.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "硬跳长'", txtTubeL.Text, Common.Base.IniPath);
                INI.Write("双V硬跳", "挂点间距'", txtSpace.Text, Common.Base.IniPath);
            }
            catch
            {
            }
        }

        #region
        /// <summary>
        /// 清理对象
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the components container, and the base Form disposes
            // the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmJumper));
            this.label1 = new System.Windows.Forms.Label();
            this.txtArmL = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtHengL = new System.Windows.Forms.TextBox();
            this.txtDownL = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSpace = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtTubeL = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtJunR = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtJunW = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtJunL = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtJunH = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btnDraw = new System.Windows.Forms.Button();
            this.txtSplitNum = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtSplitSpace = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "肢长";
            // 
            // txtArmL
            // 
            this.txtArmL.Location = new System.Drawing.Point(64, 4);
            this.txtArmL.Name = "txtArmL";
            this.txtArmL.Size = new System.Drawing.Size(56, 21);
            this.txtArmL.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "联板宽";
            // 
            // txtHengL
            // 
            this.txtHengL.Location = new System.Drawing.Point(64, 31);
            this.txtHengL.Name = "txtHengL";
            this.txtHengL.Size = new System.Drawing.Size(56, 21);
            this.txtHengL.TabIndex = 2;
            // 
            // txtDownL
            // 
            this.txtDownL.Location = new System.Drawing.Point(64, 58);
            this.txtDownL.Name = "txtDownL";
            this.txtDownL.Size = new System.Drawing.Size(56, 21);
            this.txtDownL.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 62);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "下金具长";
            // 
            // txtSpace
            // 
            this.txtSpace.Location = new System.Drawing.Point(64, 85);
            this.txtSpace.Name = "txtSpace";
            this.txtSpace.Size = new System.Drawing.Size(56, 21);
            this.txtSpace.TabIndex = 4;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 89);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "连接间距";
            // 
            // txtTubeL
            // 
            this.txtTubeL.Location = new System.Drawing.Point(64, 112);
            this.txtTubeL.Name = "txtTubeL";
            this.txtTubeL.Size = new System.Drawing.Size(56, 21);
            this.txtTubeL.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 116);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "钢管长";
            // 
            // txtJunR
            // 
            this.txtJunR.Location = new System.Drawing.Point(87, 287);
            this.txtJunR.Name = "txtJunR";
            this.txtJunR.Size = new System.Drawing.Size(44, 21);
            this.txtJunR.TabIndex = 11;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 291);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(71, 12);
            this.label6.TabIndex = 16;
            this.label6.Text = "均压环倒角K";
            // 
            // txtJunW
            // 
            this.txtJunW.Location = new System.Drawing.Point(75, 260);
            this.txtJunW.Name = "txtJunW";
            this.txtJunW.Size = new System.Drawing.Size(56, 21);
            this.txtJunW.TabIndex = 10;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 264);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 14;
            this.label7.Text = "均压环宽L";
            // 
            // txtJunL
            // 
            this.txtJunL.Location = new System.Drawing.Point(75, 233);
            this.txtJunL.Name = "txtJunL";
            this.txtJunL.Size = new System.Drawing.Size(56, 21);
            this.txtJunL.TabIndex = 9;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 237);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(59, 12);
            this.label8.TabIndex = 12;
            this.label8.Text = "均压环长H";
            // 
            // txtJunH
            // 
            this.txtJunH.Location = new System.Drawing.Point(75, 206);
            this.txtJunH.Name = "txtJunH";
            this.txtJunH.Size = new System.Drawing.Size(56, 21);
            this.txtJunH.TabIndex = 8;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 211);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 12);
            this.label9.TabIndex = 10;
            this.label9.Text = "均压环位置";
            // 
            // btnDraw
            // 
            this.btnDraw.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDraw.Location = new System.Drawing.Point(150, 226);
            this.btnDraw.Name = "btnDraw";
            this.btnDraw.Size = new System.Drawing.Size(55, 64);
            this.btnDraw.TabIndex = 12;
            this.btnDraw.Text = "绘制";
            this.btnDraw.UseVisualStyleBackColor = true;
            this.btnDraw.Click += new System.EventHandler(this.btnDraw_Click);
            // 
            // txtSplitNum
            // 
            this.txtSplitNum.Location = new System.Drawing.Point(64, 139);
            this.txtSplitNum.Name = "txtSplitNum";
            this.txtSplitNum.Size = new System.Drawing.Size(56, 21);
            this.txtSplitNum.TabIndex = 6;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 143);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.TabIndex = 19;
            this.label10.Text = "分裂数";
            // 
            // txtSplitSpace
            // 
            this.txtSplitSpace.Location = new System.Drawing.Point(64, 166);
            this.txtSplitSpace.Name = "txtSplitSpace";
            this.txtSplitSpace.Size = new System.Drawing.Size(56, 21);
            this.txtSplitSpace.TabIndex = 7;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(10, 170);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(53, 12);
            this.label11.TabIndex = 21;
            this.label11.Text = "分裂间距";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(139, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(215, 183);
            this.pictureBox1.TabIndex = 23;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(211, 193);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(276, 135);
            this.pictureBox2.TabIndex = 24;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(360, 4);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(127, 183);
            this.pictureBox3.TabIndex = 25;
            this.pictureBox3.TabStop = false;
            // 
            // FmJumper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(489, 336);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.txtSplitSpace);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.txtSplitNum);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.btnDraw);
            this.Controls.Add(this.txtJunR);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtJunW);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtJunL);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.txtJunH);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.txtTubeL);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtSpace);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtDownL);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtHengL);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtArmL);
            this.Controls.Add(this.label1);
            this.Name = "FmJumper";
            this.Text = "FmJumper";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FmJumper_FormClosed);
            this.Load += new System.EventHandler(this.FmJumper_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These are created in InitializeComponent with images read from the form's resources.
        /// They are display only and take no tab stop.
        /// </summary>
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        #endregion
    }
}
