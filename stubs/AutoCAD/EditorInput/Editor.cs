// Stand-in for AutoCAD (Autodesk.AutoCAD.EditorInput): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    // 命令行: 提示写到标准输出, 每个提示从标准输入读一行 (规则见 Input.Read)
    public sealed partial class Editor
    {
        private readonly Document document;
        private ViewTableRecord view;

        internal Editor(Document document) { this.document = document; }

        /// <summary>
        /// Here this is always the identity matrix and cannot be set, unlike AutoCAD, where it
        /// reflects the current UCS and has a setter.
        /// </summary>
        public Matrix3d CurrentUserCoordinateSystem { get; } = Matrix3d.Identity;

        public void WriteMessage(string message) { Console.Write(message); }

        public void WriteMessage(string message, params object[] parameter) { Console.Write(string.Format(message, parameter)); }

        // 没有屏幕: 重生成、临时矢量只是空操作, 视图只记下
        public void Regen() { }

        public void DrawVector(Point3d from, Point3d to, int color, bool drawHighlighted) { }

        public ViewTableRecord GetCurrentView() => view ?? (view = new ViewTableRecord());

        public void SetCurrentView(ViewTableRecord value) { view = value; }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            string text;
            Point3d point = Point3d.Origin;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            // Text that is not a point ends the prompt with Error here, whereas AutoCAD reports
            // the invalid input and prompts again; the number and integer prompts below behave the
            // same way.
            if (status == PromptStatus.OK && !Input.TryPoint(text, out point)) status = PromptStatus.Error;
            return new PromptPointResult(status, KeywordOf(status, text), point);
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options) => Number(options);

        private static PromptDoubleResult Number(PromptOptions options)
        {
            string text;
            double value = 0;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            if (status == PromptStatus.OK && !Input.TryNumber(text, out value)) status = PromptStatus.Error;
            return new PromptDoubleResult(status, KeywordOf(status, text), value);
        }

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            string text;
            int value = 0;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            if (status == PromptStatus.OK && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) status = PromptStatus.Error;
            if (status == PromptStatus.None && options.hasDefault) { status = PromptStatus.OK; value = options.DefaultValue; }
            return new PromptIntegerResult(status, KeywordOf(status, text), value);
        }

        // 不允许空格时只取第一个词 (AutoCAD 里空格就结束输入)
        public PromptResult GetString(PromptStringOptions options)
        {
            string text;
            PromptStatus status = Input.Read(options.Message, null, out text);
            if (status == PromptStatus.OK && !options.AllowSpaces) text = text.Split(' ')[0];
            return new PromptResult(status, text);
        }

        // 关键字提示: 匹配的关键字 -> OK 加全局名; 回车 -> 默认关键字
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            string text;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            if (status == PromptStatus.Keyword) status = PromptStatus.OK;
            else if (status == PromptStatus.OK) status = PromptStatus.Error;
            else if (status == PromptStatus.None && options.Keywords.Default != null) { status = PromptStatus.OK; text = options.Keywords.Default; }
            return new PromptResult(status, status == PromptStatus.OK ? text : null);
        }

        // 实体按句柄 (十六进制) 输入
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            string text;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            Entity entity = status == PromptStatus.OK ? Pick(text) : null;
            // A rejected entity prints the reject message and then ends with Error, unlike
            // AutoCAD, which shows the message and asks for another object.
            if (status == PromptStatus.OK && entity != null && !options.Allows(entity))
            {
                Console.WriteLine(options.rejectMessage);
                entity = null;
            }
            if (status != PromptStatus.OK) return new PromptEntityResult(status, KeywordOf(status, text), ObjectId.Null);
            if (entity == null) return new PromptEntityResult(PromptStatus.Error, null, ObjectId.Null);
            return new PromptEntityResult(PromptStatus.OK, null, entity.ObjectId);
        }

        public PromptSelectionResult GetSelection() => GetSelection(new PromptSelectionOptions());

        // 选择集: 以空格分开的句柄
        public PromptSelectionResult GetSelection(PromptSelectionOptions options)
        {
            string text;
            PromptStatus status = Input.Read("Select objects:", null, out text);
            if (status != PromptStatus.OK) return new PromptSelectionResult(status, null);
            List<ObjectId> ids = new List<ObjectId>();
            foreach (string handle in text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Entity entity = Pick(handle);
                if (entity == null) return new PromptSelectionResult(PromptStatus.Error, null);
                if (!ids.Contains(entity.ObjectId)) ids.Add(entity.ObjectId);
            }
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids.ToArray()));
        }

        // 窗口选择: 范围 (GeometricExtents) 在 XY 上全部落在窗口内的实体
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2)
        {
            double x0 = Math.Min(pt1.X, pt2.X), x1 = Math.Max(pt1.X, pt2.X), y0 = Math.Min(pt1.Y, pt2.Y), y1 = Math.Max(pt1.Y, pt2.Y);
            return Selected(CurrentSpace().Where(e =>
            {
                Extents3d ext = e.GeometricExtents;
                return ext.MinPoint.X >= x0 && ext.MaxPoint.X <= x1 && ext.MinPoint.Y >= y0 && ext.MaxPoint.Y <= y1;
            }));
        }

        public PromptSelectionResult SelectAll() => Selected(CurrentSpace());

        // 与 AutoCAD 一样, 什么也没选到时状态为 Error
        private static PromptSelectionResult Selected(IEnumerable<Entity> entities)
        {
            ObjectId[] ids = entities.Select(e => e.ObjectId).ToArray();
            return ids.Length == 0 ? new PromptSelectionResult(PromptStatus.Error, null) : new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids));
        }

        // 不经事务直接读对象 (与 AutoCAD 的选择一样, 不需要打开的事务)
        private IEnumerable<Entity> CurrentSpace()
        {
            foreach (ObjectId id in (BlockTableRecord)document.Database.CurrentSpaceId.Obj) yield return (Entity)id.Obj;
        }

        // 句柄 -> 当前空间里未删除的实体, 否则 null
        private Entity Pick(string handle)
        {
            long value;
            if (!long.TryParse(handle, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value)) return null;
            ObjectId id = document.Database.GetObjectId(false, new Handle(value), 0);
            if (id.IsNull || id.IsErased) return null;
            Entity entity = id.Obj as Entity;
            return entity != null && entity.OwnerId == document.Database.CurrentSpaceId ? entity : null;
        }

        private static string KeywordOf(PromptStatus status, string text) => status == PromptStatus.Keyword ? text : null;

        // 拖动: 调一次 Sampler (它要几个值就读几行); 取样成功时重画; 状态取最后一次取值的状态
        public PromptResult Drag(Jig jig)
        {
            JigPrompts prompts = new JigPrompts();
            // AutoCAD calls Sampler repeatedly as the cursor moves until input is accepted; here
            // it runs only once.
            SamplerStatus sampled = jig.Sample(prompts);
            PromptResult last = prompts.Last ?? new PromptResult(PromptStatus.OK, null);
            if (last.Status == PromptStatus.OK && sampled == SamplerStatus.OK) jig.Show();
            PromptStatus status = last.Status == PromptStatus.OK && sampled == SamplerStatus.Cancel ? PromptStatus.Cancel : last.Status;
            return new PromptResult(status, last.StringResult);
        }
    }
}
