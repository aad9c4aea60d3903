// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion { Current = 0 }

    // 内存中的图形: 句柄 -> 对象; 文件格式见 DrawingFile.cs
    public sealed partial class Database : DisposableWrapper
    {
        internal readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        internal long seed = 1;
        internal readonly List<Transaction> transactions = new List<Transaction>();
        internal TransactionManager tm;   // 首次取 TransactionManager 时建立
        internal BlockTable blocks;
        internal LayerTable layers;
        internal TextStyleTable styles;
        internal LinetypeTable linetypes;
        internal RegAppTable regApps;

        /// <summary>
        /// noDocument is ignored here; in AutoCAD it decides whether the new database is tied to a
        /// document.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            NewTables();
            RegisterTables();
            if (buildDefaultDrawing) Defaults();
            CloseAll();
        }

        internal void CloseAll() { foreach (DBObject o in objects.Values) o.write = false; }

        internal void NewTables()
        {
            objects.Clear();
            seed = 1;
            blocks = new BlockTable(); layers = new LayerTable(); styles = new TextStyleTable();
            linetypes = new LinetypeTable(); regApps = new RegAppTable();
            Clayer = Textstyle = ObjectId.Null;
        }

        internal void RegisterTables()
        {
            foreach (DBObject t in new DBObject[] { blocks, layers, styles, linetypes, regApps }) Register(t, null);
        }

        // AutoCAD 新图形就有的: 模型/图纸空间, 线型 ByBlock/ByLayer/Continuous, 图层 0, 文字样式 Standard, 应用名 ACAD
        internal void Defaults()
        {
            Ensure(blocks, BlockTableRecord.ModelSpace, () => new BlockTableRecord());
            Ensure(blocks, BlockTableRecord.PaperSpace, () => new BlockTableRecord());
            foreach (string lt in new[] { "ByBlock", "ByLayer", "Continuous" }) Ensure(linetypes, lt, () => new LinetypeTableRecord());
            Ensure(layers, "0", () => new LayerTableRecord());
            Ensure(styles, "Standard", () => new TextStyleTableRecord { fileName = "txt" });
            Ensure(regApps, "ACAD", () => new RegAppTableRecord());
            if (Clayer.IsNull) Clayer = layers["0"];
            if (Textstyle.IsNull) Textstyle = styles["Standard"];
        }

        private static void Ensure(SymbolTable t, string name, Func<SymbolTableRecord> make)
        {
            if (t.Has(name)) return;
            SymbolTableRecord r = make();
            r.name = name;
            t.Insert(r);
        }

        // 对象进入图形: 得到句柄; 有事务时记在最上层事务里 (未提交就撤回)
        internal ObjectId Register(DBObject o, DBObject owner, long h = 0)
        {
            if (o.db != null) throw Err.X("eAlreadyInDb");
            if (h == 0) h = seed;
            if (objects.ContainsKey(h)) throw Err.X("eDuplicateKey");
            o.db = this; o.handle = h; o.owner = owner;
            objects[h] = o;
            seed = Math.Max(seed, h + 1);
            // Every object registered while a transaction is open is tracked by the topmost
            // transaction, even without AddNewlyCreatedDBObject, so Abort or Dispose withdraws it.
            // In AutoCAD, the transaction manages only objects passed to AddNewlyCreatedDBObject.
            if (transactions.Count > 0) transactions[transactions.Count - 1].Track(o);
            return o.ObjectId;
        }

        internal void Unregister(DBObject o)
        {
            objects.Remove(o.handle);
            o.erased = true;
            o.write = false;
        }

        public TransactionManager TransactionManager => tm ?? (tm = new TransactionManager(this));
        public ObjectId Clayer { get; set; }
        public ObjectId Textstyle { get; set; }
        public bool TileMode { get; set; } = true;
        public ObjectId BlockTableId => blocks.ObjectId;
        public ObjectId LayerTableId => layers.ObjectId;
        public ObjectId TextStyleTableId => styles.ObjectId;
        public ObjectId LinetypeTableId => linetypes.ObjectId;
        public ObjectId RegAppTableId => regApps.ObjectId;
        public ObjectId CurrentSpaceId => blocks[TileMode ? BlockTableRecord.ModelSpace : BlockTableRecord.PaperSpace];

        /// <summary>
        /// createIfNotFound and identifier are ignored, so a handle with no object gives
        /// ObjectId.Null. AutoCAD can create an id for such a handle when createIfNotFound is true.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier) =>
            objects.TryGetValue(objHandle.Value, out DBObject o) ? o.ObjectId : ObjectId.Null;

        // 只按名字加线型记录, 不读 .lin 文件
        public void LoadLineTypeFile(string linetypeName, string filename)
        {
            if (linetypes.Has(linetypeName)) throw Err.X("eDuplicateRecordName");
            linetypes.Insert(new LinetypeTableRecord { name = linetypeName });
        }

        // 把块表记录 (连同其实体, 所用图层/文字样式/线型/应用名及嵌套块) 或实体复制到另一图形
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping,
            DuplicateRecordCloning cloning, bool deferTranslation)
        {
            // deferTranslation is ignored: ids inside the copies are mapped at once, while AutoCAD
            // leaves them for a later translation step when it is true.
            if (id.IsNull) throw Err.X("eNullObjectId");
            Database to = id.Database;
            long first = to.seed;
            var c = new Cloner { from = this, to = to, map = mapping.map, how = cloning };
            foreach (ObjectId s in identifiers)
            {
                if (s.Obj is SymbolTableRecord r && id.Obj is SymbolTable) c.Record(r);
                else if (s.Obj is Entity e && id.Obj is BlockTableRecord b) c.Entity(e, b);
                else throw Err.X("eInvalidInput");
            }
            // 复制品已关闭 (在目标图形的事务中则随事务关闭)
            if (to.transactions.Count == 0) foreach (DBObject o in to.objects.Values.Where(o => o.handle >= first)) o.write = false;
        }

        private sealed class Cloner
        {
            internal Database from, to;
            internal Dictionary<DBObject, DBObject> map;
            internal DuplicateRecordCloning how;

            internal SymbolTableRecord Record(SymbolTableRecord r)
            {
                if (map.TryGetValue(r, out DBObject done)) return (SymbolTableRecord)done;
                SymbolTable t = r is BlockTableRecord ? to.blocks : r is LayerTableRecord ? to.layers : r is TextStyleTableRecord ? to.styles
                    : r is LinetypeTableRecord ? (SymbolTable)to.linetypes : to.regApps;
                SymbolTableRecord old = t.Find(r.name);
                // With Replace, an existing record that is not a block is kept as it is and the
                // source maps to it. AutoCAD's Replace overwrites that record with the source
                // record's properties.
                if (old != null && (how == DuplicateRecordCloning.Ignore || !(old is BlockTableRecord) && how == DuplicateRecordCloning.Replace))
                {
                    map[r] = old;
                    return old;
                }
                SymbolTableRecord copy;
                if (old != null && how == DuplicateRecordCloning.Replace)
                {
                    copy = old;
                    foreach (Entity e in ((BlockTableRecord)old).ents) e.erased = true;
                    ((BlockTableRecord)old).origin = ((BlockTableRecord)r).origin;
                    map[r] = copy;
                }
                else
                {
                    copy = (SymbolTableRecord)r.Clone();
                    while (t.Has(copy.name)) copy.name = "$0$" + copy.name;
                    map[r] = copy;
                    copy.Remap(Map);
                    t.Insert(copy);
                    Extras(r, copy);
                }
                if (r is BlockTableRecord b)
                    foreach (Entity e in b.ents.Where(e => !e.erased)) Entity(e, (BlockTableRecord)copy);
                return copy;
            }

            internal void Entity(Entity e, BlockTableRecord into)
            {
                Entity c = (Entity)e.Clone();
                map[e] = c;
                SymbolTableRecord layer = from.layers.Find(e.layer);
                if (layer != null) c.layer = Record(layer).name;
                c.Remap(Map);
                into.Append(c);
                Extras(e, c);
                if (e is BlockReference br)
                    foreach (AttributeReference a in br.atts.list.Where(a => !a.erased))
                    {
                        AttributeReference ca = (AttributeReference)a.Clone();
                        ca.Remap(Map);
                        ((BlockReference)c).atts.Append(ca);
                        Extras(a, ca);
                    }
            }

            private ObjectId Map(ObjectId id)
            {
                if (id.Obj == null || id.Obj.db != from) return id;
                if (id.Obj is SymbolTableRecord r) return Record(r).ObjectId;
                return map.TryGetValue(id.Obj, out DBObject d) ? d.ObjectId : ObjectId.Null;
            }

            // 扩展数据用的应用名, 扩展字典及其内容
            private void Extras(DBObject s, DBObject d)
            {
                foreach (TypedValue v in s.xdata ?? new List<TypedValue>())
                    if (v.TypeCode == 1001 && from.regApps.Find((string)v.Value) is SymbolTableRecord app) Record(app);
                if (s.extDict == null || s.extDict.erased) return;
                d.extDict = new DBDictionary();
                to.Register(d.extDict, d);
                Items(s.extDict, d.extDict);
            }

            private void Items(DBDictionary s, DBDictionary d)
            {
                foreach (var kv in s.items.Where(p => !p.Value.erased))
                {
                    DBObject v = (DBObject)kv.Value.Clone();
                    d.items.Add(new KeyValuePair<string, DBObject>(kv.Key, v));
                    to.Register(v, d);
                    if (kv.Value is DBDictionary sub) Items(sub, (DBDictionary)v);
                    Extras(kv.Value, v);
                }
            }
        }
    }

    public partial class TransactionManager
    {
        internal readonly Database db;
        protected internal TransactionManager(Database database) { db = database; }
        public virtual Transaction StartTransaction() => new Transaction(db);
        public Transaction TopTransaction => db.transactions.Count == 0 ? null : db.transactions[db.transactions.Count - 1];
    }

    // 事务结束时关闭所开对象; 未提交 (Abort 或 Dispose) 时, 其间加入图形的对象被撤回, 删除被恢复
    public partial class Transaction : DisposableWrapper
    {
        private readonly Database db;
        internal readonly List<DBObject> added = new List<DBObject>();
        private readonly HashSet<DBObject> addedSet = new HashSet<DBObject>();
        internal readonly HashSet<DBObject> opened = new HashSet<DBObject>();
        internal readonly List<KeyValuePair<DBObject, bool>> erasures = new List<KeyValuePair<DBObject, bool>>();
        private bool done;

        internal Transaction(Database database) { db = database; db.transactions.Add(this); }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (done) throw Err.X("eNoActiveTransactions");
            if (id.IsNull) throw Err.X("eNullObjectId");
            DBObject o = id.Obj;
            if (o.erased && !openErased) throw Err.X("eWasErased");
            if (mode == OpenMode.ForWrite) o.write = true;
            opened.Add(o);
            return o;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (obj.db == null) throw Err.X("eNoDatabase");
            if (add) Track(obj);
            else if (addedSet.Remove(obj)) added.Remove(obj);
        }

        internal void Track(DBObject o)
        {
            if (addedSet.Add(o)) added.Add(o);
            opened.Add(o);
        }

        public void Commit() { End(true); }
        public void Abort() { End(false); }

        public override void Dispose()
        {
            if (!done) Abort();
            base.Dispose();
        }

        private void End(bool commit)
        {
            if (done) throw Err.X("eNoActiveTransactions");
            done = true;
            int i = db.transactions.IndexOf(this);
            db.transactions.Remove(this);
            Transaction parent = i > 0 ? db.transactions[i - 1] : null;
            if (!commit)
            {
                for (int k = erasures.Count - 1; k >= 0; k--) erasures[k].Key.erased = erasures[k].Value;
                for (int k = added.Count - 1; k >= 0; k--) db.Unregister(added[k]);
            }
            if (parent != null)
            {
                if (commit) { foreach (DBObject o in added) parent.Track(o); parent.erasures.AddRange(erasures); }
                parent.opened.UnionWith(opened);
            }
            else
                foreach (DBObject o in opened) o.write = false;
        }
    }
}
