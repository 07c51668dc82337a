/*
 * Hosts a regex rule editor: a docking manager arranges the input, match, replace, options and
 * language-element panels around a fixed expression panel, with a title box and a toolbar above
 * them. A FormatRule is loaded through RuleEdit or OnRuleLoad and edited in the panels. OnRuleSave
 * writes it back field by field and then raises RuleSave. RunRegEx pushes options, text and the
 * replacement into the match panel, and that panel's MatchFinished handler copies the replace
 * output across. The set of open panels is saved to a layout file when the owning form closes and
 * restored when this control loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Crownwood.Magic.Common;
using Crownwood.Magic.Docking;

using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI
{
    /// <summary>
    /// Summary description for panelRuleDesigner.
    /// </summary>
    internal class panelRuleDesigner : DecipherWindow
    {
        /// <summary>
        /// The name is joined to the working directory at construction time, so where the layout
        /// file lives depends on where the process was started.
        /// </summary>
        private const string FILENAME_CONFIG_WINDOWLAYOUT = "RegExDesignerWindowLayout.config";
    
        #region Fields (6) 
 
        /// <summary>
        /// Owns the dockable content, and contents are looked up by panel title, so panel titles
        /// must be unique.
        /// </summary>
        protected DockingManager _manager;

        private System.Windows.Forms.ImageList ilMain;
        private string filenameWindowConfig;

        /// <summary>
        /// This stays null until OnRuleLoad runs; while it is null, IsDirty reports false and the
        /// Save button does nothing.
        /// </summary>
        private FormatRule _ruleEdit;
        private System.Windows.Forms.ToolBar tbMain;
        private System.Windows.Forms.ToolBarButton tbbTestRegex;
        private System.Windows.Forms.ToolBarButton tbbSave;
        private System.Windows.Forms.TextBox ctlTitle;
 
        #endregion Fields 
 
        #region Events (2) 
 
        // Occurs when a Rule is loaded
        public event RuleLoadEventHandler RuleLoad;
 
        // Occurs when a Rule is saved
        public event RuleSaveEventHandler RuleSave;
 
        #endregion Events 
 
        #region Constructors (1) 
 
        public panelRuleDesigner()
        {
            filenameWindowConfig = System.Environment.CurrentDirectory + "\\" +
                FILENAME_CONFIG_WINDOWLAYOUT;

            InitializeComponent();

            /////////////////////////////////////////////////
            // Create a manager to work with out it

            _manager = new DockingManager(this, VisualStyle.IDE);
            _manager.AutoResize = false;
            // The expression panel is the manager's inner control rather than a content, which is
            // why it has no case in the title switch.
            _manager.InnerControl = _panelRegularExpression;
            _manager.OuterControl = this.grpTitle;

            // Hook into parent window load so we can load the windows from
            this.Load += new EventHandler(this.OnLoad);

            // Hook into parent changed event, since we need know when our parent
            // is set to that we can hook into the parents form events
            this.ParentChanged += new EventHandler(this.OnParentChanged);

            // Selecting a match result is routed to the input panel, and a finished match triggers
            // copying of the replace output.
            _panelMatchResults.ResultSelected +=  new ResultSelectedEventHandler(_panelInputText.MatchResults_ResultSelected);
            _panelMatchResults.MatchFinished += new EventHandler(_panelMatchResults_MatchFinished);
            _panelLanguageElements.ElementInsert += new ElementInsertEventHandler(_panelLanguageElements_ElementInsert);

            // The expression panel is never docked as content, so it is joined to this designer here
            // to hear RuleLoad.
            _panelRegularExpression.ParentWindow = this;
            // These hooks let the layout file record and restore which panels were open, through
            // OnSaveConfig and OnLoadConfig.
            _manager.SaveCustomConfig += new Crownwood.Magic.Docking.DockingManager.SaveCustomConfigHandler(OnSaveConfig);
            _manager.LoadCustomConfig += new Crownwood.Magic.Docking.DockingManager.LoadCustomConfigHandler(OnLoadConfig);

            _IsDirty = false;
        }
        #endregion Constructors 


        #region Properties (2) 

        [Browsable(false)]
        public override bool IsDirty
        { get 
            {
                // Each check can set the flag but none clears it, so once any panel reports a
                // change the designer stays dirty until OnRuleLoad or OnRuleSave resets it. With
                // no rule loaded, nothing counts as a change.
                if (_ruleEdit == null) 
                    return false; 

                if (_ruleEdit.Title != ctlTitle.Text ) 
                    _IsDirty = true; 

                if (_panelOptions.IsDirty)
                    _IsDirty = true; 

                if (_panelRegularExpression.IsDirty)
                    _IsDirty = true;

                if (_panelReplaceExpression.IsDirty)
                    _IsDirty = true;

                if (_panelInputText.IsDirty)
                    _IsDirty = true;

                return _IsDirty; 
            }
        }

        public ImageList ImageListMain
        {get {return this.ilMain;} set{ilMain = value;}}

        #endregion Properties 


        #region Methods (11) 

        // Public (8) 

        public void RunRegEx()
        {
            // Options, text and replacement must be pushed before DisplayResults, which reads
            // them; the replace result is copied once the match has finished.
            _panelMatchResults.RegExOpt = _panelOptions.Options;
            _panelMatchResults.Text = _panelInputText.Text;
            _panelMatchResults.ReplaceExpression = _panelReplaceExpression.Text;
            _panelMatchResults.DisplayResults( _panelRegularExpression.Text );
        }
 
 
        /// <summary>
        /// Maps a saved layout title to its panel. Regular Expression is skipped because that panel
        /// is never docked as content, and an unknown title does nothing.
        /// </summary>
        public void DisplaySingleInstancePanel(string contentTitle)
		{
			switch(contentTitle)
			{
				case "Regular Expression":
					break;
				case "Match Results":
					this.DisplaySingleInstancePanel(_panelMatchResults);
					break;
				case "Input Text":
					this.DisplaySingleInstancePanel(_panelInputText);
					break;
				case "Replace Results":
					this.DisplaySingleInstancePanel(_panelReplaceResults);
					break;
				case "Options":
					this.DisplaySingleInstancePanel(_panelOptions);
					break;
				case "Replace Expression":
					this.DisplaySingleInstancePanel(_panelReplaceExpression);
					break;
				case "Language Elements":
					this.DisplaySingleInstancePanel(_panelLanguageElements);
					break;
			}
		}
 
        /// <summary>
        /// It only asks to save when IsDirty is true, which implies a rule is loaded, so OnRuleSave
        /// never gets a null rule from here. Answering No drops the edits as the new rule loads.
        /// </summary>
        public void RuleEdit(FormatRule ruleToEdit)
        {
            if ( this.IsDirty )
                if (MessageBox.Show("Do you want to save changes to this Rule?", Application.ProductName,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes )
                    OnRuleSave();

            OnRuleLoad( ruleToEdit );
        }
 

              
        /// <summary>
        /// Stores the rule and resets the designer's dirty flag before raising RuleLoad; listeners
        /// such as the expression panel fill themselves from the rule.
        /// </summary>
        public void OnRuleLoad( FormatRule ruleToLoad )
        {
            // Store reference to rule for editing
            _ruleEdit  = ruleToLoad;

            // Load title 
            ctlTitle.Text = ruleToLoad.Title;
            _IsDirty = false; 

            // Fire event 
            if ( RuleLoad != null )RuleLoad(this, ruleToLoad); 
        }
 
        /// <summary>
        /// A rule must already be loaded. Only the title when it differs, and the parts whose panel
        /// is dirty, are copied, so untouched fields keep their values. ModifyDate is stamped only
        /// if something was copied or the flag was already set; then RuleSave fires and the flag is
        /// cleared.
        /// </summary>
        public void OnRuleSave()
        {
            // Set all values to rule
            if ( _ruleEdit.Title != ctlTitle.Text )
            {
                _ruleEdit.Title = ctlTitle.Text;
                _IsDirty = true;
            }

            if ( _panelOptions.IsDirty )
            {
                _ruleEdit.ExpressionOptions = _panelOptions.Options;
                _ruleEdit.HideComments      = _panelOptions.HideComments;
                _ruleEdit.HideStrings       = _panelOptions.HideStrings;
                _IsDirty = true;
            }

            if (_panelRegularExpression.IsDirty )
            {
                _ruleEdit.FindPattern = _panelRegularExpression.Text;
                _IsDirty = true;
            }

            if (_panelReplaceExpression.IsDirty )
            {
                _ruleEdit.ReplacePattern = _panelReplaceExpression.Text;
                _IsDirty = true; 
            }

            if (_panelInputText.IsDirty )
            {
                _ruleEdit.SampleText = _panelInputText.Text;
                _IsDirty = true; 
            }

            if ( _IsDirty ) 
                _ruleEdit.ModifyDate = DateTime.Now; 


            // Fire event 
            if ( RuleSave != null ) 
                RuleSave(this, _ruleEdit); 

            _IsDirty = false; 
        }
 
        // Private (3) 

        private void DisplaySingleInstancePanel(RuleDesignerWindow controlNew)
        {
            // At design time in the forms designer, no docking content is created.
            if (this.DesignMode)
                return;

            // Each panel has at most one content, found by its title. On the first request the
            // content is created, the panel is linked to this designer and it is docked in its
            // initial state.
            Content content = _manager.Contents[controlNew.Title];
            if (content == null)
            {
                content = new Content(_manager);
                content.Control    = controlNew;
                content.Title      = controlNew.Title;
                content.FullTitle  = controlNew.Title;
                content.ImageList  = controlNew.ImageList;
                content.ImageIndex = controlNew.ImageIndex;
                controlNew.ParentWindow = this;
                _manager.Contents.Add(content);
                _manager.AddContentWithState(content, controlNew.DockStateInitial);
                return;
            }

            WindowContent windowContent = content.ParentWindowContent;
            // A content that was closed and sits in no window is docked again in its initial
            // state. One still in a window is shown and brought to the front of its group.
            if (!content.Visible && windowContent == null)
                _manager.AddContentWithState(content, controlNew.DockStateInitial);

            if (windowContent != null)
            {
                windowContent.Show();
                windowContent.BringContentToFront(content);
            }

            content.BringToFront();
            _manager.ShowContent(content);
        }

        private void _panelMatchResults_MatchFinished(object sender, EventArgs e)
        {
            // The match thread raises this; the replace output is copied on the UI thread.
            if (InvokeRequired)
            {
                // BeginInvoke queues this same handler on the UI thread with the original
                // arguments and returns without waiting for it.
                BeginInvoke(new EventHandler(_panelMatchResults_MatchFinished), new object[] { sender, e });
                return;
            }
            _panelReplaceResults.Text = _panelMatchResults.ReplaceResultLast;
        }

        private void _panelLanguageElements_ElementInsert(object sender, ElementInsertEventArgs e)
        {
            _panelRegularExpression.InsertElement( e.ElementValue );
        }

        private void OnLoad(object sender, EventArgs ea)
        {
            // Without a saved layout file, no panels beyond the expression panel are opened at
            // start.
            if (System.IO.File.Exists(filenameWindowConfig) == true)
                _manager.LoadConfigFromFile(filenameWindowConfig);
        }
        
        /// <summary>
        /// ParentForm is null until the control sits on a form, so hooking the Closing event has to
        /// wait for this event.
        /// </summary>
        private void OnParentChanged(object sender, EventArgs e)
        {
            // Save the layout when the owning form is closing
            if (this.ParentForm != null)
                this.ParentForm.Closing += new CancelEventHandler(this.OnParentFormClose);
        }
        
        protected void OnParentFormClose(object sender, CancelEventArgs cea) 
        {
            _manager.SaveConfigToFile(this.filenameWindowConfig);
        }
        
        #region Window Customization Code

        /// <summary>
        /// Reads the consecutive Content elements after the VisibleContent start tag and opens each
        /// one by its Name attribute; the Visible attribute is not read. Reading stops at the first
        /// element that is not named Content.
        /// </summary>
        protected void OnLoadConfig(XmlTextReader xmlIn) 
        {
            if (xmlIn.Name == "VisibleContent") 
            {
                xmlIn.Read(); // Read in starting tag so can test the following item as the element
                
                while (xmlIn.Name == "Content") 
                {
                    // Extract attribute we are interested in
                    string title = xmlIn.GetAttribute("Name");
                    DisplaySingleInstancePanel(title);

                    xmlIn.Read(); 
                }
            }
        }
        
        protected void OnSaveConfig(XmlTextWriter xmlOut) 
        {
            xmlOut.WriteStartElement("VisibleContent");
            // Each content in the manager's collection is written out with Visible set to true.
            foreach (Content c in _manager.Contents)
            {
                xmlOut.WriteStartElement("Content");
                xmlOut.WriteAttributeString("Name", c.Title);
                xmlOut.WriteAttributeString("Visible", "true");
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();
        }





        #endregion
        private void tbMain_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by the string in their Tag, Test or Save, as set in
            // InitializeComponent; any other tag does nothing.
            switch ( Convert.ToString( e.Button.Tag ))
            {
                case "Test":
                    RunRegEx();
                    break;

                case "Save":
                    // With no rule loaded there is nothing to save.
                    if (_ruleEdit != null)
                        OnRuleSave();
                    break;
            }
        }

        #endregion Methods 
        #region Window/UserControl Layout
        private System.Windows.Forms.GroupBox grpTitle;
        internal panelInputText _panelInputText;
        internal panelMatchResults _panelMatchResults;
        internal panelRegularExpression _panelRegularExpression;
        internal panelOptions _panelOptions;
        internal panelReplaceExpression _panelReplaceExpression;
        internal panelReplaceResults _panelReplaceResults;
        internal panelLanguageElements _panelLanguageElements;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(panelRuleDesigner));
            this.ilMain = new System.Windows.Forms.ImageList(this.components);
            this._panelInputText = new Zalnomex.Decipher.GUI.panelInputText();
            this._panelMatchResults = new Zalnomex.Decipher.GUI.panelMatchResults();
            this._panelRegularExpression = new Zalnomex.Decipher.GUI.panelRegularExpression();
            this._panelOptions = new Zalnomex.Decipher.GUI.panelOptions();
            this._panelReplaceExpression = new Zalnomex.Decipher.GUI.panelReplaceExpression();
            this._panelReplaceResults = new Zalnomex.Decipher.GUI.panelReplaceResults();
            this._panelLanguageElements = new Zalnomex.Decipher.GUI.panelLanguageElements();
            this.grpTitle = new System.Windows.Forms.GroupBox();
            this.ctlTitle = new System.Windows.Forms.TextBox();
            this.tbMain = new System.Windows.Forms.ToolBar();
            this.tbbTestRegex = new System.Windows.Forms.ToolBarButton();
            this.tbbSave = new System.Windows.Forms.ToolBarButton();
            this.grpTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // ilMain
            // 
            this.ilMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ilMain.ImageSize = new System.Drawing.Size(16, 16);
            this.ilMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilMain.ImageStream")));
            this.ilMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _panelInputText
            // 
            this._panelInputText.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelInputText.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._panelInputText.ImageIndex = 1;
            this._panelInputText.ImageList = this.ilMain;
            this._panelInputText.Name = "_panelInputText";
            this._panelInputText.Size = new System.Drawing.Size(292, 281);
            this._panelInputText.TabIndex = 0;
            this._panelInputText.Title = "Input Text";
            this._panelInputText.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelMatchResults
            // 
            this._panelMatchResults.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelMatchResults.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._panelMatchResults.ImageIndex = 6;
            this._panelMatchResults.ImageList = this.ilMain;
            this._panelMatchResults.Text = "";
            this._panelMatchResults.Name = "_panelMatchResults";
            this._panelMatchResults.RegExOpt = System.Text.RegularExpressions.RegexOptions.None;
            this._panelMatchResults.ReplaceExpression = "";
            this._panelMatchResults.Size = new System.Drawing.Size(320, 289);
            this._panelMatchResults.TabIndex = 0;
            this._panelMatchResults.Title = "Match Results";
            this._panelMatchResults.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelRegularExpression
            // 
            this._panelRegularExpression.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelRegularExpression.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelRegularExpression.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._panelRegularExpression.ImageIndex = 7;
            this._panelRegularExpression.ImageList = this.ilMain;
            this._panelRegularExpression.Location = new System.Drawing.Point(0, 86);
            this._panelRegularExpression.Name = "_panelRegularExpression";
            this._panelRegularExpression.Size = new System.Drawing.Size(644, 378);
            this._panelRegularExpression.TabIndex = 0;
            this._panelRegularExpression.Title = "Regular Expression";
            this._panelRegularExpression.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelOptions
            // 
            this._panelOptions.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelOptions.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._panelOptions.HideComments = false;
            this._panelOptions.HideStrings = false;
            this._panelOptions.ImageIndex = 5;
            this._panelOptions.ImageList = this.ilMain;
            this._panelOptions.Name = "_panelOptions";
            this._panelOptions.Options = System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace;
            this._panelOptions.Size = new System.Drawing.Size(292, 261);
            this._panelOptions.TabIndex = 0;
            this._panelOptions.Title = "Options";
            this._panelOptions.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelReplaceExpression
            // 
            this._panelReplaceExpression.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelReplaceExpression.ImageIndex = 3;
            this._panelReplaceExpression.ImageList = this.ilMain;
            this._panelReplaceExpression.Name = "_panelReplaceExpression";
            this._panelReplaceExpression.Text = "";
            this._panelReplaceExpression.Size = new System.Drawing.Size(504, 280);
            this._panelReplaceExpression.TabIndex = 0;
            this._panelReplaceExpression.Title = "Replace Expression";
            this._panelReplaceExpression.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelReplaceResults
            // 
            this._panelReplaceResults.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelReplaceResults.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._panelReplaceResults.ImageIndex = 8;
            this._panelReplaceResults.ImageList = this.ilMain;
            this._panelReplaceResults.Name = "_panelReplaceResults";
            this._panelReplaceResults.Text = "";
            this._panelReplaceResults.Size = new System.Drawing.Size(544, 176);
            this._panelReplaceResults.TabIndex = 0;
            this._panelReplaceResults.Title = "Replace Results";
            this._panelReplaceResults.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // grpTitle
            // 
            this.grpTitle.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.ctlTitle});
            this.grpTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpTitle.Location = new System.Drawing.Point(0, 39);
            this.grpTitle.Name = "grpTitle";
            this.grpTitle.Size = new System.Drawing.Size(644, 47);
            this.grpTitle.TabIndex = 3;
            this.grpTitle.TabStop = false;
            this.grpTitle.Text = "Title";
            // 
            // ctlTitle
            // 
            this.ctlTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlTitle.Location = new System.Drawing.Point(3, 18);
            this.ctlTitle.Name = "ctlTitle";
            this.ctlTitle.Size = new System.Drawing.Size(638, 22);
            this.ctlTitle.TabIndex = 2;
            this.ctlTitle.Text = "";
            // 
            // tbMain
            // 
            this.tbMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                      this.tbbTestRegex,
                                                                                      this.tbbSave});
            this.tbMain.DropDownArrows = true;
            this.tbMain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.tbMain.ImageList = this.ilMain;
            this.tbMain.Name = "tbMain";
            this.tbMain.ShowToolTips = true;
            this.tbMain.Size = new System.Drawing.Size(644, 39);
            this.tbMain.TabIndex = 1;
            this.tbMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbMain_ButtonClick);
            // 
            // tbbTestRegex
            // 
            this.tbbTestRegex.ImageIndex = 0;
            this.tbbTestRegex.Tag = "Test";
            this.tbbTestRegex.Text = "Test Rule";
            this.tbbTestRegex.ToolTipText = "Test the Regular Expression";
            // 
            // tbbSave
            // 
            this.tbbSave.ImageIndex = 9;
            this.tbbSave.Tag = "Save";
            this.tbbSave.Text = "Save Rule";
            // 
            // panelRuleDesigner
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this._panelRegularExpression,
                                                                          this.grpTitle,
                                                                          this.tbMain});
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ImageList = this.ilMain;
            this.Name = "panelRuleDesigner";
            this.Size = new System.Drawing.Size(644, 464);
            this.Load += new System.EventHandler(this.OnLoad);
            this.grpTitle.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            // Disposing the container also releases the image list that was created in it.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
