/*
 * Adds entities to model space of the working database. AddLine builds a Line from two points and
 * hands it to AppendEntity. AppendEntity appends the entity in its own transaction, commits, and
 * returns the new ObjectId.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace QUANORO
{
    public class EntityTools
    {
        public static ObjectId AppendEntity(Entity ent)
        {
            Database acCurDb = HostApplicationServices.WorkingDatabase;
            using (Transaction trans = acCurDb.TransactionManager.StartTransaction())//开始事务  
            {
                BlockTable acBlkTbl = trans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;//以读模式打开块表  
                BlockTableRecord acBlkTblRcrd = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;//以写模式打开块表中的模型空间记录  
                ObjectId ObjID = acBlkTblRcrd.AppendEntity(ent);
                // Registering the new entity with the transaction lets the commit that follows
                // keep it in the database.
                trans.AddNewlyCreatedDBObject(ent, true);
                trans.Commit();
                return ObjID;
            }
        }
        public static ObjectId AddLine(Point3d startPt,Point3d endPt)
        {
            Line line = new Line(startPt,endPt);
            return AppendEntity(line);

        }
    }
}
