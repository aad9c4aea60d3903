/*
 * Stores values on an entity as AutoCAD DataTable objects in its extension dictionary. SetExDic
 * writes a two-column table of keys and numbers from "key:value" strings, and SetGUID writes a
 * one-cell table holding a GUID string. Both work inside the caller's transaction, and the entity
 * must be open for write when it has no extension dictionary yet.
 */
namespace QUANORO.Common
{
    using Autodesk.AutoCAD.DatabaseServices;
    using System;
    using System.Collections.Generic;

    public class ExDic
    {
        public static void SetExDic(Entity ent, Transaction tran, List<string> para)
        {
            DataTable dt = new DataTable();
            dt.TableName = "参数表";
            dt.AppendColumn(CellType.CharPtr, "Key");
            dt.AppendColumn(CellType.Double, "Value");
            for (int i = 0; i < para.Count; i++)
            {
                // Each entry splits at ':', so "Span:12.5" becomes key Span and value 12.5. An
                // entry without ':' throws when kv[1] is read, and any text after a second ':' is
                // dropped.
                string[] kv = para[i].Split(new char[] { ':' });
                DataCellCollection dc = new DataCellCollection();
                DataCell dc0 = new DataCell();
                dc0.SetString(kv[0]);
                DataCell dc1 = new DataCell();
                dc1.SetDouble(double.Parse(kv[1]));
                dc.Add(dc0);
                dc.Add(dc1);
                dt.AppendRow(dc, true);
            }
            if (ent.ExtensionDictionary == ObjectId.Null)
                ent.CreateExtensionDictionary();
            DBDictionary dict = (DBDictionary)tran.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            // SetAt replaces any earlier table under the same key, so a repeated call overwrites
            // the entry.
            dict.SetAt("参数表", dt);
            tran.AddNewlyCreatedDBObject(dt, true);
        }

        public static void SetGUID(Entity ent, Transaction tran, Guid guid)
        {
            DataTable dt = new DataTable();
            dt.TableName = "GUID";
            dt.AppendColumn(CellType.CharPtr, "Value");
            DataCellCollection dc = new DataCellCollection();
            DataCell dc0 = new DataCell();
            dc0.SetString(guid.ToString());
            dc.Add(dc0);
            dt.AppendRow(dc, true);
            if (ent.ExtensionDictionary == ObjectId.Null)
                ent.CreateExtensionDictionary();
            DBDictionary dict = (DBDictionary)tran.GetObject(ent.ExtensionDictionary, OpenMode.ForWrite);
            dict.SetAt("GUID", dt);
            tran.AddNewlyCreatedDBObject(dt, true);
        }
    }
}
