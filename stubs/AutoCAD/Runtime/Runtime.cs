// Stand-in for AutoCAD (Autodesk.AutoCAD.Runtime): plain replacement so QUANORO builds and runs; not Autodesk's code.
using System;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        Modal = 0, Session = 2097152
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) : this(globalName, CommandFlags.Modal) { }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    public abstract partial class DisposableWrapper : IDisposable
    {
        protected DisposableWrapper() { }
        public virtual void Dispose() { }
    }

    public abstract partial class RXObject : DisposableWrapper
    {
        protected RXObject() { }
        public virtual object Clone() => MemberwiseClone();
    }
}
