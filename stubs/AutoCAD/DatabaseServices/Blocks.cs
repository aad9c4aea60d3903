// Stand-in for AutoCAD (Autodesk.AutoCAD.DatabaseServices): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }
    public enum TextVerticalMode { TextBase = 0, TextVerticalMid = 2, TextTop = 3 }
    public enum AttachmentPoint { TopLeft = 1, MiddleCenter = 5 }

    internal static class TextBox
    {
        // 估算字宽: 汉字等全角字为字高, 其余 0.7 倍字高
        internal static double Width(string s, double height) => (s ?? "").Sum(c => c >= 0x2E80 ? 1.0 : 0.7) * height;

        // 以 o 为参照点的文字框: 框左下角相对 o 偏 (fx·宽, fy·高)
        internal static Extents3d Box(Point3d o, Vector3d x, Vector3d y, double w, double h, double fx, double fy)
        {
            Point3d p = o + x * (w * fx) + y * (h * fy);
            return Extents3d.Of(new[] { p, p + x * w, p + y * h, p + x * w + y * h });
        }
    }

    public partial class DBText : Entity
    {
        internal Point3d position, alignment;
        internal double height = 2.5, rotation, widthFactor = 1, oblique;
        internal string text = "";
        internal ObjectId style;
        internal TextHorizontalMode hmode;
        internal TextVerticalMode vmode;
        internal Vector3d normal = Vector3d.ZAxis;

        public DBText() { }
        public Point3d Position { get => position; set { W(); position = value; } }
        public double Height { get => height; set { W(); height = value; } }
        public string TextString { get => text; set { W(); text = value ?? ""; } }
        public double Rotation { get => rotation; set { W(); rotation = value; } }
        public double WidthFactor { get => widthFactor; set { W(); widthFactor = value; } }
        public ObjectId TextStyleId { get => style; set { W(); style = value; } }
        internal bool IsDefaultAlignment => hmode == TextHorizontalMode.TextLeft && vmode == TextVerticalMode.TextBase;

        internal override void OnAppend(Database d) { if (style.IsNull) style = d.Textstyle; }

        // 估算: 非左基线对齐时以对齐点为参照
        internal override Extents3d Extents()
        {
            // AutoCAD measures text extents from the font's glyphs, whereas here the width is
            // TextBox.Width's per-character guess, and the style's font and the oblique angle play
            // no part.
            Vector3d x = Ecs.Dir(normal, rotation), y = normal.CrossProduct(x);
            double w = TextBox.Width(text, height) * widthFactor;
            bool aligned = IsDefaultAlignment || hmode == TextHorizontalMode.TextAlign || hmode == TextHorizontalMode.TextFit;
            double fx = hmode == TextHorizontalMode.TextCenter || hmode == TextHorizontalMode.TextMid ? -0.5 : hmode == TextHorizontalMode.TextRight ? -1 : 0;
            double fy = vmode == TextVerticalMode.TextTop ? -1 : vmode == TextVerticalMode.TextVerticalMid || hmode == TextHorizontalMode.TextMid ? -0.5 : 0;
            return TextBox.Box(aligned ? position : alignment, x, y, w, height, aligned ? 0 : fx, aligned ? 0 : fy);
        }

        internal override void Transform(Matrix3d m)
        {
            Vector3d x = Ecs.Dir(normal, rotation).TransformBy(m), y = normal.CrossProduct(Ecs.Dir(normal, rotation)).TransformBy(m);
            position = position.TransformBy(m);
            alignment = alignment.TransformBy(m);
            normal = normal.TransformBy(m).GetNormal();
            widthFactor *= x.Length / y.Length;
            height *= y.Length;
            rotation = Ecs.Angle(x, normal);
        }

        internal override void Remap(Func<ObjectId, ObjectId> map) { style = map(style); }

        internal void CopyText(DBText t)
        {
            position = t.position; alignment = t.alignment; height = t.height; rotation = t.rotation; widthFactor = t.widthFactor;
            oblique = t.oblique; text = t.text; style = t.style; hmode = t.hmode; vmode = t.vmode; normal = t.normal;
            layer = t.layer; color = t.color; linetype = t.linetype; ltScale = t.ltScale;
        }
    }

    public partial class AttributeDefinition : DBText
    {
        internal string tag = "", prompt = "";
        internal bool constant, invisible;
        public AttributeDefinition() { }
        public string Tag { get => tag; }
    }

    public partial class AttributeReference : DBText
    {
        internal string tag = "";
        internal bool invisible;
        public AttributeReference() { }
        public string Tag { get => tag; }

        // 取属性定义的文字、标记与特性, 再按块参照的变换放到位
        public void SetAttributeFromBlock(AttributeDefinition attributeDefinition, Matrix3d blockTransform)
        {
            W();
            CopyText(attributeDefinition);
            tag = attributeDefinition.tag;
            invisible = attributeDefinition.invisible;
            Transform(blockTransform);
        }
    }

    public partial class MText : Entity
    {
        internal string contents = "";
        internal Point3d location;
        internal double textHeight = 2.5, width, rotation;
        internal AttachmentPoint attach = AttachmentPoint.TopLeft;
        internal ObjectId style;
        internal Vector3d normal = Vector3d.ZAxis;

        public MText() { }
        public string Contents { get => contents; set { W(); contents = value ?? ""; } }
        public string Text => Strip(contents);
        public Point3d Location { get => location; set { W(); location = value; } }
        public double TextHeight { get => textHeight; set { W(); textHeight = value; } }
        public AttachmentPoint Attachment { get => attach; set { W(); attach = value; } }
        public ObjectId TextStyleId { get => style; set { W(); style = value; } }

        internal override void OnAppend(Database d) { if (style.IsNull) style = d.Textstyle; }
        internal override void Remap(Func<ObjectId, ObjectId> map) { style = map(style); }

        // 去掉格式码: \P 换行, \~ 空格, \\ \{ \} 原字符, \S 上^下 成 上/下, 其余 \X...; 与花括号略去
        internal static string Strip(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '{' || c == '}') continue;
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char k = s[++i];
                if (k == '\\' || k == '{' || k == '}') sb.Append(k);
                else if (k == 'P') sb.Append("\r\n");
                else if (k == '~') sb.Append(' ');
                else if ("LlOoKk".IndexOf(k) >= 0) { }
                else
                {
                    int end = s.IndexOf(';', i);
                    if (end < 0) end = s.Length;
                    if (k == 'S') sb.Append(s.Substring(i + 1, end - i - 1).Replace('^', '/').Replace('#', '/'));
                    i = end;
                }
            }
            return sb.ToString();
        }

        // 估算: 行距 5/3 字高, 宽取 Width 或最长一行
        internal override Extents3d Extents()
        {
            // Lines break only at \P, and text longer than Width is not wrapped onto further
            // lines, whereas AutoCAD wraps MText at its width, so this box can be shorter than
            // AutoCAD's.
            string[] lines = Text.Split('\n');
            double w = width > 0 ? width : lines.Max(l => TextBox.Width(l.TrimEnd('\r'), textHeight));
            double h = textHeight * (1 + (lines.Length - 1) * 5.0 / 3);
            int a = (int)attach - 1;
            Vector3d x = Ecs.Dir(normal, rotation), y = normal.CrossProduct(x);
            return TextBox.Box(location, x, y, w, h, -0.5 * (a % 3), -1 + 0.5 * (a / 3));
        }

        internal override void Transform(Matrix3d m)
        {
            Vector3d x = Ecs.Dir(normal, rotation).TransformBy(m), y = normal.CrossProduct(Ecs.Dir(normal, rotation)).TransformBy(m);
            location = location.TransformBy(m);
            normal = normal.TransformBy(m).GetNormal();
            textHeight *= y.Length;
            width *= x.Length;
            rotation = Ecs.Angle(x, normal);
        }
    }

    public partial struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public partial class BlockReference : Entity
    {
        internal ObjectId btr;
        internal Point3d position;
        internal double rotation;
        internal Scale3d scale = new Scale3d(1);
        internal Vector3d normal = Vector3d.ZAxis;
        internal AttributeCollection atts;

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            this.position = position;
            btr = blockTableRecord;
            atts = new AttributeCollection(this);
        }
        public string Name => ((BlockTableRecord)btr.Obj).name;
        public Point3d Position { get => position; }
        public ObjectId BlockTableRecord => btr;
        /// <summary>
        /// This is always the same record as BlockTableRecord here, whereas in AutoCAD a reference
        /// to an anonymous copy of a dynamic block gives the dynamic block's own definition.
        /// </summary>
        public ObjectId DynamicBlockTableRecord => btr;
        public AttributeCollection AttributeCollection => atts;

        // 块坐标 -> 世界坐标: 减去块基点, 缩放, 绕法向转 Rotation, 置于 Position
        public Matrix3d BlockTransform
        {
            get
            {
                Vector3d x = Ecs.Dir(normal, rotation) * scale.X, y = normal.CrossProduct(Ecs.Dir(normal, rotation)) * scale.Y, z = normal * scale.Z;
                Point3d o = btr.Obj is BlockTableRecord b ? b.origin : Point3d.Origin;
                Point3d t = position - x * o.X - y * o.Y - z * o.Z;
                return new Matrix3d(new[] { x.X, y.X, z.X, t.X, x.Y, y.Y, z.Y, t.Y, x.Z, y.Z, z.Z, t.Z, 0, 0, 0, 1 });
            }
        }

        // 块定义中各实体 (不含非常量属性定义) 变换后的范围, 加上属性
        internal override Extents3d Extents()
        {
            Matrix3d m = BlockTransform;
            var pts = new List<Point3d>();
            var parts = ((BlockTableRecord)btr.Obj).ents.Where(e => !e.erased && !(e is AttributeDefinition a && !a.constant))
                .Select(e => e.GetTransformedCopy(m)).Concat(atts.list.Where(a => !a.erased));
            foreach (Entity e in parts)
            {
                try { Extents3d x = e.Extents(); pts.Add(x.MinPoint); pts.Add(x.MaxPoint); }
                catch (InvalidOperationException) { }
            }
            return Extents3d.Of(pts);
        }

        // 新的列向量 = m·旧列向量; 镜像时 X 比例取负
        internal override void Transform(Matrix3d m)
        {
            Matrix3d b = BlockTransform, n = m * b;
            Vector3d cx = new Vector3d(n[0, 0], n[1, 0], n[2, 0]), cy = new Vector3d(n[0, 1], n[1, 1], n[2, 1]), cz = new Vector3d(n[0, 2], n[1, 2], n[2, 2]);
            double sx = cx.Length;
            if (cx.CrossProduct(cy).DotProduct(cz) < 0) { sx = -sx; cx = -cx; }
            Vector3d nz = cx.CrossProduct(cy).GetNormal();
            position = position.TransformBy(m);
            normal = nz;
            rotation = Ecs.Angle(cx, nz);
            scale = new Scale3d(sx, cy.Length, cz.Length);
            foreach (AttributeReference a in atts.list) a.Transform(m);
        }

        internal override void CopyState() { atts = new AttributeCollection(this); }
        internal override void Remap(Func<ObjectId, ObjectId> map) { btr = map(btr); }
    }

    public partial class AttributeCollection : IEnumerable
    {
        private readonly BlockReference owner;
        internal readonly List<AttributeReference> list = new List<AttributeReference>();
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        public ObjectId AppendAttribute(AttributeReference attributeToAdd)
        {
            owner.W();
            return Append(attributeToAdd);
        }

        internal ObjectId Append(AttributeReference a, long h = 0)
        {
            if (owner.db == null) throw Err.X("eNoDatabase");
            ObjectId id = owner.db.Register(a, owner, h);
            list.Add(a);
            a.OnAppend(owner.db);
            return id;
        }

        private List<AttributeReference> Live => list.Where(a => !a.erased).ToList();
        public ObjectId this[int index] => Live[index].ObjectId;
        public IEnumerator GetEnumerator() => Live.Select(a => a.ObjectId).ToList().GetEnumerator();
    }
}
