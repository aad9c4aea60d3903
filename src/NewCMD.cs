/*
 * Registers this tool set's commands with AutoCAD. Most of them run their body only after
 * Common.Authority.Validated() returns true. Many commands just open a form. The rest work on the
 * active document directly: they prompt through the Editor, open objects in a Transaction, append
 * new entities to model space or edit picked ones, then commit. Inputs come from point text files,
 * STL and model description files, a spreadsheet or picked entities, and become polyface meshes,
 * blocks, curves drawn by Draw helpers, distance labels or a rebuilt title block. The methods
 * share no fields, and ShowMyMenu links them only by building menu items that type these command
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Resources;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.LayerManager;
using QUANORO.Common;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using QUANORO.InString;
using GIM.Project;
using QUANORO.Forms;

namespace QUANORO
{
    /// <summary>
    /// Holds only command methods, which AutoCAD finds through their CommandMethod attributes. None
    /// of them reads or writes an instance field, so each command depends only on the open drawing
    /// and the user's answers.
    /// </summary>
    public class NewCMD
    {
        /// <summary>
        /// 绘制交跨图
        /// </summary>
        [CommandMethod("cross")]
        public void Cross()
        {
            // The command body runs only when Common.Authority.Validated() returns true; otherwise
            // this method does nothing further.
            if (Common.Authority.Validated())
            {
                // ShowDialog is modal, so the command does not return until the LineCross form is
                // closed, and whatever the form does happens before the command ends.
                LineCross f = new LineCross();
                f.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制交跨图加强版
        /// </summary>
        [CommandMethod("crossplus")]
        public void Crossplus()
        {
            if (Common.Authority.Validated())
            {
                // Same pattern as the cross command, with the LineCross2 form shown modally
                // instead.
                LineCross2 f = new LineCross2();
                f.ShowDialog();
            }
        }
        /// <summary>
        /// Builds a popup menu titled QUANORO-0.2 in the first loaded menu group, fills it with
        /// submenus whose items run the commands of this class, and puts it on the menu bar.
        /// </summary>
        [CommandMethod("SMM")]
        /// <summary>
        /// 显示菜单
        /// </summary>
        public void ShowMyMenu()
        {
            if (Common.Authority.Validated())
            {
                // The COM application object gives access to the menu API. MenuGroups.Item(0) is
                // the first loaded menu group, which receives the new popup menu.
                AcadApplication acadApp = Acad.AcadApplication as AcadApplication;
                //获得菜单组
                AcadMenuGroup acadMenuGroup = (AcadMenuGroup)acadApp.MenuGroups.Item(0);

                //菜单
                AcadPopupMenu acadPopupMenu = acadMenuGroup.Menus.Add("QUANORO-0.2");

                //一级菜单
                AcadPopupMenu acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "放置塔 ");
                // Passing Count + 1 as the index appends each item after those already there. The
                // third argument is the macro: a command name followed by a space, which AutoCAD
                // treats as Enter, so picking the item runs that command (jiubei here).
                AcadPopupMenuItem acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "酒杯塔", "jiubei ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "猫头塔", "maotou ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "干字塔", "ganzi ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "双回路塔", "shuanghui ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "单回路架构", "jiagou ");
                // acadMenu now holds the last item added, the 单回路架构 entry, so only that item of
                // this submenu gets the help text.
                acadMenu.HelpString = "放置塔";

                // Unlike the tower items, each catenary item below gets its own help string right
                // after it is added, because acadMenu is reassigned before each HelpString line.
                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "悬链线 ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "孤立档", "GLD ");
                acadMenu.HelpString = "绘制孤立档三维悬链线";
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "连续档", "LXD ");
                acadMenu.HelpString = "根据K值绘制连续档三维悬链线";
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "指定弧垂", "DSag ");
                acadMenu.HelpString = "根据指定弧垂，绘制三维悬链线";
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "二维", "XLX ");
                acadMenu.HelpString = "在XY平面，根据K值绘制连续档悬链线";

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "线路交跨 ");
                // Both crossing items run commands defined above in this class, cross and
                // crossplus, which open their forms modally.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "Hihgline 3D版", "cross ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "Hihgline 3D加强版", "crossplus ");

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "距离测量 ");
                // These three items run xlx-distance, point-to-line and line-to-block. Each of
                // those commands ends by drawing a label through Common.Base.DistanceLabel.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "悬链线间距", "xlx-distance ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "点到线距离", "point-to-line ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "线到实体距离", "line-to-block ");

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "图纸 ");

                // AutoCAD command names are not case-sensitive, so the S2ZSingle macro reaches the
                // command registered as S2Zsingle. For batch conversion the menu runs S2Znew, not
                // S2Z.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "施工图转竣工图(批量)", "S2Znew ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "施工图转竣工图(单个)", "S2ZSingle ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "平断面换图框", "PDMTK ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "塔基地形", "TJDX ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "钻孔", "GeoHole ");

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "相序 ");
                // InsertTA likewise reaches the command registered as InsertTa, and the other
                // three items here run the FmInsertTa and FmChooseLoop commands at the end of this
                // class.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "插入塔", "InsertTA ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "连线", "ConnectWire ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "平面图", "PlaneGraph ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "引出", "DrawOff ");

                // The separator splits the drawing groups above it from the operation, jumper and
                // GIM groups below it.
                acadPopupMenu.AddSeparator(acadPopupMenu.Count + 1);

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "操作 ");
                // topview and rot-3d are defined in this class. xxx runs Rotate3DJig.Jig, and yyy
                // runs the polyline jig near the end of the class.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "平面视图", "topview ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "三维旋转", "rot-3d ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "X轴旋转", "xxx ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "Y轴旋转", "yyy ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "Z轴旋转", "zzz ");

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "跳线 ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "导入塔-Mod", "tower-mod ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "跳线串", "jumper-string ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "耐张串", "tension-string ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "绘制跳线", "jumper-wire ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "绘制间隙球", "gap-sphere ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "显示/隐藏间隙球", "gap-sphere-on-off ");

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "耐张塔跳线 ");
                // The same tower-mod command is offered from both jumper submenus, so either entry
                // opens the same tower form.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "导入塔-Mod", "tower-mod ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "定位信息", "pos-info ");

                // The popup is placed at the end of the menu bar here. The GIM submenu below is
                // appended to the same popup object afterwards.
                acadPopupMenu.InsertInMenuBar(((AcadMenuBar)acadApp.MenuBar).Count + 1);

                acadEleMenu = acadPopupMenu.AddSubMenu(acadPopupMenu.Count + 1, "GIM ");
                // GIMString reads a .phm file, GIMString2 reads a .cbm file, and GIMPKGT calls the
                // parser on a fixed folder.
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "导入串", "GIMString ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "导入串2", "GIMString2 ");
                acadMenu = acadEleMenu.AddMenuItem(acadEleMenu.Count + 1, "GIM", "GIMPKGT ");
            }
        }

        /// <summary>
        /// Draws a temporary cross at a picked point, as a quick check of transient graphics.
        /// Nothing is written to the drawing.
        /// </summary>
        [CommandMethod("Test")]
        public void Test()
        {
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                PromptPointResult result = doc.Editor.GetPoint("\nPick point");
                // A cancelled or failed pick ends the command before anything is drawn.
                if (result.Status != PromptStatus.OK) return;
                Point3d pt = result.Value;
                // The four end points lie 20 units left, right, below and above the pick in X and
                // Y, and keep its Z. For a pick at (100, 50, 0) the arms run from (80, 50, 0) to
                // (120, 50, 0) and from (100, 30, 0) to (100, 70, 0).
                Point3d pt1 = new Autodesk.AutoCAD.Geometry.Point3d(pt.X - 20, pt.Y, pt.Z);
                Point3d pt2 = new Autodesk.AutoCAD.Geometry.Point3d(pt.X + 20, pt.Y, pt.Z);
                Point3d pt3 = new Autodesk.AutoCAD.Geometry.Point3d(pt.X, pt.Y - 20, pt.Z);
                Point3d pt4 = new Autodesk.AutoCAD.Geometry.Point3d(pt.X, pt.Y + 20, pt.Z);
                // The color is an AutoCAD Color Index value; 4 is cyan.
                int color = 4;
                // DrawVector makes transient graphics, here without highlighting. They vanish on
                // the next regen and are not entities in the database.
                doc.Editor.DrawVector(pt1, pt2, color, false);
                doc.Editor.DrawVector(pt3, pt4, color, false);
            }
        }

        /// <summary>
        /// 地形图
        /// </summary>
        [CommandMethod("TJDX")]
        public void TriangleNet()
        {
            // Reads points from a .dat file, triangulates them with Construction_TIN, and writes
            // every triangle into one polyface mesh in model space.
            if (Common.Authority.Validated())
            {
                // The user picks the point file. If the dialog is cancelled, nothing is read or
                // drawn.
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Title = "打开坐标文件";
                openFileDialog.Filter = "文本文档(*.dat) | *.dat";
                // Collects the parsed points. If the file has no usable lines, the list stays
                // empty and Construction_TIN receives it as is.
                PointList points = new PointList();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    using (StreamReader sr = new StreamReader(openFileDialog.FileName))
                    {
                        string line;
                        string[] str = new string[] { "" };
                        // Each line is split on commas, and fields 2, 3 and 4 (zero-based) become
                        // X, Y and Z. For the line "P1,,500.1,300.2,12.5", str[0] is "P1" and the
                        // point is (500.1, 300.2, 12.5).
                        while ((line = sr.ReadLine()) != null)
                        {
                            str = line.Split(new char[] { ',' });
                            // Lines with an empty first field, such as blank lines, are skipped.
                            // Any other line needs at least five fields with numbers in the last
                            // three; otherwise the index or float.Parse throws and the exception
                            // ends the command.
                            if (str[0] != "")
                            {
                                // float.Parse uses the current culture's number format, so the
                                // file's decimal separator must match that culture.
                                points.pointList.Add(new Point(float.Parse(str[2]), float.Parse(str[3]), float.Parse(str[4])));
                            }
                        }
                    }
                    // Triangle_const returns the triangle list. A null result skips all drawing,
                    // and the command ends with nothing added.
                    Construction_TIN tri = new Construction_TIN(points);
                    TriangleList tris = tri.Triangle_const();
                    if (tris != null)
                    {
                        Document doc = Acad.DocumentManager.MdiActiveDocument;
                        Database db = doc.Database;
                        using (doc.LockDocument())
                        using (Transaction trans = db.TransactionManager.StartTransaction())
                        {
                            // Model space is opened for write because the mesh is appended to it.
                            BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                            // The mesh is added to model space and to the transaction before any
                            // vertex, because vertices and face records are appended to a mesh
                            // that is already in the database.
                            PolyFaceMesh polyface = new PolyFaceMesh();
                            btr.AppendEntity(polyface);
                            trans.AddNewlyCreatedDBObject(polyface, true);

                            // Vertices are not shared. Each triangle adds its own three points, so
                            // a mesh of n triangles has 3n vertices, even where triangles meet.
                            Point3dCollection p3ds = new Point3dCollection();
                            for (int i = 0; i < tris.Count; i++)
                            {
                                Triangle tri2 = tris[i];
                                p3ds.Add(new Point3d(tri2.A.X, tri2.A.Y, tri2.A.Z));
                                p3ds.Add(new Point3d(tri2.B.X, tri2.B.Y, tri2.B.Z));
                                p3ds.Add(new Point3d(tri2.C.X, tri2.C.Y, tri2.C.Z));
                            }
                            foreach (Point3d pt in p3ds)
                            {
                                PolyFaceMeshVertex vertex = new PolyFaceMeshVertex(pt);
                                polyface.AppendVertex(vertex);
                                trans.AddNewlyCreatedDBObject(vertex, true);

                            }
                            for (int i = 0; i < tris.Count; i++)
                            {
                                // Face records use 1-based vertex numbers: triangle i owns
                                // vertices 3i+1 to 3i+3, and the fourth index repeats the first,
                                // which makes the face a triangle. For i = 2 the record is (7, 8,
                                // 9, 7). The short casts keep indices valid up to 32767; triangle
                                // i = 10921 already reaches 32766.
                                FaceRecord face = new FaceRecord((short)(i * 3 + 1), (short)(i * 3 + 2), (short)(i * 3 + 3), (short)(i * 3 + 1));
                                polyface.AppendFaceRecord(face);
                                trans.AddNewlyCreatedDBObject(face, true);
                            }
                            // Mesh, vertices and faces are committed together. If any step throws
                            // first, the using block ends the transaction without a commit.
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 导入串
        /// </summary>
        [CommandMethod("GIMString")]
        public void GIMString()
        {
            // Imports the solids named in a .phm file. For each solid name, the matching STL file
            // is turned into a block once per drawing, and a reference to that block is inserted
            // and moved by the solid's own matrix.
            if (Common.Authority.Validated())
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Title = "打开phm文件";
                dlg.Filter = "All files（*.*）|*.*|串三维模型(*.phm)|*.phm";
                dlg.RestoreDirectory = true;
                string strPath = "";
                string strStl = "";
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileInfo file = new FileInfo(dlg.FileName);
                    // The STL folder is the .phm file's folder with every "PHM" replaced by "STL".
                    // For a file in D:\job\PHM, the meshes are read from D:\job\STL. Replace is
                    // case-sensitive, so a folder named "phm" is left unchanged.
                    strStl = file.Directory.ToString().Replace("PHM", "STL");
                    strPath = dlg.FileName;
                    // Common.Base.GetFileEncodeType picks the encoding that the reader decodes the
                    // file with.
                    StreamReader sr = new StreamReader(strPath, QUANORO.Common.Base.GetFileEncodeType(strPath));
                    string line;
                    string[] str = new string[] { "" };
                    int number = 0;
                    // num is the index of the solid whose lines are awaited next. Solids are
                    // numbered from 0 in file order.
                    int num = 0;

                    Chuan c = new Chuan();
                    string solid = "";
                    string solidmat = "";

                    while ((line = sr.ReadLine()) != null)
                    {
                        // The count is the third space-separated token: "SOLIDS.NUM = 3" splits
                        // into "SOLIDS.NUM", "=" and "3", giving 3.
                        if (line.Contains("SOLIDS.NUM")) number = int.Parse(line.Split(new char[] { ' ' })[2]);
                        // Lines are matched by substring. While num is 0, a line containing
                        // "SOLID0" is kept as the current solid line until its material line
                        // arrives.
                        if (line.Contains("SOLID" + num.ToString()))
                        {
                            solid = line;
                        }
                        // A line containing "SOLIDMAT" plus the current index completes the pair:
                        // a ChuanSolid is built from both lines and num moves on. So each solid's
                        // line must come before its SOLIDMAT line, and solids must appear in index
                        // order from 0.
                        if (line.Contains("SOLIDMAT" + num.ToString()))
                        {
                            solidmat = line;
                            ChuanSolid solid2 = new ChuanSolid(solid, solidmat);
                            c.Solids.Add(solid2);
                            num++;
                        }
                    }
                    sr.Close();

                    // The document stays locked for the whole import, because several transactions
                    // follow for each solid.
                    DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                    Document doc = Acad.DocumentManager.MdiActiveDocument;
                    Database db = doc.Database;

                    foreach (ChuanSolid ss in c.Solids)
                    {
                        // Each solid may take three transactions: check for its block, build the
                        // block if missing, then insert a reference.
                        bool hasBlock = false;
                        using (Transaction trans = db.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // The block name is the solid's Name, so solids with the same name
                            // share one definition, and its STL file is read only once per
                            // drawing.
                            hasBlock = bt.Has(ss.Name);
                            trans.Commit();
                        }
                        if (hasBlock == false)
                        {
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                                // The STL path joins the folder and the solid name with "//". The
                                // name is used as the file name exactly as it appears.
                                string path = strStl + "//" + ss.Name;
                                // SharpSTL loads the triangles. If Triangles is null no block is
                                // made, the later check finds none, and nothing is inserted for
                                // this solid.
                                SharpSTL s = new SharpSTL(path);
                                if (s.Triangles != null)
                                {
                                    // The mesh is first built in model space, then handed to
                                    // Draw.AddBlockTableRecord, and then erased from model space.
                                    PolyFaceMesh polyface = new PolyFaceMesh();
                                    btr.AppendEntity(polyface);
                                    trans.AddNewlyCreatedDBObject(polyface, true);

                                    // Unlike TJDX, this mesh merges vertices. Each distinct point
                                    // gets the next 1-based number the first time it is seen, and
                                    // later triangles reuse that number. For triangles (A, B, C)
                                    // and (C, B, D), ids becomes 1, 2, 3, 3, 2, 4, and only four
                                    // vertices are added.
                                    Dictionary<Point3d, int> pt3d_id = new Dictionary<Point3d, int>();
                                    int c1 = 0;
                                    Point3dCollection p3ds = new Point3dCollection();
                                    // ids keeps three vertex numbers per triangle, in triangle
                                    // order, and the face loop below reads them back by position.
                                    List<int> ids = new List<int>();
                                    for (int i = 0; i < s.Triangles.Count; i++)
                                    {
                                        QUANORO.Common.Triangle tri2 = s.Triangles[i];
                                        // The same step is repeated for each of the three corners.
                                        // The dictionary's key equality decides which points count
                                        // as the same vertex.
                                        if (!pt3d_id.ContainsKey(tri2.Vertex1))
                                        {
                                            c1++;
                                            pt3d_id.Add(tri2.Vertex1, c1);
                                            ids.Add(c1);
                                            p3ds.Add(tri2.Vertex1);
                                        }
                                        else
                                        {
                                            ids.Add(pt3d_id[tri2.Vertex1]);
                                        }
                                        if (!pt3d_id.ContainsKey(tri2.Vertex2))
                                        {
                                            c1++;
                                            pt3d_id.Add(tri2.Vertex2, c1);
                                            ids.Add(c1);
                                            p3ds.Add(tri2.Vertex2);
                                        }
                                        else
                                        {
                                            ids.Add(pt3d_id[tri2.Vertex2]);
                                        }
                                        if (!pt3d_id.ContainsKey(tri2.Vertex3))
                                        {
                                            c1++;
                                            pt3d_id.Add(tri2.Vertex3, c1);
                                            ids.Add(c1);
                                            p3ds.Add(tri2.Vertex3);
                                        }
                                        else
                                        {
                                            ids.Add(pt3d_id[tri2.Vertex3]);
                                        }
                                    }

                                    // p3ds is filled in the order the numbers were handed out, so
                                    // vertex k of the mesh is the point numbered k.
                                    foreach (Point3d pt in p3ds)
                                    {
                                        PolyFaceMeshVertex vertex = new PolyFaceMeshVertex(pt);
                                        polyface.AppendVertex(vertex);
                                        trans.AddNewlyCreatedDBObject(vertex, true);

                                    }
                                    for (int i = 0; i < s.Triangles.Count; i++)
                                    {
                                        // Triangle i reads ids[3i] to ids[3i+2], with the first
                                        // repeated as the fourth index to close a triangular face.
                                        FaceRecord face = new FaceRecord((short)ids[i * 3], (short)ids[i * 3 + 1], (short)ids[i * 3 + 2], (short)ids[i * 3]);
                                        polyface.AppendFaceRecord(face);
                                        trans.AddNewlyCreatedDBObject(face, true);
                                    }

                                    List<Entity> ents = new List<Entity>();
                                    ents.Add(polyface);
                                    // The mesh goes into a block definition named after the solid.
                                    // The mesh in model space is then erased, so only the block is
                                    // left for the reference below.
                                    Draw.AddBlockTableRecord(db, ss.Name, ents);
                                    polyface.Erase();
                                    trans.Commit();
                                }
                            }
                        }
                        // The check is repeated because the block may just have been created. It
                        // therefore covers both a new definition and one already in the drawing.
                        using (Transaction trans = db.TransactionManager.StartTransaction())
                        {
                            BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            hasBlock = bt.Has(ss.Name);
                            trans.Commit();
                        }
                        if (hasBlock == true)
                        {
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                                // Each reference is inserted at the origin and placed only through
                                // the solid's matrix.
                                BlockReference br = new BlockReference(new Point3d(0, 0, 0), bt[ss.Name]);
                                btr.AppendEntity(br);
                                trans.AddNewlyCreatedDBObject(br, true);
                                try
                                {
                                    // If the matrix cannot be applied, the exception is dropped
                                    // and the reference stays at the origin, untransformed.
                                    br.TransformBy(ss.Matrix3d);
                                }
                                catch
                                {
                                }
                                trans.Commit();
                            }
                        }
                    }
                    // The lock taken before the loop is released once all solids have been
                    // handled.
                    docLock.Dispose();
                }
            }
        }
        /// <summary>
        /// 导入串2
        /// </summary>
        [CommandMethod("GIMString2")]
        public void GIMString2()
        {
            // Imports the models listed by a .cbm file through the DEV, PHM and MOD folders beside
            // it. The transforms met at each level are collected and passed to GIMModel.InsertSTL.
            if (Common.Authority.Validated())
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Title = "打开cbm文件";
                dlg.Filter = "串三维模型(*.cbm)|*.cbm";
                dlg.RestoreDirectory = true;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    FileInfo file = new FileInfo(dlg.FileName);
                    // The three sibling folders come from replacing "CBM" in the .cbm file's
                    // folder path. For D:\job\CBM they are D:\job\DEV\, D:\job\PHM\ and
                    // D:\job\MOD\.
                    string pathDev = file.Directory.FullName.Replace("CBM", "DEV") + "\\";
                    string pathPhm = file.Directory.FullName.Replace("CBM", "PHM") + "\\";
                    string pathMod = file.Directory.FullName.Replace("CBM", "MOD") + "\\";
                    // TowerDevice reads the chosen file. Its Matrix is the outermost transform,
                    // and its Pointer names the DEV file to read next.
                    TowerDevice dy = new TowerDevice(dlg.FileName);
                    Matrix3d m1 = dy.Matrix;
                    Dev d1 = new Dev(file.Directory.FullName.Replace("CBM", "DEV") + "\\" + dy.Pointer);
                    // A DEV file that lists no models gives nothing to import, and the command
                    // ends quietly.
                    if (d1.ModelNum > 0)
                    {
                        foreach (SolidModel sm in d1.SolidModels)
                        {
                            // Each model is tried on its own. Any exception, such as a missing
                            // file or an empty solid list, skips that model and the loop goes on.
                            try
                            {
                                // The list is built outer to inner: the tower matrix, then the
                                // model's matrix, then the first PHM solid's matrix. Identity
                                // matrices are left out, so the list may be empty.
                                List<Matrix3d> matrixes = new List<Matrix3d>();
                                if (!m1.Equals(Matrix3d.Identity)) matrixes.Add(m1);
                                // The model's own DEV file is read only for the name of its first
                                // solid's PHM file.
                                Dev d3 = new Dev(pathDev + sm.Model);
                                if (!sm.Matrix.Equals(Matrix3d.Identity)) matrixes.Add(sm.Matrix);
                                Phm p2 = new Phm(pathPhm + d3.SolidModels[0].Model);
                                if (!p2.SolidModels[0].Matrix.Equals(Matrix3d.Identity)) matrixes.Add(p2.SolidModels[0].Matrix);
                                // The MOD file named by the first PHM solid is inserted under that
                                // same name, with the collected matrices in the order above.
                                GIMModel.InsertSTL(pathMod + p2.SolidModels[0].Model, p2.SolidModels[0].Model, matrixes);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Measures the shortest distance between two picked curves and labels it. It handles two
        /// 3D polylines, or a Line and a 3D polyline picked in either order.
        /// </summary>
        [CommandMethod("xlx-distance")]
        public void XLXDistance()
        {
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                Editor ed;
                Database db = doc.Database;
                // One transaction, used only for reading, serves the whole command. It is
                // committed at the end whether or not anything was measured.
                Transaction trans = db.TransactionManager.StartTransaction();

                if (doc != null)
                {
                    ed = doc.Editor;
                    PromptEntityOptions Opts1 = new PromptEntityOptions("选择第一条悬链线：");
                    Opts1.SetRejectMessage("\n所选对象非悬链线！");
                    Opts1.AddAllowedClass(typeof(Polyline3d), false);
                    // The first pick also allows block references, but a block reference matches
                    // none of the type cases below, so it yields no label.
                    Opts1.AddAllowedClass(typeof(BlockReference), false);
                    Opts1.AddAllowedClass(typeof(Line), false);
                    PromptEntityResult Res1 = ed.GetEntity(Opts1);
                    PromptEntityOptions Opts2 = new PromptEntityOptions("选择第二条悬链线：");
                    Opts2.SetRejectMessage("\n所选对象非悬链线！");
                    Opts2.AddAllowedClass(typeof(Polyline3d), false);
                    Opts2.AddAllowedClass(typeof(Line), false);
                    PromptEntityResult Res2 = ed.GetEntity(Opts2);
                    // The single & evaluates both sides. Both picks must have succeeded before
                    // either object is opened.
                    if (Res1.Status == PromptStatus.OK & Res2.Status == PromptStatus.OK)
                    {
                        DBObject dbo1 = trans.GetObject(Res1.ObjectId, OpenMode.ForRead);
                        DBObject dbo2 = trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                        // GetType() is compared exactly, so only objects whose runtime type is
                        // Polyline3d or Line fall into these cases.
                        if (dbo1.GetType() == typeof(Polyline3d) && dbo2.GetType() == typeof(Polyline3d))
                        {
                            Polyline3d wire1 = (Polyline3d)trans.GetObject(Res1.ObjectId, OpenMode.ForRead);
                            Polyline3d wire2 = (Polyline3d)trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                            if (wire1 != null & wire2 != null)
                            {
                                Point3d p1 = Point3d.Origin;
                                Point3d p2 = Point3d.Origin;
                                // MinDistance returns the distance and writes the two closest
                                // points into p1 and p2. DistanceLabel then draws the label
                                // between those points.
                                double dis = Common.Base.MinDistance(wire1, wire2, ref p1, ref p2);
                                Common.Base.DistanceLabel(doc, p1, p2, dis);
                            }
                        }
                        // For a Line and a 3D polyline, MinDistance takes the polyline first
                        // whichever was picked first, so both pick orders lead to the same call.
                        if (dbo1.GetType() == typeof(Line) && dbo2.GetType() == typeof(Polyline3d))
                        {
                            Line line = (Line)dbo1;
                            Polyline3d wire = (Polyline3d)dbo2;
                            if (line != null & wire != null)
                            {
                                Point3d p1 = Point3d.Origin;
                                Point3d p2 = Point3d.Origin;
                                double dis = Common.Base.MinDistance(wire, line, ref p1, ref p2);
                                Common.Base.DistanceLabel(doc, p1, p2, dis);
                            }
                        }
                        // Mirror of the case above, with the picks swapped.
                        if (dbo2.GetType() == typeof(Line) && dbo1.GetType() == typeof(Polyline3d))
                        {
                            Line line = (Line)dbo2;
                            Polyline3d wire = (Polyline3d)dbo1;
                            if (line != null & wire != null)
                            {
                                Point3d p1 = Point3d.Origin;
                                Point3d p2 = Point3d.Origin;
                                double dis = Common.Base.MinDistance(wire, line, ref p1, ref p2);
                                Common.Base.DistanceLabel(doc, p1, p2, dis);
                            }
                        }
                    }
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Labels the shortest distance from a picked point to a picked 3D polyline.
        /// </summary>
        [CommandMethod("point-to-line")]
        public void Pt2LineDistance()
        {
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                Editor ed;
                Database db = doc.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                if (doc != null)
                {
                    ed = doc.Editor;
                    PromptPointOptions ptOpt = new PromptPointOptions("选择位置");
                    // Both the point and the curve are asked for before either result is checked,
                    // so cancelling the point still prompts for the curve.
                    PromptPointResult ptRes = ed.GetPoint(ptOpt);
                    PromptEntityOptions Opts2 = new PromptEntityOptions("选择第二条悬链线：");
                    Opts2.SetRejectMessage("\n所选对象非悬链线！");
                    Opts2.AddAllowedClass(typeof(Polyline3d), false);
                    PromptEntityResult Res2 = ed.GetEntity(Opts2);
                    if (ptRes.Status == PromptStatus.OK & Res2.Status == PromptStatus.OK)
                    {
                        DBObject dbo1 = trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                        DBObject dbo2 = trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                        Point3d pt = ptRes.Value;
                        // The curve prompt allows only Polyline3d, so this cast matches the picked
                        // object.
                        Polyline3d pl3d = (Polyline3d)trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                        if (pl3d != null)
                        {
                            Point3d pt2 = Point3d.Origin;
                            // MinDistance fills pt2 with the closest point on the polyline and
                            // returns its distance from pt. The label is drawn from that point to
                            // the pick.
                            double dis = Common.Base.MinDistance(pt, pl3d, ref pt2);
                            Common.Base.DistanceLabel(doc, pt2, pt, dis);
                        }
                    }
                    // Regen redraws the view so the new label shows at once.
                    ed.Regen();
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Labels the shortest distance from a 3D polyline to the Line entities inside a picked
        /// block reference.
        /// </summary>
        [CommandMethod("line-to-block")]
        public void L2BLDistance()
        {
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                Editor ed;
                Database db = doc.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                if (doc != null)
                {
                    ed = doc.Editor;
                    PromptEntityOptions Opts1 = new PromptEntityOptions("选择第一条悬链线：");
                    Opts1.SetRejectMessage("\n所选对象非悬链线！");
                    Opts1.AddAllowedClass(typeof(Polyline3d), false);
                    PromptEntityOptions Opts2 = new PromptEntityOptions("选择实体：");
                    Opts2.SetRejectMessage("\n所选对象非实体！");
                    Opts2.AddAllowedClass(typeof(BlockReference), false);
                    PromptEntityResult Res1 = ed.GetEntity(Opts1);
                    PromptEntityResult Res2 = ed.GetEntity(Opts2);
                    if (Res1.Status == PromptStatus.OK & Res2.Status == PromptStatus.OK)
                    {
                        Polyline3d pl3d = (Polyline3d)trans.GetObject(Res1.ObjectId, OpenMode.ForRead);
                        BlockReference blockRef = (BlockReference)trans.GetObject(Res2.ObjectId, OpenMode.ForRead);
                        // BlockTransform maps the definition's coordinates to where this reference
                        // sits. Each line is measured at its drawn position rather than its
                        // position in the definition.
                        Matrix3d t = blockRef.BlockTransform;
                        ObjectId btrId = blockRef.BlockTableRecord;
                        BlockTableRecord bmRec = trans.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;
                        Point3d p1 = Point3d.Origin;
                        Point3d p2 = Point3d.Origin;
                        double min = double.MaxValue;
                        // Only Line entities directly inside the definition are measured. Arcs,
                        // polylines and nested block references are passed over.
                        foreach (ObjectId id in bmRec)
                        {
                            if (trans.GetObject(id, OpenMode.ForRead).GetType() == typeof(Line))
                            {
                                Line line2 = (Line)trans.GetObject(id, OpenMode.ForRead);
                                // GetTransformedCopy returns a new line at the reference's
                                // position and leaves the definition unchanged.
                                Entity ee = line2.GetTransformedCopy(t);
                                if (line2 != null)
                                {
                                    Point3d ptt1 = new Point3d();
                                    Point3d ptt2 = new Point3d();
                                    double d = Common.Base.MinDistance(pl3d, ee as Line, ref ptt1, ref ptt2);
                                    // Keeps the nearest line found so far. For lines at 5.2, 3.1
                                    // and 4.0 in turn, min ends at 3.1, together with the two
                                    // points found for that line.
                                    if (d < min)
                                    {
                                        p1 = new Point3d(ptt1.X, ptt1.Y, ptt1.Z);
                                        p2 = new Point3d(ptt2.X, ptt2.Y, ptt2.Z);
                                        min = d;
                                    }
                                }
                            }

                        }
                        // One label is drawn, for the smallest distance found among all measured
                        // lines.
                        Common.Base.DistanceLabel(doc, p1, p2, min);
                    }
                    ed.Regen();
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 施工图转竣工图(批量)
        /// </summary>
        [CommandMethod("S2Z", CommandFlags.Session)]
        public void S2Z()
        {
            // Batch conversion of a chosen folder of drawings. The work is done by
            // Common.Base.FolderS2Z with the year and month the user types. CommandFlags.Session
            // lets the command run in the application context rather than inside a single
            // document.
            if (Common.Authority.Validated())
            {
                Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
                // EXPERT set to 1 suppresses some of AutoCAD's confirmation prompts. The setting
                // stays in effect after the command ends.
                Acad.SetSystemVariable("expert", 1);
                PromptDoubleOptions pr1 = new PromptDoubleOptions("输入新的年份");
                // The year and month are read as doubles and passed on exactly as typed.
                PromptDoubleResult prr1 = ed.GetDouble(pr1);
                PromptDoubleOptions pr2 = new PromptDoubleOptions("输入新的月份");
                PromptDoubleResult prr2 = ed.GetDouble(pr2);
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                folder.Description = "选择施工图纸存放目录";
                if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string folderPath = folder.SelectedPath;
                    Common.Base.FolderS2Z(folderPath, prr1.Value, prr2.Value);
                }
            }
        }
        /// <summary>
        /// 施工图转竣工图(批量)
        /// </summary>
        [CommandMethod("S2Znew", CommandFlags.Session)]
        public void S2Znew()
        {
            // Same batch flow as S2Z, but with integer prompts, and Common.Base.FolderS2Znew does
            // the work on the chosen folder.
            if (Common.Authority.Validated())
            {
                DateTime current = DateTime.Now;
                Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
            Acad.SetSystemVariable("expert", 1);
            PromptIntegerOptions pr1 = new PromptIntegerOptions("输入新的年份");
            // The current year and month are set as the prompt defaults.
            pr1.DefaultValue = current.Year;
            PromptIntegerResult prr1 = ed.GetInteger(pr1);
            PromptIntegerOptions pr2 = new PromptIntegerOptions("输入新的月份");
            pr2.DefaultValue = current.Month;
            PromptIntegerResult prr2 = ed.GetInteger(pr2);
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                folder.Description = "选择施工图纸存放目录";
                if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string folderPath = folder.SelectedPath;
                    Common.Base.FolderS2Znew(folderPath, prr1.Value, prr2.Value);
                }
            }
        }
        /// <summary>
        /// 施工图转竣工图(单个)
        /// </summary>
        [CommandMethod("S2Zsingle", CommandFlags.Session)]
        public void S2Zsingle()
        {
            // Converts the active drawing from construction to as-built form. A catalogue page,
            // found by its 图纸文件目录 text, has its texts rewritten in place. Any other sheet has its
            // frame size measured, its title block cleared and a new frame block inserted, with
            // drawing numbers changed from S- to Z- and the current year and month added. The work
            // runs in four transactions committed in turn, and each step's window selections rely
            // on where the previous step left objects.
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                // The lock is held through all four transactions and is released at the end or on
                // the no-match return.
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;

                Database db = doc.Database;
                Transaction trans = db.TransactionManager.StartTransaction();

                // Editor.SelectWindow finds only objects inside the current view, so the drawing
                // is zoomed to its extents and regenerated before any window selection.
                ViewTableTools.ZoomExtens(ed);
                ed.Regen();
                // The current space is scanned and edited here, while the new frame and texts
                // below go to model space.
                BlockTableRecord ms = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                bool yes = false;
                // A single DBText containing 图纸文件目录 marks the drawing as a catalogue page, and the
                // scan stops at the first one found.
                foreach (ObjectId dbo in ms)
                {
                    DBText test = trans.GetObject(dbo, OpenMode.ForWrite, true) as DBText;
                    if (test != null && test.TextString.Contains("图纸文件目录"))
                    {
                        yes = true;
                        break;
                    }
                }
                if (yes == true)
                {
                    foreach (ObjectId id in ms)
                    {
                        Entity ent = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                        string type = ent.GetType().Name;
                        if (type == "DBText")
                        {
                            DBText t = (DBText)ent;
                            // The match is exact: a text reading 施工图 becomes 竣工图, while longer
                            // texts that contain it are left alone.
                            if (t.TextString == "施工图")
                            {
                                t.TextString = "竣工图";
                            }
                            // Drawing numbers match a word character, three or more digits, then
                            // S- and non-space characters, so "B1234S-01" becomes "B1234Z-01".
                            // Replace changes every "S-" in the text, not only the one after the
                            // digits.
                            if (Validator.IsMatch(t.TextString, @"\w\d{3,}S-\S+"))
                            {
                                t.TextString = t.TextString.Replace("S-", "Z-");
                            }
                        }
                        if (type == "MText")
                        {
                            MText t = (MText)ent;
                            // MText is tested on its plain Text but written through Contents, so a
                            // changed MText loses any inline formatting it had.
                            if (t.Text == "施工图")
                            {
                                t.Contents = "竣工图";
                            }
                            if (Validator.IsMatch(t.Text, @"\w\d{3,}S-\S+"))
                            {
                                t.Contents = t.Text.Replace("S-", "Z-");
                            }
                        }
                    }
                }
                else
                {
                    // The frame is measured from block references and lines only, so other entity
                    // types do not widen the extents.
                    List<Entity> ls = new List<Entity>();
                    foreach (ObjectId dbobj in ms)
                    {
                        BlockReference br = trans.GetObject(dbobj, OpenMode.ForWrite, true) as BlockReference;
                        Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                        DBText dbt = trans.GetObject(dbobj, OpenMode.ForWrite, true) as DBText;
                        if (dbt != null && dbt.TextString == "") continue;
                        Viewport vp = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Viewport;
                        if (vp != null) continue;
                        if (br != null || line != null) ls.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                    }
                    Extents3d ext = new Extents3d();
                    // If the extents cannot be computed, ext keeps its default value. The size
                    // then matches no frame, and the command stops below.
                    try
                    {
                        ext = Draw.GetExtents(ls);
                    }
                    catch { }
                    Point3d ptMin = ext.MinPoint;
                    Point3d ptMax = ext.MaxPoint;
                    // pt is the frame's lower-right corner. Every title-block offset below is
                    // measured from it.
                    Point3d pt = new Point3d(ptMax.X, ptMin.Y, 0);
                    // The measured width and height are compared with each known frame size in
                    // Draw.Frame.
                    Vector2d v2d = new Vector2d(ptMax.X - ptMin.X, ptMax.Y - ptMin.Y);
                    string pltName = "";
                    foreach (Vector2d v in Draw.Frame.Values)
                    {
                        // A frame matches when the width and height differences, taken as one
                        // vector, are shorter than the square root of 2, about 1.414. Measured
                        // 420.8 by 296.5 against a size of 420 by 297 differs by (0.8, -0.5),
                        // about 0.94, so it matches.
                        if ((v2d - v).Length < Math.Sqrt(2))
                        {
                            // The key of the first Draw.Frame entry with that size becomes
                            // pltName. It names the frame block to import and selects the A0/A1,
                            // A2 or other layout below.
                            pltName = (from q in Draw.Frame
                                       where q.Value == v
                                       select q.Key).First();
                            break;
                        }
                    }
                    // When no known frame size matches, the command stops. The user's drawing
                    // stays open, with nothing changed.
                    if (pltName == "")
                    {
                        trans.Commit();
                        docLock.Dispose();
                        return;
                    }
                    List<Entity> titleEnts = new List<Entity>();
                    // A0 and A1 share one set of offsets, A2 has its own, and any other frame name
                    // uses the third set.
                    if (pltName.StartsWith("A0") || pltName.StartsWith("A1"))
                    {
                        // Four windows cover the title-block fields whose content is kept. Texts,
                        // blocks and other non-line entities inside them are gathered, while lines
                        // are left out so the grid itself is erased later with the rest of the
                        // title block.
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-150, 77, 0)), pt.Add(new Vector3d(-63, 67, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-80, 67, 0)), pt.Add(new Vector3d(-10, 19, 0)));
                        PromptSelectionResult PsResult3 = ed.SelectWindow(pt.Add(new Vector3d(-110, 19, 0)), pt.Add(new Vector3d(-90, 10, 0)));
                        PromptSelectionResult PsResult4 = ed.SelectWindow(pt.Add(new Vector3d(-75, 19, 0)), pt.Add(new Vector3d(-27, 10, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult3.Status == PromptStatus.OK && PsResult3.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult3.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult4.Status == PromptStatus.OK && PsResult4.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult4.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    else if (pltName.StartsWith("A2"))
                    {
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-100, 50, 0)), pt.Add(new Vector3d(-43, 38, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-100, 38, 0)), pt.Add(new Vector3d(-10, 17, 0)));
                        PromptSelectionResult PsResult3 = ed.SelectWindow(pt.Add(new Vector3d(-125, 24, 0)), pt.Add(new Vector3d(-100, 17, 0)));
                        PromptSelectionResult PsResult4 = ed.SelectWindow(pt.Add(new Vector3d(-80, 17, 0)), pt.Add(new Vector3d(-27, 10, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult3.Status == PromptStatus.OK && PsResult3.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult3.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult4.Status == PromptStatus.OK && PsResult4.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult4.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    else
                    {
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-95, 45, 0)), pt.Add(new Vector3d(-38, 33, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-95, 33, 0)), pt.Add(new Vector3d(-5, 12, 0)));
                        PromptSelectionResult PsResult3 = ed.SelectWindow(pt.Add(new Vector3d(-120, 19, 0)), pt.Add(new Vector3d(-95, 12, 0)));
                        PromptSelectionResult PsResult4 = ed.SelectWindow(pt.Add(new Vector3d(-75, 12, 0)), pt.Add(new Vector3d(-22, 5, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult3.Status == PromptStatus.OK && PsResult3.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult3.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (PsResult4.Status == PromptStatus.OK && PsResult4.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult4.Value.GetObjectIds())
                            {
                                Line line = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Line;
                                if (line != null) continue;
                                titleEnts.Add(trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    // Shifting the kept entities 200 units right carries them past the frame's
                    // right edge, since every window ends at least 5 units left of it. The erasing
                    // and moving steps below therefore leave them alone.
                    foreach (Entity e in titleEnts)
                    {
                        e.TransformBy(Matrix3d.Displacement(new Vector3d(200, 0, 0)));
                    }
                    // The shift is committed here, so the next window selections see the kept
                    // entities in their new place.
                    trans.Commit();
                    trans = db.TransactionManager.StartTransaction();
                    if (pltName.StartsWith("A0") || pltName.StartsWith("A1"))
                    {
                        // For A0 and A1 the first window spans 151 to 1 units left of the corner
                        // and 1 to 91 units up. Everything still in it, lines and unkept texts
                        // included, is erased.
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-151, 91, 0)), pt.Add(new Vector3d(-1, 1, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-206, 51, 0)), pt.Add(new Vector3d(-149, 9, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                        }
                        // The second window lies left of the title block. Its contents are erased
                        // only if it holds a block reference with the exact name tested below, or
                        // a DBText containing 会, 人 and 签.
                        bool isSY = false;
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                BlockReference b = trans.GetObject(dbobj, OpenMode.ForWrite, true) as BlockReference;
                                DBText dbt = trans.GetObject(dbobj, OpenMode.ForWrite, true) as DBText;
                                if (b != null && b.Name == "zhongsoft-ch-hq5-newver-01")
                                {
                                    isSY = true;
                                    break;
                                }
                                if (dbt != null && dbt.TextString.Contains("会") && dbt.TextString.Contains("人") && dbt.TextString.Contains("签"))
                                {
                                    isSY = true;
                                    break;
                                }
                            }
                        }
                        // Once that marker is found, every object in the window is erased,
                        // whatever its type.
                        if (isSY) foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                    }
                    else if (pltName.StartsWith("A2"))
                    {
                        // The A2 windows have the same roles as above: the title window runs from
                        // 191 to 1 units left of the corner, and the side window from 246 to 189.
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-191, 51, 0)), pt.Add(new Vector3d(-1, 1, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-246, 51, 0)), pt.Add(new Vector3d(-189, 9, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                        }
                        bool isSY = false;
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                BlockReference b = trans.GetObject(dbobj, OpenMode.ForWrite, true) as BlockReference;
                                DBText dbt = trans.GetObject(dbobj, OpenMode.ForWrite, true) as DBText;
                                if (b != null && b.Name == "zhongsoft-ch-hq5-newver-01")
                                {
                                    isSY = true;
                                    break;
                                }
                                if (dbt != null && dbt.TextString.Contains("会") && dbt.TextString.Contains("人") && dbt.TextString.Contains("签"))
                                {
                                    isSY = true;
                                    break;
                                }
                            }
                        }
                        if (isSY) foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                    }
                    else
                    {
                        // The remaining frames use the same pair of windows, narrowed or shifted
                        // by 5 units compared with the A2 ones.
                        PromptSelectionResult PsResult1 = ed.SelectWindow(pt.Add(new Vector3d(-186, 46, 0)), pt.Add(new Vector3d(-1, 1, 0)));
                        PromptSelectionResult PsResult2 = ed.SelectWindow(pt.Add(new Vector3d(-241, 46, 0)), pt.Add(new Vector3d(-184, 4, 0)));
                        if (PsResult1.Status == PromptStatus.OK && PsResult1.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult1.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                        }
                        bool isSY = false;
                        if (PsResult2.Status == PromptStatus.OK && PsResult2.Value.Count > 0)
                        {
                            foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                BlockReference b = trans.GetObject(dbobj, OpenMode.ForWrite, true) as BlockReference;
                                DBText dbt = trans.GetObject(dbobj, OpenMode.ForWrite, true) as DBText;
                                if (b != null && b.Name == "zhongsoft-ch-hq5-newver-01")
                                {
                                    isSY = true;
                                    break;
                                }
                                if (dbt != null && dbt.TextString.Contains("会") && dbt.TextString.Contains("人") && dbt.TextString.Contains("签"))
                                {
                                    isSY = true;
                                    break;
                                }
                            }
                        }

                        if (isSY) foreach (ObjectId dbobj in PsResult2.Value.GetObjectIds())
                            {
                                Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                                ent.Erase();
                            }
                    }
                    // The erasures are committed before the next selection, so erased objects are
                    // not picked up again.
                    trans.Commit();
                    trans = db.TransactionManager.StartTransaction();
                    // This window is set 1 unit inside the frame extents, so it holds the drawing
                    // content but not the border lines, which reach the extents.
                    PromptSelectionResult psr = ed.SelectWindow(ptMin.Add(new Vector3d(1, 1, 0)), ptMax.Add(new Vector3d(-1, -1, 0)));
                    if (psr.Status == PromptStatus.OK && psr.Value.Count > 0)
                    {
                        foreach (ObjectId dbobj in psr.Value.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                            // The content is lifted by the frame height plus 20. For a frame 297
                            // high it moves up 317, clear of the frame area.
                            ent.TransformBy(Matrix3d.Displacement(new Vector3d(0, ptMax.Y - ptMin.Y + 20, 0)));
                        }
                    }
                    trans.Commit();
                    trans = db.TransactionManager.StartTransaction();
                    // This window is 1 unit larger than the frame on each side. It takes the old
                    // frame and anything left inside, while the lifted content above it survives.
                    PromptSelectionResult psr2 = ed.SelectWindow(ptMin.Add(new Vector3d(-1, -1, 0)), ptMax.Add(new Vector3d(1, 1, 0)));
                    if (psr2.Status == PromptStatus.OK && psr2.Value.Count > 0)
                    {
                        foreach (ObjectId dbobj in psr2.Value.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                            ent.Erase();
                        }
                    }
                    // The frame block named pltName is copied in from the drawing at
                    // Common.Base.FrameBlockPath.
                    Draw.ImportBlocksFrmDwg(db, Common.Base.FrameBlockPath, pltName);
                    BlockTable bTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite, true);
                    BlockTableRecord bTableRecord = (BlockTableRecord)trans.GetObject(bTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    ObjectId bid = bTable[pltName];
                    // The new frame is inserted with its base point at the old frame's lower-left
                    // corner.
                    BlockReference bref = new BlockReference(ptMin, bid);
                    bTableRecord.AppendEntity(bref);
                    trans.AddNewlyCreatedDBObject(bref, true);
                    // psr's ids stay valid after the earlier commit, so the same content is
                    // reopened here and moved back down by the same amount.
                    if (psr.Status == PromptStatus.OK && psr.Value.Count > 0)
                    {
                        foreach (ObjectId dbobj in psr.Value.GetObjectIds())
                        {
                            Entity ent = trans.GetObject(dbobj, OpenMode.ForWrite, true) as Entity;
                            ent.TransformBy(Matrix3d.Displacement(new Vector3d(0, -(ptMax.Y - ptMin.Y + 20), 0)));
                        }
                    }
                    // titleEnts holds objects opened in an earlier transaction. Each is reopened
                    // by Id in this one before it is moved 200 units back left onto the new title
                    // block.
                    foreach (Entity titleEnt in titleEnts)
                    {
                        Entity ent = trans.GetObject(titleEnt.Id, OpenMode.ForWrite, true) as Entity;
                        ent.TransformBy(Matrix3d.Displacement(new Vector3d(-200, 0, 0)));
                        DBText t = ent as DBText;
                        MText m = ent as MText;
                        // Drawing numbers in the kept texts change S- to Z- with the same pattern
                        // used on catalogue pages.
                        if (t != null && Validator.IsMatch(t.TextString, @"\w\d{3,}S-\S+"))
                        {
                            t.TextString = t.TextString.Replace("S-", "Z-");
                        }
                        if (m != null && Validator.IsMatch(m.Text, @"\w\d{3,}S-\S+"))
                        {
                            m.Contents = m.Text.Replace("S-", "Z-");
                        }
                    }
                    // The text style table is opened for write because the hz style's big font is
                    // changed below.
                    TextStyleTable tb = (TextStyleTable)trans.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
                    DateTime time = DateTime.Now;
                    // The year and month come from the clock, not from any prompt. All three texts
                    // use style tbwz, height 3.5 and a middle-center attachment.
                    MText m1 = new MText() { Contents = time.Year.ToString(), Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = tb["tbwz"] };
                    MText m2 = new MText() { Contents = time.Month.ToString(), Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = tb["tbwz"] };
                    MText m3 = new MText() { Contents = "竣工图\n" + "编制", Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = tb["tbwz"] };
                    if (pltName.StartsWith("A0") || pltName.StartsWith("A1"))
                    {
                        m1.Location = pt.Add(new Vector3d(-143, 14.5, 0));
                        m2.Location = pt.Add(new Vector3d(-131.2, 14.5, 0));
                        // For A0 and A1 the note is one line, 竣工图编制, instead of the two-line text
                        // used for other frames.
                        m3.Location = pt.Add(new Vector3d(-36, 72, 0));
                        m3.Contents = "竣工图编制";
                    }
                    else if (pltName.StartsWith("A2"))
                    {
                        m1.Location = pt.Add(new Vector3d(-118, 13.5, 0));
                        m2.Location = pt.Add(new Vector3d(-105.5, 13.5, 0));
                        m3.Location = pt.Add(new Vector3d(-25, 44, 0));
                    }
                    else
                    {
                        m1.Location = pt.Add(new Vector3d(-113, 8.5, 0));
                        m2.Location = pt.Add(new Vector3d(-100.5, 8.5, 0));
                        m3.Location = pt.Add(new Vector3d(-21, 39, 0));
                    }
                    // The three texts are appended to model space and then added to the
                    // transaction, so they are written by the final commit.
                    bTableRecord.AppendEntity(m1);
                    bTableRecord.AppendEntity(m2);
                    bTableRecord.AppendEntity(m3);
                    trans.AddNewlyCreatedDBObject(m1, true);
                    trans.AddNewlyCreatedDBObject(m2, true);
                    trans.AddNewlyCreatedDBObject(m3, true);
                    // The hz text style gets hztxt.shx as its big font file.
                    TextStyleTableRecord t_hz = (TextStyleTableRecord)trans.GetObject(tb["hz"], OpenMode.ForWrite, true);
                    t_hz.BigFontFileName = "hztxt.shx";
                }
                trans.Commit();
                // On the normal path the document lock is released here, after the final commit.
                docLock.Dispose();
            }
        }

        /// <summary>
        /// 平断面图纸更换图框(单个)
        /// </summary>
        [CommandMethod("PDMTK", CommandFlags.Session)]
        public void PDMTK()
        {
            // Opens the FmPDM form modally. Like the conversion commands above, the command is
            // registered with CommandFlags.Session.
            if (Common.Authority.Validated())
            {
                Forms.FmPDM fmpdm = new QUANORO.Forms.FmPDM();
                fmpdm.ShowDialog();
            }
        }

        /// <summary>
        /// 绘制酒杯塔
        /// </summary>
        [CommandMethod("jiubei")]
        public void JiuBei()
        {
            if (Common.Authority.Validated())
            {
                // Each tower command below opens its own form modally behind the same validation
                // check.
                JiuBei jiubei = new JiuBei();
                jiubei.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制猫头塔
        /// </summary>
        [CommandMethod("maotou")]
        public void MaoTou()
        {
            if (Common.Authority.Validated())
            {
                MaoTou maotou = new MaoTou();
                maotou.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制干字塔
        /// </summary>
        [CommandMethod("ganzi")]
        public void GanZi()
        {
            if (Common.Authority.Validated())
            {
                GanZi ganzi = new GanZi();
                ganzi.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制双回路塔
        /// </summary>
        [CommandMethod("shuanghui")]
        public void SZ()
        {
            if (Common.Authority.Validated())
            {
                SZ shuanghui = new SZ();
                shuanghui.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制单回路架构
        /// </summary>
        [CommandMethod("jiagou")]
        public void MG()
        {
            if (Common.Authority.Validated())
            {
                MG jiagou = new MG();
                jiagou.ShowDialog();
            }
        }
        [CommandMethod("GeoHole")]
        public void GeoHole()
        {
            // Reads drill-hole data from Sheet1 of a chosen workbook and has each DrillHole draw
            // itself into the active drawing.
            if (Common.Authority.Validated())
            {
                System.Windows.Forms.OpenFileDialog opj = new System.Windows.Forms.OpenFileDialog();
                // Only .xlsx files are offered by the filter, so the XSSFWorkbook branch is the
                // one normally taken.
                opj.Filter = "表格|*.xlsx";
                if (opj.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    IWorkbook wk = null;
                    FileStream fs = null;
                    // The workbook is read whole into memory, so the file is closed as soon as it
                    // is made, whatever follows.
                    using (fs = new FileStream(opj.FileName, FileMode.Open, FileAccess.Read))
                    {
                        // ".xlsx" is tested first because ".xls" is also found inside ".xlsx".
                        if (opj.FileName.IndexOf(".xlsx") > 0) // 2007版本
                            wk = new XSSFWorkbook(fs);
                        else if (opj.FileName.IndexOf(".xls") > 0) // 2003版本 
                            wk = new HSSFWorkbook(fs);
                    }
                    if (wk != null)
                    {
                        // The sheet must be named Sheet1 exactly.
                        ISheet ws = wk.GetSheet("Sheet1");
                        // Up to 40 holes are read, ending at the first missing row. Hole i uses
                        // row 2i+1 for its id, elevation, X, Y and layer depths, and row 2i+2 for
                        // the layer names. Hole 0 uses rows 1 and 2.
                        for (int i = 0; i < 40 && ws.GetRow(2 * i + 1) != null; i++)
                        {
                            DrillHole d = new DrillHole();
                            // Column 0 must hold text and columns 1 to 3 numbers. A cell of
                            // another type throws when read, and the exception ends the command.
                            d.ID = ws.GetRow(2 * i + 1).GetCell(0).StringCellValue;
                            d.Elevation = ws.GetRow(2 * i + 1).GetCell(1).NumericCellValue;
                            d.X = ws.GetRow(2 * i + 1).GetCell(2).NumericCellValue;
                            d.Y = ws.GetRow(2 * i + 1).GetCell(3).NumericCellValue;
                            int c = 4;
                            d.GeoLayers = new List<GeoLayer>();
                            // Layer depths start in column 4 and continue until a cell is missing or
                            // holds zero or less. The soil name sits in the same column on the row
                            // below.
                            while (ws.GetRow(2 * i + 1).GetCell(c) != null && ws.GetRow(2 * i + 1).GetCell(c).NumericCellValue > 0)
                            {
                                GeoLayer gl = new GeoLayer();
                                // For a first row holding ZK1, 35.2, 1000, 2000, 1.5, 3.2 and then
                                // an empty cell, two layers are made, with depths 1.5 and 3.2.
                                gl.Depth = ws.GetRow(2 * i + 1).GetCell(c).NumericCellValue;
                                // The name under each depth sets the layer type: 粉土, 粉土1, 粉质黏土, 细沙
                                // or 黏土. Any other name leaves Type at its default value.
                                switch (ws.GetRow(2 * i + 2).GetCell(c).StringCellValue)
                                {
                                    case "粉土":
                                        gl.Type = QUANORO.Common.GeoLayerType.Fentu;
                                        break;
                                    case "粉土1":
                                        gl.Type = QUANORO.Common.GeoLayerType.Fentu1;
                                        break;
                                    case "粉质黏土":
                                        gl.Type = QUANORO.Common.GeoLayerType.Fennian;
                                        break;
                                    case "细沙":
                                        gl.Type = QUANORO.Common.GeoLayerType.Xisha;
                                        break;
                                    case "黏土":
                                        gl.Type = QUANORO.Common.GeoLayerType.Niantu;
                                        break;
                                }
                                d.GeoLayers.Add(gl);
                                c++;
                            }
                            Document doc = Acad.DocumentManager.MdiActiveDocument;
                            Database db = doc.Database;
                            // Each hole is drawn in its own lock and transaction, committed before
                            // the next pair of rows is read.
                            using (doc.LockDocument())
                            using (Transaction trans = db.TransactionManager.StartTransaction())
                            {
                                BlockTable bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                                BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                                Editor ed = doc.Editor;
                                // d.Draw() does the drawing, and the model space opened above is
                                // not passed to it.
                                d.Draw();
                                trans.Commit();
                            }
                        }
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 导入GIMParser
        /// </summary>
        [CommandMethod("GIMPKGT")]
        public void GIMPKGT()
        {
            if (Common.Authority.Validated())
            {
                // Everything this command does happens in the GIMParser constructor, which is
                // given a fixed folder path, not one chosen by the user.
                GIMParser gg = new GIMParser(@"D:\yundong");
            }
        }
        /// <summary>
        /// 导入mod
        /// </summary>
        [CommandMethod("tower-mod")]
        public void TowerMod()
        {
            if (Common.Authority.Validated())
            {
                // Opens Tower.FmTower modally. Both jumper submenus of the menu run this command.
                QUANORO.Tower.FmTower f = new Tower.FmTower();
                f.ShowDialog();
            }
        }
        [CommandMethod("tension-string")]
        public void TensionString()
        {
            if (Common.Authority.Validated())
            {
                // Opens the tension-string form modally.
                FmTensionString f2 = new FmTensionString();
                f2.ShowDialog();
            }
        }
        [CommandMethod("jumper-string")]
        public void JumperString()
        {
            if (Common.Authority.Validated())
            {
                // Opens the jumper-string form modally.
                FmJumper f1 = new FmJumper();
                f1.ShowDialog();
            }
        }
        /// <summary>
        /// 绘制跳线路
        /// </summary>
        [CommandMethod("jumper-wire")]
        public void JumperWire()
        {
            // Draws a jumper curve between two picked attachment points, using a sag value and a
            // wind deflection angle.
            if (Common.Authority.Validated())
            {
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                //在当前数据库的中创建曲线 
                Database db = doc.Database;
                ObjectId objId = new ObjectId();
                //创建一个事务管理器
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //读模式打开BlockTable
                    BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                    //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                    BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;

                    // The sag is in metres and the angle in degrees, as the prompts state. Both
                    // are passed to Draw.CatenarySag unchanged.
                    PromptDoubleOptions p_g = new PromptDoubleOptions("请指定弧垂(m)");
                    PromptDoubleResult pr_g = ed.GetDouble(p_g);
                    PromptDoubleOptions p_phi = new PromptDoubleOptions("请指定风偏角(°)");
                    PromptDoubleResult pr_phi = ed.GetDouble(p_phi);
                    // The first point is on the smaller-numbered side and the second on the
                    // larger-numbered side. They go to Draw.CatenarySag in that order.
                    PromptPointOptions pt_small = new PromptPointOptions("选择小号侧挂点");
                    PromptPointResult ptr_small = ed.GetPoint(pt_small);
                    PromptPointOptions pt_big = new PromptPointOptions("选择大号侧挂点");
                    PromptPointResult ptr_big = ed.GetPoint(pt_big);
                    // Draw.CatenarySag does the drawing and returns the new object's id, which is
                    // kept in objId.
                    objId = Draw.CatenarySag(ptr_small.Value, ptr_big.Value, pr_g.Value, pr_phi.Value);

                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// 绘制间隙球
        /// </summary>
        [CommandMethod("gap-sphere")]
        public void GapSphere()
        {
            // Builds clearance solids on layer GapSphere around selected 3D polylines. Polylines
            // tagged 类型 in their parameter table get a chain of spheres, the rest get a swept
            // tube, and solids touching the first one are then united with it.
            if (Common.Authority.Validated())
            {
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;
                ObjectId objId = new ObjectId();
                string layerName = "GapSphere";
                //创建一个事务管理器
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                    // The layer is created red (color index 1) only when absent. This happens in
                    // its own transaction, committed before any solid is put on the layer.
                    if (!lt.Has(layerName))
                    {
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, 1);
                        ltr.Name = layerName;
                        // UpgradeOpen switches the layer table from read to write only when a
                        // layer has to be added.
                        lt.UpgradeOpen();
                        lt.Add(ltr);
                        trans.AddNewlyCreatedDBObject(ltr, true);
                    }
                    trans.Commit();
                }
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //读模式打开BlockTable
                    BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                    //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                    BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;

                    // The gap value becomes the radius of both the spheres and the tube profile.
                    PromptDoubleOptions p_g = new PromptDoubleOptions("请输入间隙值(m)");
                    PromptDoubleResult pr_g = ed.GetDouble(p_g);

                    PromptSelectionResult PsResult = ed.GetSelection();
                    Solid3d solid = new Solid3d();
                    List<Solid3d> solids = new List<Solid3d>();
                    int num = 0;
                    if (PsResult.Status == PromptStatus.OK)
                    {
                        SelectionSet SSet = PsResult.Value;
                        foreach (ObjectId dbObj in SSet.GetObjectIds())
                        {
                            // Only objects whose runtime type is exactly Polyline3d get solids.
                            // Other selected objects are skipped.
                            if (trans.GetObject(dbObj, OpenMode.ForRead).GetType() == typeof(Polyline3d))
                            {
                                Polyline3d pl = trans.GetObject(dbObj, OpenMode.ForRead) as Polyline3d;
                                string str = "";
                                DBDictionary xd = null;
                                // If a polyline has no extension dictionary, or no readable 参数表
                                // table, str stays empty. The exceptions are dropped and the tube
                                // branch is taken.
                                try { xd = trans.GetObject(pl.ExtensionDictionary, OpenMode.ForRead) as DBDictionary; } catch { }
                                DataTable table = null;
                                try
                                {
                                    table = trans.GetObject(xd.GetAt("参数表"), OpenMode.ForWrite) as DataTable;
                                    // Cell (0, 0) of the table decides the shape, and only the
                                    // exact text 类型 gives spheres.
                                    str = (table.GetCellAt(0, 0).Value).ToString();
                                }
                                catch { }
                                Solid3d solid2 = new Solid3d();
                                if (str == "类型")
                                {
                                    // Spheres are placed every 0.2 units along the curve, starting
                                    // at its start point. A length of 0.9 gives centres at 0, 0.2,
                                    // 0.4, 0.6 and 0.8.
                                    for (int i = 0; i * 0.2 < pl.Length; i++)
                                    {
                                        solid2 = new Solid3d();
                                        solid2.CreateSphere(pr_g.Value);
                                        // CreateSphere centres the sphere on the origin, so
                                        // displacing it by the curve point's position vector puts
                                        // its centre on the curve.
                                        Matrix3d m = Matrix3d.Displacement(pl.GetPointAtDist(0.2 * i).GetAsVector());
                                        solid2.TransformBy(m);
                                        solid2.Layer = layerName;
                                        btRcd.AppendEntity(solid2);
                                        trans.AddNewlyCreatedDBObject(solid2, true);
                                        solids.Add(solid2);
                                    }
                                }
                                else
                                {
                                    // The circle's normal points from the start point to the point
                                    // 0.1 units along the curve. The profile therefore stands
                                    // across the curve's starting direction before it is swept.
                                    Point3d p1 = pl.StartPoint;
                                    Point3d p2 = pl.GetPointAtDist(0.1);
                                    Circle c1 = new Circle(p1, p2 - p1, pr_g.Value);
                                    Region region = new Region();
                                    DBObjectCollection ds = new DBObjectCollection();
                                    ds.Add(c1);
                                    // CreateFromCurves turns the circle into a region, which is
                                    // then swept along the whole polyline with no taper.
                                    region = Region.CreateFromCurves(ds)[0] as Region;
                                    solid2.ExtrudeAlongPath(region, pl, 0);
                                    solid2.Layer = layerName;
                                    btRcd.AppendEntity(solid2);
                                    trans.AddNewlyCreatedDBObject(solid2, true);
                                    solids.Add(solid2);
                                }
                            }
                        }
                        // Each later solid that touches the first one is united into it, and
                        // exceptions from the union are dropped. Solids that do not touch the
                        // first one stay separate.
                        for (int i = 1; i < solids.Count; i++)
                        {
                            if (solids[0].CheckInterference(solids[i]))
                            {
                                try
                                {
                                    solids[0].BooleanOperation(BooleanOperationType.BoolUnite, solids[i]);
                                }
                                catch { }
                            }
                        }
                    }
                    trans.Commit();
                }
            }
        }
        /// <summary>
        /// 间隙球显示/隐藏
        /// </summary>
        [CommandMethod("gap-sphere-on-off")]
        public void GapSphereOnOff()
        {
            // Toggles the GapSphere layer on or off. If the layer does not exist, the transaction
            // ends without a commit and nothing changes.
            if (Common.Authority.Validated())
            {
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                Database db = doc.Database;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt = db.LayerTableId.GetObject(OpenMode.ForRead) as LayerTable;
                    LayerTableRecord ltr;
                    string layerName = "GapSphere";
                    if (lt.Has(layerName))
                    {
                        ltr = trans.GetObject(lt[layerName], OpenMode.ForWrite) as LayerTableRecord;
                        if (ltr.IsOff) ltr.IsOff = false;
                        else ltr.IsOff = true;
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Rotates every entity of the block definition named xx by 90 degrees about the X axis
        /// through the block's origin. This changes every reference to that block. There is no
        /// validation check.
        /// </summary>
        [CommandMethod("ModBlockRef")]
        public void ModBlockRef()
        {
            DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
            Document doc = Acad.DocumentManager.MdiActiveDocument;

            Database db = doc.Database;
            //创建一个事务管理器
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                //读模式打开BlockTable
                BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

                // The block must already exist, because the block table indexer throws for a
                // missing name.
                ObjectId blkRecId = bt["xx"];
                BlockTableRecord blkRec;

                blkRec = trans.GetObject(blkRecId, OpenMode.ForWrite) as BlockTableRecord;

                System.Collections.IEnumerator ie = blkRec.GetEnumerator();

                while (ie.MoveNext())
                {
                    Entity ent = trans.GetObject((ObjectId)ie.Current, OpenMode.ForWrite) as Entity;
                    // The same rotation is applied to every entity: PI/2 about the X direction
                    // through blkRec.Origin.
                    Matrix3d mtx = Matrix3d.Rotation(Math.PI / 2, Vector3d.XAxis, blkRec.Origin);
                    ent.TransformBy(mtx);
                }
                trans.Commit();
                // Regen redraws the references so the changed definition shows.
                doc.Editor.Regen();
            }
        }
        /// <summary>
        /// Builds a short line and two texts around the origin, then hands them with a picked start
        /// point to JigLabelOut.Jig. There is no validation check.
        /// </summary>
        [CommandMethod("AnonyBlock")]
        public void AnonyBlock()
        {
            DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
            Document doc = Acad.DocumentManager.MdiActiveDocument;

            Database db = doc.Database;
            //创建一个事务管理器
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                //读模式打开BlockTable
                BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;

                Editor ed = doc.Editor;
                TextStyleTable tst = db.TextStyleTableId.GetObject(OpenMode.ForRead) as TextStyleTable;
                // The STANDARD text style's id is used for both texts.
                TextStyleTableRecord tstr = tst["STANDARD"].GetObject(OpenMode.ForRead) as TextStyleTableRecord;
                ObjectId s = tstr.Id;

                PromptPointResult pr = ed.GetPoint("/n 选择标注起始位置: ");
                // Cancelling the point returns inside the using block, so the transaction ends
                // without a commit.
                if (pr.Status != PromptStatus.OK) return;
                Point3d startpoint = pr.Value;
                List<Entity> entityList = new List<Entity>();
                // The entities are built relative to the origin. JigLabelOut.Jig receives them
                // together with the start point and the value 45.
                entityList.Add(Draw.AddLineEnt(Point3d.Origin, new Point3d(12, 0, 0)));
                entityList.Add(Draw.DBText("K458", Point3d.Origin, 3.5, s, 0.8, 0));
                entityList.Add(Draw.DBText("K6+458", new Point3d(0, -4, 0), 3.5, s, 0.8, 0));
                JigLabelOut.Jig(startpoint, 45, entityList);
                trans.Commit();
            }
        }
        /// <summary>
        /// Copies the definition behind a picked block reference under a new name. The method is
        /// static and has no validation check.
        /// </summary>
        [CommandMethod("BCOPY")]
        public static void CopyBlockCommand()
        {
            Document doc = Acad.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;

            PromptEntityOptions opts =
              new PromptEntityOptions("\nSelect block reference: ");
            opts.SetRejectMessage("\nRequires a block reference,");
            opts.AddAllowedClass(typeof(BlockReference), false);
            PromptEntityResult res = ed.GetEntity(opts);

            if (res.Status != PromptStatus.OK)
                return;

            PromptStringOptions pso =
               new PromptStringOptions("\nNew block name: ");
            // Spaces are allowed in the entered name because block names may contain them.
            pso.AllowSpaces = true;
            PromptResult pr = ed.GetString(pso);
            if (pr.Status != PromptStatus.OK ||
              String.IsNullOrEmpty(pr.StringResult))
                return;

            // Validate entered name

            try
            {
                // ValidateSymbolName throws for names that symbol tables do not accept. Its second
                // argument, false, also refuses the vertical bar.
                SymbolUtilityServices.ValidateSymbolName(
                  pr.StringResult,
                  false
                );
            }
            catch (System.Exception)
            {
                ed.WriteMessage("\nInvalid block name: " + pr.StringResult);
                return;
            }

            try
            {
                string newBlockName = pr.StringResult;
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(
                        db.BlockTableId,
                        OpenMode.ForRead
                    );

                    // An existing name stops the copy. The transaction is committed even though
                    // nothing changed.
                    if (bt.Has(newBlockName))
                    {
                        ed.WriteMessage(
                          "\nA block with the specified name already exists."
                        );
                        tr.Commit();
                        return;
                    }

                    BlockReference br = (BlockReference)tr.GetObject(
                      res.ObjectId,
                      OpenMode.ForRead
                    );

                    // For a dynamic block, DynamicBlockTableRecord gives the dynamic block's own
                    // definition rather than an anonymous one; for an ordinary block it gives the
                    // plain definition.
                    ObjectId btrId = br.DynamicBlockTableRecord;
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                        btrId,
                        OpenMode.ForRead
                    );

                    string oldBlockName = btr.Name;

                    // Draw.Copy creates the copy and returns its id. The new record is reopened to
                    // report its name.
                    ObjectId bakId = Draw.Copy(btr, newBlockName, null);

                    btr = (BlockTableRecord)tr.GetObject(bakId, OpenMode.ForRead);

                    ed.WriteMessage(
                        "\nBlock [{0}] copied to [{1}].",
                        oldBlockName, btr.Name
                    );

                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                // Any exception during the copy is reported with its message instead of escaping
                // the command.
                ed.WriteMessage("\nOperation failed: {0}", ex.Message);
            }
        }

        [CommandMethod("GLD")]
        public void GLD()
        {
            // Opens a new FmSlackSpan form modelessly, so the command ends while the form stays
            // open.
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                if (doc != null)
                {
                    Editor ed = doc.Editor;
                    FmSlackSpan newDlg = new FmSlackSpan();
                    if (!newDlg.Visible)
                        newDlg.Show();
                    else
                        newDlg.Visible = false;
                }
            }
        }

        [CommandMethod("LXD")]
        public void LXD()
        {
            // Draws a curve through Draw.CatenaryK from a K value and two picked points.
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                //在当前数据库的中创建曲线 
                Database db = doc.Database;
                ObjectId objId = new ObjectId();
                //创建一个事务管理器
                using (doc.LockDocument())
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //读模式打开BlockTable
                    BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                    //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                    BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;

                    // K is entered scaled by 1e-3, as the prompt says, and is passed on exactly as
                    // typed.
                    PromptDoubleOptions p_k = new PromptDoubleOptions("请输入连续档K值(1e-3)");
                    PromptDoubleResult pr_k = ed.GetDouble(p_k);
                    // Any cancelled prompt returns inside both using blocks. The lock is released
                    // and the transaction ends without a commit.
                    if (pr_k.Status != PromptStatus.OK) return;
                    PromptPointOptions pt_small = new PromptPointOptions("选择小号侧挂点");
                    PromptPointResult ptr_small = ed.GetPoint(pt_small);
                    if (ptr_small.Status != PromptStatus.OK) return;
                    PromptPointOptions pt_big = new PromptPointOptions("选择大号侧挂点");
                    PromptPointResult ptr_big = ed.GetPoint(pt_big);
                    if (ptr_big.Status != PromptStatus.OK) return;
                    objId = Draw.CatenaryK(ptr_small.Value, ptr_big.Value, pr_k.Value);

                    trans.Commit();
                }
            }
        }

        [CommandMethod("DSag")]
        public void DSag()
        {
            // Same flow as jumper-wire, but without a wind angle: Draw.CatenarySag receives only
            // the sag and the two points.
            if (Common.Authority.Validated())
            {
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                //在当前数据库的中创建曲线 
                Database db = doc.Database;
                ObjectId objId = new ObjectId();
                //创建一个事务管理器
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //读模式打开BlockTable
                    BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                    //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                    BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;

                    PromptDoubleOptions p_g = new PromptDoubleOptions("请指定弧垂(m)");
                    PromptDoubleResult pr_g = ed.GetDouble(p_g);
                    PromptPointOptions pt_small = new PromptPointOptions("选择小号侧挂点");
                    PromptPointResult ptr_small = ed.GetPoint(pt_small);
                    PromptPointOptions pt_big = new PromptPointOptions("选择大号侧挂点");
                    PromptPointResult ptr_big = ed.GetPoint(pt_big);
                    objId = Draw.CatenarySag(ptr_small.Value, ptr_big.Value, pr_g.Value);

                    trans.Commit();
                }
            }
        }

        [CommandMethod("XLX")]
        public void XLX()
        {
            // Same prompts as LXD, but the curve is drawn in the XY plane by Draw.Catenary2D.
            if (Common.Authority.Validated())
            {
                DocumentLock docLock = Acad.DocumentManager.MdiActiveDocument.LockDocument();
                Document doc = Acad.DocumentManager.MdiActiveDocument;

                //在当前数据库的中创建曲线 
                Database db = doc.Database;
                ObjectId objId = new ObjectId();
                //创建一个事务管理器
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    //读模式打开BlockTable
                    BlockTable bt = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;

                    //读写模式打开BlockTableRecord，Append函数实现时，需要用到。
                    BlockTableRecord btRcd = bt[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForWrite) as BlockTableRecord;
                    Editor ed = doc.Editor;

                    PromptDoubleOptions p_k = new PromptDoubleOptions("请输入连续档K值(1e-3):\n");
                    PromptDoubleResult pr_k = ed.GetDouble(p_k);
                    PromptPointOptions pt_small = new PromptPointOptions("选择小号侧挂点：\n");
                    PromptPointResult ptr_small = ed.GetPoint(pt_small);
                    PromptPointOptions pt_big = new PromptPointOptions("选择大号侧挂点：\n");
                    PromptPointResult ptr_big = ed.GetPoint(pt_big);
                    // Only X and Y of the picked points are used; Z is dropped before
                    // Draw.Catenary2D is called.
                    objId = Draw.Catenary2D(new Point2d(ptr_small.Value[0], ptr_small.Value[1]), new Point2d(ptr_big.Value[0], ptr_big.Value[1]), pr_k.Value);

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// 三维旋转
        /// </summary>
        [CommandMethod("rot-3d")]
        public void Rot3D()
        {
            // Rotates the selected entities about an axis through two picked points, either moving
            // them or adding rotated copies.
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                Editor ed;
                Database db = doc.Database;
                Transaction trans = db.TransactionManager.StartTransaction();
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                if (doc != null)
                {
                    ed = doc.Editor;
                    PromptSelectionOptions selOpts = new PromptSelectionOptions();
                    PromptSelectionResult selRes = ed.GetSelection(selOpts);
                    if (selRes.Status == PromptStatus.OK)
                    {
                        SelectionSet sset = selRes.Value;
                        PromptPointOptions startOpts = new PromptPointOptions("选择旋转轴起点\n");
                        PromptPointResult startRes = ed.GetPoint(startOpts);
                        PromptPointOptions endOpts = new PromptPointOptions("选择旋转轴终点\n");
                        PromptPointResult endRes = ed.GetPoint(endOpts);
                        if (startRes.Status == PromptStatus.OK & endRes.Status == PromptStatus.OK)
                        {
                            Point3d axisStart = startRes.Value;
                            Point3d axisEnd = endRes.Value;
                            PromptDoubleOptions angleOpts = new PromptDoubleOptions("请输入角度\n");
                            PromptDoubleResult angleRes = ed.GetDouble(angleOpts);
                            if (angleRes.Status == PromptStatus.OK)
                            {
                                // Degrees are converted to radians: 90 becomes PI/2.
                                double angle = angleRes.Value / 180 * Math.PI;
                                PromptKeywordOptions keyOpts = new PromptKeywordOptions("是否保留原对象?(y/n)\n");
                                // Y keeps the originals and adds rotated clones. N, the default,
                                // rotates the selected objects themselves.
                                keyOpts.Keywords.Add("Y", "Y", "是(Y)", true, true);
                                keyOpts.Keywords.Add("N", "N", "否(N)", true, true);
                                keyOpts.Keywords.Default = "N";
                                PromptResult keyRes = ed.GetKeywords(keyOpts);
                                foreach (ObjectId id in sset.GetObjectIds())
                                {
                                    Entity ent = (Entity)trans.GetObject(id, OpenMode.ForWrite);
                                    // The axis runs from the first picked point to the second. A
                                    // positive angle turns counterclockwise when viewed from the
                                    // axis end back toward its start.
                                    Matrix3d mtx = Matrix3d.Rotation(angle, axisEnd - axisStart, axisStart);
                                    if (keyRes.StringResult.ToUpper() == "Y")
                                    {
                                        // Clone makes a copy outside the database, so it must be
                                        // appended to model space and added to the transaction
                                        // before the commit.
                                        Entity copy = ent.Clone() as Entity;
                                        copy.TransformBy(mtx);
                                        btr.AppendEntity(copy);
                                        trans.AddNewlyCreatedDBObject(copy, true);
                                    }
                                    else
                                    {
                                        ent.TransformBy(mtx);
                                    }
                                }
                            }
                        }
                    }
                    ed.Regen();
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// 平面视图
        /// </summary>
        [CommandMethod("topview")]
        public void TopView()
        {
            // Switches to the top view through the -VIEW command. SendStringToExecute queues the
            // text to run after this command returns; the underscore keeps the option independent
            // of the interface language, and the trailing space acts as Enter.
            if (Common.Authority.Validated())
            {
                Document doc = Acad.DocumentManager.MdiActiveDocument;
                Editor ed = doc.Editor;
                doc.SendStringToExecute("-view _top ", false, false, false);
            }
        }

        [CommandMethod("xxx")]
        public static void TRSJIG()
        {
            // Runs Rotate3DJig.Jig. The method is static and has no validation check.
            Rotate3DJig.Jig();
        }

        [CommandMethod("yyy")]
        public void MyPolyJig()
        {
            // Draws a polyline interactively with PlineJig in the current UCS. The result is added
            // to model space when the user finishes with at least two vertices.
            Document doc = Acad.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Matrix3d ucs = ed.CurrentUserCoordinateSystem;
            PlineJig jig = new PlineJig(ucs);
            bool bSuccess = false;
            bool bKeyword = false;
            bool bComplete = false;
            do
            {
                // Each Drag shows the segment following the cursor. OK accepts the point and adds
                // a fresh trailing vertex for the next drag.
                PromptResult res = ed.Drag(jig);
                bSuccess = res.Status == PromptStatus.OK;
                if (bSuccess) jig.AddDummyVertex();
                bKeyword = res.Status == PromptStatus.Keyword;
                // A keyword either removes the last vertex, when undoing, or switches the next
                // segment between arc and line.
                if (bKeyword)
                {
                    if (jig.IsUndoing())
                    {
                        jig.RemoveDummyVertex();
                    }
                    else
                    {
                        jig.AdjustSegmentType(jig.IsArcSegment());
                    }
                }
                // None means the user pressed Enter. The trailing vertex that followed the cursor
                // is removed and the loop ends.
                bComplete = res.Status == PromptStatus.None;
                if (bComplete) jig.RemoveDummyVertex();
            } while ((bSuccess || bKeyword) && !bComplete);
            if (bComplete)
            {
                Polyline pl = jig.GetEntity() as Polyline;
                // A polyline with fewer than two vertices is dropped.
                if (pl.NumberOfVertices > 1)
                {
                    Database db = doc.Database;
                    Transaction trans = db.TransactionManager.StartTransaction();
                    using (trans)
                    {
                        BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                        BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);
                        btr.AppendEntity(pl);
                        trans.AddNewlyCreatedDBObject(pl, true);
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// 插入塔
        /// </summary>
        [CommandMethod("InsertTa")]
        public void InsertTa()
        {
            // Opens FmInsertTa modelessly, with no validation check.
            FmInsertTa f = new FmInsertTa();
            f.Show();
        }

        /// <summary>
        /// 连线
        /// </summary>
        [CommandMethod("ConnectWire")]
        public void ConnectWire()
        {
            // The static ConnectWire and DrawOff methods of FmInsertTa do the work of this command
            // and the next one.
            FmInsertTa.ConnectWire();
        }

        /// <summary>
        /// 引出
        /// </summary>
        [CommandMethod("DrawOff")]
        public void DrawOff()
        {
            FmInsertTa.DrawOff();
        }

        /// <summary>
        /// 平面图
        /// </summary>
        [CommandMethod("PlaneGraph")]
        public void PlaneGraph()
        {
            // Opens FmChooseLoop from the ChangePhase.Forms namespace modally, with no validation
            // check.
            ChangePhase.Forms.FmChooseLoop f = new ChangePhase.Forms.FmChooseLoop();
            f.ShowDialog();
        }
    }
}
