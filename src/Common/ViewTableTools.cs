using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO.Common
{
    /// <summary>
    /// 视图工具
    /// </summary>
    public static class ViewTableTools
    {
        /// <summary>
        /// 缩放至全图:当前视图改为当前空间全部实体的范围(平面视图)。ed 为当前文档的编辑器;
        /// 图面为空时视图不变。
        /// </summary>
        public static void ZoomExtens(Editor ed)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Extents3d ext = new Extents3d();
            bool any = false;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    Entity ent = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;
                    try
                    {
                        // 没有范围的实体(如空文字)取 GeometricExtents 时抛错,跳过
                        if (any) ext.AddExtents(ent.GeometricExtents);
                        else ext = ent.GeometricExtents;
                        any = true;
                    }
                    catch { }
                }
                trans.Commit();
            }
            if (!any) return;
            ViewTableRecord view = ed.GetCurrentView();
            // 视图中心以目标点为原点
            view.CenterPoint = new Point2d((ext.MinPoint.X + ext.MaxPoint.X) / 2 - view.Target.X, (ext.MinPoint.Y + ext.MaxPoint.Y) / 2 - view.Target.Y);
            view.Height = ext.MaxPoint.Y - ext.MinPoint.Y;
            view.Width = ext.MaxPoint.X - ext.MinPoint.X;
            ed.SetCurrentView(view);
        }
    }
}
