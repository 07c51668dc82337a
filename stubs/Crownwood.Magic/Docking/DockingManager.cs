// Stand-in for the Magic docking library: only the members the designer calls, written from
// those callers on plain Windows Forms.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Crownwood.Magic.Common;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// Docks contents at the edges of a host control. Contents at the same edge share one tabbed
    /// window, which sits inside OuterControl and outside InnerControl and has a splitter to resize
    /// it. The layout (each window's size) is saved to and loaded from an XML file, together with
    /// whatever the custom config handlers write and read.
    /// </summary>
    public class DockingManager
    {
        private readonly ContainerControl _container;
        private readonly Dictionary<State, WindowContentTabbed> _windows = new Dictionary<State, WindowContentTabbed>();
        private readonly Dictionary<State, int> _sizes = new Dictionary<State, int>();

        public delegate void SaveCustomConfigHandler(XmlTextWriter xmlOut);
        public delegate void LoadCustomConfigHandler(XmlTextReader xmlIn);

        public event SaveCustomConfigHandler SaveCustomConfig;
        public event LoadCustomConfigHandler LoadCustomConfig;

        public DockingManager(ContainerControl container, VisualStyle vs)
        {
            _container = container;
            Contents = new ContentCollection();
        }

        public bool AutoResize { get; set; }
        public Control InnerControl { get; set; }
        public Control OuterControl { get; set; }
        public ContentCollection Contents { get; private set; }

        /// <summary>
        /// Moves the content's control into the window at that edge, creating the window first.
        /// When the content is the inner control itself, its window takes the inner control's place
        /// and fills what the other windows leave free.
        /// </summary>
        public void AddContentWithState(Content content, State state)
        {
            WindowContentTabbed window;
            if (!_windows.TryGetValue(state, out window))
                window = CreateWindow(state);

            int innerIndex = content.Control == InnerControl ? _container.Controls.GetChildIndex(InnerControl) : -1;
            window.AddContent(content);
            if (innerIndex < 0)
                return;

            _container.Controls.Remove(window.Splitter);
            window.Dock = DockStyle.Fill;
            _container.Controls.SetChildIndex(window, innerIndex);
            InnerControl = window;
        }

        /// <summary>
        /// Shows the content's window and selects the content's tab.
        /// </summary>
        public void ShowContent(Content content)
        {
            if (content.ParentWindowContent == null)
                return;
            content.ParentWindowContent.Show();
            content.BringToFront();
        }

        public void ShowAllContents()
        {
            foreach (Content content in Contents)
                ShowContent(content);
        }

        /// <summary>
        /// Writes the size of each docked window, then hands the writer to SaveCustomConfig, and
        /// closes whatever elements the handler left open.
        /// </summary>
        public void SaveConfigToFile(string filename)
        {
            XmlTextWriter xmlOut = new XmlTextWriter(filename, Encoding.UTF8);
            try
            {
                xmlOut.Formatting = Formatting.Indented;
                xmlOut.WriteStartDocument();
                xmlOut.WriteStartElement("DockingConfig");
                foreach (KeyValuePair<State, WindowContentTabbed> pair in _windows)
                {
                    if (pair.Value.Dock == DockStyle.Fill)
                        continue;
                    xmlOut.WriteStartElement("Window");
                    xmlOut.WriteAttributeString("State", pair.Key.ToString());
                    xmlOut.WriteAttributeString("Size", GetSize(pair.Value).ToString());
                    xmlOut.WriteEndElement();
                }
                xmlOut.WriteStartElement("CustomData");
                if (SaveCustomConfig != null)
                    SaveCustomConfig(xmlOut);
                xmlOut.WriteEndDocument();
            }
            finally
            {
                xmlOut.Close();
            }
        }

        /// <summary>
        /// Restores the window sizes, then hands the reader to LoadCustomConfig positioned on the
        /// first element that SaveCustomConfig wrote. Nothing is read after the handler returns.
        /// </summary>
        public void LoadConfigFromFile(string filename)
        {
            XmlTextReader xmlIn = new XmlTextReader(filename);
            try
            {
                xmlIn.WhitespaceHandling = WhitespaceHandling.None;
                xmlIn.MoveToContent();
                while (xmlIn.Read() && xmlIn.Name == "Window")
                {
                    State state = (State)Enum.Parse(typeof(State), xmlIn.GetAttribute("State"));
                    _sizes[state] = Convert.ToInt32(xmlIn.GetAttribute("Size"));
                    WindowContentTabbed window;
                    if (_windows.TryGetValue(state, out window))
                        SetSize(window, _sizes[state]);
                }
                if (xmlIn.Name == "CustomData" && xmlIn.Read() && xmlIn.NodeType == XmlNodeType.Element && LoadCustomConfig != null)
                    LoadCustomConfig(xmlIn);
            }
            finally
            {
                xmlIn.Close();
            }
        }

        /// <summary>
        /// Creates the window for an edge with its splitter, just outside the inner control. A new
        /// window takes a third of the host's width or height, or the size the layout file gave.
        /// </summary>
        private WindowContentTabbed CreateWindow(State state)
        {
            WindowContentTabbed window = new WindowContentTabbed();
            window.Dock = (DockStyle)state;
            int size;
            if (!_sizes.TryGetValue(state, out size))
                size = (IsTopOrBottom(window) ? _container.ClientSize.Height : _container.ClientSize.Width) / 3;
            SetSize(window, size);

            Splitter splitter = new Splitter();
            splitter.Dock = window.Dock;
            window.Splitter = splitter;

            int index = InnerControl != null && _container.Controls.Contains(InnerControl)
                ? _container.Controls.GetChildIndex(InnerControl) + 1 : 0;
            _container.Controls.Add(window);
            _container.Controls.SetChildIndex(window, index);
            _container.Controls.Add(splitter);
            _container.Controls.SetChildIndex(splitter, index);
            _windows[state] = window;
            return window;
        }

        private static bool IsTopOrBottom(Control window)
        {
            return window.Dock == DockStyle.Top || window.Dock == DockStyle.Bottom;
        }

        private static int GetSize(Control window)
        {
            return IsTopOrBottom(window) ? window.Height : window.Width;
        }

        private static void SetSize(Control window, int size)
        {
            if (IsTopOrBottom(window))
                window.Height = size;
            else
                window.Width = size;
        }
    }
}
