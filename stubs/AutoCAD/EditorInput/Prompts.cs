// Stand-in for AutoCAD (Autodesk.AutoCAD.EditorInput): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None, OK, Keyword, Cancel, Error }

    public sealed partial class KeywordCollection
    {
        private readonly List<string[]> keywords = new List<string[]>();   // 全局名, 本地名, 显示名

        internal KeywordCollection() { }

        public string Default { get; set; }

        public void Add(string globalName, string localName, string displayName, bool visible, bool enabled)
        {
            // The visible and enabled arguments are dropped, so a hidden or disabled keyword still
            // matches, whereas AutoCAD does not accept a disabled keyword.
            keywords.Add(new[] { globalName, localName, displayName });
        }

        // 输入与全局名或本地名相同 (不分大小写) 时返回全局名
        internal string Match(string input)
        {
            foreach (string[] k in keywords)
                if (string.Equals(input, k[0], StringComparison.OrdinalIgnoreCase) || string.Equals(input, k[1], StringComparison.OrdinalIgnoreCase))
                    return k[0];
            return null;
        }
    }

    // 每个提示: 把提示写到标准输出, 从 Console.In 读一行 (每次现取, 测试会换掉它)
    internal static class Input
    {
        // Cancel = 输入结束, None = 空行 (回车), Keyword = text 是关键字的全局名, OK = text 待解析
        internal static PromptStatus Read(string message, KeywordCollection keywords, out string text)
        {
            Console.WriteLine(message);
            string line = Console.In.ReadLine();
            text = line?.Trim();
            if (line == null) return PromptStatus.Cancel;
            if (text.Length == 0) return PromptStatus.None;
            string keyword = keywords?.Match(text);
            if (keyword == null) return PromptStatus.OK;
            text = keyword;
            return PromptStatus.Keyword;
        }

        internal static bool TryNumber(string text, out double value) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        // "x,y" 或 "x,y,z"
        internal static bool TryPoint(string text, out Point3d point)
        {
            point = Point3d.Origin;
            string[] parts = text.Split(',');
            double[] xyz = new double[3];
            if (parts.Length < 2 || parts.Length > 3) return false;
            for (int i = 0; i < parts.Length; i++)
                if (!TryNumber(parts[i].Trim(), out xyz[i])) return false;
            point = new Point3d(xyz);
            return true;
        }
    }

    public abstract partial class PromptOptions
    {
        protected PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
    }

    public sealed partial class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public sealed partial class PromptEntityOptions : PromptOptions
    {
        internal readonly List<Type> allowed = new List<Type>();
        internal readonly List<bool> exact = new List<bool>();
        internal string rejectMessage;

        public PromptEntityOptions(string message) : base(message) { }
        public void SetRejectMessage(string message) { rejectMessage = message; }
        public void AddAllowedClass(Type type, bool exactMatch) { allowed.Add(type); exact.Add(exactMatch); }

        // 没有加允许的类时任何实体都可以
        internal bool Allows(Entity entity)
        {
            for (int i = 0; i < allowed.Count; i++)
                if (exact[i] ? entity.GetType() == allowed[i] : allowed[i].IsInstanceOfType(entity)) return true;
            return allowed.Count == 0;
        }
    }

    public sealed partial class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
    }

    public sealed partial class PromptIntegerOptions : PromptOptions
    {
        internal bool hasDefault;
        private int defaultValue;

        public PromptIntegerOptions(string message) : base(message) { }
        public int DefaultValue { get { return defaultValue; } set { defaultValue = value; hasDefault = true; } }
    }

    public sealed partial class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string message) : base(message) { }
        public bool AllowSpaces { get; set; }
    }

    public sealed partial class PromptKeywordOptions : PromptOptions
    {
        public PromptKeywordOptions(string message) : base(message) { }
    }

    public sealed partial class PromptSelectionOptions
    {
        public PromptSelectionOptions() { }
    }

    public partial class PromptResult
    {
        internal PromptResult(PromptStatus status, string stringResult) { Status = status; StringResult = stringResult; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }

    public sealed partial class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, string stringResult, Point3d value) : base(status, stringResult) { Value = value; }
        public Point3d Value { get; }
    }

    public sealed partial class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, string stringResult, double value) : base(status, stringResult) { Value = value; }
        public double Value { get; }
    }

    public sealed partial class PromptIntegerResult : PromptResult
    {
        internal PromptIntegerResult(PromptStatus status, string stringResult, int value) : base(status, stringResult) { Value = value; }
        public int Value { get; }
    }

    public sealed partial class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, string stringResult, ObjectId id) : base(status, stringResult)
        {
            ObjectId = id;
        }
        public ObjectId ObjectId { get; }
    }

    public sealed partial class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    public partial class SelectionSet
    {
        private readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public int Count => ids.Length;
        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
    }
}
