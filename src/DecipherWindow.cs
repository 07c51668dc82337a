/*
 * UserControl counterpart of the form base, holding the same per-window metadata: title, ImageList
 * and icon index, DecipherWindowType, and an initial docking State that defaults to DockTop. The
 * properties only read and write protected fields, with no checks and no events. The Browsable and
 * Category attributes only shape the property grid's listing. The dirty flag is exposed read-only
 * through a virtual IsDirty, so subclasses either set _IsDirty or override the property.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Zalnomex.Decipher;

namespace Zalnomex.Decipher.GUI
{
    public class DecipherWindow : System.Windows.Forms.UserControl
    {
        protected string                        _title;
        protected ImageList                     _ImageListIcon;
        /// <summary>
        /// Not checked against the ImageList's count; it is 0 until assigned.
        /// </summary>
        protected int                           _ImageIndexIcon;
        protected DecipherWindowType            _WindowType;

        private void InitializeComponent() 
        { 
            // 
            // DecipherWindow
            // 
            this.Name = "DecipherWindow"; 
        }

        /// <summary>
        /// DockTop applies unless DockStateInitial is set before the control is docked.
        /// </summary>
        protected Crownwood.Magic.Docking.State _dockStateInitial = Crownwood.Magic.Docking.State.DockTop;
        protected bool                          _IsDirty          = false;

        public DecipherWindow()
            : base()
        {
        }

        [Category("Appearance"), Description("The title of the page displayed in the tab")]
        public String Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        [Category("Window Style"), Description("The default docking state for dockable windows")]
        public Crownwood.Magic.Docking.State DockStateInitial
        {
            get
            {
                return _dockStateInitial;
            }
            set
            {
                _dockStateInitial = value;
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's list rather than a copy of it.
        /// </summary>
        [Category("Appearance"), Description("The ImageList that contains the the icon for this Window")]
        public ImageList ImageList
        {
            get
            {
                return _ImageListIcon;
            }
            set
            {
                _ImageListIcon = value;
            }
        }


        [Category("Appearance"), Description("The index of the icon in the ImageList")]
        public int ImageIndex
        {
            get
            {
                return _ImageIndexIcon;
            }
            set
            {
                _ImageIndexIcon = value;
            }
        }

        [Category("Window Style"), Description("The type of Window")]
        public DecipherWindowType WindowType
        {
            get
            {
                return _WindowType;
            }
            set
            {
                _WindowType = value;
            }
        }

        /// <summary>
        /// Read-only here; derived controls mark themselves dirty through _IsDirty.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsDirty
        {
            get
            {
                return _IsDirty;
            }
        }
    }
}
