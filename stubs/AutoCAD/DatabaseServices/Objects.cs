// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// AutoCAD's OpenMode also has a ForNotify mode, but this stub defines only ForRead and
    /// ForWrite.
    /// </summary>
    public enum OpenMode { ForRead = 0, ForWrite = 1 }

    // AutoCAD 报错时给出 ErrorStatus 名, 这里作为异常消息
    internal static class Err
    {
        internal static InvalidOperationException X(string status) => new InvalidOperationException(status);
    }

    public partial struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
        public override bool Equals(object o) => o is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public static bool operator ==(Handle a, Handle b) => a.Value == b.Value;
        public static bool operator !=(Handle a, Handle b) => a.Value != b.Value;
    }

    // 包着对象本身; 比较的是对象是否同一个
    public partial struct ObjectId
    {
        internal readonly DBObject Obj;
        internal ObjectId(DBObject obj) { Obj = obj; }
        public static ObjectId Null => new ObjectId();
        public bool IsNull => Obj == null;
        public bool IsErased => Obj != null && Obj.erased;
        public Handle Handle => Obj == null ? new Handle() : Obj.Handle;
        public Database Database => Obj?.db;
        public DBObject GetObject(OpenMode mode)
        {
            if (Obj == null) throw Err.X("eNullObjectId");
            Transaction tr = Obj.db.TransactionManager.TopTransaction;
            if (tr == null) throw Err.X("eNoActiveTransactions");
            return tr.GetObject(this, mode);
        }
        public static bool operator ==(ObjectId a, ObjectId b) => a.Obj == b.Obj;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Obj != b.Obj;
        public override bool Equals(object o) => o is ObjectId i && i.Obj == Obj;
        public override int GetHashCode() => Obj == null ? 0 : RuntimeHelpers.GetHashCode(Obj);
    }

    public abstract partial class DBObject : Drawable
    {
        internal Database db;
        internal long handle;
        internal DBObject owner;
        internal bool erased, write = true;      // 不在图形里的新对象总可写
        internal DBDictionary extDict;
        internal List<TypedValue> xdata;

        public ObjectId ObjectId => db == null ? ObjectId.Null : new ObjectId(this);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(handle);
        public ObjectId OwnerId => owner == null ? ObjectId.Null : owner.ObjectId;
        public Database Database => db;
        public bool IsWriteEnabled => write;

        internal void W() { if (!write) throw Err.X("eNotOpenForWrite"); }

        public void UpgradeOpen()
        {
            if (write) return;
            write = true;
            db?.TransactionManager.TopTransaction?.opened.Add(this);
        }
        public void Erase() { Erase(true); }
        public void Erase(bool erasing)
        {
            W();
            if (db == null) throw Err.X("eNoDatabase");
            if (db.transactions.Count > 0) db.transactions[db.transactions.Count - 1].erasures.Add(new KeyValuePair<DBObject, bool>(this, erased));
            erased = erasing;
        }

        public ObjectId ExtensionDictionary => extDict == null || extDict.erased ? ObjectId.Null : extDict.ObjectId;
        public void CreateExtensionDictionary()
        {
            W();
            if (db == null) throw Err.X("eNoDatabase");
            if (ExtensionDictionary.IsNull) { extDict = new DBDictionary(); db.Register(extDict, this); }
        }

        // 设置时按应用名 (1001) 分组合并: 只替换所给应用的数据, 只有 1001 的一组删去该应用的数据
        public ResultBuffer XData
        {
            get => xdata == null || xdata.Count == 0 ? null : new ResultBuffer(xdata.ToArray());
            set
            {
                W();
                if (value == null) return;
                TypedValue[] v = value.AsArray();
                if (v.Length > 0 && v[0].TypeCode != 1001) throw Err.X("eBadDxfSequence");
                var groups = Groups(xdata);
                foreach (var g in Groups(v.ToList()))
                {
                    string app = (string)g[0].Value;
                    if (db != null && !db.regApps.Has(app)) throw Err.X("eRegappIdNotFound");
                    int i = groups.FindIndex(o => string.Equals((string)o[0].Value, app, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) groups.RemoveAt(i);
                    if (g.Count > 1) groups.Insert(i >= 0 ? i : groups.Count, g);
                }
                xdata = groups.SelectMany(g => g).ToList();
            }
        }

        private static List<List<TypedValue>> Groups(List<TypedValue> all)
        {
            var r = new List<List<TypedValue>>();
            foreach (TypedValue t in all ?? new List<TypedValue>())
                if (t.TypeCode == 1001 || r.Count == 0) r.Add(new List<TypedValue> { t }); else r[r.Count - 1].Add(t);
            return r;
        }

        // 不在任何图形中的副本
        public override object Clone()
        {
            DBObject c = (DBObject)MemberwiseClone();
            c.db = null; c.handle = 0; c.owner = null; c.erased = false; c.write = true; c.extDict = null;
            c.xdata = xdata == null ? null : new List<TypedValue>(xdata);
            c.CopyState();
            return c;
        }

        internal virtual void CopyState() { }
        // WblockCloneObjects: 把引用的对象换成目标图形里的
        internal virtual void Remap(Func<ObjectId, ObjectId> map) { }
    }

    public partial struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public void AddPoint(Point3d pt)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, pt.X), Math.Min(MinPoint.Y, pt.Y), Math.Min(MinPoint.Z, pt.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, pt.X), Math.Max(MaxPoint.Y, pt.Y), Math.Max(MaxPoint.Z, pt.Z));
        }
        public void AddExtents(Extents3d src) { AddPoint(src.MinPoint); AddPoint(src.MaxPoint); }

        internal static Extents3d Of(IEnumerable<Point3d> pts)
        {
            Extents3d e = new Extents3d();
            bool any = false;
            foreach (Point3d p in pts)
                if (any) e.AddPoint(p); else { e = new Extents3d(p, p); any = true; }
            if (!any) throw Err.X("eInvalidExtents");
            return e;
        }

        internal static IEnumerable<Point3d> Corners(Point3d a, Point3d b)
        {
            for (int i = 0; i < 8; i++)
                yield return new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z);
        }
    }

    public sealed partial class ObjectIdCollection : IEnumerable
    {
        private readonly List<ObjectId> items = new List<ObjectId>();
        public ObjectIdCollection() { }
        public int Add(ObjectId value) { items.Add(value); return items.Count - 1; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public sealed partial class DBObjectCollection : IEnumerable
    {
        private readonly List<DBObject> items = new List<DBObject>();
        public DBObjectCollection() { }
        public int Add(DBObject value) { items.Add(value); return items.Count - 1; }
        public int Count => items.Count;
        public DBObject this[int index] => items[index];
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>
    /// This stub defines only Ignore and Replace, with the same numbers as AutoCAD. AutoCAD's enum
    /// has further choices, such as NotApplicable and MangleName.
    /// </summary>
    public enum DuplicateRecordCloning { Ignore = 1, Replace = 2 }

    public sealed partial class IdMapping
    {
        internal readonly Dictionary<DBObject, DBObject> map = new Dictionary<DBObject, DBObject>();
        public IdMapping() { }
    }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public sealed partial class ResultBuffer : DisposableWrapper, IEnumerable
    {
        private readonly List<TypedValue> items = new List<TypedValue>();
        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { items.AddRange(values); }
        public void Add(TypedValue value) { items.Add(value); }
        public TypedValue[] AsArray() => items.ToArray();
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public abstract partial class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    public static partial class SymbolUtilityServices
    {
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny("<>/\\\":;?*,=`".ToCharArray()) >= 0
                || (!allowVerticalBar && name.Contains("|")))
                throw Err.X("eInvalidInput");
        }
    }
}
