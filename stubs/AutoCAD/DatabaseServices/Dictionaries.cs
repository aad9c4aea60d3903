// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    // 键不分大小写; SetAt 把尚不在图形中的对象加进图形, 同键的旧对象被删除
    public partial class DBDictionary : DBObject
    {
        internal List<KeyValuePair<string, DBObject>> items = new List<KeyValuePair<string, DBObject>>();
        public DBDictionary() { }

        private int Find(string key) =>
            items.FindIndex(p => !p.Value.erased && string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));

        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            W();
            if (db == null) throw Err.X("eNoDatabase");
            int i = Find(searchKey);
            if (i >= 0)
            {
                if (items[i].Value == newValue) return newValue.ObjectId;
                items[i].Value.erased = true;
                items.RemoveAt(i);
            }
            if (newValue.db == null) db.Register(newValue, this); else newValue.owner = this;
            items.Add(new KeyValuePair<string, DBObject>(searchKey, newValue));
            return newValue.ObjectId;
        }

        public ObjectId GetAt(string entryName)
        {
            int i = Find(entryName);
            if (i < 0) throw Err.X("eKeyNotFound");
            return items[i].Value.ObjectId;
        }

        internal override void CopyState() { items = new List<KeyValuePair<string, DBObject>>(); }
    }

    /// <summary>
    /// Only three cell types exist here, and DataCell can hold only a string or a double. AutoCAD's
    /// CellType also has integer, point, vector and object id kinds, among others.
    /// </summary>
    public enum CellType { Unknown = 0, Double = 4, CharPtr = 5 }

    public partial class DataCell
    {
        internal CellType type;
        internal object value;
        public DataCell() { }
        public void SetString(string value) { type = CellType.CharPtr; this.value = value; }
        public void SetDouble(double value) { type = CellType.Double; this.value = value; }
        public object Value => value;
        public override string ToString() => value == null ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public partial class DataCellCollection
    {
        internal readonly List<DataCell> list = new List<DataCell>();
        public DataCellCollection() { }
        public int Add(DataCell value) { list.Add(value); return list.Count - 1; }
        public int Count => list.Count;
    }

    public partial class DataTable : DBObject
    {
        internal string tableName = "";
        internal List<CellType> colTypes = new List<CellType>();
        internal List<string> colNames = new List<string>();
        internal List<List<DataCell>> rows = new List<List<DataCell>>();
        public DataTable() { }

        public string TableName { get => tableName; set { W(); tableName = value; } }
        public int NumRows => rows.Count;
        public DataCell GetCellAt(int row, int column) => rows[row][column];

        public void AppendColumn(CellType type, string colName)
        {
            W();
            colTypes.Add(type);
            colNames.Add(colName);
            foreach (List<DataCell> r in rows) r.Add(new DataCell());
        }

        // validateMembers: 单元类型须与列类型相同
        public void AppendRow(DataCellCollection row, bool validateMembers)
        {
            W();
            if (row.Count != colTypes.Count) throw Err.X("eInvalidInput");
            if (validateMembers && row.list.Where((c, i) => c.type != colTypes[i]).Any()) throw Err.X("eInvalidInput");
            rows.Add(new List<DataCell>(row.list));
        }

        internal override void CopyState()
        {
            colTypes = new List<CellType>(colTypes);
            colNames = new List<string>(colNames);
            rows = rows.Select(r => r.Select(c => new DataCell { type = c.type, value = c.value }).ToList()).ToList();
        }
    }
}
