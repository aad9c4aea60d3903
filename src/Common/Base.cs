/*
 * Provides static helpers for an AutoCAD plug-in: plan span and height difference between points,
 * approximate minimum distances between 3D polylines, lines and points, distance labels drawn as a
 * line plus text, layer creation and selection, file listing, a UTF-8 check, and a batch
 * conversion of construction drawings into as-built drawings. The conversion starts in FolderS2Z
 * or FolderS2Znew, which pick top-level files whose names match a pattern and turn S- into Z- in
 * the name. They pass each dwg to DWGS2Z or DWGS2Znew, which open it, rewrite title-block texts
 * and save a copy under the new name. DWGS2Znew also swaps an old frame for a block imported from
 * Frame.dwg beside the assembly, committing after each editing stage so the next window selection
 * sees the result. The layer helpers always work on the active document's database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Autodesk.AutoCAD.GraphicsInterface;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Data.Odbc;
using System.Data;

namespace QUANORO.Common
{
    /// <summary>
    /// Every member is static, and the only fields are the three path strings, so no call depends
    /// on state left by an earlier call.
    /// </summary>
    public class Base
    {
        #region 获取跨度、高度
        /// <summary>
        /// 获取pt1到pt2的跨度(X,Y)
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double getSpan(PromptPointResult pt1, PromptPointResult pt2)
        {
            //第一个桩的坐标数据
            double x1 = pt1.Value.X;
            // Only X and Y enter the span, so the result is the distance in plan and Z is ignored;
            // the prompt Status is not checked before Value is read.
            double y1 = pt1.Value.Y;
            //第二个桩的坐标数据
            double x2 = pt2.Value.X;
            // Worked example: for (0,0,5) and (3,4,9) the span is sqrt(3*3 + 4*4) = 5, while getDH
            // for the same pair gives 9 - 5 = 4.
            double y2 = pt2.Value.Y;
            //通过获取的坐标数据计算两桩间的跨度
            double span = Math.Sqrt(((x1 - x2) * (x1 - x2)) + ((y1 - y2) * (y1 - y2)));

            return span;
        }

        /// <summary>
        /// 获取pt1到pt2的跨度(X,Y)
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double getSpan(Point3d pt1, Point3d pt2)
        {
            //第一个桩的坐标数据
            double x1 = pt1.X;
            // Same plan-distance formula as the prompt overload, taking plain points, for example
            // points read from entities.
            double y1 = pt1.Y;
            //第二个桩的坐标数据
            double x2 = pt2.X;
            double y2 = pt2.Y;
            //通过获取的坐标数据计算两桩间的跨度
            double span = Math.Sqrt(((x1 - x2) * (x1 - x2)) + ((y1 - y2) * (y1 - y2)));

            return span;
        }

        /// <summary>
        /// 获取pt1指向pt2的高度(Z)
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double getDH(PromptPointResult pt1, PromptPointResult pt2)
        {
            // The sign follows the order of the arguments: the result is positive when pt2 lies
            // above pt1.
            double height1 = pt1.Value.Z;
            double height2 = pt2.Value.Z;

            // Example: pt1.Z = 12 and pt2.Z = 10 give -2, meaning pt2 is 2 units lower.
            return height2 - height1;
        }

        /// <summary>
        /// 获取pt1指向pt2的高度(Z)
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double getDH(Point3d pt1, Point3d pt2)
        {
            // Same signed difference as the prompt overload; swapping the arguments flips the
            // sign.
            return pt2.Z - pt1.Z;
        }
        #endregion

        #region 获取3D多段线之间最小距离
        /// <summary>
        /// 获取3D多段线之间最小距离
        /// </summary>
        /// <param name="pl1"></param>
        /// <param name="pl2"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double MinDistance(Polyline3d pl1, Polyline3d pl2, ref Point3d pt1, ref Point3d pt2)
        {
            double min = pl1.StartPoint.DistanceTo(pl2.StartPoint);
            pt1 = pl1.StartPoint; pt2 = pl2.StartPoint;
            // The first polyline is sampled every 0.1 units against the true closest point on the
            // second. The result is therefore an approximation, and the cost grows with length.
            // The start-to-start pair is the initial guess, kept if no sample beats it.
            for (double i = 0; i < pl1.Length; i += 0.1)
            {
                // i runs 0, 0.1, 0.2, ... while it stays below Length, so a polyline 1.05 long is
                // sampled at 11 points, from 0 up to 1.0.
                Point3d pt01 = pl1.GetPointAtDist(i);
                // Passing false gives the closest point on pl2 as drawn, not on an extension past
                // its ends.
                Point3d pt02 = pl2.GetClosestPointTo(pt01, false);
                double d = pt01.DistanceTo(pt02);
                // The comparison is strict, so on a tie the earlier pair is kept, with the
                // start-to-start pair ahead of every sample.
                if (d < min)
                {
                    min = d;
                    pt1 = pt01;
                    pt2 = pt02;
                }
            }

            // pt1 lies on pl1 and pt2 on pl2; together with the return value they describe the
            // closest pair that was found.
            return min;
        }

        /// <summary>
        /// 获取3D多段线之间最小距离
        /// </summary>
        /// <param name="pl1"></param>
        /// <param name="pl2"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double MinDistance(List<Polyline3d> pls, List<Line> ls, ref Point3d pt1, ref Point3d pt2)
        {
            // Starting at MaxValue means the first pair's distance always wins. If either list is
            // empty, MaxValue is returned and pt1 and pt2 keep the values the caller passed in.
            double min = double.MaxValue;
            // Scratch points receive each pair's result; they are copied to the caller's points
            // only when a new minimum is found.
            Point3d pt01 = Point3d.Origin;
            Point3d pt02 = Point3d.Origin;
            // The work grows as polylines × lines × samples per polyline, because each pair runs a
            // full 0.1-step sampling pass.
            foreach (Polyline3d pl in pls)
            {
                foreach (Line l in ls)
                {
                    // This calls the Polyline3d–Line overload below, so every pair's distance is a
                    // sampled approximation.
                    double d = MinDistance(pl, l, ref pt01, ref pt02);
                    if (d < min)
                    {
                        min = d;
                        pt1 = new Point3d(pt01.X, pt01.Y, pt01.Z);
                        pt2 = new Point3d(pt02.X, pt02.Y, pt02.Z);
                    }
                }
            }

            return min;
        }

        /// <summary>
        /// 获取3D多段线与点之间最小距离
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="pl"></param>
        /// <param name="pt1"></param>
        /// <returns></returns>
        public static double MinDistance(Point3d pt, Polyline3d pl, ref Point3d pt1)
        {
            // The closest point comes straight from the curve, so the distance is exact and does
            // not depend on sampling.
            pt1 = pl.GetClosestPointTo(pt, false);

            return pt.DistanceTo(pt1);
        }

        /// <summary>
        /// 获取3D多段线与点之间最小距离
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="pl"></param>
        /// <param name="pt1"></param>
        /// <returns></returns>
        public static double MinDistance(Point3d pt, Line pl, ref Point3d pt1)
        {
            // With false, the closest point is limited to the segment between the line's start and
            // end, not the infinite line through them.
            pt1 = pl.GetClosestPointTo(pt, false);

            return pt.DistanceTo(pt1);
        }

        /// <summary>
        /// 获取3D多段线与线之间最小距离
        /// </summary>
        /// <param name="pl1"></param>
        /// <param name="l2"></param>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static double MinDistance(Polyline3d pl1, Line l2, ref Point3d pt1, ref Point3d pt2)
        {
            // Unlike the polyline–polyline overload there is no start-to-start guess. When
            // pl1.Length is not above 0 the loop never runs, MaxValue is returned and pt1 and pt2
            // keep their incoming values.
            double min = double.MaxValue;
            // The 0.1 step limits accuracy: the true minimum can fall between two samples, and the
            // result is then slightly too large.
            for (double i = 0; i < pl1.Length; i += 0.1)
            {
                Point3d pt01 = pl1.GetPointAtDist(i);
                Point3d pt02 = l2.GetClosestPointTo(pt01, false);
                double d = pt01.DistanceTo(pt02);
                // Strict comparison keeps the first of several equal distances.
                if (d < min)
                {
                    min = d;
                    pt1 = pt01;
                    pt2 = pt02;
                }
            }

            return min;
        }
        #endregion

        // 不给 guid 时,这一对线和文字记一个新的 GUID(ExDic "GUID" 表),与别的标注区分
        public static void DistanceLabel(Document doc, Point3d pt1, Point3d pt2, double distance) => DistanceLabel(doc, pt1, pt2, distance, Guid.NewGuid());

        /// <summary>
        /// 距离标注
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pt1">线的起点</param>
        /// <param name="pt2">线的终点</param>
        /// <param name="lname">线的层名</param>
        public static void DistanceLabel(Document doc, Point3d pt1, Point3d pt2, double distance, Guid guid)
        {
            //开启图形文档锁定
            DocumentLock docLock = Application.DocumentManager.MdiActiveDocument.LockDocument();

            //获取当前图形数据库
            Database db = doc.Database;
            // The lock above is taken on the active document, while the line and text are written
            // to doc's database inside this transaction.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                //打开块表
                BlockTable blkTbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                //用写的模式打开模型空间或图纸空间
                BlockTableRecord btr = trans.GetObject(blkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                //创建线
                Line line = new Line(pt1, pt2);
                // The text shows the distance to three decimals plus "m", for example 12.3456
                // becomes "12.346m", at height 5 with default style and layer.
                DBText dbText = new DBText();
                // Position is the text's insertion point, so the label starts at the midpoint of
                // the line rather than being centred on it.
                dbText.Position = MidPoint(pt1, pt2);
                dbText.Height = 5;
                dbText.TextString = distance.ToString("F3") + "m";
                //将线添加进模型空间中
                btr.AppendEntity(line);
                // Each entity is appended to model space before it is registered with the
                // transaction, the order the AutoCAD API requires for new objects.
                trans.AddNewlyCreatedDBObject(line, true);
                //将标注添加进模型空间中
                btr.AppendEntity(dbText);
                trans.AddNewlyCreatedDBObject(dbText, true);

                //利用ExDic.SetGUID函数创建属性类
                ExDic.SetGUID(line, trans, guid);
                // SetGUID is called only after both entities are in the database and within the
                // same transaction. Both receive the same guid, which is how the line and its text
                // are tied together.
                ExDic.SetGUID(dbText, trans, guid);

                //提交事务处理
                trans.Commit();

                // The lock is released after the commit; the transaction itself is disposed when
                // the using block ends.
                docLock.Dispose();
            }
        }

        /// <summary>
        /// 距离标注
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pt1">线的起点</param>
        /// <param name="pt2">线的终点</param>
        /// <param name="lname">线的层名</param>
        public static List<Entity> DistanceLabel_ent(Document doc, Point3d pt1, Point3d pt2, double distance, Guid guid)
        {
            //创建线
            Line line = new Line(pt1, pt2);
            // Builds the same line and text as DistanceLabel but does not add them to any
            // database, so the caller owns them and must append and register them.
            DBText dbText = new DBText();
            dbText.Position = MidPoint(pt1, pt2);
            dbText.Height = 5;
            dbText.TextString = distance.ToString("F3") + "m";

            // The list always holds exactly two entities, the line first and the text second.
            return new List<Entity>() { line, dbText };
        }

        /// <summary>
        /// 获取两个点的中点（3d）
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static Point3d MidPoint(Point3d pt1, Point3d pt2)
        {
            // Each coordinate is averaged separately; for (0,0,0) and (10,4,2) the midpoint is
            // (5,2,1).
            double x = (pt1.X + pt2.X) / 2;
            double y = (pt1.Y + pt2.Y) / 2;
            double z = (pt1.Z + pt2.Z) / 2;

            return new Point3d(x, y, z);
        }

        /// <summary>
        /// 创建新图层
        /// </summary>
        /// <param name="layerName"></param>
        public static void CreateLayer(string layerName)
        {
            //获取当前数据库
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            // The transaction is created first and then handed to using, so it is disposed even if
            // an exception is thrown inside the block.
            Transaction tran = db.TransactionManager.StartTransaction();
            using (tran)
            {
                //获取层表
                LayerTable layerTable = tran.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;

                //假如层表中不含有该图层
                if (!layerTable.Has(layerName))
                {
                    // A new layer is made only when the name is missing; a duplicate name does
                    // nothing, and a new layer keeps default properties.
                    LayerTableRecord layerTableRecord = new LayerTableRecord();
                    layerTableRecord.Name = layerName;
                    //添加至层表 
                    layerTable.Add(layerTableRecord);
                    tran.AddNewlyCreatedDBObject(layerTableRecord, true);
                }

                // The commit runs in both cases, because the layer table was opened for write.
                tran.Commit();
            }
        }

        /// <summary>
        /// 判断是否含有该图层
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static bool IsExistLayer(string layerName)
        {
            bool returnValue = false;

            //获取当前数据库
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Transaction tran = db.TransactionManager.StartTransaction();
            using (tran)
            {
                //获取层表
                LayerTable layerTable = tran.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                // The lookup is by name only; the layer's state, for example whether it is frozen,
                // is not examined.
                if (layerTable.Has(layerName))
                {
                    returnValue = true;
                }

                // Nothing was changed, so this commit only closes the read.
                tran.Commit();
            }

            return returnValue;
        }

        /// <summary>
        /// 将所选图层设置为当前层
        /// </summary>
        /// <param name="layerName"></param>
        public static void SetLayerCurrent(string layerName)
        {
            // A missing layer makes the method return without any message, and the current layer
            // stays as it was.
            if (!IsExistLayer(layerName))
            {
                return;
            }
            //获取当前数据库
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Transaction tran = db.TransactionManager.StartTransaction();
            using (tran)
            {
                //获取层表
                LayerTable layerTable = tran.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                //将层表中的图层设置为当前层
                db.Clayer = layerTable[layerName];
                // Clayer takes the layer's ObjectId from the table; the change is made on the
                // database and kept by the commit.
                tran.Commit();
            }
        }

        /// <summary>
        /// 获取指定路径下所有文件与目录
        /// </summary>
        /// <param name="sSourcePath"></param>
        /// <returns></returns>
        public static List<string> FileList(string sSourcePath)
        {
            // Result order: files directly in sSourcePath come first, then, for each subdirectory,
            // all files beneath it at any depth.
            List<string> list_fileName = new List<string>();
            DirectoryInfo dir = new DirectoryInfo(sSourcePath);
            // GetFiles throws when the directory does not exist, so a missing path produces an
            // exception rather than an empty list.
            FileInfo[] fileinfo = dir.GetFiles();
            // The subdirectories are only walked into; only file paths, never directory paths, are
            // added to the list.
            DirectoryInfo[] subdir = dir.GetDirectories();
            foreach (FileInfo file in fileinfo)
                list_fileName.Add(file.FullName);
            foreach (DirectoryInfo d in subdir)
            {
                // The search is recursive, so nested folders of every subdirectory are included.
                FileInfo[] fileinfo_sub = d.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo file in fileinfo_sub)
                    list_fileName.Add(file.FullName);
            }
            return list_fileName;
        }

        /// <summary>
        /// 施工图转竣工图
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        /// <param name="y"></param>
        /// <param name="m"></param>
        public static void DWGS2Z(string sourcePath, string destPath, double y, double m)
        {
            // These are declared outside the try so the catch can release whatever was created
            // before the failure.
            Document doc = null;
            DocumentLock docLock = null;
            Transaction trans = null;
            try
            {
                // Any failure is shown as a message box, after the transaction, the lock and the
                // opened document have been released without saving.
                doc = Application.DocumentManager.Open(sourcePath, false);
                // The lock is held for all edits and released before CloseAndSave writes the
                // result.
                docLock = doc.LockDocument();
                Autodesk.AutoCAD.EditorInput.Editor editor_sb = doc.Editor;//图形编辑器
                Database db = doc.Database;//数据库交互
                trans = db.TransactionManager.StartTransaction();               
                // Zooming to extents and regenerating brings the whole drawing into view before
                // the window selection below.
                ViewTableTools.ZoomExtens(editor_sb); //缩放至全图
                editor_sb.Regen();
                // CurrentSpaceId is whichever space is current when the file opens, which is not
                // always model space.
                BlockTableRecord modelSpace = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForWrite); //获取模型空间
                foreach (ObjectId ele_id in modelSpace)
                {
                    Entity ent = trans.GetObject(ele_id, OpenMode.ForWrite) as Entity;
                    // The test is on the exact class name, so classes derived from DBText, such as
                    // attribute definitions, do not enter this branch.
                    string type = ent.GetType().Name;
                    if (type == "DBText")
                    {
                        DBText t = (DBText)ent;
                        // Only a text equal to the whole label is changed; a label with extra
                        // characters or spaces stays as it is.
                        if (t.TextString == "施工图")
                        {
                            t.TextString = "竣工图";
                        }
                        // A text of exactly "  年  月" marks the date field. A window 30 wide and 7
                        // high next to it is searched for the numeric year and month texts; an
                        // empty window leaves the date as it is.
                        if (t.TextString == "  年  月")
                        {
                            Point3d atk_pt = t.Position;
                            // Worked example: a date text at (100,50) gives window corners
                            // (115,49) and (85,56), so the window spans 15 units on each side of
                            // the text's X.
                            atk_pt = atk_pt.Add(new Vector3d(15, -1, 0));
                            Point3d end_pt_1 = atk_pt.Add(new Vector3d(-30, 7, 0));
                            // SelectWindow takes only entities lying entirely inside the window.
                            PromptSelectionResult psr_txt = editor_sb.SelectWindow(atk_pt, end_pt_1); //框选区域
                            SelectionSet sst_txt = psr_txt.Value; //图框选取结果集
                            // A selection that fails gives an empty array, so the year and month
                            // stay unchanged.
                            foreach (ObjectId id in psr_txt.Status == PromptStatus.OK ? sst_txt.GetObjectIds() : new ObjectId[0])
                            {
                                Entity obj = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                                string type2 = obj.GetType().Name;
                                if (type2 == "DBText")
                                {
                                    DBText txt = (DBText)obj;
                                    // Only texts that pass the integer check are considered, so a
                                    // text such as "2019年" is left alone.
                                    if (Validator.IsInteger(txt.TextString))
                                    {
                                        if (Convert.ToDouble(txt.TextString) > 1970)
                                        {
                                            // y is a double, so 2023 is written as "2023".
                                            txt.TextString = y.ToString(); //改年
                                        }
                                        // This test reads the text after a possible year
                                        // replacement. "7" is not above 1970, is below 13, and
                                        // becomes the month, while values from 13 to 1970 are
                                        // never changed.
                                        if (Convert.ToDouble(txt.TextString) < 13)
                                        {
                                            txt.TextString = m.ToString(); //改月
                                        }
                                    }
                                }
                                if (type2 == "MText")
                                {
                                    MText m_txt = (MText)obj;
                                    // For MText the test uses Text, the contents without
                                    // formatting codes, and the new value is written to Contents.
                                    if (Validator.IsInteger(m_txt.Text))
                                    {
                                        if (Convert.ToDouble(m_txt.Text) > 1970)
                                        {
                                            m_txt.Contents = y.ToString(); //改年
                                        }
                                        if (Convert.ToDouble(m_txt.Text) < 13)
                                        {
                                            m_txt.Contents = m.ToString(); //改月
                                        }
                                    }
                                }
                            }
                        }
                        // Replace changes every "S-" in the text, not just the first one after the
                        // digits; for example "S1234S-01" becomes "S1234Z-01".
                        if (Validator.IsMatch(t.TextString, @"S\d{3,}S-\S+"))
                        {
                            t.TextString = t.TextString.Replace("S-", "Z-");
                        }
                    }
                    // MText needs its own branch, because the DBText branch matches only the exact
                    // class name DBText.
                    if (type == "MText") 
                    {
                        MText te = (MText)ent;
                        if (te.Text == "施工图")
                        {
                            te.Contents = "竣工图";
                        }
                        if (Validator.IsMatch(te.Text, @"S\d{3,}S-\S+"))
                        {
                            // Writing plain Text back into Contents drops any formatting codes the
                            // MText carried.
                            te.Contents = te.Text.Replace("S-", "Z-");
                        }
                    }
                }
                // Order matters: commit the edits, release the lock, then CloseAndSave writes the
                // drawing under destPath.
                trans.Commit();
                docLock.Dispose();
                doc.CloseAndSave(destPath);
            }
            catch
            {
                // Null-conditional calls cover a failure that happens before the transaction, the
                // lock or the document was created.
                trans?.Dispose();
                docLock?.Dispose();
                doc?.CloseAndDiscard();
                // Each failing file shows its own message box, and the caller's loop then
                // continues with the next file.
                MessageBox.Show("转换出错");
            }
        }

        /// <summary>
        /// These paths are computed once, when Base is first used, from the folder of the executing
        /// assembly.
        /// </summary>
        public static string PhaseBlockPath = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).DirectoryName + @"\ChangePhase.dwg";
        /// <summary>
        /// DWGS2Znew imports the frame block, by name, from this drawing.
        /// </summary>
        public static string FrameBlockPath = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).DirectoryName + @"\Frame.dwg";
        public static string IniPath = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).DirectoryName + @"\xlx.ini";

        /// <summary>
        /// 施工图转竣工图new
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        /// <param name="y"></param>
        /// <param name="m"></param>
        /// <returns></returns>
        public static string DWGS2Znew(string sourcePath, string destPath, int y, int m)
        {
            // A file that cannot be opened is reported like any other failure.
            Document doc;
            // Opening is tried on its own so that a file that cannot be opened returns before any
            // lock or transaction exists.
            try
            {
                doc = Application.DocumentManager.Open(sourcePath, false);
            }
            catch (System.Exception e)
            {
                return e.Message;
            }
            // The lock and the editor come from the active document while db comes from doc, so
            // every window selection below runs through the active document's editor.
            DocumentLock docLock = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Editor editor_s = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = doc.Database;//数据库交互
            // trans is reassigned at each later stage and always refers to the newest transaction,
            // which the final commit and the catch both act on.
            Transaction trans = db.TransactionManager.StartTransaction();
            try
            {
                // Zooming to extents and regenerating brings the whole drawing into view before
                // the window selections below.
                ViewTableTools.ZoomExtens(editor_s); //缩放至全图
                editor_s.Regen();
                // SelectAll gathers every entity; the same ID list is used for the frame test and
                // for collecting background geometry.
                PromptSelectionResult psr = editor_s.SelectAll();
                // An empty drawing fails through the catch below, which releases the transaction
                // and the lock and closes the document.
                if (psr.Status != PromptStatus.OK) //图面为空
                {
                    throw new System.Exception("图面为空");
                }

                //又改新图框，判断是否为新图
                bool new_frame = false;
                // The first DBText containing the directory-list label marks a new-style frame,
                // and the loop stops there.
                foreach (ObjectId id_xt in psr.Value.GetObjectIds())
                {
                    // Passing true as the third argument lets erased objects be opened too, and
                    // the as-cast leaves non-text entities null.
                    DBText obj_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as DBText;
                    if (obj_xt != null)
                    {
                        if (obj_xt.TextString.Contains("图纸文件目录"))
                        {
                            new_frame = true;
                            break;
                        }
                    }
                }

                // New-style drawings only get the label and number replacements: no frame swap
                // takes place and the year and month are not written.
                if (new_frame)
                {
                    foreach (ObjectId id in psr.Value.GetObjectIds())
                    {
                        Entity obj = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                        string type = obj.GetType().Name;
                        if (type == "DBText")
                        {
                            DBText t = (DBText)obj;
                            if (t.TextString == "施工图")
                            {
                                t.TextString = "竣工图";
                            }
                            // \w allows any letter, digit or underscore in front of the digits;
                            // for example "A1234S-05" becomes "A1234Z-05".
                            if (Validator.IsMatch(t.TextString, @"\w\d{3,}S-\S+"))
                            {
                                t.TextString = t.TextString.Replace("S-", "Z-");
                            }
                        }
                        if (type == "MText")
                        {
                            MText te = (MText)obj;
                            if (te.Text == "施工图")
                            {
                                te.Contents = "竣工图";
                            }
                            if (Validator.IsMatch(te.Text, @"\w\d{3,}S-\S+"))
                            {
                                te.Contents = te.Text.Replace("S-", "Z-");
                            }
                        }
                    }
                }
                else
                {
                    //删除过期块
                    List<Entity> forcel = new List<Entity> { };
                    // Only block references and lines enter forcel; their combined extents are
                    // treated as the old background frame.
                    foreach (ObjectId id in psr.Value.GetObjectIds())
                    {
                        BlockReference br_xt = trans.GetObject(id, OpenMode.ForWrite, true) as BlockReference;
                        Line l_xt = trans.GetObject(id, OpenMode.ForWrite, true) as Line;
                        DBText t_xt = trans.GetObject(id, OpenMode.ForWrite, true) as DBText;
                        if (t_xt != null && t_xt.TextString == "") continue;
                        Viewport v_xt = trans.GetObject(id, OpenMode.ForWrite, true) as Viewport;
                        // Viewports are skipped before the type test.
                        if (v_xt != null)
                        {
                            continue;
                        }
                        if (br_xt != null || l_xt != null) forcel.Add(trans.GetObject(id, OpenMode.ForWrite, true) as Entity);
                    }
                    //依次找出纵x向最小最大，横y向最小最大，获得背景框大小，为标准图框
                    Extents3d ex = new Extents3d();
                    // If GetExtents throws, the error is swallowed and the default extents are
                    // kept, so the size match below decides the outcome.
                    try { ex = Draw.GetExtents(forcel); } catch { }

                    Point3d pt1 = ex.MinPoint;
                    Point3d pt2 = ex.MaxPoint;
                    // ptnull is the bottom-right corner of the extents at Z = 0; every window and
                    // text offset below is measured from it.
                    Point3d ptnull = new Point3d(pt2.X, pt1.Y, 0);
                    // v holds the measured width and height of the frame.
                    Vector2d v = new Vector2d(pt2.X - pt1.X, pt2.Y - pt1.Y);
                    string tukuang = "";
                    foreach (Vector2d value in Draw.Frame.Values)
                    {
                        // A size counts as matching when the difference vector is shorter than 2.
                        // If a stored size were (420,297) and the measured size (419.2,297.5), the
                        // difference (-0.8,0.5) has a length of about 0.94 and matches.
                        if ((v - value).Length < 2)
                        {
                            // The key is looked up again by its value; if several keys share one
                            // size, First returns the earliest in enumeration order.
                            tukuang = Draw.Frame.Where(q => q.Value == value).Select(q => q.Key).First();
                            break;
                        }
                    }
                    // No matching size throws, and the catch below discards the document and
                    // returns this message.
                    if (tukuang == "") throw new System.Exception("非标准图框");

                    // forcel_bij collects every non-line entity found in four title-block windows;
                    // these are moved aside while the old frame is erased.
                    List<Entity> forcel_bij = new List<Entity> { }; //确定孤立图例集合
                    // A0 and A1 share one set of offsets; any key not starting with A0, A1 or A2
                    // uses the last set.
                    if (tukuang.StartsWith("A0") || tukuang.StartsWith("A1")) //A0/A1
                    {
                        // For example, the first window runs from ptnull.X - 150 to ptnull.X - 63
                        // and from ptnull.Y + 67 to ptnull.Y + 77.
                        PromptSelectionResult tubiao = editor_s.SelectWindow(ptnull.Add(new Vector3d(-150, 77, 0)), ptnull.Add(new Vector3d(-63, 67, 0)));
                        PromptSelectionResult buzhuangquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-80, 67, 0)), ptnull.Add(new Vector3d(-10, 19, 0)));
                        PromptSelectionResult zu = editor_s.SelectWindow(ptnull.Add(new Vector3d(-110, 19, 0)), ptnull.Add(new Vector3d(-90, 10, 0)));
                        PromptSelectionResult beian = editor_s.SelectWindow(ptnull.Add(new Vector3d(-75, 19, 0)), ptnull.Add(new Vector3d(-27, 10, 0)));

                        //收集各项要素分别数组，平移
                        if (tubiao.Status == PromptStatus.OK && tubiao.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in tubiao.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                // Lines are left where they are, so they fall inside the erase
                                // window used later.
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (buzhuangquan.Status == PromptStatus.OK && buzhuangquan.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in buzhuangquan.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (zu.Status == PromptStatus.OK && zu.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in zu.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (beian.Status == PromptStatus.OK && beian.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in beian.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    else if (tukuang.StartsWith("A2")) //A2
                    {
                        // A2 uses the same four windows as A0/A1, shifted and sized to its own
                        // title block.
                        PromptSelectionResult tubiao = editor_s.SelectWindow(ptnull.Add(new Vector3d(-100, 50, 0)), ptnull.Add(new Vector3d(-43, 38, 0)));
                        PromptSelectionResult buzhuangquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-100, 38, 0)), ptnull.Add(new Vector3d(-10, 17, 0)));
                        PromptSelectionResult zu = editor_s.SelectWindow(ptnull.Add(new Vector3d(-125, 24, 0)), ptnull.Add(new Vector3d(-100, 17, 0)));
                        PromptSelectionResult beian = editor_s.SelectWindow(ptnull.Add(new Vector3d(-80, 17, 0)), ptnull.Add(new Vector3d(-27, 10, 0)));

                        //收集各项要素分别数组
                        if (tubiao.Status == PromptStatus.OK && tubiao.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in tubiao.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (buzhuangquan.Status == PromptStatus.OK && buzhuangquan.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in buzhuangquan.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (zu.Status == PromptStatus.OK && zu.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in zu.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (beian.Status == PromptStatus.OK && beian.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in beian.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    else //A3及以下图框
                    {
                        // The A3-and-smaller windows are narrower again; everything else in this
                        // branch matches the other two.
                        PromptSelectionResult tubiao = editor_s.SelectWindow(ptnull.Add(new Vector3d(-95, 45, 0)), ptnull.Add(new Vector3d(-38, 33, 0)));
                        PromptSelectionResult buzhuangquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-95, 33, 0)), ptnull.Add(new Vector3d(-5, 12, 0)));
                        PromptSelectionResult zu = editor_s.SelectWindow(ptnull.Add(new Vector3d(-120, 19, 0)), ptnull.Add(new Vector3d(-95, 12, 0)));
                        PromptSelectionResult beian = editor_s.SelectWindow(ptnull.Add(new Vector3d(-75, 12, 0)), ptnull.Add(new Vector3d(-22, 5, 0)));

                        //收集各项要素分别数组
                        if (tubiao.Status == PromptStatus.OK && tubiao.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in tubiao.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (buzhuangquan.Status == PromptStatus.OK && buzhuangquan.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in buzhuangquan.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (zu.Status == PromptStatus.OK && zu.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in zu.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                        if (beian.Status == PromptStatus.OK && beian.Value.Count > 0)
                        {
                            foreach (ObjectId id_xt in beian.Value.GetObjectIds())
                            {
                                Line l_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Line;
                                if (l_xt != null) continue;
                                forcel_bij.Add(trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity);
                            }
                        }
                    }
                    //冲突图例需要平移至图外，以免冲突
                    foreach (Entity forcel_ent in forcel_bij)
                    {
                        // An entity at ptnull.X - 100 ends at ptnull.X + 100, to the right of
                        // every erase window below, all of which end at ptnull.X - 1.
                        forcel_ent.TransformBy(Matrix3d.Displacement(new Vector3d(200, 0, 0))); //临时平移至图外
                    }

                    //删掉原施工图图框及背景框，并再次缩放至全图，然后得到图框
                    trans.Commit(); //注意删除前提交，以免操作失效
                    // Each later stage also commits and reopens, so each window selection sees the
                    // moves and erasures already made.
                    trans = db.TransactionManager.StartTransaction(); //重开事务
                    if (tukuang.StartsWith("A0") || tukuang.StartsWith("A1")) //A0/A1
                    {
                        // For A0/A1, everything lying entirely within the 150 × 90 block at the
                        // bottom right is erased, including lines.
                        PromptSelectionResult picture = editor_s.SelectWindow(ptnull.Add(new Vector3d(-151, 91, 0)), ptnull.Add(new Vector3d(-1, 1, 0)));
                        // This second window lies left of the title block and is checked for a
                        // countersign strip.
                        PromptSelectionResult dibanquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-206, 51, 0)), ptnull.Add(new Vector3d(-149, 9, 0)));
                        if (picture.Status == PromptStatus.OK && picture.Value.Count > 0) //施工图图框
                        {
                            foreach (ObjectId id_xt in picture.Value.GetObjectIds())
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                        //确定图例单元
                        bool is_tuli = false;
                        if (dibanquan.Status == PromptStatus.OK && dibanquan.Value.Count > 0) //图纸底板圈
                        {
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds())
                            {
                                BlockReference br1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as BlockReference;
                                DBText t1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as DBText;
                                // The strip is recognised either by a block reference with the
                                // name compared here or by a DBText containing all three
                                // characters tested on the next check.
                                if (br1_xt != null && br1_xt.Name == "zhongsoft-ch-hq5-newver-01") //选中底板圈
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                                if (t1_xt != null && t1_xt.TextString.Contains("会") && t1_xt.TextString.Contains("人") && t1_xt.TextString.Contains("签")) //选中底板圈下会签栏
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                            }
                        }
                        if (is_tuli) //说明为带有图例单元的施工图
                        {
                            // Everything in that window is erased only when the strip was
                            // recognised; otherwise it is left untouched.
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds()) //框内所有图元
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                    }
                    else if (tukuang.StartsWith("A2")) //A2
                    {
                        // Same two-window erase as A0/A1, with A2 offsets.
                        PromptSelectionResult picture = editor_s.SelectWindow(ptnull.Add(new Vector3d(-191, 51, 0)), ptnull.Add(new Vector3d(-1, 1, 0)));
                        PromptSelectionResult dibanquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-246, 51, 0)), ptnull.Add(new Vector3d(-189, 9, 0)));
                        if (picture.Status == PromptStatus.OK && picture.Value.Count > 0) //施工图图框
                        {
                            foreach (ObjectId id_xt in picture.Value.GetObjectIds())
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                        //确定图例单元
                        bool is_tuli = false;
                        if (dibanquan.Status == PromptStatus.OK && dibanquan.Value.Count > 0) //图纸底板圈
                        {
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds())
                            {
                                BlockReference br1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as BlockReference;
                                DBText t1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as DBText;
                                if (br1_xt != null && br1_xt.Name == "zhongsoft-ch-hq5-newver-01") //选中底板圈
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                                if (t1_xt != null && t1_xt.TextString.Contains("会") && t1_xt.TextString.Contains("人") && t1_xt.TextString.Contains("签")) //选中底板圈下会签栏
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                            }
                        }
                        if (is_tuli) //说明为带有图例单元的施工图
                        {
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds()) //框内所有图元
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                    }
                    else //A3及以下图框
                    {
                        // Same two-window erase as A0/A1, with offsets for A3 and smaller frames.
                        PromptSelectionResult picture = editor_s.SelectWindow(ptnull.Add(new Vector3d(-186, 46, 0)), ptnull.Add(new Vector3d(-1, 1, 0)));
                        PromptSelectionResult dibanquan = editor_s.SelectWindow(ptnull.Add(new Vector3d(-241, 46, 0)), ptnull.Add(new Vector3d(-184, 4, 0)));
                        if (picture.Status == PromptStatus.OK && picture.Value.Count > 0) //施工图图框
                        {
                            foreach (ObjectId id_xt in picture.Value.GetObjectIds())
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                        //确定图例单元
                        bool is_tuli = false;
                        if (dibanquan.Status == PromptStatus.OK && dibanquan.Value.Count > 0) //图纸底板圈
                        {
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds())
                            {
                                BlockReference br1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as BlockReference;
                                DBText t1_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as DBText;
                                if (br1_xt != null && br1_xt.Name == "zhongsoft-ch-hq5-newver-01") //选中底板圈
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                                if (t1_xt != null && t1_xt.TextString.Contains("会") && t1_xt.TextString.Contains("人") && t1_xt.TextString.Contains("签")) //选中底板圈下会签栏
                                {
                                    is_tuli = true; //认为是图例
                                    break;
                                }
                            }
                        }
                        if (is_tuli) //说明为带有图例单元的施工图
                        {
                            foreach (ObjectId id_xt in dibanquan.Value.GetObjectIds()) //框内所有图元
                            {
                                Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                                ent_xt.Erase();
                            }
                        }
                    }
                    // The erasures are committed before the next selection.
                    trans.Commit();
                    trans = db.TransactionManager.StartTransaction(); //重开事务
                    //将背景框内图元上移至图框外
                    PromptSelectionResult lfanb = editor_s.SelectWindow(pt1.Add(new Vector3d(1, 1, 0)), pt2.Add(new Vector3d(-1, -1, 0)));
                    if (lfanb.Status == PromptStatus.OK && lfanb.Value.Count > 0)
                    {
                        foreach (ObjectId id_xt in lfanb.Value.GetObjectIds())
                        {
                            Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                            // With a height of 594 the shift is 614. Entities that lay inside the
                            // shrunk window now sit at least 20 units above the top edge, outside
                            // the enlarged window used next.
                            ent_xt.TransformBy(Matrix3d.Displacement(new Vector3d(0, pt2.Y - pt1.Y + 20, 0))); //上移，加20作为出血
                        }
                    }
                    trans.Commit();
                    trans = db.TransactionManager.StartTransaction(); //重开事务
                    //删除背景框
                    PromptSelectionResult rightb = editor_s.SelectWindow(pt1.Add(new Vector3d(-1, -1, 0)), pt2.Add(new Vector3d(1, 1, 0)));
                    // What remains in the enlarged window, such as the background's own lines and
                    // anything that crossed the shrunk window's border, is erased.
                    if (rightb.Status == PromptStatus.OK && rightb.Value.Count > 0)
                    {
                        foreach (ObjectId id_xt in rightb.Value.GetObjectIds())
                        {
                            Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                            ent_xt.Erase();
                        }
                    }
                    //导入图框块到模型空间中
                    Draw.ImportBlocksFrmDwg(db, FrameBlockPath, tukuang);
                    //复制单位块到模型空间
                    BlockTable btFrame = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                    // The block table is read only after ImportBlocksFrmDwg, so btFrame[tukuang]
                    // can resolve to the imported definition.
                    BlockTableRecord msFrame = (BlockTableRecord)trans.GetObject(btFrame[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                    ObjectId oidFrame = btFrame[tukuang];
                    // The new frame is inserted at the old background's minimum corner, with the
                    // default scale and no rotation.
                    BlockReference brFrame = new BlockReference(pt1, oidFrame);
                    msFrame.AppendEntity(brFrame);
                    trans.AddNewlyCreatedDBObject(brFrame, true);
                    //将背景框内图元移回原位
                    if (lfanb.Status == PromptStatus.OK && lfanb.Value.Count > 0)
                    {
                        // The IDs selected in lfanb are reused to move the same entities back down
                        // by the exact amount they were raised.
                        foreach (ObjectId id_xt in lfanb.Value.GetObjectIds())
                        {
                            Entity ent_xt = trans.GetObject(id_xt, OpenMode.ForWrite, true) as Entity;
                            ent_xt.TransformBy(Matrix3d.Displacement(new Vector3d(0, -(pt2.Y - pt1.Y + 20), 0))); //下移回原位
                        }
                    }
                    //将图例反向移回图框
                    foreach (Entity ent in forcel_bij)
                    {
                        // Each entity is reopened through its ObjectId, because the objects in
                        // forcel_bij were opened by a transaction that has already been committed.
                        Entity ent_xt = (Entity)trans.GetObject(ent.ObjectId, OpenMode.ForWrite, true);
                        // -200 reverses the earlier +200 shift, putting each item back in its
                        // original place inside the new frame.
                        ent_xt.TransformBy(Matrix3d.Displacement(new Vector3d(-200, 0, 0))); //反向平移距离
                        DBText text1 = ent_xt as DBText;
                        MText text2 = ent_xt as MText;
                        // Drawing numbers are rewritten only after the items are back in place;
                        // other moved texts keep their contents.
                        if (text1 != null && Validator.IsMatch(text1.TextString, @"\w\d{3,}S-\S+")) //收集到DBText类单元，并修改图编号
                        {
                            text1.TextString = text1.TextString.Replace("S-", "Z-");
                        }
                        if (text2 != null && Validator.IsMatch(text2.Text, @"\w\d{3,}S-\S+")) //收集到MText类单元，并修改图编号
                        {
                            text2.Contents = text2.Text.Replace("S-", "Z-");
                        }
                    }
                    //加字
                    //依次插入底框年月编单位、年月编时间
                    //获取样式
                    TextStyleTable Style = (TextStyleTable)trans.GetObject(db.TextStyleTableId, OpenMode.ForWrite);
                    // Year, month and label are middle-centred MText of height 3.5 in the "tbwz"
                    // style, and that style must exist in the drawing.
                    MText tu_y = new MText { Contents = y.ToString(), Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = Style["tbwz"] };
                    MText tu_m = new MText { Contents = m.ToString(), Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = Style["tbwz"] };
                    MText tu_b = new MText { Contents = "竣工图\n编制", Attachment = AttachmentPoint.MiddleCenter, TextHeight = 3.5, TextStyleId = Style["tbwz"] };
                    if (tukuang.StartsWith("A0") || tukuang.StartsWith("A1")) //A0/A1
                    {
                        // For example, an A0/A1 year is centred at ptnull + (-143, 14.5), and the
                        // month sits 11.8 units to its right.
                        tu_y.Location = ptnull.Add(new Vector3d(-143, 14.5, 0));
                        tu_m.Location = ptnull.Add(new Vector3d(-131.2, 14.5, 0));
                        tu_b.Location = ptnull.Add(new Vector3d(-36, 72, 0));
                        // A0/A1 uses a single-line label, where the other sizes keep the two-line
                        // form.
                        tu_b.Contents = "竣工图编制";
                    }
                    else if (tukuang.StartsWith("A2")) //A2
                    {
                        tu_y.Location = ptnull.Add(new Vector3d(-118, 13.5, 0));
                        tu_m.Location = ptnull.Add(new Vector3d(-105.5, 13.5, 0));
                        tu_b.Location = ptnull.Add(new Vector3d(-25, 44, 0));
                    }
                    else //A3及以下图框
                    {
                        tu_y.Location = ptnull.Add(new Vector3d(-113, 8.5, 0));
                        tu_m.Location = ptnull.Add(new Vector3d(-100.5, 8.5, 0));
                        tu_b.Location = ptnull.Add(new Vector3d(-21, 39, 0));
                    }
                    msFrame.AppendEntity(tu_y);
                    msFrame.AppendEntity(tu_m);
                    msFrame.AppendEntity(tu_b);
                    // Each new MText is appended before it is registered with the transaction.
                    trans.AddNewlyCreatedDBObject(tu_y, true);
                    trans.AddNewlyCreatedDBObject(tu_m, true);
                    trans.AddNewlyCreatedDBObject(tu_b, true);
                    //hz样式的大字体文件改为hztxt.shx
                    TextStyleTableRecord MainText = (TextStyleTableRecord)trans.GetObject(Style["hz"], OpenMode.ForWrite, true); //获取hz样式
                    // Only the big-font file of the "hz" style is replaced; its other settings
                    // stay as they were.
                    MainText.BigFontFileName = @"hztxt.shx"; //改为hztxt.shx
                }
                // For a new-style frame this commits the first transaction; otherwise it commits
                // the last reopened one.
                trans.Commit();
                docLock.Dispose();
                // An empty string signals success to FolderS2Znew, which treats any other text as
                // an error message.
                doc.CloseAndSave(destPath);
                return "";
            }
            catch (System.Exception e)
            {
                // On failure the transaction, which may already be committed, is disposed without
                // committing again, and the document is closed without saving, so the source file
                // is not changed. The error message is returned to the batch caller.
                trans.Dispose();
                docLock.Dispose();
                // The document is closed without saving, so nothing is written to destPath.
                doc.CloseAndDiscard();
                return e.Message;
            }
        }

        /// <summary>
        /// 施工图文件夹转竣工图
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="y"></param>
        /// <param name="m"></param>
        public static void FolderS2Z(string folderPath, double y, double m)
        {
            DirectoryInfo norFolder = new DirectoryInfo(folderPath); //获取未处理的施工图目录
            // CreateDirectory returns the existing folder without error, so repeated runs reuse
            // the same output folder inside the source folder.
            DirectoryInfo disFolder = Directory.CreateDirectory(norFolder.FullName + @"\竣工图"); //创建竣工图目录
            // GetFiles lists only top-level files, so files already in the output subfolder are
            // not visited again.
            foreach (FileInfo file in norFolder.GetFiles()) //循环遍历到所有文件，包括有后缀的文件
            {
                // Only matching names are processed; for example "S1234S-01.dwg" becomes
                // "S1234Z-01.dwg", and files that do not match are skipped.
                if (Validator.IsMatch(file.Name, @"S\d{3,}S-\S+"))
                {
                    string newname = file.Name.Replace("S-", "Z-");
                    // The extension comparison is case-sensitive, so a file ending in ".DWG" goes
                    // down the copy path.
                    if (Path.GetExtension(file.FullName) == ".dwg")
                    {
                        // DWGS2Z reports its own failures in a message box, so this loop cannot
                        // tell which files failed.
                        DWGS2Z(file.FullName, disFolder.FullName + @"\" + newname, y, m);
                    }
                    else
                    {
                        // A second run into the same folder overwrites the earlier copy.
                        File.Copy(file.FullName, disFolder.FullName + @"\" + newname, true);
                    }
                }
            }
        }

        /// <summary>
        /// 施工图文件夹转竣工图new
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="y"></param>
        /// <param name="m"></param>
        public static void FolderS2Znew(string folderPath, int y, int m)
        {
            DirectoryInfo norFolder = new DirectoryInfo(folderPath); //获取未处理的施工图目录
            DirectoryInfo disFolder = Directory.CreateDirectory(norFolder.FullName + @"\竣工图"); //创建竣工图目录
            // Failures are collected rather than shown, so one bad file does not stop the batch.
            List<string> errors = new List<string>();
            foreach (FileInfo file in norFolder.GetFiles()) //循环遍历到所有文件，包括有后缀的文件
            {
                // The first character may be any word character, which is wider than the pattern
                // used by FolderS2Z.
                if (Validator.IsMatch(file.Name, @"\w\d{3,}S-\S+"))
                {
                    string newname = file.Name.Replace("S-", "Z-");
                    if (Path.GetExtension(file.FullName) == ".dwg")
                    {
                        string result = DWGS2Znew(file.FullName, disFolder.FullName + @"\" + newname, y, m);
                        // Any non-empty result is DWGS2Znew's error message.
                        if (result != "")
                        {
                            errors.Add(file.Name + " - 转换失败 - " + result);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Non-dwg files are copied over any existing file, and a copy failure
                            // is listed with the conversion failures.
                            File.Copy(file.FullName, disFolder.FullName + @"\" + newname, true);
                        }
                        catch (System.Exception e)
                        {
                            errors.Add(file.Name + " - 转换失败 - " + e.Message);
                        }
                        
                    }
                }
            }
            if (errors.Count > 0)
            {
                // The path is relative, so the file goes to the process's current working
                // directory, and false overwrites an earlier report.
                System.IO.StreamWriter outfile = new System.IO.StreamWriter("S2Z_error.txt", false); //覆盖写入
                foreach (var item in errors)
                {
                    outfile.WriteLine(item);
                }
                outfile.Close();
                outfile.Dispose();
                // The report is opened through explorer.exe only when at least one file failed.
                System.Diagnostics.Process.Start("explorer.exe", "S2Z_error.txt");
            }
        }

        /// <summary>
        /// GetFileEncodeType
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static Encoding GetFileEncodeType(string filename)
        {
            // The whole file is read into memory to check its bytes.
            byte[] head = File.ReadAllBytes(filename);
            int byte_len = head.Length;
            // A leading UTF-8 byte-order mark decides the result at once.
            if ((byte_len >= 3) && (head[0] == 0xEF) && (head[1] == 0xBB) && (head[2] == 0xBF))
            {
                return Encoding.UTF8;
            }
            int[] mask = new int[] { 7, 5, 4, 3, 2, 1, 0, 6, 14, 30, 62, 126 };
            for (int i = 0; i < byte_len; ++i)
            {
                int check_bit = -1;
                // Each lead byte is shifted right by one of the first six table entries and
                // compared with the entry six places later. The index of the first match is how
                // many continuation bytes must follow. For 0x41, a shift of 7 gives 0, matching at
                // index 0, so no bytes follow. For 0xC3, a shift of 5 gives 6, matching at index
                // 1, so one byte follows.
                for (int j = 0; j < 6; ++j)
                {
                    if ((head[i] >> mask[j]) == mask[j + 6])
                    {
                        check_bit = j;
                        break;
                    }
                }
                if (check_bit == -1)
                {
                    // A byte that matches no pattern means the data is not UTF-8, and the system
                    // default encoding is returned.
                    return Encoding.Default;
                }
                while (check_bit-- > 0)
                {
                    ++i;
                    // Each continuation byte must have 10 as its top two bits. A sequence cut off
                    // at the end of the file also returns the default encoding.
                    if (i == byte_len || (head[i] >> 6) != 0x02)
                    {
                        return Encoding.Default;
                    }
                }
            }
            // Reached when every sequence checks out; an empty file or pure ASCII content also
            // ends here and is reported as UTF-8.
            return Encoding.UTF8;
        }
    }
}
