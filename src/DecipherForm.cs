/*
 * Base form carrying per-window metadata: a tab title, an icon given as an ImageList plus an
 * index, a DecipherWindowType and an initial docking State, which defaults to DockTop. Every
 * property is a plain field wrapper with no validation or change notification, and the Category
 * and Description attributes only affect how the property grid lists them. IsDirty is read-only
 * and virtual; it reports the protected _IsDirty flag, which subclasses can set directly or
 * replace by overriding.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Zalnomex.Decipher;

namespace Zalnomex.Decipher.GUI
{
    public class DecipherForm : System.Windows.Forms.Form
    {
        protected string                        _title;
        protected ImageList                     _ImageListIcon;
        /// <summary>
        /// Index into _ImageListIcon; it is not checked against the list's image count, and it is 0
        /// until set.
        /// </summary>
        protected int                           _ImageIndexIcon;
        /// <summary>
        /// Holds the enum's zero value until a caller assigns one.
        /// </summary>
        protected DecipherWindowType            _WindowType;

        private void InitializeComponent() 
        { 
            // 
            // DecipherForm 
            // 
            this.Name = "DecipherForm"; 
        }

        /// <summary>
        /// Starts docked at the top unless a subclass or caller sets DockStateInitial.
        /// </summary>
        protected Crownwood.Magic.Docking.State _dockStateInitial = Crownwood.Magic.Docking.State.DockTop;
        protected bool                          _IsDirty          = false;

        public DecipherForm()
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
        /// Stores a reference to the caller's ImageList, so changes to that list show through here.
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
        /// Hidden from the property grid and has no setter, so only subclasses can change what it
        /// reports.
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
