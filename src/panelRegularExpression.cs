/*
 * Edits the find pattern of a rule in a multiline text box under a header label. The panel's Text
 * reads and writes the box. A rule load from the parent window fills the box and clears the dirty
 * flag, and any later edit sets the flag again. The header takes caption colours while focus is
 * inside the panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI
{
	#region Public class panelRegularExpression

	internal class panelRegularExpression : RuleDesignerWindow
	{

		#region Private fields

		private System.Windows.Forms.Label lblRegularExpression;
		private System.Windows.Forms.TextBox ctlRegularExpression;
	
		#endregion

		#region Constructor

		public panelRegularExpression ( ) : base ( )
		{
			InitializeComponent();
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Maps to the editor box rather than the panel's own caption, so callers get and set the
		/// pattern itself.
		/// </summary>
		[DefaultValue("")]
		public override string Text 
		{
			get { return this.ctlRegularExpression.Text;  }
			set { this.ctlRegularExpression.Text = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Insert the template element into the Find Regular Expression box
		/// </summary>
		public void InsertElement ( string elementValue )
		{
			// Keep the caret, then drop any selection so the element goes in at the caret instead
			// of replacing selected text, and select the inserted text afterwards; caret at 4 with
			// element "\d+" leaves characters 4 to 7 selected.
			int startPos = this.ctlRegularExpression.SelectionStart;
			this.ctlRegularExpression.SelectionLength = 0;
			this.ctlRegularExpression.SelectedText = elementValue;
			this.ctlRegularExpression.SelectionStart  = startPos;
			this.ctlRegularExpression.SelectionLength = elementValue.Length;
			
			base.Focus ( );
			this.ctlRegularExpression.Focus();
		}

		#endregion

		#region Protected Functions

		/// <summary>
		/// Subscribes to rule loads only once a parent is set, and each call adds another
		/// subscription.
		/// </summary>
		protected override void OnParentWindowChanged()
		{
			if ( null != this._parentWindow )
				this._parentWindow.RuleLoad += new RuleLoadEventHandler ( Parent_RuleLoad );
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Setting the text raises TextChanged, which sets the dirty flag, so the flag must be
		/// cleared after the assignment or a freshly loaded rule would show as dirty.
		/// </summary>
		private void Parent_RuleLoad ( object sender, FormatRule ruleLoaded )
		{
			this.ctlRegularExpression.Text = ruleLoaded.FindPattern;
			this._IsDirty = false;
		}

		private void ctlRegularExpression_TextChanged ( object sender, System.EventArgs e )
		{
			// Any change marks the pattern dirty, typed, pasted or inserted as an element.
			this._IsDirty = true;
		}

		/// <summary>
		/// Highlights the header while focus is anywhere in the panel; Leave restores the plain
		/// look.
		/// </summary>
		private void panelRegularExpression_Enter ( object sender, System.EventArgs e )
		{
			lblRegularExpression.BackColor = SystemColors.ActiveCaption;
			lblRegularExpression.ForeColor = SystemColors.ActiveCaptionText;
			lblRegularExpression.BorderStyle = BorderStyle.None;
		}

		private void panelRegularExpression_Leave ( object sender, System.EventArgs e )
		{
			lblRegularExpression.BackColor = SystemColors.Control;
			lblRegularExpression.ForeColor = SystemColors.ControlText;
			lblRegularExpression.BorderStyle = BorderStyle.FixedSingle;
		}

		private void lblRegularExpression_Click ( object sender, System.EventArgs e )
		{
			base.Focus ( );
		}
		/// <summary>
		/// Ctrl+A selects the whole pattern and marks the key handled; other keys pass untouched.
		/// </summary>
		private void ctlRegularExpression_KeyDown ( object sender, System.Windows.Forms.KeyEventArgs e )
		{		
			if ( e.Control && e.KeyCode == Keys.A ) 
			{
				this.ctlRegularExpression.SelectionStart  = 0;
				this.ctlRegularExpression.SelectionLength = this.ctlRegularExpression.Text.Length;
				e.Handled = true;
			}
		}
		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctlRegularExpression = new System.Windows.Forms.TextBox();
			this.lblRegularExpression = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// ctlRegularExpression
			// 
			this.ctlRegularExpression.AcceptsReturn = true;
			this.ctlRegularExpression.AcceptsTab = true;
			this.ctlRegularExpression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlRegularExpression.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ctlRegularExpression.Location = new System.Drawing.Point(0, 24);
			this.ctlRegularExpression.MaxLength = 0;
			this.ctlRegularExpression.Multiline = true;
			this.ctlRegularExpression.Name = "ctlRegularExpression";
			this.ctlRegularExpression.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlRegularExpression.Size = new System.Drawing.Size(292, 249);
			this.ctlRegularExpression.TabIndex = 1;
			this.ctlRegularExpression.Text = "(?<protocol>http|ftp)://(?<domain>[^/\\r\\n]+)(?<path>/[^\\r\\n]*)?";
			this.ctlRegularExpression.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlRegularExpression_KeyDown);
			this.ctlRegularExpression.TextChanged += new System.EventHandler(this.ctlRegularExpression_TextChanged);
			// 
			// lblRegularExpression
			// 
			this.lblRegularExpression.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblRegularExpression.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblRegularExpression.Location = new System.Drawing.Point(0, 0);
			this.lblRegularExpression.Name = "lblRegularExpression";
			this.lblRegularExpression.Size = new System.Drawing.Size(292, 24);
			this.lblRegularExpression.TabIndex = 1;
			this.lblRegularExpression.Text = "Regular Expression";
			this.lblRegularExpression.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblRegularExpression.Click += new System.EventHandler(this.lblRegularExpression_Click);
			// 
			// panelRegularExpression
			// 
			this.Controls.Add(this.ctlRegularExpression);
			this.Controls.Add(this.lblRegularExpression);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "panelRegularExpression";
			this.Size = new System.Drawing.Size(292, 273);
			this.Enter += new System.EventHandler(this.panelRegularExpression_Enter);
			this.Leave += new System.EventHandler(this.panelRegularExpression_Leave);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
