// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
//
// THE STAND-IN'S DRAWING FILE. It is NOT DWG (nor DXF): it is this stand-in's own plain UTF-8 text format, written by
// Database.SaveAs and read by Database.ReadDwgFile whatever the file's extension (.dwg, .dxf, ...). AutoCAD cannot
// open it, and this stand-in cannot open real DWG files.
//
// One object a line:  TYPE key=value key=value ...   Blank lines and lines starting with # are skipped.
// A value holding spaces, quotes, '=' or '\' (or nothing) is written "in quotes" with \" \\ \n \r escapes.
// Numbers use '.', points and vectors are x,y[,z], angles are radians, handles hex. Keys left out keep their defaults.
//   DRAWING clayer=<layer> textstyle=<style> tilemode=1          (optional)
//   LTYPE name= | REGAPP name= | LAYER name= color= linetype= off=1 frozen=1 | STYLE name= file= bigfont= size= xscale=
//   BLOCK name= origin=          starts a block: the entity lines below it belong to it (before any BLOCK: *Model_Space)
//   LINE p1= p2= | ARC center= r= start= end= normal= | CIRCLE center= r= normal=
//   LWPOLYLINE / POLYLINE2D  v=x,y[,bulge[,startWidth,endWidth]] (one v= per vertex) closed=1 elevation= normal= [type=]
//   POLYLINE3D v=x,y,z ... closed=1 type= | LEADER v=x,y,z ... arrow=0 annotation=<handle>
//   TEXT pos= align= height= rotation= width= oblique= style=<name> hmode= vmode= normal= text=
//   ATTDEF = TEXT keys + tag= prompt= constant=1 invisible=1 | ATTRIB = TEXT keys + tag= invisible=1 (belongs to the INSERT above)
//   MTEXT loc= height= width= rotation= attach=<AttachmentPoint> style= normal= contents=
//   INSERT block=<name> pos= rotation= scale=x,y,z normal=
//   SOLID3D / REGION record="what was asked" box=minx,miny,minz,maxx,maxy,maxz matrix=<16 numbers, row by row>
//   PFACE v=x,y,z ... f=i,j,k,l ...  (1-based vertex numbers) | VIEWPORT
//   Every entity also: layer= color=(bylayer|byblock|1..255|rgb:r,g,b) linetype= ltscale= visible=0
//   Every object also: h=<handle> (optional, kept across save/read) and xd=<code>:<value> per XData item (1001 first).
//   XDICT h=             the extension dictionary of the object line above it
//   TABLE key=<entry> name= col=<CellType>:<name> ... cell=s:<text>|d:<number>|- ... (row by row): a DataTable in that XDICT
// Example:
//   BLOCK name=A3 origin=0,0,0
//   LINE layer=0 p1=0,0,0 p2=420,0,0
//   BLOCK name=*Model_Space origin=0,0,0
//   INSERT h=2A layer=0 block=A3 pos=100,0,0
//   ATTRIB tag=NO pos=110,5,0 height=3.5 text="N 1"
//   XDICT
//   TABLE key=GUID name=GUID col=CharPtr:Value cell=s:0f8fad5b-d9cb-469f-a165-70867728950e
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed partial class Database
    {
        /// <summary>
        /// version is ignored: the same text format is written whatever is asked, while AutoCAD
        /// writes the DWG release that the value names.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            using (var w = new StreamWriter(fileName, false, new UTF8Encoding(false))) DrawingFile.Write(this, w);
        }

        /// <summary>
        /// fileSharing, allowCPConversion and password are ignored here; AutoCAD uses the password
        /// to open an encrypted drawing.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            using (var r = new StreamReader(fileName, Encoding.UTF8, true)) DrawingFile.Read(this, r, fileName);
        }
    }

    internal static class DrawingFile
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private sealed class Fld
        {
            internal string Key;
            internal Func<DBObject, IEnumerable<string>> Get;
            internal Action<DBObject, string, Reader> Set;
        }

        private sealed class Kind
        {
            internal string Tag;
            internal Type T;
            internal Func<DBObject> Make;
            internal Fld[] Fields;
        }

        private sealed class Reader
        {
            internal Database Db;
            internal int Line;
            internal readonly List<KeyValuePair<int, Action>> Fixes = new List<KeyValuePair<int, Action>>();
            internal void Fix(Action a) { Fixes.Add(new KeyValuePair<int, Action>(Line, a)); }
        }

        // 一个字段: get 给出要写的值 (null 不写), set 读入一个值
        private static Fld F<T>(string key, Func<T, string> get, Action<T, string, Reader> set) where T : DBObject =>
            new Fld { Key = key, Get = o => get((T)o) is string s ? new[] { s } : new string[0], Set = (o, v, r) => set((T)o, v, r) };

        private static Fld Fs<T>(string key, Func<T, IEnumerable<string>> get, Action<T, string, Reader> add) where T : DBObject =>
            new Fld { Key = key, Get = o => get((T)o), Set = (o, v, r) => add((T)o, v, r) };

        private static Kind K(string tag, Func<DBObject> make, params Fld[][] fields) =>
            new Kind { Tag = tag, T = make().GetType(), Make = make, Fields = fields.SelectMany(f => f).ToArray() };

        private static Fld[] L(params Fld[] f) => f;

        private static readonly Fld[] Rec = L(F<SymbolTableRecord>("name", s => s.name, (s, v, r) => s.name = v));

        private static readonly Fld[] Ent = L(
            F<Entity>("layer", e => e.layer, (e, v, r) =>
            {
                e.layer = v;
                r.Fix(() => { if (!r.Db.layers.Has(v)) r.Db.layers.Insert(new LayerTableRecord { name = v }); });
            }),
            F<Entity>("color", e => Col(e.color), (e, v, r) => e.color = Col(v)),
            F<Entity>("linetype", e => e.linetype == "ByLayer" ? null : e.linetype, (e, v, r) => e.linetype = v),
            F<Entity>("ltscale", e => e.ltScale == 1 ? null : N(e.ltScale), (e, v, r) => e.ltScale = D(v)),
            F<Entity>("visible", e => e.visible ? null : "0", (e, v, r) => e.visible = B(v)));

        private static readonly Fld[] Text = L(
            F<DBText>("pos", t => P(t.position), (t, v, r) => t.position = Pt(v)),
            F<DBText>("align", t => t.IsDefaultAlignment ? null : P(t.alignment), (t, v, r) => t.alignment = Pt(v)),
            F<DBText>("height", t => N(t.height), (t, v, r) => t.height = D(v)),
            F<DBText>("rotation", t => Nz(t.rotation), (t, v, r) => t.rotation = D(v)),
            F<DBText>("width", t => t.widthFactor == 1 ? null : N(t.widthFactor), (t, v, r) => t.widthFactor = D(v)),
            F<DBText>("oblique", t => Nz(t.oblique), (t, v, r) => t.oblique = D(v)),
            F<DBText>("style", t => Name(t.style), (t, v, r) => r.Fix(() => t.style = r.Db.styles[v])),
            F<DBText>("hmode", t => t.hmode == 0 ? null : t.hmode.ToString(), (t, v, r) => t.hmode = En<TextHorizontalMode>(v)),
            F<DBText>("vmode", t => t.vmode == 0 ? null : t.vmode.ToString(), (t, v, r) => t.vmode = En<TextVerticalMode>(v)),
            F<DBText>("normal", t => Nrm(t.normal), (t, v, r) => t.normal = Vec(v)),
            F<DBText>("text", t => t.text, (t, v, r) => t.text = v));

        private static Fld[] Verts<T>(Func<T, Plan> p) where T : DBObject => L(
            Fs<T>("v", o => Enumerable.Range(0, p(o).P.Count).Select(i =>
            {
                Plan q = p(o);
                string s = N(q.P[i].X) + "," + N(q.P[i].Y);
                bool w = q.Sw[i] != 0 || q.Ew[i] != 0;
                return s + (q.Bulge[i] != 0 || w ? "," + N(q.Bulge[i]) : "") + (w ? "," + N(q.Sw[i]) + "," + N(q.Ew[i]) : "");
            }), (o, v, r) =>
            {
                double[] d = Nums(v);
                p(o).Insert(p(o).P.Count, new Point2d(d[0], d[1]), d.Length > 2 ? d[2] : 0, d.Length > 4 ? d[3] : 0, d.Length > 4 ? d[4] : 0);
            }),
            F<T>("closed", o => p(o).Closed ? "1" : null, (o, v, r) => p(o).Closed = B(v)),
            F<T>("elevation", o => Nz(p(o).Elevation), (o, v, r) => p(o).Elevation = D(v)),
            F<T>("normal", o => Nrm(p(o).Normal), (o, v, r) => p(o).Normal = Vec(v)));

        private static Fld[] Box<T>(Func<T, Body> b) where T : DBObject => L(
            F<T>("record", o => b(o).Record, (o, v, r) => b(o).Record = v),
            F<T>("box", o => b(o).Empty ? null : P(b(o).Min) + "," + P(b(o).Max), (o, v, r) =>
            {
                double[] d = Nums(v);
                b(o).Min = new Point3d(d[0], d[1], d[2]); b(o).Max = new Point3d(d[3], d[4], d[5]); b(o).Empty = false;
            }),
            F<T>("matrix", o => b(o).Xf.Equals(Matrix3d.Identity) ? null : string.Join(",", b(o).Xf.ToArray().Select(N)),
                (o, v, r) => b(o).Xf = new Matrix3d(Nums(v))));

        private static readonly Kind[] Kinds =
        {
            K("LTYPE", () => new LinetypeTableRecord(), Rec),
            K("LAYER", () => new LayerTableRecord(), Rec, L(
                F<LayerTableRecord>("color", l => Col(l.color), (l, v, r) => l.color = Col(v)),
                F<LayerTableRecord>("linetype", l => Name(l.ltype), (l, v, r) => r.Fix(() => l.ltype = r.Db.linetypes[v])),
                F<LayerTableRecord>("off", l => l.off ? "1" : null, (l, v, r) => l.off = B(v)),
                F<LayerTableRecord>("frozen", l => l.frozen ? "1" : null, (l, v, r) => l.frozen = B(v)))),
            K("STYLE", () => new TextStyleTableRecord(), Rec, L(
                F<TextStyleTableRecord>("file", s => s.fileName, (s, v, r) => s.fileName = v),
                F<TextStyleTableRecord>("bigfont", s => s.bigFont == "" ? null : s.bigFont, (s, v, r) => s.bigFont = v),
                F<TextStyleTableRecord>("size", s => Nz(s.textSize), (s, v, r) => s.textSize = D(v)),
                F<TextStyleTableRecord>("xscale", s => s.xScale == 1 ? null : N(s.xScale), (s, v, r) => s.xScale = D(v)))),
            K("REGAPP", () => new RegAppTableRecord(), Rec),
            K("BLOCK", () => new BlockTableRecord(), Rec, L(F<BlockTableRecord>("origin", b => P(b.origin), (b, v, r) => b.origin = Pt(v)))),
            K("LINE", () => new Line(), Ent, L(
                F<Line>("p1", l => P(l.s), (l, v, r) => l.s = Pt(v)),
                F<Line>("p2", l => P(l.e), (l, v, r) => l.e = Pt(v)))),
            K("ARC", () => new Arc(), Ent, L(
                F<Arc>("center", a => P(a.center), (a, v, r) => a.center = Pt(v)),
                F<Arc>("r", a => N(a.radius), (a, v, r) => a.radius = D(v)),
                F<Arc>("start", a => N(a.start), (a, v, r) => a.start = Ecs.Norm(D(v))),
                F<Arc>("end", a => N(a.end), (a, v, r) => a.end = Ecs.Norm(D(v))),
                F<Arc>("normal", a => Nrm(a.normal), (a, v, r) => a.normal = Vec(v)))),
            K("CIRCLE", () => new Circle(), Ent, L(
                F<Circle>("center", c => P(c.center), (c, v, r) => c.center = Pt(v)),
                F<Circle>("r", c => N(c.radius), (c, v, r) => c.radius = D(v)),
                F<Circle>("normal", c => Nrm(c.normal), (c, v, r) => c.normal = Vec(v)))),
            K("LWPOLYLINE", () => new Polyline(), Ent, Verts<Polyline>(p => p.pl)),
            K("POLYLINE2D", () => new Polyline2d(), Ent, Verts<Polyline2d>(p => p.pl), L(
                F<Polyline2d>("type", p => p.type == 0 ? null : p.type.ToString(), (p, v, r) => p.type = En<Poly2dType>(v)))),
            K("POLYLINE3D", () => new Polyline3d(), Ent, L(
                Fs<Polyline3d>("v", p => p.pts.Select(P), (p, v, r) => p.pts.Add(Pt(v))),
                F<Polyline3d>("closed", p => p.closed ? "1" : null, (p, v, r) => p.closed = B(v)),
                F<Polyline3d>("type", p => p.type == 0 ? null : p.type.ToString(), (p, v, r) => p.type = En<Poly3dType>(v)))),
            K("LEADER", () => new Leader(), Ent, L(
                Fs<Leader>("v", l => l.pts.Select(P), (l, v, r) => l.pts.Add(Pt(v))),
                F<Leader>("arrow", l => l.arrow ? null : "0", (l, v, r) => l.arrow = B(v)),
                F<Leader>("annotation", l => l.annotation.IsNull ? null : l.annotation.Handle.ToString(), (l, v, r) =>
                    r.Fix(() => l.annotation = r.Db.GetObjectId(false, new Handle(long.Parse(v, NumberStyles.HexNumber)), 0))))),
            K("TEXT", () => new DBText(), Ent, Text),
            K("ATTDEF", () => new AttributeDefinition(), Ent, Text, L(
                F<AttributeDefinition>("tag", a => a.tag, (a, v, r) => a.tag = v),
                F<AttributeDefinition>("prompt", a => a.prompt, (a, v, r) => a.prompt = v),
                F<AttributeDefinition>("constant", a => a.constant ? "1" : null, (a, v, r) => a.constant = B(v)),
                F<AttributeDefinition>("invisible", a => a.invisible ? "1" : null, (a, v, r) => a.invisible = B(v)))),
            K("ATTRIB", () => new AttributeReference(), Ent, Text, L(
                F<AttributeReference>("tag", a => a.tag, (a, v, r) => a.tag = v),
                F<AttributeReference>("invisible", a => a.invisible ? "1" : null, (a, v, r) => a.invisible = B(v)))),
            K("MTEXT", () => new MText(), Ent, L(
                F<MText>("loc", m => P(m.location), (m, v, r) => m.location = Pt(v)),
                F<MText>("height", m => N(m.textHeight), (m, v, r) => m.textHeight = D(v)),
                F<MText>("width", m => Nz(m.width), (m, v, r) => m.width = D(v)),
                F<MText>("rotation", m => Nz(m.rotation), (m, v, r) => m.rotation = D(v)),
                F<MText>("attach", m => m.attach.ToString(), (m, v, r) => m.attach = En<AttachmentPoint>(v)),
                F<MText>("style", m => Name(m.style), (m, v, r) => r.Fix(() => m.style = r.Db.styles[v])),
                F<MText>("normal", m => Nrm(m.normal), (m, v, r) => m.normal = Vec(v)),
                F<MText>("contents", m => m.contents, (m, v, r) => m.contents = v))),
            K("INSERT", () => new BlockReference(Point3d.Origin, ObjectId.Null), Ent, L(
                F<BlockReference>("block", b => Name(b.btr), (b, v, r) => r.Fix(() => b.btr = r.Db.blocks[v])),
                F<BlockReference>("pos", b => P(b.position), (b, v, r) => b.position = Pt(v)),
                F<BlockReference>("rotation", b => Nz(b.rotation), (b, v, r) => b.rotation = D(v)),
                F<BlockReference>("scale", b => b.scale.X == 1 && b.scale.Y == 1 && b.scale.Z == 1 ? null : N(b.scale.X) + "," + N(b.scale.Y) + "," + N(b.scale.Z),
                    (b, v, r) => { Point3d s = Pt(v); b.scale = new Scale3d(s.X, s.Y, s.Z); }),
                F<BlockReference>("normal", b => Nrm(b.normal), (b, v, r) => b.normal = Vec(v)))),
            K("SOLID3D", () => new Solid3d(), Ent, Box<Solid3d>(s => s.body)),
            K("REGION", () => new Region(), Ent, Box<Region>(s => s.body)),
            K("PFACE", () => new PolyFaceMesh(), Ent, L(
                Fs<PolyFaceMesh>("v", m => m.verts.Select(x => P(x.position)), (m, v, r) => m.verts.Add(new PolyFaceMeshVertex(Pt(v)))),
                Fs<PolyFaceMesh>("f", m => m.faces.Select(x => string.Join(",", x.v)), (m, v, r) =>
                {
                    short[] i = v.Split(',').Select(s => short.Parse(s, Inv)).ToArray();
                    m.faces.Add(new FaceRecord(i[0], i[1], i[2], i.Length > 3 ? i[3] : (short)0));
                }))),
            K("VIEWPORT", () => new Viewport(), Ent),
            K("XDICT", () => new DBDictionary()),
            K("TABLE", () => new DataTable(), L(
                F<DataTable>("name", t => t.tableName, (t, v, r) => t.tableName = v),
                Fs<DataTable>("col", t => t.colTypes.Select((c, i) => c + ":" + t.colNames[i]), (t, v, r) =>
                {
                    int i = v.IndexOf(':');
                    t.colTypes.Add(En<CellType>(v.Substring(0, i)));
                    t.colNames.Add(v.Substring(i + 1));
                }),
                Fs<DataTable>("cell", t => t.rows.SelectMany(x => x).Select(c => c.value is double d ? "d:" + N(d) : c.value == null ? "-" : "s:" + c.value),
                    (t, v, r) =>
                    {
                        if (t.rows.Count == 0 || t.rows[t.rows.Count - 1].Count == t.colTypes.Count) t.rows.Add(new List<DataCell>());
                        var c = new DataCell();
                        if (v.StartsWith("d:")) c.SetDouble(D(v.Substring(2)));
                        else if (v.StartsWith("s:")) c.SetString(v.Substring(2));
                        t.rows[t.rows.Count - 1].Add(c);
                    }))),
        };

        internal static void Write(Database db, TextWriter w)
        {
            w.WriteLine("# AutoCAD stand-in drawing (QUANORO): plain text, NOT DWG. Format: stubs/AutoCAD/DatabaseServices/DrawingFile.cs");
            var sb = new StringBuilder("DRAWING");
            Put(sb, "clayer", Name(db.Clayer) ?? "0");
            Put(sb, "textstyle", Name(db.Textstyle) ?? "Standard");
            Put(sb, "tilemode", db.TileMode ? "1" : "0");
            w.WriteLine(sb);
            // Only these five tables, the entities of each block with their attributes, and the
            // extension dictionaries of the objects written are saved. Any other object in the
            // database is lost, unlike a DWG, which keeps every object that has not been erased.
            foreach (SymbolTable t in new SymbolTable[] { db.linetypes, db.layers, db.styles, db.regApps, db.blocks })
                foreach (SymbolTableRecord rec in t.recs.Where(x => !x.erased))
                {
                    Emit(w, rec, null);
                    if (!(rec is BlockTableRecord b)) continue;
                    foreach (Entity e in b.ents.Where(x => !x.erased))
                    {
                        Emit(w, e, null);
                        if (e is BlockReference br)
                            foreach (AttributeReference a in br.atts.list.Where(x => !x.erased)) Emit(w, a, null);
                    }
                }
        }

        private static void Emit(TextWriter w, DBObject o, string key)
        {
            // A type with no entry in Kinds makes saving throw, so a drawing holding any other
            // entity or object type cannot be saved. AutoCAD saves any object.
            Kind k = Kinds.FirstOrDefault(x => x.T == o.GetType())
                ?? throw new NotSupportedException("the stand-in's drawing file cannot hold a " + o.GetType().Name);
            var sb = new StringBuilder(k.Tag);
            Put(sb, "h", o.Handle.ToString());
            if (key != null) Put(sb, "key", key);
            foreach (Fld f in k.Fields)
                foreach (string v in f.Get(o)) Put(sb, f.Key, v);
            foreach (TypedValue t in o.xdata ?? new List<TypedValue>())
                Put(sb, "xd", t.TypeCode + ":" + (t.Value is Point3d p ? P(p) : t.Value is double d ? N(d) : Convert.ToString(t.Value, Inv)));
            w.WriteLine(sb);
            if (o.extDict == null || o.extDict.erased) return;
            Emit(w, o.extDict, null);
            // Only the DataTable entries of an extension dictionary are written. Other entries,
            // nested dictionaries included, are dropped on save, unlike AutoCAD, which saves every
            // entry.
            foreach (var e in o.extDict.items.Where(x => !x.Value.erased && x.Value is DataTable)) Emit(w, e.Value, e.Key);
        }

        internal static void Read(Database db, TextReader tr, string file)
        {
            db.NewTables();
            var r = new Reader { Db = db };
            var pending = new List<Tuple<DBObject, DBObject, long>>();
            BlockTableRecord block = null;
            BlockReference insert = null;
            DBObject last = null;
            DBDictionary dict = null;
            string line;
            while ((line = tr.ReadLine()) != null)
            {
                r.Line++;
                line = line.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                try
                {
                    var kv = Split(line, out string tag);
                    if (tag == "DRAWING")
                    {
                        foreach (var p in kv)
                        {
                            string v = p.Value;
                            if (p.Key == "clayer") r.Fix(() => db.Clayer = db.layers[v]);
                            else if (p.Key == "textstyle") r.Fix(() => db.Textstyle = db.styles[v]);
                            else if (p.Key == "tilemode") db.TileMode = B(v);
                        }
                        continue;
                    }
                    Kind k = Kinds.FirstOrDefault(x => x.Tag == tag) ?? throw new FormatException("unknown object type " + tag);
                    DBObject o = k.Make();
                    long h = 0;
                    string key = null;
                    foreach (var p in kv)
                    {
                        if (p.Key == "h") h = long.Parse(p.Value, NumberStyles.HexNumber);
                        else if (p.Key == "key") key = p.Value;
                        else if (p.Key == "xd") (o.xdata ?? (o.xdata = new List<TypedValue>())).Add(XValue(p.Value));
                        else (k.Fields.FirstOrDefault(f => f.Key == p.Key) ?? throw new FormatException("unknown key " + p.Key)).Set(o, p.Value, r);
                    }
                    DBObject owner;
                    if (o is SymbolTableRecord rec)
                    {
                        SymbolTable t = rec is BlockTableRecord ? db.blocks : rec is LayerTableRecord ? db.layers
                            : rec is TextStyleTableRecord ? db.styles : rec is LinetypeTableRecord ? (SymbolTable)db.linetypes : db.regApps;
                        if (rec.name == "" || t.Has(rec.name)) throw new FormatException("missing or repeated name " + rec.name);
                        t.recs.Add(rec);
                        owner = t;
                        if (rec is BlockTableRecord b) block = b;
                    }
                    else if (o is DBDictionary d)
                    {
                        owner = last ?? throw new FormatException("XDICT without an object above it");
                        last.extDict = dict = d;
                    }
                    else if (o is DataTable)
                    {
                        owner = dict ?? throw new FormatException("TABLE without an XDICT above it");
                        dict.items.Add(new KeyValuePair<string, DBObject>(key ?? "", o));
                    }
                    else if (o is AttributeReference a)
                    {
                        owner = insert ?? throw new FormatException("ATTRIB without an INSERT above it");
                        insert.atts.list.Add(a);
                    }
                    else
                    {
                        if (block == null)
                        {
                            block = (BlockTableRecord)db.blocks.Find(BlockTableRecord.ModelSpace);
                            if (block == null)
                            {
                                block = new BlockTableRecord { name = BlockTableRecord.ModelSpace };
                                db.blocks.recs.Add(block);
                                pending.Add(Tuple.Create((DBObject)block, (DBObject)db.blocks, 0L));
                            }
                        }
                        block.ents.Add((Entity)o);
                        owner = block;
                        insert = o as BlockReference;
                    }
                    if (!(o is DBDictionary) && !(o is DataTable)) last = o;
                    pending.Add(Tuple.Create(o, owner, h));
                }
                catch (Exception ex) { throw new InvalidDataException(file + ":" + r.Line + ": " + ex.Message, ex); }
            }
            foreach (var p in pending.Where(x => x.Item3 != 0)) db.Register(p.Item1, p.Item2, p.Item3);
            foreach (var p in pending.Where(x => x.Item3 == 0)) db.Register(p.Item1, p.Item2);
            db.RegisterTables();
            db.Defaults();
            foreach (var f in r.Fixes)
            {
                try { f.Value(); }
                catch (Exception ex) { throw new InvalidDataException(file + ":" + f.Key + ": " + ex.Message, ex); }
            }
            foreach (var p in pending) (p.Item1 as Entity)?.OnAppend(db);
            db.CloseAll();
        }

        private static List<KeyValuePair<string, string>> Split(string line, out string tag)
        {
            var res = new List<KeyValuePair<string, string>>();
            int i = 0;
            while (i < line.Length && !char.IsWhiteSpace(line[i])) i++;
            tag = line.Substring(0, i);
            while (true)
            {
                while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
                if (i >= line.Length) return res;
                int eq = line.IndexOf('=', i);
                if (eq < 0) throw new FormatException("expected key=value at column " + (i + 1));
                string key = line.Substring(i, eq - i);
                var sb = new StringBuilder();
                i = eq + 1;
                if (i < line.Length && line[i] == '"')
                    for (i++; ; i++)
                    {
                        if (i >= line.Length) throw new FormatException("unterminated quote");
                        char c = line[i];
                        if (c == '"') { i++; break; }
                        if (c == '\\' && i + 1 < line.Length) { c = line[++i]; c = c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                        sb.Append(c);
                    }
                else
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) sb.Append(line[i++]);
                res.Add(new KeyValuePair<string, string>(key, sb.ToString()));
            }
        }

        private static void Put(StringBuilder sb, string key, string v)
        {
            bool quote = v.Length == 0 || v.Any(c => char.IsWhiteSpace(c) || c == '"' || c == '=' || c == '\\');
            if (quote) v = "\"" + v.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
            sb.Append(' ').Append(key).Append('=').Append(v);
        }

        /// <summary>
        /// Only codes 1010 to 1013, 1040 to 1042, 1070 and 1071 come back as points, doubles,
        /// shorts or ints. Every other code is read as a string, so an item stored with another
        /// value type, such as 1004 binary data, does not keep that type as it would in a DWG.
        /// </summary>
        private static TypedValue XValue(string s)
        {
            int i = s.IndexOf(':');
            int code = int.Parse(s.Substring(0, i), Inv);
            string v = s.Substring(i + 1);
            object value = code >= 1010 && code <= 1013 ? Pt(v) : code >= 1040 && code <= 1042 ? D(v)
                : code == 1070 ? short.Parse(v, Inv) : code == 1071 ? int.Parse(v, Inv) : (object)v;
            return new TypedValue(code, value);
        }

        private static string N(double d) => d.ToString("R", Inv);
        private static string Nz(double d) => d == 0 ? null : N(d);
        private static double D(string s) => double.Parse(s, NumberStyles.Float, Inv);
        private static double[] Nums(string s) => s.Split(',').Select(D).ToArray();
        private static string P(Point3d p) => N(p.X) + "," + N(p.Y) + "," + N(p.Z);
        private static Point3d Pt(string s) { double[] d = Nums(s); return new Point3d(d[0], d[1], d.Length > 2 ? d[2] : 0); }
        private static Vector3d Vec(string s) => Pt(s).GetAsVector().GetNormal();
        private static string Nrm(Vector3d n) => (n - Vector3d.ZAxis).Length < 1e-12 ? null : P(Point3d.Origin + n);
        private static bool B(string s) => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
        private static T En<T>(string s) => (T)Enum.Parse(typeof(T), s, true);
        private static string Name(ObjectId id) => (id.Obj as SymbolTableRecord)?.name;

        private static string Col(Color c) =>
            c.ColorMethod == ColorMethod.ByLayer ? "bylayer" : c.ColorMethod == ColorMethod.ByBlock ? "byblock"
            : c.ColorMethod == ColorMethod.ByColor ? "rgb:" + c.Red + "," + c.Green + "," + c.Blue : c.ColorIndex.ToString(Inv);

        private static Color Col(string s)
        {
            s = s.ToLowerInvariant();
            if (s == "bylayer") return Color.FromColorIndex(ColorMethod.ByLayer, 256);
            if (s == "byblock") return Color.FromColorIndex(ColorMethod.ByBlock, 0);
            if (!s.StartsWith("rgb:")) return Color.FromColorIndex(ColorMethod.ByAci, short.Parse(s, Inv));
            byte[] b = s.Substring(4).Split(',').Select(x => byte.Parse(x, Inv)).ToArray();
            return Color.FromRgb(b[0], b[1], b[2]);
        }
    }
}
