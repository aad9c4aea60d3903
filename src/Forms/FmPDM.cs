/*
 * Converts a batch of drawing files: for each chosen .dxf file it opens the drawing in AutoCAD,
 * erases the old frame lines on layer DXF_FRAME, inserts a standard frame block whose size matches
 * the old frame, adds year, month and a fixed label text, and saves the result as a .dwg next to
 * the source. The constructor seeds the date spinners with today's year and month. btnOK_Click
 * copies the form inputs into fields and calls ChangeFrame once per file. ChangeFrame returns an
 * empty string on success or an exception message, and btnOK_Click writes each message to a log
 * file, which is then opened. Files with other extensions are skipped and get no log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace QUANORO.Forms
{
    public partial class FmPDM : System.Windows.Forms.Form
    {
        public FmPDM()
        {
            InitializeComponent();
            // Runs after InitializeComponent so these values replace the designer defaults of 1900
            // and 1; the current year falls inside the year spinner's 1900 to 2200 range.
            DateTime dt = DateTime.Now;
            nudYear.Value = dt.Year;
            nudMonth.Value = dt.Month;
            nudNo.Value = 1;
        }

        /// <summary>
        /// Filled from the controls at the start of each OK click; of these, only year and month
        /// are passed on to ChangeFrame.
        /// </summary>
        string projName;
        string projNo;
        string drawNo;
        int No;
        int year;
        int month;

        //批量转换格式
        private void btnOK_Click(object sender, EventArgs e)
        {
            projName = this.txtProjName.Text;
            projNo = this.txtProjNo.Text;
            drawNo = this.txtDrawNo.Text;
            // The decimal spinner values are cast to int; the spinners set no decimal places, so
            // the values are whole numbers.
            No = (int)this.nudNo.Value;
            year = (int)this.nudYear.Value;
            month = (int)this.nudMonth.Value;
            //文件选择对话框
            System.Windows.Forms.OpenFileDialog opDlg = new System.Windows.Forms.OpenFileDialog();
            // Multiselect lets one click convert many drawings; if the dialog is cancelled,
            // nothing else happens.
            opDlg.Multiselect = true;
            opDlg.Title = "选择平断面图";
            System.Windows.Forms.DialogResult dr = opDlg.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                // Holds one line per failed file, in the form "file name - 转换失败 - message".
                List<string> errnotes = new List<string>();
                foreach (var item in opDlg.FileNames)
                {
                    FileInfo fi = new FileInfo(item);
                    string No1 = projNo + "-" + drawNo + "-" + No;
                    // The extension is lowercased first, so ".DXF" also matches; for example
                    // C:\a\p1.dxf is saved as C:\a\p1.dwg in the same folder.
                    if (Path.GetExtension(fi.FullName).ToLower() == ".dxf")
                    {
                        string message = ChangeFrame(fi.FullName, Path.ChangeExtension(fi.FullName, ".dwg"), year, month);
                        // An empty string from ChangeFrame means success; any other value is the
                        // reason for the failure.
                        if (message != "")
                            errnotes.Add(fi.Name + " - 转换失败 - " + message);
                    }
                }
                // The log is written only when at least one file failed.
                if (errnotes.Count > 0)
                {
                    // The path is relative, so the file goes to the current working directory, and
                    // the false argument replaces the log from an earlier run.
                    StreamWriter sw = new StreamWriter("S2Z_error.txt", false);
                    foreach (var item in errnotes)
                    {
                        sw.WriteLine(item);
                    }
                    sw.Close();
                    sw.Dispose();
                    // Asks explorer.exe to open the log file so the user sees the failures right
                    // away.
                    System.Diagnostics.Process.Start("explorer.exe", "S2Z_error.txt");
                }
            }
        }

        /// <summary>
        /// 将指定dxf图纸导入dwg 并更换图框
        /// </summary>
        private string ChangeFrame(string sourcePath, string destPath, int y, int m)
        {
            // Opens the source file, then locks and uses the editor of the active document. This
            // only works if the document just opened becomes the active one.
            // A file that cannot be opened is reported like any other failure.
            Autodesk.AutoCAD.ApplicationServices.Document AcDoc;
            try
            {
                AcDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Open(sourcePath, false);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            // The lock is held for all edits and is released in both exit paths before the
            // document is closed.
            Autodesk.AutoCAD.ApplicationServices.DocumentLock docLock = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument();
            Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database db = AcDoc.Database;
            // This first transaction covers finding and erasing the old frame; it is committed and
            // replaced by a second one before the new frame is inserted.
            Autodesk.AutoCAD.DatabaseServices.Transaction trans = db.TransactionManager.StartTransaction();
            try
            {
                // The view is changed and regenerated before any selection is made, because the
                // window selections below work on what the current view shows.
                Common.ViewTableTools.ZoomExtens(ed); ed.Regen();
                //1、删除dxf框
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr1 = ed.SelectAll();
            #region 删除框
                // An empty drawing makes SelectAll fail; the exception thrown here is caught
                // below, so the file is discarded and "图面为空" is logged.
                if (psr1.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    throw new Exception("图面为空");
                List<Autodesk.AutoCAD.DatabaseServices.Entity> frames = new List<Autodesk.AutoCAD.DatabaseServices.Entity>();
                // Only Line entities on layer DXF_FRAME are kept, and their combined extents are
                // taken as the old frame. Texts with empty strings and viewports are skipped
                // early.
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr1.Value.GetObjectIds())
                {
                    //如果是线且为dxf框：
                    Autodesk.AutoCAD.DatabaseServices.Line line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Line;
                    Autodesk.AutoCAD.DatabaseServices.DBText txt = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.DBText;
                    if (txt != null && txt.TextString == "")
                        continue;
                    Autodesk.AutoCAD.DatabaseServices.Viewport vp = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Viewport;
                    if (vp != null)
                        continue;
                    if (line != null && line.Layer == "DXF_FRAME")
                        frames.Add(trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity);
                }

                //获得所有框的bounding
                Autodesk.AutoCAD.DatabaseServices.Extents3d allFramesExtend = new Autodesk.AutoCAD.DatabaseServices.Extents3d();
                // An exception from Draw.GetExtents is swallowed and the default Extents3d is
                // kept; the size check below then decides whether the file fails.
                try
                {
                    allFramesExtend = Draw.GetExtents(frames);
                }
                catch { }
                // framePoint1 is the lower-left corner and framePoint4 the upper-right;
                // framePoint2 (lower-right) and framePoint3 (upper-left) are built from them with
                // Z set to 0.
                Autodesk.AutoCAD.Geometry.Point3d framePoint1 = allFramesExtend.MinPoint;
                Autodesk.AutoCAD.Geometry.Point3d framePoint4 = allFramesExtend.MaxPoint;
                Autodesk.AutoCAD.Geometry.Point3d framePoint2 = new Autodesk.AutoCAD.Geometry.Point3d(framePoint4.X, framePoint1.Y, 0);
                Autodesk.AutoCAD.Geometry.Point3d framePoint3 = new Autodesk.AutoCAD.Geometry.Point3d(framePoint1.X, framePoint4.Y, 0);

                //判断当前图框是否是规范n号图框 如果不是 则转换失败
                Autodesk.AutoCAD.Geometry.Vector2d frameSize = new Autodesk.AutoCAD.Geometry.Vector2d(framePoint4.X - framePoint1.X, framePoint4.Y - framePoint1.Y);
                string frameType = "";
                foreach (Autodesk.AutoCAD.Geometry.Vector2d item in Draw.Frame.Values)
                {
                    if ((frameSize - item).Length < 2)
                    {
                        // The key is found again by value; if two keys share the same size, the
                        // first one is returned.
                        frameType = Draw.Frame.Where(q => q.Value == item).Select(q => q.Key).First();
                        break;
                    }
                }
                // With no size match the file fails with "非标准图框"; nothing has been erased yet at
                // this point.
                if (frameType == "")
                    throw new Exception("非标准图框");

                // Each edge window is a strip 27 units across, running from 2 outside the frame
                // line to 25 inside it. psr6 is a 250 × 110 box to the left of and above the
                // lower-right corner. All windows are taken before anything is erased, so a line
                // lying in two windows is met again, already erased, and is skipped then.
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr2 = ed.SelectWindow(framePoint1 + new Autodesk.AutoCAD.Geometry.Vector3d(-2, -2, 0), framePoint3 + new Autodesk.AutoCAD.Geometry.Vector3d(25, 2, 0));
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr3 = ed.SelectWindow(framePoint3 + new Autodesk.AutoCAD.Geometry.Vector3d(-2, 2, 0), framePoint4 + new Autodesk.AutoCAD.Geometry.Vector3d(2, -25, 0));
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr4 = ed.SelectWindow(framePoint4 + new Autodesk.AutoCAD.Geometry.Vector3d(-25, 2, 0), framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(2, -2, 0));
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr5 = ed.SelectWindow(framePoint1 + new Autodesk.AutoCAD.Geometry.Vector3d(-2, 25, 0), framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(2, -2, 0));
                Autodesk.AutoCAD.EditorInput.PromptSelectionResult psr6 = ed.SelectWindow(framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-250, 110, 0), framePoint2);
                //1、1 删除框左侧短的线
                if (psr2.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && psr2.Value.Count > 0)
                {
                    // This is the first window handled, so nothing in it has been erased by these
                    // loops yet, and there is no IsErased check here as there is in the later
                    // loops.
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr2.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (line.Layer == "DXF_FRAME")
                            line.Erase();
                    }
                }
                //1、2 删除框顶部短的线
                if (psr3.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && psr3.Value.Count > 0)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr3.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (line.Layer == "DXF_FRAME" && !item.IsErased)
                            line.Erase();
                    }
                }
                //1、3 删除框右侧短的线
                if (psr4.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && psr4.Value.Count > 0)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr4.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (line.Layer == "DXF_FRAME" && !item.IsErased)
                            line.Erase();
                    }
                }
                //1、4 删除框底部短的线
                if (psr5.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && psr5.Value.Count > 0)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr5.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (line.Layer == "DXF_FRAME" && !item.IsErased)
                            line.Erase();
                    }
                }
                //1、5 删除右下角线框
                if (psr6.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && psr6.Value.Count > 0)
                {
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in psr6.Value.GetObjectIds())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity line = trans.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (line.Layer == "DXF_FRAME" && !item.IsErased)
                            line.Erase();
                    }
                }
            #endregion
                // The erasures are committed and a new transaction is started before
                // Draw.ImportBlocksFrmDwg runs on the same database.
                trans.Commit();
                trans.Dispose();
                trans = db.TransactionManager.StartTransaction();
                //2、导入图框
                Draw.ImportBlocksFrmDwg(db, Common.Base.FrameBlockPath, frameType);

                //3、插入图框和文字标题
                Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl = trans.GetObject(db.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.BlockTable;
                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord ms = trans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;
                Autodesk.AutoCAD.DatabaseServices.ObjectId blockId = acBlkTbl[frameType];
                // The new frame block is inserted at framePoint1, the old frame's lower-left
                // corner, with default scale and rotation.
                Autodesk.AutoCAD.DatabaseServices.BlockReference blkRef = new Autodesk.AutoCAD.DatabaseServices.BlockReference(framePoint1, blockId);
                ms.AppendEntity(blkRef);
                trans.AddNewlyCreatedDBObject(blkRef, true);

                DateTime dt = DateTime.Now;
                // All three texts use the text style named "tbwz" from this drawing's style table,
                // with a height of 3.5, centred on their Location.
                Autodesk.AutoCAD.DatabaseServices.TextStyleTable ts = (Autodesk.AutoCAD.DatabaseServices.TextStyleTable)trans.GetObject(db.TextStyleTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                Autodesk.AutoCAD.DatabaseServices.MText txt1 = new Autodesk.AutoCAD.DatabaseServices.MText()
                {
                    Contents = y.ToString(),
                    Attachment = Autodesk.AutoCAD.DatabaseServices.AttachmentPoint.MiddleCenter,
                    TextHeight = 3.5,
                    TextStyleId = ts["tbwz"],
                };
                Autodesk.AutoCAD.DatabaseServices.MText txt2 = new Autodesk.AutoCAD.DatabaseServices.MText()
                {
                    Contents = m.ToString(),
                    Attachment = Autodesk.AutoCAD.DatabaseServices.AttachmentPoint.MiddleCenter,
                    TextHeight = 3.5,
                    TextStyleId = ts["tbwz"],
                };
                Autodesk.AutoCAD.DatabaseServices.MText txt3 = new Autodesk.AutoCAD.DatabaseServices.MText()
                {
                    Contents = "施工图",
                    Attachment = Autodesk.AutoCAD.DatabaseServices.AttachmentPoint.MiddleCenter,
                    TextHeight = 3.5,
                    TextStyleId = ts["tbwz"],
                };
                // Text positions are offsets from framePoint2, the lower-right corner: A0 and A1
                // share one set of offsets, A2 has its own, and every other frame type uses the
                // third set. For example, an A2 frame whose framePoint2 is (594, 0) gets the year
                // at (476, 13.5).
                if (frameType.StartsWith("A0") || frameType.StartsWith("A1"))
                {
                    txt1.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-143, 14.5, 0);
                    txt2.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-131.2, 14.5, 0);
                    txt3.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-36, 72, 0);
                    txt3.Contents = "施工图";
                }
                else if (frameType.StartsWith("A2"))
                {
                    txt1.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-118, 13.5, 0);
                    txt2.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-105.5, 13.5, 0);
                    txt3.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-25, 44, 0);
                }
                else
                {
                    txt1.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-113, 8.5, 0);
                    txt2.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-100.5, 8.5, 0);
                    txt3.Location = framePoint2 + new Autodesk.AutoCAD.Geometry.Vector3d(-21, 39, 0);
                }

                // Each new text is appended to model space and then registered with the
                // transaction so that it is committed with the block reference.
                ms.AppendEntity(txt1);
                ms.AppendEntity(txt2);
                ms.AppendEntity(txt3);
                trans.AddNewlyCreatedDBObject(txt1, true);
                trans.AddNewlyCreatedDBObject(txt2, true);
                trans.AddNewlyCreatedDBObject(txt3, true);

                // The style named "hz" must exist in the drawing; its big font file is set to
                // hztxt.shx before the drawing is saved.
                Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord tstyle = trans.GetObject(ts["hz"], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, true) as Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord;
                tstyle.BigFontFileName = "hztxt.shx";

                trans.Commit();
                trans.Dispose();

                // The lock is released before the document is closed. The document is then saved
                // to destPath, the .dwg path, and the empty return value tells btnOK_Click that
                // the file succeeded.
                docLock.Dispose();
                AcDoc.CloseAndSave(destPath);
                return "";
            }
            catch (Exception ex)
            {
                // The transaction, which may already be committed, is ended without committing
                // again, and CloseAndDiscard throws the partial work away. The exception message
                // becomes the log entry.
                trans.Dispose();

                docLock.Dispose();
                AcDoc.CloseAndDiscard();
                return ex.Message;
            }
        }
    }
}
