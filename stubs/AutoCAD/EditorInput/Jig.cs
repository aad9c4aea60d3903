// Stand-in for AutoCAD (Autodesk.AutoCAD.EditorInput): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum SamplerStatus { OK, NoChange, Cancel }

    [Flags]
    public enum UserInputControls { Accept3dCoordinates = 1, NoNegativeResponseAccepted = 2, NullResponseAccepted = 4 }

    public abstract partial class Jig
    {
        protected Jig() { }
        protected abstract SamplerStatus Sampler(JigPrompts prompts);

        internal SamplerStatus Sample(JigPrompts prompts) => Sampler(prompts);

        // 取样成功后重画: EntityJig.Update 或 DrawJig.WorldDraw
        internal abstract void Show();
    }

    public abstract partial class DrawJig : Jig
    {
        protected DrawJig() { }
        protected abstract bool WorldDraw(WorldDraw draw);
        internal override void Show() { WorldDraw(new RecordingWorldDraw()); }
    }

    public abstract partial class EntityJig : Jig
    {
        protected EntityJig(Entity entity) { Entity = entity; }
        protected Entity Entity { get; }
        protected abstract bool Update();
        internal override void Show() { Update(); }
    }

    // 每次取值读一行: 点, 数 (角度按度输入, 换成弧度), 关键字, 或回车
    public partial class JigPrompts
    {
        internal JigPrompts() { }

        internal PromptResult Last { get; private set; }

        private T Keep<T>(T result) where T : PromptResult { Last = result; return result; }

        public PromptPointResult AcquirePoint(JigPromptPointOptions options)
        {
            string text;
            Point3d point = Point3d.Origin;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            if (status == PromptStatus.OK && !Input.TryPoint(text, out point)) status = PromptStatus.Error;
            return Keep(new PromptPointResult(status, status == PromptStatus.Keyword ? text : null, point));
        }

        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions options) => Number(options, Math.PI / 180);

        public PromptDoubleResult AcquireDistance(JigPromptDistanceOptions options) => Number(options, 1);

        private PromptDoubleResult Number(JigPromptOptions options, double scale)
        {
            string text;
            double value = 0;
            PromptStatus status = Input.Read(options.Message, options.Keywords, out text);
            if (status == PromptStatus.OK && !Input.TryNumber(text, out value)) status = PromptStatus.Error;
            return Keep(new PromptDoubleResult(status, status == PromptStatus.Keyword ? text : null, value * scale));
        }
    }

    public abstract partial class JigPromptOptions
    {
        protected JigPromptOptions() { }
        protected JigPromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; } = new KeywordCollection();
        /// <summary>
        /// This is stored but never read by the acquire methods, so negative numbers and empty
        /// input get through whatever flags are set, unlike AutoCAD, which enforces these controls.
        /// </summary>
        public UserInputControls UserInputControls { get; set; }

        // "Angle [X/Y/Z]": 方括号里的是本地关键字, globalKeywords (空格分开) 是对应的全局名
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            int open = messageAndKeywords.IndexOf('['), close = messageAndKeywords.IndexOf(']', open + 1);
            string[] locals = open < 0 || close < 0 ? new string[0] : messageAndKeywords.Substring(open + 1, close - open - 1).Split('/');
            string[] globals = globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < globals.Length; i++)
            {
                string local = i < locals.Length ? locals[i].Trim() : globals[i];
                Keywords.Add(globals[i], local, local, true, true);
            }
        }
    }

    public abstract partial class JigPromptGeometryOptions : JigPromptOptions
    {
        protected JigPromptGeometryOptions() { }
        protected JigPromptGeometryOptions(string message) : base(message) { }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }

    public sealed partial class JigPromptPointOptions : JigPromptGeometryOptions
    {
        public JigPromptPointOptions() { }
        public JigPromptPointOptions(string message) : base(message) { }
    }

    public sealed partial class JigPromptAngleOptions : JigPromptGeometryOptions
    {
        public JigPromptAngleOptions() { }
        public JigPromptAngleOptions(string message) : base(message) { }
    }

    public sealed partial class JigPromptDistanceOptions : JigPromptGeometryOptions
    {
        public JigPromptDistanceOptions(string message) : base(message) { }
    }
}
