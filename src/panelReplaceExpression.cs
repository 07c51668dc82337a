/*
 * Edits the replace pattern of a rule in one multiline text box that fills the panel. The panel's
 * Text reads and writes the box. A rule load from the parent window copies the rule's replace
 * pattern in and clears the dirty flag, and every later edit sets the flag again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI
{
	#region Public class panelReplaceExpression

	internal class panelReplaceExpression : RuleDesignerWindow
	{	
		#region Private fields

		private System.Windows.Forms.TextBox ctlReplaceExpression;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor

		public panelReplaceExpression ( ) : base ( )
		{
			InitializeComponent();
		}
		#endregion

		#region Public Properties

		[DefaultValue("")]
		public override string Text 
		{
			get { return this.ctlReplaceExpression.Text;  }
			set { this.ctlReplaceExpression.Text = value; }
		}

		#endregion

		#region Protected Functions

		/// <summary>
		/// Subscribes to rule loads only when a parent exists, and each call adds another
		/// subscription.
		/// </summary>
		protected override void OnParentWindowChanged()
		{
			if ( null != this._parentWindow )
				this._parentWindow.RuleLoad += new RuleLoadEventHandler(this.Parent_RuleLoad) ;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Clearing the flag must follow the assignment, since the assignment raises TextChanged
		/// and marks the panel dirty.
		/// </summary>
		private void Parent_RuleLoad ( object sender, FormatRule ruleLoaded) 
		{
			this.ctlReplaceExpression.Text = ruleLoaded.ReplacePattern;
			this._IsDirty = false;
		}

		private void ctlReplaceExpression_TextChanged ( object sender, System.EventArgs e )
		{
			// Any text change marks the panel dirty, including pastes and code assignments.
			this._IsDirty = true;
		}

		/// <summary>
		/// Ctrl+A selects all of the replace pattern and marks the key handled.
		/// </summary>
		private void ctlReplaceExpression_KeyDown ( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if ( e.Control && e.KeyCode == Keys.A ) 
			{
				this.ctlReplaceExpression.SelectionStart  = 0;
				this.ctlReplaceExpression.SelectionLength = this.ctlReplaceExpression.Text.Length;
				e.Handled = true;
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Frees the designer container only on an explicit dispose; the base cleanup runs in both
		/// cases.
		/// </summary>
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
		
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ctlReplaceExpression = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ctlReplaceExpression
			// 
			this.ctlReplaceExpression.AcceptsReturn = true;
			this.ctlReplaceExpression.AcceptsTab = true;
			this.ctlReplaceExpression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlReplaceExpression.Font = new System.Drawing.Font("Lucida Console", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ctlReplaceExpression.Location = new System.Drawing.Point(0, 0);
			this.ctlReplaceExpression.MaxLength = 0;
			this.ctlReplaceExpression.Multiline = true;
			this.ctlReplaceExpression.Name = "ctlReplaceExpression";
			this.ctlReplaceExpression.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlReplaceExpression.Size = new System.Drawing.Size(504, 280);
			this.ctlReplaceExpression.TabIndex = 1;
			this.ctlReplaceExpression.Text = "protocol: \'${protocol}\'\r\ndomain:   \'${domain}\'\r\npath:     \'${path}\'\r\n";
			this.ctlReplaceExpression.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlReplaceExpression_KeyDown);
			this.ctlReplaceExpression.TextChanged += new System.EventHandler(this.ctlReplaceExpression_TextChanged);
			// 
			// panelReplaceExpression
			// 
			this.Controls.Add(this.ctlReplaceExpression);
			this.Name = "panelReplaceExpression";
			this.Size = new System.Drawing.Size(504, 280);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
