/*
 * Hosts a regular expression designer window whose seven panels are docked by the docking
 * library's manager around a central expression panel. When a match runs, the pattern, input text,
 * replace pattern and options flow from their panels into the match results panel. That panel's
 * MatchStarted and MatchFinished events lock and unlock the UI around the run. On load,
 * frmMain_Load docks each panel in its initial state, then OnLoad replays a saved layout through
 * the manager, which calls back into OnLoadConfig; on closing, the manager writes the layout and
 * calls OnSaveConfig to append window position, the current expression and find dialog settings.
 * Expressions can also be opened from and saved to separate files through SavedRegex.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;

using Crownwood.Magic.Docking;

namespace Zalnomex.Decipher.GUI
{
	/// <summary>
	/// Each panel field is created once in InitializeComponent and afterwards only shown, re-docked
	/// or brought to front through the docking manager, so the same instances live for the whole
	/// life of the form.
	/// </summary>
	public class frmMain : Form
	{
		#region Constants

		/// <summary>
		/// Only the file name; the constructor joins it under the user's application data folder
		/// and a folder named after Application.ProductName.
		/// </summary>
		const string FILENAME_CONFIG_WINDOWLAYOUT = "Zalnomex.RegexDesignerWindowLayout.config";
		const bool ALLOW_CONTENT_CLOSE      = false;	// Don't allow content to be closed
		const bool ALLOW_CONTENT_AUTOHIDE	= false;	// Don't allow content to auto hide
		
		#endregion Constants

		#region Controls
		protected DockingManager	_manager;				// Central point for Crownwood dock object
		internal panelInputText         _panelInputText;
		internal panelMatchResults      _panelMatchResults;
		internal panelRegularExpression _panelRegularExpression;
		internal panelOptions           _panelOptions;
		internal panelReplaceExpression _panelReplaceExpression;
		internal panelReplaceResults    _panelReplaceResults;
		internal panelLanguageElements  _panelLanguageElements;
        /// <summary>
        /// Full path of the layout file, built once in the constructor and used both by OnLoad for
        /// reading and by frmMain_Closing for writing.
        /// </summary>
        private string _filenameWindowConfig;
        /// <summary>
        /// Find dialog state kept between openings of the dialog; the text, location and size are
        /// also written to the layout file by OnSaveConfig, while match case and the regex flag are
        /// not among the saved elements and so last only for the session.
        /// </summary>
        private string _FindText;
        private bool _FindMatchCase;
        private bool _FindIsRegularExpression;
        private System.Drawing.Point _FindWindowLocation;
        private System.Drawing.Size _FindWindowSize;
        private MenuItem mitmExpression_Exit;
        private MainMenu mainMenu1;
        private MenuItem mnuView;
        private MenuItem mitmView_ShowAll;
        private ToolBar tbMain;
        private ToolBarButton tbbTestRegex;
        private MenuItem mnuExpression;
        private ImageList ilMain;
        private System.ComponentModel.IContainer components;
        private MenuItem mitmExpression_Match;
        private ToolBarButton tbbCancel;
        private ToolBarButton tbbFeedback;
        private MenuItem mitmExpression_Sep1;
        private ToolBarButton tbbSep2;
        private ToolBarButton tbbNew;
        private ToolBarButton tbbSep1;
        private MenuItem mitmExpression_New;
        private MenuItem mitmExpression_Cancel;
        private MenuItem mnuHelp;
        private MenuItem mitmHelp_About;
        private MenuItem mnuEdit;
        private MenuItem mitmEdit_Find;
        private OpenFileDialog ctlOpenFileDialog;
        private SaveFileDialog ctlSaveFileDialog;
        private MenuItem mitmExpression_Sep2;
        private MenuItem mitmExpression_SaveAs;
        private MenuItem mitmExpression_Open;
		#endregion Controls

		#region Constructors

        public frmMain()
        {
            InitializeComponent();

            // The layout file lives in a folder of its own under the user's application data;
            // frmMain_Closing creates the folder.
            _filenameWindowConfig = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Application.ProductName), FILENAME_CONFIG_WINDOWLAYOUT);

            // Create a manager that docks the panels inside the toolbar, around the expression panel
            _manager = new DockingManager(this, Crownwood.Magic.Common.VisualStyle.IDE);
            // The manager docks content inside the area left between the toolbar and the inner
            // control, so the toolbar stays at the top and the expression panel fills what
            // remains.
            _manager.OuterControl = tbMain;
            _manager.InnerControl = _panelRegularExpression;

            // Load the layout once the panels have been docked by frmMain_Load
            this.Load += new EventHandler(this.OnLoad);

            // Selecting a result in the match results panel is routed straight to the input text
            // panel's handler; the form itself does not take part.
            _panelMatchResults.ResultSelected += new ResultSelectedEventHandler(_panelInputText.MatchResults_ResultSelected);
            // These two handlers toggle the toolbar, menu and panels around a run, and may be
            // raised off the UI thread, which is why they check InvokeRequired.
            _panelMatchResults.MatchStarted += new EventHandler(_panelMatchResults_MatchStarted);
            _panelMatchResults.MatchFinished += new EventHandler(_panelMatchResults_MatchFinished);
            _panelLanguageElements.ElementInsert += new ElementInsertEventHandler(_panelLanguageElements_ElementInsert);
            // The manager raises these while saving or loading its own layout file, letting the
            // form write and read its extra elements in the same XML stream.
            _manager.SaveCustomConfig += new DockingManager.SaveCustomConfigHandler(OnSaveConfig);
            _manager.LoadCustomConfig += new DockingManager.LoadCustomConfigHandler(OnLoadConfig);
        }
		#endregion Constructors

		#region Main
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.Run(new frmMain());
        } 
        #endregion Main

        #region Public Methods

        /// <summary>
        /// Runs the regular expression designer
        /// </summary>
        public void RunRegEx()
        {

            // The match results panel works only from the values copied in here, so all three must
            // be set before DisplayResults is called with the pattern.
            _panelMatchResults.RegExOpt = _panelOptions.Options;
            _panelMatchResults.Text = _panelInputText.Text;
            _panelMatchResults.ReplaceExpression = _panelReplaceExpression.Text;

            _panelMatchResults.DisplayResults( _panelRegularExpression.Text );

            // The input text is marked clean after each run started from here.
            _panelInputText.IsDirty = false;

        }

        /// <summary>
        /// clear the regular expression designer
        /// </summary>
        public void ClearRegex()
        {

            // Button2 makes No the default, so pressing Enter leaves the expression untouched.
            DialogResult r = MessageBox.Show(this, "Are you sure you want to clear the Regular Expression?", Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if(r == DialogResult.Yes)
            {
                // Clear the display
                _panelInputText.Text = String.Empty;
                _panelRegularExpression.Text = String.Empty;
                // Resetting to IgnoreCase matches the value the options panel is given in
                // InitializeComponent, so New returns options to their start-up state.
                _panelOptions.Options = RegexOptions.IgnoreCase;
                _panelReplaceExpression.Text = String.Empty;
                _panelReplaceResults.Text = String.Empty;
                
                // The results list is cleared with a placeholder message rather than rerun, since
                // the pattern and input are now empty.
                _panelMatchResults.ClearResults( "No Matches" );
            }

        }

        /// <summary>
        /// Displays the static single instance panel by title
        /// </summary>
        /// <param name="contentTitle">The content title.</param>
        public void DisplaySingleInstancePanel(string contentTitle)
        {

            // Each case string must equal the Title assigned to that panel in InitializeComponent,
            // because saved layouts and frmMain_Load pass titles; an unknown title, for example
            // one from an edited layout file, matches no case and is ignored.
            switch(contentTitle)
            {
                case "Regular Expression":
                    DisplaySingleInstancePanel( _panelRegularExpression );
                    break;

                case "Match Results":
                    DisplaySingleInstancePanel( _panelMatchResults );
                    break;

                case "Input Text":
                    DisplaySingleInstancePanel( _panelInputText );
                    break;

                case "Replace Results":
                    DisplaySingleInstancePanel( _panelReplaceResults );
                    break;

                case "Options":
                    DisplaySingleInstancePanel( _panelOptions );
                    break;

                case "Replace Expression":
                    DisplaySingleInstancePanel( _panelReplaceExpression );
                    break;

                case "Language Elements":
                    DisplaySingleInstancePanel( _panelLanguageElements );
                    break;


            }
            
        }


        /// <summary>
        /// Original method to display Window panels
        /// </summary>
        /// <param name="controlNew">The control new.</param>
        private void DisplaySingleInstancePanel(RuleDesignerWindow	controlNew)
        {

            // Don't do anything at design time
            if  (this.DesignMode)
                return;

            // See if already a content exist relating to the control
            Content contentExisting = _manager.Contents[controlNew.Title];

            // Is a new content required?
            if (contentExisting == null)
            {
                // Create new content to describe the control
                contentExisting = new Content(_manager);

                // Allocate state information
                contentExisting.Control = controlNew;
                // The manager indexes contents by Title, so this Title is what later calls use to
                // find the existing content instead of creating a second one.
                contentExisting.Title = controlNew.Title;
                contentExisting.FullTitle = controlNew.Title;
                contentExisting.ImageList = controlNew.ImageList;
                contentExisting.ImageIndex = controlNew.ImageIndex;

                // Apply user options
                contentExisting.CloseButton = ALLOW_CONTENT_CLOSE;
                // Both buttons are turned off through the constants, so the user can neither close
                // nor auto-hide a panel; View, Show All remains the way to bring back anything
                // hidden.
                contentExisting.HideButton = ALLOW_CONTENT_AUTOHIDE;

                // Add content to the manager
                _manager.Contents.Add(contentExisting);

                // Show new content with initial state
                _manager.AddContentWithState(contentExisting, controlNew.DockStateInitial);
                // A newly added content is already shown in its initial dock state, so the
                // ShowContent call at the end is skipped on this path.
                return;
            }
            else
            {
                // Find the root content window
                WindowContent wc = contentExisting.ParentWindowContent;

                // Only need to take action if not visible
                if (contentExisting.Visible == false)
                {
                    // Without a root content it is not docked
                    if (wc == null)
                    {
                        // Show as the last requested initial
                        _manager.AddContentWithState(contentExisting, controlNew.DockStateInitial);
                    }// if
                }// if

                // A docked content may sit behind other tabs or in a hidden window, so its window
                // is shown and this tab brought forward; a content just re-added above has no
                // window yet and skips this.
                if (wc != null)
                {
                    wc.Show();
                    wc.BringContentToFront(contentExisting);
                }

                // Show it as the selected tab
                contentExisting.BringToFront();
            }// else

            // Ensure visible
            _manager.ShowContent(contentExisting);            
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Loads a regular expression
        /// </summary>
        private void LoadRegex()
        {

            // Cancelling leaves all panels as they were.
            if (this.ctlOpenFileDialog.ShowDialog(this) == DialogResult.Cancel)
                return;

            // Only the pattern, replace pattern and options are restored; the input text panel
            // keeps its current text.
            SavedRegex sr = SavedRegex.Load(this.ctlOpenFileDialog.FileName);

            this._panelRegularExpression.Text =  sr.FindPattern;
            this._panelReplaceExpression.Text = sr.ReplacePattern;
            this._panelOptions.Options = sr.Options;

        }
        /// <summary>
        /// Save a regular expression
        /// </summary>
        private void SaveRegex()
        {

            // The save writes the same three values that LoadRegex restores; input text is not
            // stored in these files.
            if (this.ctlSaveFileDialog.ShowDialog(this)  == DialogResult.Cancel)
                return;
            SavedRegex sr = new SavedRegex();
            sr.FindPattern = this._panelRegularExpression.Text;
            sr.ReplacePattern = this._panelReplaceExpression.Text;
            sr.Options = this._panelOptions.Options;
            
            sr.Save(this.ctlSaveFileDialog.FileName);

        }

        /// <summary>
        /// Event to detect form loaded so as to load config
        /// </summary>
        /// <param name="sender">Object that fired the event.</param>
        /// <param name="ea">Event arguments.</param>
        private void OnLoad(object sender, EventArgs ea)
        {
            // On first run no file exists, so the panels keep the dock states frmMain_Load gave
            // them.
            if (File.Exists(_filenameWindowConfig))
            {
                _manager.LoadConfigFromFile(_filenameWindowConfig);
            }// if

        }// OnLoad

        /// <summary>
        /// Called by the manager while it reads the layout file, and expects the elements in the
        /// order OnSaveConfig writes them: VisibleContent first, then WindowPosition and Regex.
        /// Each Content name is passed to the title switch, so a saved panel is docked again if it
        /// is not already.
        /// </summary>
        protected void OnLoadConfig(XmlTextReader xmlIn)
        {

            if (xmlIn.Name == "VisibleContent")
            {
                xmlIn.Read();
                while (xmlIn.Name == "Content")
                {
                    string name = xmlIn.GetAttribute("Name");

                    DisplaySingleInstancePanel(name);
                    xmlIn.Read();
                }
            }

            // Reads forward until the end of the stream, acting on WindowPosition and Regex
            // elements by name and passing over everything else.
            do
            {
                // Read next element
                xmlIn.Read();

                // Expecting the embedded <WindowPosition> elements
                if (xmlIn.Name == "WindowPosition")
                {
                    // Read window state
                    Point p = new Point();
                    Size s = new Size();
                    
                    // Convert.ToInt32 returns 0 for a missing attribute, so an absent coordinate
                    // or size becomes 0 rather than failing.
                    p.X = Convert.ToInt32(xmlIn.GetAttribute("LocationX"));
                    p.Y = Convert.ToInt32(xmlIn.GetAttribute("LocationY"));
                    this.Location = p;
                    s.Width  = Convert.ToInt32(xmlIn.GetAttribute("SizeWidth"));
                    s.Height = Convert.ToInt32(xmlIn.GetAttribute("SizeHeight"));
                    this.Size = s;

                    // Only Maximized or Normal are ever written by OnSaveConfig, and the parse
                    // ignores case.
                    this.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), xmlIn.GetAttribute("WindowState"), true); 
                }// if

                // Expecting the embedded <Regex> elements
                if (xmlIn.Name == "Regex")
                {
                    do
                    {
                        // Moves through the children of Regex one node at a time until the end of
                        // the stream; ReadString takes the text of each recognised element.
                        xmlIn.Read();
                        switch(xmlIn.Name)
                        {
                            case "InputText":
                                this._panelInputText.Text = xmlIn.ReadString();
                                break;
                            case "FindPattern":
                                this._panelRegularExpression.Text = xmlIn.ReadString();
                                break;
                            case "ReplacePattern":
                                this._panelReplaceExpression.Text = xmlIn.ReadString();
                                break;
                            case "Options":
                                // Options is saved with the enum's ToString, so a combined value
                                // such as IgnoreCase, Multiline is written as comma-separated
                                // names, which Enum.Parse turns back into the same flags.
                                this._panelOptions.Options = (RegexOptions)Enum.Parse(typeof(RegexOptions), xmlIn.ReadString(), true) ; 
                                break;
                            case "FindWindowX":
                                // When OnSaveConfig skipped the X and Y elements, these fields
                                // keep their default of 0.
                                this._FindWindowLocation.X = Convert.ToInt32( xmlIn.ReadString());
                                break;
                            case "FindWindowY":
                                this._FindWindowLocation.Y = Convert.ToInt32( xmlIn.ReadString());
                                break;
                            case "FindWindowWidth":
                                this._FindWindowSize.Width = Convert.ToInt32(xmlIn.ReadString());
                                break;
                            case "FindWindowHeight":
                                this._FindWindowSize.Height = Convert.ToInt32(xmlIn.ReadString());
                                break; 
                            case "FindText":
                                this._FindText = xmlIn.ReadString();
                                break;
                            
                        }
                    
                    }
                    while( !xmlIn.EOF );
                }
                
            }
            while (xmlIn.EOF != true);

        }// OnLoadConfig

        /// <summary>
        /// Called by the manager as it writes the layout file; everything written here is read back
        /// by OnLoadConfig.
        /// </summary>
        protected void OnSaveConfig(XmlTextWriter xmlOut)
        {

            xmlOut.WriteStartElement("VisibleContent");
            // Every content known to the manager is listed with Visible set to true; OnLoadConfig
            // uses only the Name attribute.
            foreach (Content content in _manager.Contents)
            {
                xmlOut.WriteStartElement("Content");
                xmlOut.WriteAttributeString("Name", content.Title);
                xmlOut.WriteAttributeString("Visible", "true"  );
                xmlOut.WriteEndElement();
            }
            xmlOut.WriteEndElement();

            // Add config elements
            xmlOut.WriteStartElement("Zalnomex.RegexDesigner");
            // Version attribute on the wrapping element; OnLoadConfig does not check it.
            xmlOut.WriteAttributeString("ConfigVersion", "1");

            xmlOut.WriteStartElement("WindowPosition");
           
            // Minimized is saved as Normal, so the window never reopens minimized.
            switch (this.WindowState)
            {
                case FormWindowState.Maximized:
                    xmlOut.WriteAttributeString("WindowState", "Maximized"  );
                    break;

                case FormWindowState.Minimized:
                case FormWindowState.Normal:
                    xmlOut.WriteAttributeString("WindowState", "Normal"  );
                    break;
            }
            // While maximized, Location and Size report the maximized bounds; switching to Normal
            // first makes the next lines record the restored bounds that the load applies before
            // setting the saved state.
            this.WindowState = FormWindowState.Normal;

            

            xmlOut.WriteAttributeString("LocationX", this.Location.X.ToString() );
            xmlOut.WriteAttributeString("LocationY", this.Location.Y.ToString() );

            xmlOut.WriteAttributeString("SizeWidth", this.Size.Width.ToString()  );
            xmlOut.WriteAttributeString("SizeHeight", this.Size.Height.ToString()  );

            xmlOut.WriteEndElement();


            // write regex
            xmlOut.WriteStartElement("Regex");
            // The input text is saved with the layout, so the next session starts with the same
            // text, pattern, replace pattern and options.
            xmlOut.WriteElementString("InputText", _panelInputText.Text );
            xmlOut.WriteElementString("FindPattern", _panelRegularExpression.Text );
            xmlOut.WriteElementString("ReplacePattern", _panelReplaceExpression.Text );
            xmlOut.WriteElementString("Options", _panelOptions.Options.ToString() );
            
            xmlOut.WriteElementString("FindText", _FindText);
            // Position is written only when both coordinates are non-zero; for example a dialog at
            // (0, 120) writes neither, and the next session reads both as 0.
            if (_FindWindowLocation.X != 0 && _FindWindowLocation.Y != 0 )
            {
                xmlOut.WriteElementString("FindWindowX", _FindWindowLocation.X.ToString());
                xmlOut.WriteElementString("FindWindowY", _FindWindowLocation.Y.ToString());
            }
            // Width and height are always written; before the dialog has ever been opened they are
            // 0, and mitmEdit_Find_Click then leaves the dialog at its designed size.
            xmlOut.WriteElementString("FindWindowWidth", _FindWindowSize.Width.ToString());
            xmlOut.WriteElementString("FindWindowHeight", _FindWindowSize.Height.ToString());

           
            // Closes Regex, then the version element.
            xmlOut.WriteEndElement();

            xmlOut.WriteEndElement();


        }// OnSaveConfig
        #endregion Private Methods

        
        /// <summary>
        /// Dispatches on each button's Tag as set in InitializeComponent; separators and the
        /// Feedback button have no Tag, so Convert.ToString gives an empty string and no case runs.
        /// </summary>
        private void tbMain_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            switch( Convert.ToString(e.Button.Tag) )
            {

                case "New":
                    ClearRegex();
                    break;
                case "Test":
                    RunRegEx();
                    break;
                case "Cancel":
                    CancelRegex();
                    break;
                    
            }

        }

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so this is safe to run on
        /// every close before the manager writes the file.
        /// </summary>
        private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Create the required folder
            Directory.CreateDirectory( Path.GetDirectoryName(_filenameWindowConfig) );

            // Save the current configuration
            _manager.SaveConfigToFile(_filenameWindowConfig);
        }

        // All the below events do nothing but pass control to a function, same as toolbar
        private void mitmView_ShowAll_Click(object sender, System.EventArgs e)
        {
            // Shows every content the manager holds, which is how panels hidden by the user come
            // back, since they have no close button.
            _manager.ShowAllContents();
        }

        private void mitmExpression_Match_Click(object sender, System.EventArgs e)
        {
            RunRegEx();
        }

        private void mitmExpression_Exit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void mitmExpression_New_Click(object sender, System.EventArgs e)
        {
            ClearRegex();
        }

        private void mitmHelp_About_Click(object sender, System.EventArgs e)
        {

            // Shown modally with this form as owner.
            AboutForm frm = new AboutForm();
            frm.ShowDialog(this);

        }

        /// <summary>
        /// Works out which text box should be searched and a label naming it, then opens the find
        /// dialog and stores its settings on return. The three checks are independent, not else-if,
        /// so a later match overwrites what an earlier one set.
        /// </summary>
        private void mitmEdit_Find_Click(object sender, System.EventArgs e)
        {

            TextBox tbox = null;
            string sWhatActive = string.Empty;

            // main window text box?
            if (this.ActiveControl is TextBox )
            {
                // A text box focused directly on the form is searched under the Regular Expression
                // label.
                tbox = this.ActiveControl as TextBox;
                sWhatActive = "Regular Expression";
            }
            // active window is a doc window?, get the 
            if (this.ActiveControl is WindowContentTabbed   )
            {
                // For a docked tab window the label is the active panel's Title, and the text box
                // is used only if it is that panel's active control.
                WindowContentTabbed content = this.ActiveControl as WindowContentTabbed;
                RuleDesignerWindow  decipherActive = content.ActiveControl as RuleDesignerWindow;
                sWhatActive = decipherActive.Title;

                // is there a text box in the window
                if ( decipherActive.ActiveControl is TextBox  )
                {
                    tbox = decipherActive.ActiveControl as TextBox;
                } 
                    

            }
            // subwindow with a text box
            if (this.ActiveControl is DecipherWindow     )
            {
                // The label is fixed to Regular Expression here, the same as for a text box on the
                // form.
                DecipherWindow dnw = this.ActiveControl as DecipherWindow;
                tbox = dnw.ActiveControl as TextBox;
                sWhatActive = "Regular Expression";
            }


            // Nothing to search, for example when focus is on a list or a toolbar, so the user is
            // told instead of opening the dialog.
            if (tbox == null)
            {
                MessageBox.Show(this, "Select a Text box to search in.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }



            FindForm frmFind = new FindForm(tbox, sWhatActive);
            // Before any save or earlier use this is (0, 0).
            frmFind.Location = this._FindWindowLocation;
            // No size is kept before the first layout save; the dialog then keeps its designed size.
            if (!this._FindWindowSize.IsEmpty)
                frmFind.Size = this._FindWindowSize;
            frmFind.FindText = this._FindText;
            frmFind.MatchCase = this._FindMatchCase;
            frmFind.IsRegularExpression = this._FindIsRegularExpression;
            // ShowDialog blocks, so the lines below read the dialog's final state after it closes.
            frmFind.ShowDialog(this);

            // Remember these settings
            this._FindText = frmFind.FindText;
            // Location and size are remembered even when nothing was searched, so the next opening
            // reappears where the user left it.
            this._FindWindowLocation = frmFind.Location;
            this._FindWindowSize = frmFind.Size;
            this._FindMatchCase = frmFind.MatchCase;
            this._FindIsRegularExpression = frmFind.IsRegularExpression;
            
        }




        #region Form Generated Code

        /// <summary>
        /// Runs before OnLoad, which the constructor adds to Load later, so every panel is docked
        /// in its initial state before a saved layout is applied over it.
        /// </summary>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            DisplaySingleInstancePanel("Language Elements");
            DisplaySingleInstancePanel("Match Results");
            DisplaySingleInstancePanel("Options");
            DisplaySingleInstancePanel("Input Text");
            DisplaySingleInstancePanel("Regular Expression");
            DisplaySingleInstancePanel("Replace Results");
            DisplaySingleInstancePanel("Replace Expression");
        }

        private void frmMain_Resize(object sender, System.EventArgs e)
        {
            // do nothing

        }

        /// <summary>
        /// The language elements panel offers snippets; the chosen value is handed to the
        /// expression panel, which does the insertion itself.
        /// </summary>
        private void _panelLanguageElements_ElementInsert(object sender, ElementInsertEventArgs e)
        {
            _panelRegularExpression.InsertElement( e.ElementValue );
        }



        /// <summary>
        /// Designer setup: button Tags feed tbMain_ButtonClick, panel Titles must match the title
        /// switch, both Cancel items start disabled until MatchStarted, and KeyPreview lets
        /// frmMain_KeyDown see Escape before the focused control.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuExpression = new System.Windows.Forms.MenuItem();
            this.mitmExpression_New = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Match = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Cancel = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Sep1 = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Exit = new System.Windows.Forms.MenuItem();
            this.mnuEdit = new System.Windows.Forms.MenuItem();
            this.mitmEdit_Find = new System.Windows.Forms.MenuItem();
            this.mnuView = new System.Windows.Forms.MenuItem();
            this.mitmView_ShowAll = new System.Windows.Forms.MenuItem();
            this.mnuHelp = new System.Windows.Forms.MenuItem();
            this.mitmHelp_About = new System.Windows.Forms.MenuItem();
            this._panelInputText = new Zalnomex.Decipher.GUI.panelInputText();
            this.ilMain = new System.Windows.Forms.ImageList(this.components);
            this._panelMatchResults = new Zalnomex.Decipher.GUI.panelMatchResults();
            this._panelRegularExpression = new Zalnomex.Decipher.GUI.panelRegularExpression();
            this._panelOptions = new Zalnomex.Decipher.GUI.panelOptions();
            this._panelReplaceExpression = new Zalnomex.Decipher.GUI.panelReplaceExpression();
            this._panelReplaceResults = new Zalnomex.Decipher.GUI.panelReplaceResults();
            this._panelLanguageElements = new Zalnomex.Decipher.GUI.panelLanguageElements();
            this.tbMain = new System.Windows.Forms.ToolBar();
            this.tbbNew = new System.Windows.Forms.ToolBarButton();
            this.tbbSep1 = new System.Windows.Forms.ToolBarButton();
            this.tbbTestRegex = new System.Windows.Forms.ToolBarButton();
            this.tbbCancel = new System.Windows.Forms.ToolBarButton();
            this.tbbSep2 = new System.Windows.Forms.ToolBarButton();
            this.tbbFeedback = new System.Windows.Forms.ToolBarButton();
            this.ctlOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.ctlSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.mitmExpression_SaveAs = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Open = new System.Windows.Forms.MenuItem();
            this.mitmExpression_Sep2 = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuExpression,
            this.mnuEdit,
            this.mnuView,
            this.mnuHelp});
            // 
            // mnuExpression
            // 
            this.mnuExpression.Index = 0;
            this.mnuExpression.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mitmExpression_New,
            this.mitmExpression_Match,
            this.mitmExpression_Cancel,
            this.mitmExpression_Sep1,
            this.mitmExpression_Open,
            this.mitmExpression_SaveAs,
            this.mitmExpression_Sep2,
            this.mitmExpression_Exit});
            this.mnuExpression.Text = "E&xpression";
            // 
            // mitmExpression_New
            // 
            this.mitmExpression_New.Index = 0;
            this.mitmExpression_New.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.mitmExpression_New.Text = "New";
            this.mitmExpression_New.Click += new System.EventHandler(this.mitmExpression_New_Click);
            // 
            // mitmExpression_Match
            // 
            this.mitmExpression_Match.Index = 1;
            this.mitmExpression_Match.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.mitmExpression_Match.Text = "Match";
            this.mitmExpression_Match.Click += new System.EventHandler(this.mitmExpression_Match_Click);
            // 
            // mitmExpression_Cancel
            // 
            this.mitmExpression_Cancel.Enabled = false;
            this.mitmExpression_Cancel.Index = 2;
            this.mitmExpression_Cancel.Text = "Cancel";
            this.mitmExpression_Cancel.Click += new System.EventHandler(this.mitmExpression_Cancel_Click);
            // 
            // mitmExpression_Sep1
            // 
            this.mitmExpression_Sep1.Index = 3;
            this.mitmExpression_Sep1.Text = "-";
            // 
            // mitmExpression_Exit
            // 
            this.mitmExpression_Exit.Index = 7;
            this.mitmExpression_Exit.Text = "E&xit";
            this.mitmExpression_Exit.Click += new System.EventHandler(this.mitmExpression_Exit_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Index = 1;
            this.mnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mitmEdit_Find});
            this.mnuEdit.Text = "&Edit";
            // 
            // mitmEdit_Find
            // 
            this.mitmEdit_Find.Index = 0;
            this.mitmEdit_Find.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
            this.mitmEdit_Find.Text = "&Find...";
            this.mitmEdit_Find.Click += new System.EventHandler(this.mitmEdit_Find_Click);
            // 
            // mnuView
            // 
            this.mnuView.Index = 2;
            this.mnuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mitmView_ShowAll});
            this.mnuView.Text = "&View";
            // 
            // mitmView_ShowAll
            // 
            this.mitmView_ShowAll.Index = 0;
            this.mitmView_ShowAll.Text = "Show All";
            this.mitmView_ShowAll.Click += new System.EventHandler(this.mitmView_ShowAll_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.Index = 3;
            this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mitmHelp_About});
            this.mnuHelp.Text = "&Help";
            // 
            // mitmHelp_About
            // 
            this.mitmHelp_About.Index = 0;
            this.mitmHelp_About.Text = "&About...";
            this.mitmHelp_About.Click += new System.EventHandler(this.mitmHelp_About_Click);
            // 
            // _panelInputText
            // 
            this._panelInputText.DockStateInitial = Crownwood.Magic.Docking.State.DockTop;
            this._panelInputText.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelInputText.ImageIndex = 4;
            this._panelInputText.ImageList = this.ilMain;
            this._panelInputText.Location = new System.Drawing.Point(0, 0);
            this._panelInputText.Name = "_panelInputText";
            this._panelInputText.Size = new System.Drawing.Size(292, 281);
            this._panelInputText.TabIndex = 0;
            this._panelInputText.Title = "Input Text";
            this._panelInputText.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // ilMain
            // 
            this.ilMain.ImageSize = new System.Drawing.Size(16, 16);
            this.ilMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilMain.ImageStream")));
            this.ilMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _panelMatchResults
            // 
            this._panelMatchResults.DockStateInitial = Crownwood.Magic.Docking.State.DockRight;
            this._panelMatchResults.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelMatchResults.ImageIndex = 2;
            this._panelMatchResults.ImageList = this.ilMain;
            this._panelMatchResults.Location = new System.Drawing.Point(0, 0);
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
            this._panelRegularExpression.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelRegularExpression.ImageIndex = 4;
            this._panelRegularExpression.ImageList = this.ilMain;
            this._panelRegularExpression.Location = new System.Drawing.Point(0, 42);
            this._panelRegularExpression.Name = "_panelRegularExpression";
            this._panelRegularExpression.Size = new System.Drawing.Size(878, 482);
            this._panelRegularExpression.TabIndex = 1;
            this._panelRegularExpression.Title = "Regular Expression";
            this._panelRegularExpression.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelOptions
            // 
            this._panelOptions.DockStateInitial = Crownwood.Magic.Docking.State.DockRight;
            this._panelOptions.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelOptions.HideComments = false;
            this._panelOptions.HideStrings = false;
            this._panelOptions.ImageIndex = 3;
            this._panelOptions.ImageList = this.ilMain;
            this._panelOptions.Location = new System.Drawing.Point(0, 0);
            this._panelOptions.Name = "_panelOptions";
            this._panelOptions.Options = System.Text.RegularExpressions.RegexOptions.IgnoreCase;
            this._panelOptions.Size = new System.Drawing.Size(292, 261);
            this._panelOptions.TabIndex = 0;
            this._panelOptions.Title = "Options";
            this._panelOptions.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelReplaceExpression
            // 
            this._panelReplaceExpression.DockStateInitial = Crownwood.Magic.Docking.State.DockBottom;
            this._panelReplaceExpression.ImageIndex = 4;
            this._panelReplaceExpression.ImageList = this.ilMain;
            this._panelReplaceExpression.Location = new System.Drawing.Point(0, 0);
            this._panelReplaceExpression.Name = "_panelReplaceExpression";
            this._panelReplaceExpression.Size = new System.Drawing.Size(504, 280);
            this._panelReplaceExpression.TabIndex = 0;
            this._panelReplaceExpression.Title = "Replace Expression";
            this._panelReplaceExpression.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelReplaceResults
            // 
            this._panelReplaceResults.DockStateInitial = Crownwood.Magic.Docking.State.DockBottom;
            this._panelReplaceResults.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelReplaceResults.ImageIndex = 4;
            this._panelReplaceResults.ImageList = this.ilMain;
            this._panelReplaceResults.Location = new System.Drawing.Point(0, 0);
            this._panelReplaceResults.Name = "_panelReplaceResults";
            this._panelReplaceResults.Size = new System.Drawing.Size(544, 176);
            this._panelReplaceResults.TabIndex = 0;
            this._panelReplaceResults.Title = "Replace Results";
            this._panelReplaceResults.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // _panelLanguageElements
            // 
            this._panelLanguageElements.DockStateInitial = Crownwood.Magic.Docking.State.DockRight;
            this._panelLanguageElements.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._panelLanguageElements.ImageIndex = 4;
            this._panelLanguageElements.ImageList = this.ilMain;
            this._panelLanguageElements.Location = new System.Drawing.Point(0, 0);
            this._panelLanguageElements.Name = "_panelLanguageElements";
            this._panelLanguageElements.Size = new System.Drawing.Size(512, 552);
            this._panelLanguageElements.TabIndex = 0;
            this._panelLanguageElements.Title = "Language Elements";
            this._panelLanguageElements.WindowType = Zalnomex.Decipher.GUI.DecipherWindowType.RuleDesigner;
            // 
            // tbMain
            // 
            this.tbMain.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbNew,
            this.tbbSep1,
            this.tbbTestRegex,
            this.tbbCancel,
            this.tbbSep2,
            this.tbbFeedback});
            this.tbMain.DropDownArrows = true;
            this.tbMain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbMain.ImageList = this.ilMain;
            this.tbMain.Location = new System.Drawing.Point(0, 0);
            this.tbMain.Name = "tbMain";
            this.tbMain.ShowToolTips = true;
            this.tbMain.Size = new System.Drawing.Size(878, 42);
            this.tbMain.TabIndex = 2;
            this.tbMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbMain_ButtonClick);
            // 
            // tbbNew
            // 
            this.tbbNew.ImageIndex = 0;
            this.tbbNew.Tag = "New";
            this.tbbNew.Text = "New Expression";
            this.tbbNew.ToolTipText = "Clears the Regular Expression and Input Text";
            // 
            // tbbSep1
            // 
            this.tbbSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // tbbTestRegex
            // 
            this.tbbTestRegex.ImageIndex = 1;
            this.tbbTestRegex.Tag = "Test";
            this.tbbTestRegex.Text = "Match Expression";
            this.tbbTestRegex.ToolTipText = "Test the Regular Expression against the Input Text";
            // 
            // tbbCancel
            // 
            this.tbbCancel.Enabled = false;
            this.tbbCancel.ImageIndex = 8;
            this.tbbCancel.Tag = "Cancel";
            this.tbbCancel.Text = "Cancel Match";
            this.tbbCancel.ToolTipText = "Cancel a running expression";
            // 
            // tbbSep2
            // 
            this.tbbSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.tbbSep2.Visible = false;
            // 
            // tbbFeedback
            // 
            this.tbbFeedback.ImageIndex = 3;
            this.tbbFeedback.Text = "Feedback";
            this.tbbFeedback.Visible = false;
            // 
            // ctlOpenFileDialog
            // 
            this.ctlOpenFileDialog.DefaultExt = "regex";
            this.ctlOpenFileDialog.Filter = "Regex files (*.regex)|*.regex|All files (*.*)|*.*";
            this.ctlOpenFileDialog.Title = "Open a saved regular expression";
            // 
            // ctlSaveFileDialog
            // 
            this.ctlSaveFileDialog.DefaultExt = "regex";
            this.ctlSaveFileDialog.Filter = "Regex files (*.regex)|*.regex|All files (*.*)|*.*";
            this.ctlSaveFileDialog.Title = "Save a regular expression to disk";
            // 
            // mitmExpression_SaveAs
            // 
            this.mitmExpression_SaveAs.Index = 5;
            this.mitmExpression_SaveAs.Text = "&Save As...";
            this.mitmExpression_SaveAs.Click += new System.EventHandler(this.mitmExpression_SaveAs_Click);
            // 
            // mitmExpression_Open
            // 
            this.mitmExpression_Open.Index = 4;
            this.mitmExpression_Open.Text = "&Open...";
            this.mitmExpression_Open.Click += new System.EventHandler(this.mitmExpression_Open_Click);
            // 
            // mitmExpression_Sep2
            // 
            this.mitmExpression_Sep2.Index = 6;
            this.mitmExpression_Sep2.Text = "-";
            // 
            // frmMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(878, 524);
            this.Controls.Add(this._panelRegularExpression);
            this.Controls.Add(this.tbMain);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "frmMain";
            this.Text = "Zalnomex Software Regular Expression Designer - www.regexdesigner.example";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);

        }
        #endregion Form Generated Code

        
        #region Methods

        /// <summary>
        /// Disposes the designer container, which owns the image list, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Methods

        /// <summary>
        /// BeginInvoke queues the same handler on the UI thread with the same arguments and returns
        /// at once, so the worker raising the event is not blocked.
        /// </summary>
        private void _panelMatchResults_MatchStarted(object sender, EventArgs e)
        {

            if (InvokeRequired)
            {
                // we're not in the UI thread, so we need to call BeginInvoke
                BeginInvoke(new EventHandler(_panelMatchResults_MatchStarted), new object[] { sender, e });
                return;
            }

            // must be on the UI thread if we've got this far

            // Disable Buttons so no more requests can be accepted by the UI
            this.Cursor = Cursors.WaitCursor;
            // Cancel is enabled exactly while a match runs; frmMain_KeyDown uses tbbCancel.Enabled
            // as its test for a running match.
            this.tbbCancel.Enabled = true;
            this.mitmExpression_Cancel.Enabled = true;
            
            this.tbbTestRegex.Enabled = false;
            this.mitmExpression_Match.Enabled = false;
            // Stops edits to the inputs of the running match; the replace results and language
            // elements panels are not in SetPanelsEnabled and stay usable.
            SetPanelsEnabled(false);

        }

        private void _panelMatchResults_MatchFinished(object sender, EventArgs e)
        {

            if (InvokeRequired)
            {
                // we're not in the UI thread, so we need to call BeginInvoke
                BeginInvoke(new EventHandler(_panelMatchResults_MatchFinished), new object[] { sender, e });
                return;
            }

            // must be on the UI thread if we've got this far

            // Enable Buttons so requests can be accepted by the UI again
            this.tbbCancel.Enabled = false;
            this.mitmExpression_Cancel.Enabled = false;

            this.tbbTestRegex.Enabled = true;
            this.mitmExpression_Match.Enabled = true;

            // The replace output is taken from the match results panel only when the run ends, so
            // the replace results panel shows nothing new until then.
            this._panelReplaceResults.Text = _panelMatchResults.ReplaceResultLast ;

            SetPanelsEnabled(true);
            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// The five panels that take input or show match results; callers pair false at start with
        /// true at finish.
        /// </summary>
        private void SetPanelsEnabled(bool enabled)
        {
            _panelInputText.Enabled = enabled;
            _panelMatchResults.Enabled = enabled;
            _panelOptions.Enabled = enabled;
            _panelRegularExpression.Enabled = enabled;
            _panelReplaceExpression.Enabled = enabled;
        }
        /// <summary>
        /// KeyPreview routes keys here first; Escape is consumed only while a match runs and
        /// otherwise reaches the focused control.
        /// </summary>
        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // User pressed ESC and we are running. Cancel out
            if (e.KeyCode == Keys.Escape && this.tbbCancel.Enabled)
            {
                CancelRegex();
                e.Handled = true;
            }
        }

        private void CancelRegex()
        {
            // Toolbar Cancel, the Cancel menu item and Escape all end here; the panel does the
            // cancelling, and the UI is re-enabled by MatchFinished.
            this._panelMatchResults.CancelMatch();
        }

        private void mitmExpression_Cancel_Click(object sender, System.EventArgs e)
        {
            CancelRegex();
        }

        private void mitmExpression_Open_Click(object sender, System.EventArgs e)
        {
            LoadRegex();
        }

        private void mitmExpression_SaveAs_Click(object sender, System.EventArgs e)
        {
            SaveRegex();
        }
    }
}
