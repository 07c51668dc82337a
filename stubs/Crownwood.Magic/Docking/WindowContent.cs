// Stand-in for the Magic docking library: only the members the designer calls, written from
// those callers on plain Windows Forms.
using System;
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// A window docked at one edge of the host that holds contents. It is a container control, so
    /// the form's ActiveControl is this window while a control inside one of its contents has focus.
    /// </summary>
    public class WindowContent : UserControl
    {
        /// <summary>
        /// The splitter that resizes this window; the manager removes it when the window fills.
        /// </summary>
        internal Splitter Splitter;

        public virtual void BringContentToFront(Content content)
        {
        }

        internal virtual void AddContent(Content content)
        {
            content.ParentWindowContent = this;
        }
    }

    /// <summary>
    /// Shows its contents as the pages of a tab control, each with the content's title and image.
    /// </summary>
    public class WindowContentTabbed : WindowContent
    {
        private readonly TabControl _tabs = new TabControl();

        public WindowContentTabbed()
        {
            _tabs.Dock = DockStyle.Fill;
            // The tabs keep no focus of their own: it goes on to the selected content, so that
            // this window's ActiveControl is a content.
            _tabs.GotFocus += (sender, e) => BeginInvoke(new MethodInvoker(
                () => _tabs.SelectedTab.SelectNextControl(null, true, true, true, false)));
            Controls.Add(_tabs);
        }

        public override void BringContentToFront(Content content)
        {
            _tabs.SelectedTab = (TabPage)content.Control.Parent;
        }

        internal override void AddContent(Content content)
        {
            TabPage page = new TabPage(content.Title);
            if (_tabs.ImageList == null)
                _tabs.ImageList = content.ImageList;
            page.ImageIndex = content.ImageIndex;
            content.Control.Dock = DockStyle.Fill;
            page.Controls.Add(content.Control);
            _tabs.TabPages.Add(page);
            // The content gets its handle now, on the thread that docks it, even on a hidden tab;
            // without a handle Mono reports InvokeRequired false to the content's worker threads.
            IntPtr handle = content.Control.Handle;
            base.AddContent(content);
        }
    }
}
