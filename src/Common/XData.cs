/*
 * Reads and writes AutoCAD extended data (XData) on drawing entities. Each write builds a buffer
 * that starts with a group 1001 application name, adds a group 1000 string where there is a value,
 * and assigns it to the entity inside its own transaction. RegAppTable and AddXdata register the
 * application name, which AddApp and AddString expect to exist already. GETXDATA prints an
 * entity's XData at the command line, and GetXDataList returns its values.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QUANORO.Common
{
    public class XData
    {
        /// <summary>
        /// 初始化应用程序表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="trans"></param>
        /// <param name="appname"></param>
        public static void RegAppTable(Database db, Transaction trans, string appname)
        {
            // The table is opened for write because a record may be added. The Has check keeps a
            // name from being registered twice, so repeated calls are harmless. The caller's
            // transaction must be committed for the record to persist.
            RegAppTable toolTable = trans.GetObject(db.RegAppTableId, OpenMode.ForWrite) as RegAppTable;
            if (!toolTable.Has(appname))
            {
                RegAppTableRecord record = new RegAppTableRecord();
                record.Name = appname;
                toolTable.Add(record);
                trans.AddNewlyCreatedDBObject(record, true);
            }
        }
        //写入属性
        public static void AddApp(Database db, ObjectId objId, string appName)
        {
                // Attaches a buffer holding only the application name, with no data values after
                // it, and commits at once.
                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    Entity entity = ts.GetObject(objId, OpenMode.ForWrite) as Entity;
                    ResultBuffer resultBuffer = new ResultBuffer();
                    resultBuffer.Add(new TypedValue(1001, appName));///如果没有regedit，这里就会报错。
                    entity.XData = resultBuffer;
                    ts.Commit();
                }
        }
        public static void AddString(Database db, ObjectId objId, string appName, string value)
        {
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.Entity entity = ts.GetObject(objId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                ResultBuffer resultBuffer = new ResultBuffer();
                // Group 1001 names the application, registered beforehand (see RegAppTable), and must come first.
                resultBuffer.Add(new TypedValue(1001, appName));
                // The value follows as a group 1000 string, the same layout AddXdata writes and
                // GetXDataList reads back as two plain values.
                resultBuffer.Add(new TypedValue(1000, value));
                entity.XData = resultBuffer;
                ts.Commit();
            }
        }

        /// <summary>
        /// 添加扩充数据
        /// </summary>
        /// <param name="objid">实体 Id</param>
        /// <param name="appName">应用程序名称</param>
        /// <param name="value">扩充数据值</param>
        /// <returns></returns>
        public static bool AddXdata(ObjectId objid, string appName, string value)
        {
            // Stays false unless every step up to Commit succeeds. Any exception, such as an id
            // that is not an entity, is shown in a message box, and the uncommitted transaction is
            // discarded when disposed, so neither the registration nor the XData is kept.
            bool result = false;
          
            try
            {
                // The working database belongs to the open drawing: it is used, never disposed here.
                Database dbSource = HostApplicationServices.WorkingDatabase;
                {
                    using (Transaction trans = dbSource.TransactionManager.StartTransaction())
                    {
                        //打开应用程序表
                        RegAppTable tempRegAppTable = (RegAppTable)trans.GetObject(dbSource.RegAppTableId, OpenMode.ForWrite);

                        ObjectId appTableId = ObjectId.Null;
                        // Registering here, in the same transaction as the write, means callers
                        // need no earlier RegAppTable call.
                        if (tempRegAppTable.Has(appName))
                            appTableId = tempRegAppTable[appName];
                        else
                        {
                            RegAppTableRecord record = new RegAppTableRecord();
                            record.Name = appName;
                            appTableId = tempRegAppTable.Add(record);
                            trans.AddNewlyCreatedDBObject(record, true);
                        }


                        Entity ent = (Entity)trans.GetObject(objid, OpenMode.ForWrite);


                        ResultBuffer resBuffer = new ResultBuffer();
                        resBuffer.Add(new TypedValue(1001, appName));
                        resBuffer.Add(new TypedValue(1000, value));
                        ent.XData = resBuffer;
                        trans.Commit();
                        result = true;


                    }
                }


            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 获取选择实体的扩充数据
        /// </summary>
        public static void GETXDATA()
        {
            // Works on the active document: the user picks one entity and each XData item is
            // printed as type code, colon, value, for example 1001:name then 1000:text for data
            // written by AddString.
            var ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            ed.WriteMessage("获取扩充数据 XDATA\n");
            PromptEntityOptions objopt = new PromptEntityOptions("选择实体对象");
            PromptEntityResult result = ed.GetEntity(objopt);
            // Cancel or a failed pick ends the command after a message, before any transaction is
            // started.
            if (result.Status != PromptStatus.OK)
            {
                ed.WriteMessage("选择对象失败，退出");
                return;
            }
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                Entity ent = (Entity)ts.GetObject(result.ObjectId, OpenMode.ForRead);//打开实体
                ResultBuffer xdata = ent.XData;//获取扩充数据
                if (xdata != null)
                {
                    var res = xdata.GetEnumerator();
                    while (res.MoveNext())
                    {
                        var rb = (TypedValue)res.Current;
                        ed.WriteMessage(rb.TypeCode.ToString() + ":");
                        ed.WriteMessage(rb.Value.ToString() + "\n");
                    }
                }

            }
        }
        /// <summary>
        /// Unlike the other members this is an instance method. It reopens the entity by its
        /// ObjectId in a new transaction on the active document's database, so the passed object
        /// need not still be open. It returns only the values without type codes: an empty list
        /// when there is no XData, or {appName, value} when AddString's data is the only XData.
        /// </summary>
        public List<object> GetXDataList(Entity ent)
        {
            List<object> temlist = new List<object>();
            Database db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                ent = (Entity)ts.GetObject(ent.ObjectId, OpenMode.ForRead);//打开实体
                ResultBuffer xdata = ent.XData;//获取扩充数据
                if (xdata != null)
                {
                    var res = xdata.GetEnumerator();
                    while (res.MoveNext())
                    {
                        var rb = (TypedValue)res.Current;
                        temlist.Add(rb.Value);
                    }
                }
                ts.Commit();
            }
            return temlist;
        }

    }
}
