/*
 * Searches the text of a caller-supplied TextBox for a literal term or a regular expression and
 * lists every match. Selecting a row selects that match in the TextBox and scrolls to it. Literal
 * terms are escaped and wrapped in one capture group, so both modes run through a Regex, which
 * ignores case unless Match case is checked. Each row's Tag holds a SearchResult with the match's
 * start and length, which the selection handler reads back. While the dialog is open, the
 * TextBox's HideSelection is turned off so the highlight stays visible, and its earlier value is
 * restored on closing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Zalnomex.Decipher.GUI
{
    public class FindForm : Form
    {
        /// <summary>
        /// Index in ctlImageListSmall of the icon shown on every result row.
        /// </summary>
        private const int           RESULT_IMAGEINDEX = 0;

        /// <summary>
        /// Stored boxed in a result row's Tag; start and length index into _SearchControl.Text.
        /// </summary>
        private struct              SearchResult
        {
            public int StartIndex;
            public int Length;
        }

        private TextBox _SearchControl;

        private System.Windows.Forms.ImageList ctlImageListSmall;
        
        private System.Windows.Forms.CheckBox ctlIsRegularExpression;
        private System.Windows.Forms.Label lblFindWhat;
        private System.Windows.Forms.Button btnFindNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox ctlFindText;

        private System.Windows.Forms.ListView ctlResultListView;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.CheckBox ctlMatchCase;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds the TextBox's HideSelection as saved in Load and put back in Closing.
        /// </summary>
        private bool _SearchControlHideSelection = true;
        /// <summary>
        /// Length of the current term, used as the match length for literal searches.
        /// </summary>
        private int  _LastSearchTermLength = 0;
        /// <summary>
        /// Incremented once per search, so a running result loop can tell that a newer search has
        /// started.
        /// </summary>
        private int  _SearchCount = 0;

        #region " Construction and Destruction "

        public FindForm(TextBox searchControl, string description)
        {
            _SearchControl = searchControl;

            InitializeComponent();

            // The designer title holds a {0} placeholder; "Search in {0}" with description
            // "Pattern" becomes "Search in Pattern". This needs InitializeComponent to have run
            // first.
            this.Text = string.Format(this.Text, description);
        }
        #endregion 

        #region " Properties "

        [DefaultValue("")]
        public string FindText
        {
            get
            {
                return ctlFindText.Text;
            }
            set
            {
                ctlFindText.Text = value;
            }
        }

        [DefaultValue(false)]
        public bool MatchCase
        {
            get
            {
                return ctlMatchCase.Checked;
            }
            set
            {
                ctlMatchCase.Checked = value;
            }
        }

        [DefaultValue(false)]
        public bool IsRegularExpression
        {
            get
            {
                return ctlIsRegularExpression.Checked;
            }
            set
            {
                ctlIsRegularExpression.Checked = value;
            }
        }
        #endregion 

        #region " Events "

        private void btnFindNext_Click(object sender, EventArgs e)
        {
            if (ctlFindText.Text.Length == 0)
            {
                MessageBox.Show(this, "Enter some text to search for.",
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            Cursor = Cursors.WaitCursor;

            _LastSearchTermLength = ctlFindText.Text.Length;
            // Records this search's number before DoEvents in the loop can let another click start
            // a newer one.
            int               search = ++_SearchCount;

            RegexOptions      options = RegexOptions.None;
            Regex             regex = null;
            string            searchType = string.Empty;

            if (!ctlMatchCase.Checked)
                options |= RegexOptions.IgnoreCase;

            try
            {
                if (ctlIsRegularExpression.Checked)
                {
                    regex = new Regex(ctlFindText.Text, options);
                    searchType = "regular expression";
                }
                else
                {
                    // Escape makes every metacharacter literal: "a.b" becomes (a\.b), so group 1
                    // spans exactly the typed term.
                    regex = new Regex("(" + Regex.Escape(ctlFindText.Text) + ")", options);
                    searchType = "literal term";
                }
            }
            catch (ArgumentException ex)
            {
                // The Regex constructor throws ArgumentException for a malformed pattern; the
                // cursor is reset here because the normal reset further down is skipped.
                MessageBox.Show(this, "Error in regular expression " + ex.Message,
                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                Cursor = Cursors.Default;

                return;
            }

            MatchCollection   matches = regex.Matches(_SearchControl.Text);
            ListViewItem      item;
            SearchResult      searchResult;

            // Layout is suspended while rows are added one by one.
            ctlResultListView.SuspendLayout();

            ctlResultListView.Items.Clear();

            foreach (Match match in matches)
            {
                item = new ListViewItem(match.Value, RESULT_IMAGEINDEX);

                if (ctlIsRegularExpression.Checked)
                {
                    searchResult.StartIndex = match.Index;
                    searchResult.Length     = match.Length;
                }
                else
                {
                    // The group covers the whole literal term, so its start together with the
                    // term's length marks the same span as the match.
                    searchResult.StartIndex = match.Groups[1].Index;
                    searchResult.Length     = _LastSearchTermLength;
                }

                item.Tag = searchResult;
                ctlResultListView.Items.Add(item);

                // Keeps the UI responsive during long result lists. A search started meanwhile has
                // refilled the list, and a closed dialog needs none, so this one stops there.
                Application.DoEvents();
                if (search != _SearchCount || DialogResult != DialogResult.None)
                    return;
            }

            ctlResultListView.ResumeLayout(true);

            Cursor = Cursors.Default;

            // With no matches the list is left empty, and the message names the search type and
            // the term.
            if (matches.Count == 0)
            {
                MessageBox.Show(this, "No matches found for the " + searchType + " \"" +
                    ctlFindText.Text + "\".", Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }
            else
            {
                // Selecting the first row raises SelectedIndexChanged, which highlights that match
                // in the TextBox.
                ctlResultListView.Items[0].Selected = true;
                ctlResultListView.Focus();
            }
        }

        private void ctlResultListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler also runs when the selection is cleared, when the count is 0. With
            // MultiSelect off, at most one row is selected.
            if (ctlResultListView.SelectedItems.Count > 0)
            {
                SearchResult    searchResult = (SearchResult)ctlResultListView.SelectedItems[0].Tag;

                _SearchControl.Select(searchResult.StartIndex, searchResult.Length);
                // Brings the newly selected span into view in the TextBox.
                _SearchControl.ScrollToCaret();
            }           
        }

        /// <summary>
        /// Empty because the button's DialogResult of Cancel, and its role as CancelButton, are
        /// what close the dialog.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        private void FindForm_Load(object sender, EventArgs e)
        {
            _SearchControlHideSelection = _SearchControl.HideSelection;
            // Turned off so the selection made from result rows stays visible while focus is in
            // this dialog.
            _SearchControl.HideSelection = false;
        }

        private void FindForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Restores the value saved in Load, so the TextBox behaves as before once the dialog
            // is gone.
            _SearchControl.HideSelection = _SearchControlHideSelection;
        }

        private void ctlResultListView_Resize(object sender, EventArgs e)
        {
            // Stretches the single column to the list's client width minus 2 pixels, so it follows
            // resizing.
            ctlResultListView.Columns[0].Width = ctlResultListView.ClientSize.Width - 2;
        }
        #endregion 

        #region " Construction and Destruction "

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindForm));
            this.lblFindWhat = new System.Windows.Forms.Label();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ctlFindText = new System.Windows.Forms.TextBox();
            this.ctlResultListView = new System.Windows.Forms.ListView();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.ctlMatchCase = new System.Windows.Forms.CheckBox();
            this.ctlImageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.ctlIsRegularExpression = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblFindWhat
            // 
            this.lblFindWhat.Location = new System.Drawing.Point(8, 8);
            this.lblFindWhat.Name = "lblFindWhat";
            this.lblFindWhat.Size = new System.Drawing.Size(96, 20);
            this.lblFindWhat.TabIndex = 0;
            this.lblFindWhat.Text = "Search for";
            // 
            // btnFindNext
            // 
            this.btnFindNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFindNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFindNext.Location = new System.Drawing.Point(130, 52);
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.Size = new System.Drawing.Size(96, 24);
            this.btnFindNext.TabIndex = 4;
            this.btnFindNext.Text = "&Find";
            this.btnFindNext.Click += new System.EventHandler(this.btnFindNext_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(230, 52);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ctlFindText
            // 
            this.ctlFindText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlFindText.Location = new System.Drawing.Point(8, 24);
            this.ctlFindText.Name = "ctlFindText";
            this.ctlFindText.Size = new System.Drawing.Size(318, 22);
            this.ctlFindText.TabIndex = 1;
            this.ctlFindText.Text = "";
            // 
            // ctlResultListView
            // 
            this.ctlResultListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.ctlResultListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.colResult});
            this.ctlResultListView.FullRowSelect = true;
            this.ctlResultListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ctlResultListView.Location = new System.Drawing.Point(8, 92);
            this.ctlResultListView.MultiSelect = false;
            this.ctlResultListView.Name = "ctlResultListView";
            this.ctlResultListView.Size = new System.Drawing.Size(318, 184);
            this.ctlResultListView.SmallImageList = this.ctlImageListSmall;
            this.ctlResultListView.TabIndex = 6;
            this.ctlResultListView.View = System.Windows.Forms.View.Details;
            this.ctlResultListView.Resize += new System.EventHandler(this.ctlResultListView_Resize);
            this.ctlResultListView.SelectedIndexChanged += new System.EventHandler(this.ctlResultListView_SelectedIndexChanged);
            // 
            // colResult
            // 
            this.colResult.Text = "Result";
            this.colResult.Width = 200;
            // 
            // ctlMatchCase
            // 
            this.ctlMatchCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ctlMatchCase.Location = new System.Drawing.Point(8, 48);
            this.ctlMatchCase.Name = "ctlMatchCase";
            this.ctlMatchCase.TabIndex = 2;
            this.ctlMatchCase.Text = "&Match case";
            // 
            // ctlImageListSmall
            // 
            this.ctlImageListSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.ctlImageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ctlImageListSmall.ImageStream")));
            this.ctlImageListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ctlIsRegularExpression
            // 
            this.ctlIsRegularExpression.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ctlIsRegularExpression.Location = new System.Drawing.Point(8, 68);
            this.ctlIsRegularExpression.Name = "ctlIsRegularExpression";
            this.ctlIsRegularExpression.Size = new System.Drawing.Size(128, 24);
            this.ctlIsRegularExpression.TabIndex = 3;
            this.ctlIsRegularExpression.Text = "&Regular Expression";
            // 
            // FindForm
            // 
            this.AcceptButton = this.btnFindNext;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(332, 282);
            this.Controls.Add(this.ctlMatchCase);
            this.Controls.Add(this.ctlResultListView);
            this.Controls.Add(this.ctlFindText);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnFindNext);
            this.Controls.Add(this.lblFindWhat);
            this.Controls.Add(this.ctlIsRegularExpression);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(324, 260);
            this.Name = "FindForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Search in {0}";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FindForm_Closing);
            this.Load += new System.EventHandler(this.FindForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion 
    }
}
