// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    // 名字不分大小写, 与 AutoCAD 相同; 已删除的记录不算
    public abstract partial class SymbolTable : DBObject, IEnumerable
    {
        internal List<SymbolTableRecord> recs = new List<SymbolTableRecord>();

        internal SymbolTableRecord Find(string name) =>
            recs.FirstOrDefault(r => !r.erased && string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase));

        public ObjectId this[string key] => (Find(key) ?? throw Err.X("eKeyNotFound")).ObjectId;
        public bool Has(string key) => Find(key) != null;

        public ObjectId Add(SymbolTableRecord value)
        {
            W();
            return Insert(value);
        }

        internal ObjectId Insert(SymbolTableRecord r, long h = 0)
        {
            if (db == null) throw Err.X("eNoDatabase");
            if (string.IsNullOrEmpty(r.name)) throw Err.X("eInvalidInput");
            if (Has(r.name)) throw Err.X("eDuplicateRecordName");
            if (r is LayerTableRecord l && l.ltype.IsNull && db.linetypes.Has("Continuous")) l.ltype = db.linetypes["Continuous"];
            recs.Add(r);
            return db.Register(r, this, h);
        }

        public IEnumerator GetEnumerator() => recs.Where(r => !r.erased).Select(r => r.ObjectId).ToList().GetEnumerator();
        internal override void CopyState() { recs = new List<SymbolTableRecord>(); }
    }

    public sealed partial class BlockTable : SymbolTable { }
    public sealed partial class LayerTable : SymbolTable { }
    public sealed partial class TextStyleTable : SymbolTable { }
    public sealed partial class LinetypeTable : SymbolTable { }
    public sealed partial class RegAppTable : SymbolTable { }

    public abstract partial class SymbolTableRecord : DBObject
    {
        internal string name = "";
        public string Name { get => name; set { W(); name = value; } }
    }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        internal List<Entity> ents = new List<Entity>();
        internal Point3d origin;

        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";
        public BlockTableRecord() { }

        public Point3d Origin { get => origin; set { W(); origin = value; } }

        public ObjectId AppendEntity(Entity entity)
        {
            W();
            return Append(entity);
        }

        internal ObjectId Append(Entity e, long h = 0)
        {
            if (db == null) throw Err.X("eNoDatabase");
            ObjectId id = db.Register(e, this, h);
            ents.Add(e);
            e.OnAppend(db);
            return id;
        }

        // 快照: 遍历中删除实体无妨
        public IEnumerator GetEnumerator() => ents.Where(e => !e.erased).Select(e => e.ObjectId).ToList().GetEnumerator();
        internal override void CopyState() { ents = new List<Entity>(); }
    }

    public sealed partial class LayerTableRecord : SymbolTableRecord
    {
        internal Color color = Color.FromColorIndex(ColorMethod.ByAci, 7);
        internal ObjectId ltype;
        internal bool off, frozen;
        public LayerTableRecord() { }
        public Color Color { get => color; set { W(); color = value; } }
        public ObjectId LinetypeObjectId { get => ltype; set { W(); ltype = value; } }
        public bool IsOff { get => off; set { W(); off = value; } }
        internal override void Remap(Func<ObjectId, ObjectId> map) { ltype = map(ltype); }
    }

    public sealed partial class TextStyleTableRecord : SymbolTableRecord
    {
        internal string fileName = "", bigFont = "";
        internal double textSize, xScale = 1;
        public TextStyleTableRecord() { }
        public string BigFontFileName { get => bigFont; set { W(); bigFont = value; } }
    }

    public sealed partial class LinetypeTableRecord : SymbolTableRecord
    {
        public LinetypeTableRecord() { }
    }

    public sealed partial class RegAppTableRecord : SymbolTableRecord
    {
        public RegAppTableRecord() { }
    }

    // 只供 Editor.GetCurrentView/SetCurrentView 记录视图 (不放进图形)
    public partial class ViewTableRecord : SymbolTableRecord
    {
        public ViewTableRecord() { }
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        /// <summary>
        /// Target has no setter here and always reads as the default point, unlike AutoCAD, where a
        /// view's target can be set.
        /// </summary>
        public Point3d Target { get; }
    }
}
