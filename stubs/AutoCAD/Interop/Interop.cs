// Stand-in for AutoCAD (Autodesk.AutoCAD.Interop): plain replacement so QUANORO builds and runs; not Autodesk's code.
// The COM menu objects only keep the menu tree; nothing is shown.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Interop
{
    public interface AcadApplication { AcadMenuGroups MenuGroups { get; } AcadMenuBar MenuBar { get; } }
    public interface AcadMenuGroups { AcadMenuGroup Item(object Index); }
    public interface AcadMenuGroup { AcadPopupMenus Menus { get; } }
    public interface AcadPopupMenus { AcadPopupMenu Add(string MenuName); }
    public interface AcadPopupMenu
    {
        int Count { get; }
        AcadPopupMenu AddSubMenu(object Index, string Label);
        AcadPopupMenuItem AddMenuItem(object Index, string Label, string Macro);
        AcadPopupMenuItem AddSeparator(object Index);
        void InsertInMenuBar(object Index);
    }
    public interface AcadPopupMenuItem { string HelpString { get; set; } }
    public interface AcadMenuBar { int Count { get; } }

    internal sealed partial class ComApplication : AcadApplication
    {
        private readonly MenuBar bar = new MenuBar();
        private readonly MenuGroups groups;
        public ComApplication() { groups = new MenuGroups(new MenuGroup("ACAD", bar)); }
        public AcadMenuGroups MenuGroups => groups;
        public AcadMenuBar MenuBar => bar;

        // COM 的插入位置: 0 起; 大于项数时加在末尾
        internal static int Slot(object index, int count) => Math.Min(Convert.ToInt32(index), count);
    }

    internal sealed partial class MenuBar : AcadMenuBar
    {
        internal readonly List<PopupMenu> Menus = new List<PopupMenu>();
        public int Count => Menus.Count;
    }

    internal sealed partial class MenuGroups : AcadMenuGroups
    {
        private readonly List<MenuGroup> groups = new List<MenuGroup>();
        internal MenuGroups(MenuGroup group) { groups.Add(group); }
        public AcadMenuGroup Item(object Index) => groups[Convert.ToInt32(Index)];
    }

    internal sealed partial class MenuGroup : AcadMenuGroup, AcadPopupMenus
    {
        internal readonly string Name;
        internal readonly MenuBar Bar;
        internal readonly List<PopupMenu> Popups = new List<PopupMenu>();
        internal MenuGroup(string name, MenuBar bar) { Name = name; Bar = bar; }
        public AcadPopupMenus Menus => this;
        public AcadPopupMenu Add(string MenuName) { var p = new PopupMenu(MenuName, Bar); Popups.Add(p); return p; }
    }

    internal sealed partial class PopupMenu : AcadPopupMenu
    {
        internal readonly string Name;
        internal readonly List<PopupMenuItem> Items = new List<PopupMenuItem>();
        private readonly MenuBar bar;
        internal PopupMenu(string name, MenuBar bar) { Name = name; this.bar = bar; }
        public int Count => Items.Count;

        private PopupMenuItem Insert(object index, PopupMenuItem item)
        {
            Items.Insert(ComApplication.Slot(index, Items.Count), item);
            return item;
        }
        public AcadPopupMenu AddSubMenu(object Index, string Label)
        {
            var sub = new PopupMenu(Label, bar);
            Insert(Index, new PopupMenuItem(Label, null, sub));
            return sub;
        }
        public AcadPopupMenuItem AddMenuItem(object Index, string Label, string Macro) => Insert(Index, new PopupMenuItem(Label, Macro, null));
        public AcadPopupMenuItem AddSeparator(object Index) => Insert(Index, new PopupMenuItem("", null, null));
        public void InsertInMenuBar(object Index) => bar.Menus.Insert(ComApplication.Slot(Index, bar.Menus.Count), this);
    }

    internal sealed partial class PopupMenuItem : AcadPopupMenuItem
    {
        internal readonly string Label, Macro;
        internal readonly PopupMenu SubMenu;
        internal PopupMenuItem(string label, string macro, PopupMenu subMenu) { Label = label; Macro = macro; SubMenu = subMenu; }
        public string HelpString { get; set; }
    }
}
