// Stand-in for the Magic docking library: only the members the designer calls, written from
// those callers on plain Windows Forms.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Crownwood.Magic.Docking
{
    /// <summary>
    /// Describes one control that the manager docks: its title and image for the tab.
    /// </summary>
    public class Content
    {
        public Content(DockingManager manager)
        {
        }

        public Control Control { get; set; }
        public string Title { get; set; }
        public string FullTitle { get; set; }
        public ImageList ImageList { get; set; }
        public int ImageIndex { get; set; }
        public bool CloseButton { get; set; }
        public bool HideButton { get; set; }

        /// <summary>
        /// The window that holds the content; null until it is added with a state.
        /// </summary>
        public WindowContent ParentWindowContent { get; internal set; }

        /// <summary>
        /// The stand-in has no close or hide buttons, so a content is shown once it is in a window.
        /// </summary>
        public bool Visible
        {
            get { return ParentWindowContent != null; }
        }

        /// <summary>
        /// Makes the content the selected tab of its window.
        /// </summary>
        public void BringToFront()
        {
            if (ParentWindowContent != null)
                ParentWindowContent.BringContentToFront(this);
        }
    }

    /// <summary>
    /// The contents known to a manager, in the order they were added.
    /// </summary>
    public class ContentCollection : Collection<Content>
    {
        /// <summary>
        /// The content with that title, or null when there is none.
        /// </summary>
        public Content this[string title]
        {
            get
            {
                foreach (Content content in this)
                    if (content.Title == title)
                        return content;
                return null;
            }
        }
    }
}
