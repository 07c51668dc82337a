/*
 * Dockable rule-designer panels: one edits the sample input text, the other browses a tree of
 * regex language elements loaded from an XML resource embedded in the assembly. RuleDesignerWindow
 * holds the owning designer and calls OnParentWindowChanged whenever that reference is set; the
 * input panel uses this hook to subscribe to the designer's RuleLoad event. The input panel keeps
 * a dirty flag: typing sets it, loading a rule clears it, and while it is set, match-result
 * selections are not applied. The elements panel raises ElementInsert with an element's value when
 * a tree node is double-clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Zalnomex.Decipher.GUI;

using Crownwood.Magic.Docking;

using System.Reflection;
using System.IO;
using System.Drawing.Imaging;
using System.Resources;

namespace Zalnomex.Decipher.GUI
{
	/// <summary>
	/// Title strings for the designer panels; LANGUAGEELEMENTS equals the Title that
	/// panelLanguageElements assigns itself in InitializeComponent.
	/// </summary>
	internal class PANELTITLE
	{
		public const string REGULAREXPRESSION	= "Regular Expression";
		public const string MATCHRESULTS		= "Match Results";
		public const string INPUTTEXT			= "Input Text";
		public const string REPLACERESULTS		= "Replace Results";
		public const string OPTIONS				= "Options";
		public const string REPLACEEXPRESSION	= "Replace Expression";
		public const string LANGUAGEELEMENTS	= "Language Elements";
	}

    /// <summary>
    /// Payload for each language-elements tree node. For a group node Value is empty, which the
    /// double-click handler reads as "nothing to insert". The parameterless constructor leaves
    /// Title and Value null and Description empty.
    /// </summary>
    public class LangElement
    {
        protected string _Title;
        protected string _Description = string.Empty;
        protected string _Value;

        public LangElement()
        {
        }

        public LangElement(string titleNew, string descriptionNew, string elementNew)
        {
            _Value = elementNew;
            _Title = titleNew;
            _Description = descriptionNew;
        }

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }

    /// <summary>
    /// Summary description for RuleDesignerWindow.
    /// </summary>
    public class RuleDesignerWindow : DecipherWindow
    {
        internal panelRuleDesigner _parentWindow;

        public RuleDesignerWindow()
        {
        }

        [Category("Code"), Description("A reference to the Rule Designer that this Window belongs to")]
        internal panelRuleDesigner ParentWindow
        {
            get { return _parentWindow; }
            // Every assignment runs the hook, including assigning the same or a null designer
            // again.
            set
            {
                _parentWindow = value;
                OnParentWindowChanged();
            }
        }

        protected virtual void OnParentWindowChanged()
        {
        }
    }

	internal class panelInputText : RuleDesignerWindow
	{
		private System.Windows.Forms.TextBox ctlInput;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public panelInputText()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		[DefaultValue("")]
		public override string Text
		{
			get { return ctlInput.Text; }
			set { ctlInput.Text = value; }
		}

		[DefaultValue(false), Browsable(false)]
		public new bool IsDirty
		{
			get { return _IsDirty; }
			set { _IsDirty = value; }
		}

		internal void DeselectAllText()
		{
            // Collapses the selection to zero length at its current start, so the caret stays
            // where the selection began.
            ctlInput.Select(ctlInput.SelectionStart, 0);
		}

		protected override void OnParentWindowChanged()
		{
			if (_parentWindow != null)
			{
			    _parentWindow.RuleLoad += Parent_RuleLoad;
			}
		}


        public void MatchResults_ResultSelected(object sender, ResultSelectedEventArgs args)
        {
            // Selection offsets come from results for the text as it stood when matched; after any
            // edit they may not line up, so they are ignored until a rule load clears the flag.
            if (_IsDirty) return;

            ctlInput.Select(args.SelectionStart, args.SelectionLength);
            // With HideSelection false, the highlighted match stays visible once scrolled into
            // view.
            ctlInput.ScrollToCaret();
        }

		private void Parent_RuleLoad(object sender, Zalnomex.Decipher.Engine.FormatRule ruleLoaded)
		{
			// This assignment fires TextChanged, which sets the flag, so the reset must come after
			// it.
			ctlInput.Text = ruleLoaded.SampleText;
			_IsDirty = false;
		}

		private void ctlInput_TextChanged(object sender, System.EventArgs e)
		{
			_IsDirty = true;
		}

		private void ctlInput_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+A selects the whole text by hand; this handler is attached to both the text box
			// and the panel, and Handled stops further processing of the key.
			if (e.Control && e.KeyCode == Keys.A)
			{
				ctlInput.SelectionStart = 0;
				ctlInput.SelectionLength = ctlInput.Text.Length;
				e.Handled = true;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.ctlInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ctlInput
            // 
            this.ctlInput.AcceptsReturn = true;
            this.ctlInput.AcceptsTab = true;
            this.ctlInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlInput.HideSelection = false;
            this.ctlInput.Location = new System.Drawing.Point(0, 0);
            this.ctlInput.MaxLength = 0;
            this.ctlInput.Multiline = true;
            this.ctlInput.Name = "ctlInput";
            this.ctlInput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.ctlInput.Size = new System.Drawing.Size(292, 281);
            this.ctlInput.TabIndex = 2;
            this.ctlInput.Text = "http://www.sample-site.example/web/\r\nhttp://www.sample-site.example/web/Default.aspx" +
                "\r\nhttp://www.sample-site.example\r\nhttp://www.sample-site.example/web/CodeZone/Def" +
                "ault.aspx?from=RegexDesigner";
            this.ctlInput.WordWrap = false;
            this.ctlInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlInput_KeyDown);
            this.ctlInput.TextChanged += new System.EventHandler(this.ctlInput_TextChanged);
            // 
            // panelInputText
            // 
            this.Controls.Add(this.ctlInput);
            this.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "panelInputText";
            this.Size = new System.Drawing.Size(292, 281);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlInput_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if (disposing)
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
	}


    public class panelLanguageElements : RuleDesignerWindow
    {
        public event ElementInsertEventHandler ElementInsert;

        private void OnElementInsert(string elementValue)
        {
            if (ElementInsert != null) ElementInsert(this, new ElementInsertEventArgs(elementValue));
        }

        private TextBox ctlLangElementDescription;
        private Splitter ctlSplitter;
        private TreeView ctlLangElementTreeView;
        private System.Windows.Forms.ImageList ctlImageListSmall;
        private System.ComponentModel.IContainer components;

        public panelLanguageElements()
        {
            InitializeComponent();
        }

        #region User Code
        private void LoadLanguageElementXml(ref System.Xml.XmlDocument definitionXmlDoc)
        {
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();

            // If no resource of this name exists the stream is null and the StreamReader
            // constructor throws, so the resource name must match the embedded file's
            // namespace-qualified name.
            Stream strm = thisExe.GetManifestResourceStream("Zalnomex.Decipher.GUI.LanguageElements.xml");
            StreamReader sr = new StreamReader(strm);
            string xmlText = sr.ReadToEnd();
            sr.Close();

            definitionXmlDoc.LoadXml(xmlText);
        }

        public void LoadLanguageElements()
        {
            System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            xDoc.XmlResolver = null;

            LoadLanguageElementXml(ref xDoc);

            // Expects a RegexLang root with Group elements carrying Name and Description
            // attributes; each group holds Element children with Title, Description and Value
            // child elements. A missing attribute or child is null here, and the load throws.
            System.Xml.XmlNodeList xnGroups = xDoc.SelectNodes("/RegexLang/Group");

            TreeNode newNode;
            LangElement langElem;
            foreach (System.Xml.XmlNode xnode in xnGroups)
            {
                // Nodes are appended without clearing the tree, so calling this a second time
                // duplicates every group.
                newNode = new TreeNode(xnode.Attributes["Name"].Value);
                newNode.ImageIndex = 1;
                newNode.SelectedImageIndex = 1;
                newNode.Tag = new LangElement(newNode.Text, xnode.Attributes["Description"].Value, string.Empty);
                ctlLangElementTreeView.Nodes.Add(newNode);

                System.Xml.XmlNodeList xnList = xnode.SelectNodes("Element");
                foreach (System.Xml.XmlNode xnInner in xnList)
                {
                    langElem = new LangElement(xnInner["Title"].InnerText, xnInner["Description"].InnerText, xnInner["Value"].InnerText);
                    // Label is title plus value, e.g. Title "Start" with Value "^" shows as "Start
                    // ^".
                    TreeNode innerNode = new TreeNode(langElem.Title + " " + langElem.Value);
                    innerNode.Tag = langElem;
                    newNode.Nodes.Add(innerNode);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs once when the panel first loads, after the base handler.
            LoadLanguageElements();
        }
        #endregion

        private void ctlLangElementTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (ctlLangElementTreeView.SelectedNode == null) return;

            // Every node built by LoadLanguageElements carries a LangElement tag, so the cast
            // succeeds for them.
            LangElement element = ctlLangElementTreeView.SelectedNode.Tag as LangElement;
            ctlLangElementDescription.Text = element.Description;
        }

        private void ctlLangElementTreeView_DoubleClick(object sender, EventArgs e)
        {
            if (ctlLangElementTreeView.SelectedNode == null) return;

            LangElement element = ctlLangElementTreeView.SelectedNode.Tag as LangElement;
            // Group nodes have an empty Value, so double-clicking a group only expands or
            // collapses it and inserts nothing.
            if (element.Value.Length > 0)
                OnElementInsert(element.Value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(panelLanguageElements));
            this.ctlLangElementDescription = new System.Windows.Forms.TextBox();
            this.ctlSplitter = new System.Windows.Forms.Splitter();
            this.ctlLangElementTreeView = new System.Windows.Forms.TreeView();
            this.ctlImageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ctlLangElementDescription
            // 
            this.ctlLangElementDescription.AcceptsReturn = true;
            this.ctlLangElementDescription.AcceptsTab = true;
            this.ctlLangElementDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ctlLangElementDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ctlLangElementDescription.Location = new System.Drawing.Point(0, 296);
            this.ctlLangElementDescription.Multiline = true;
            this.ctlLangElementDescription.Name = "ctlLangElementDescription";
            this.ctlLangElementDescription.ReadOnly = true;
            this.ctlLangElementDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ctlLangElementDescription.Size = new System.Drawing.Size(508, 76);
            this.ctlLangElementDescription.TabIndex = 1;
            this.ctlLangElementDescription.Text = "";
            // 
            // ctlSplitter
            // 
            this.ctlSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ctlSplitter.Location = new System.Drawing.Point(0, 288);
            this.ctlSplitter.Name = "ctlSplitter";
            this.ctlSplitter.Size = new System.Drawing.Size(508, 8);
            this.ctlSplitter.TabIndex = 2;
            this.ctlSplitter.TabStop = false;
            // 
            // ctlLangElementTreeView
            // 
            this.ctlLangElementTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlLangElementTreeView.ImageList = this.ctlImageListSmall;
            this.ctlLangElementTreeView.Location = new System.Drawing.Point(0, 0);
            this.ctlLangElementTreeView.Name = "ctlLangElementTreeView";
            this.ctlLangElementTreeView.Size = new System.Drawing.Size(508, 288);
            this.ctlLangElementTreeView.TabIndex = 3;
            this.ctlLangElementTreeView.DoubleClick += new System.EventHandler(this.ctlLangElementTreeView_DoubleClick);
            this.ctlLangElementTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ctlLangElementTreeView_AfterSelect);
            // 
            // ctlImageListSmall
            // 
            this.ctlImageListSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.ctlImageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ctlImageListSmall.ImageStream")));
            this.ctlImageListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panelLanguageElements
            // 
            this.Controls.Add(this.ctlLangElementTreeView);
            this.Controls.Add(this.ctlSplitter);
            this.Controls.Add(this.ctlLangElementDescription);
            this.DockStateInitial = Crownwood.Magic.Docking.State.DockLeft;
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "panelLanguageElements";
            this.Size = new System.Drawing.Size(508, 372);
            this.Title = "Language Elements";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
