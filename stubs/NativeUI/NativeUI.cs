// A small working replacement for the NativeUI menu library, written from the script's calls:
// menus are drawn as text on standard output, and read their keys through GTA.Game.IsKeyPressed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GTA;

namespace NativeUI
{
    public class MenuPool
    {
        private readonly List<UIMenu> menus = new List<UIMenu>();

        public void Add(UIMenu menu) => menus.Add(menu);

        public bool IsAnyMenuOpen() => menus.Any(menu => menu.Visible);

        public void ProcessMenus() => menus.ForEach(menu => menu.Process());
    }

    public class UIMenu
    {
        private readonly string title;
        private readonly string subtitle;
        private string banner;
        private string drawn;
        private int index;

        public UIMenu(string title, string subtitle)
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        public event Action<UIMenu, int> OnIndexChange;
        public event Action<UIMenu, UIMenuListItem, int> OnListChange;

        public List<UIMenuItem> MenuItems { get; } = new List<UIMenuItem>();

        public bool Visible { get; set; }

        /// <summary>
        /// Only the path is kept and printed above the title, where NativeUI draws the image as the
        /// menu's banner.
        /// </summary>
        public void SetBannerType(string path) => banner = path;

        public void AddItem(UIMenuItem item) => MenuItems.Add(item);

        public void RefreshIndex() => index = 0;

        // One frame of the menu's work: the keys pressed act on the highlighted item, then the
        // menu is drawn again if what it shows has changed.
        internal void Process()
        {
            if (Visible && Game.IsKeyPressed(Keys.Back))
            {
                Visible = false;
            }
            if (!Visible)
            {
                drawn = null;
                return;
            }
            if (Game.IsKeyPressed(Keys.Up) || Game.IsKeyPressed(Keys.Down))
            {
                index = Step(index, MenuItems.Count, Game.IsKeyPressed(Keys.Up));
                OnIndexChange?.Invoke(this, index);
            }
            UIMenuItem item = MenuItems[index];
            if (item.Enabled && item is UIMenuListItem list && (Game.IsKeyPressed(Keys.Left) || Game.IsKeyPressed(Keys.Right)))
            {
                list.Index = Step(list.Index, list.Items.Count, Game.IsKeyPressed(Keys.Left));
                OnListChange?.Invoke(this, list, list.Index);
            }
            if (item.Enabled && item is UIMenuCheckboxItem box && Game.IsKeyPressed(Keys.Return))
            {
                box.Toggle();
            }

            StringBuilder text = new StringBuilder();
            if (banner != null)
            {
                text.AppendLine("banner: " + banner);
            }
            text.AppendLine(title).AppendLine(subtitle);
            foreach (UIMenuItem each in MenuItems)
            {
                text.AppendLine((each == MenuItems[index] ? "> " : "  ") + each.Draw() + (each.Enabled ? "" : " (disabled)"));
            }
            if (text.ToString() != drawn)
            {
                drawn = text.ToString();
                Console.WriteLine(drawn);
            }
        }

        private static int Step(int position, int count, bool back) => (position + (back ? count - 1 : 1)) % count;
    }

    public class UIMenuItem
    {
        protected readonly string Text;

        // Items are drawn without their descriptions.
        public UIMenuItem(string text)
        {
            Text = text;
        }

        public enum BadgeStyle
        {
            None
        }

        public bool Enabled { get; set; } = true;

        // The script only clears badges, and no badge is drawn.
        public void SetLeftBadge(BadgeStyle badge)
        {
        }

        internal virtual string Draw() => Text;
    }

    public class UIMenuCheckboxItem : UIMenuItem
    {
        public UIMenuCheckboxItem(string text, bool check, string description) : base(text)
        {
            Checked = check;
        }

        public event Action<UIMenuCheckboxItem, bool> CheckboxEvent;

        public bool Checked { get; set; }

        internal void Toggle()
        {
            Checked = !Checked;
            CheckboxEvent?.Invoke(this, Checked);
        }

        internal override string Draw() => (Checked ? "[x] " : "[ ] ") + Text;
    }

    public class UIMenuListItem : UIMenuItem
    {
        internal readonly List<dynamic> Items;

        public UIMenuListItem(string text, List<dynamic> items, int index, string description) : base(text)
        {
            Items = items;
            Index = index;
        }

        /// <summary>
        /// Any value set is kept as given, unlike NativeUI, whose list item wraps it into the range
        /// of its items; here an index out of range makes Draw throw.
        /// </summary>
        public int Index { get; set; }

        public dynamic IndexToItem(int index) => Items[index];

        internal override string Draw() => Text + " < " + (object)Items[Index] + " >";
    }
}
