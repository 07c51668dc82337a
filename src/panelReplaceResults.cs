/*
 * Shows the output of a replace in a read-only, non-wrapping multiline text box. The panel's Text
 * reads and writes the box. Loading a rule in the parent window empties the box, so no earlier
 * output stays beside the new rule. It never touches the dirty flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalnomex.Decipher.Engine;

namespace Zalnomex.Decipher.GUI
{
	#region Public class panelReplaceResults

	internal class panelReplaceResults : RuleDesignerWindow
	{	
		#region Private fields

		private System.Windows.Forms.TextBox ctlReplaceResult;
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor

		public panelReplaceResults ( ) : base ( )
		{
			InitializeComponent();
		}
		#endregion

		#region Public Properties

		[DefaultValue("")]
		public override string Text 
		{
			get { return this.ctlReplaceResult.Text;  }
			set { this.ctlReplaceResult.Text = value; }
		}

		#endregion

		#region Protected Functions

		protected override void OnParentWindowChanged()
		{
			if ( null != this._parentWindow )
				this._parentWindow.RuleLoad += new RuleLoadEventHandler(this.Parent_RuleLoad);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Only clears the output; nothing from the loaded rule is shown here.
		/// </summary>
		private void Parent_RuleLoad ( object sender, FormatRule ruleLoaded )
		{
			this.ctlReplaceResult.Text = string.Empty;
		}
		
		/// <summary>
		/// Ctrl+A selects the whole output even though the box is read-only.
		/// </summary>
		private void ctlReplaceResult_KeyDown ( object sender, System.Windows.Forms.KeyEventArgs e )
		{
			if ( e.Control && e.KeyCode == Keys.A ) 
			{
				this.ctlReplaceResult.SelectionStart  = 0;
				this.ctlReplaceResult.SelectionLength = this.ctlReplaceResult.Text.Length;
				e.Handled = true;
			}
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Frees the designer container only when disposing explicitly, then always calls the base
		/// cleanup.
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
			this.ctlReplaceResult = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// ctlReplaceResult
			// 
			this.ctlReplaceResult.AcceptsReturn = true;
			this.ctlReplaceResult.AcceptsTab = true;
			this.ctlReplaceResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlReplaceResult.Location = new System.Drawing.Point(0, 0);
			this.ctlReplaceResult.MaxLength = 0;
			this.ctlReplaceResult.Multiline = true;
			this.ctlReplaceResult.Name = "ctlReplaceResult";
			this.ctlReplaceResult.ReadOnly = true;
			this.ctlReplaceResult.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.ctlReplaceResult.Size = new System.Drawing.Size(544, 176);
			this.ctlReplaceResult.TabIndex = 0;
			this.ctlReplaceResult.Text = "";
			this.ctlReplaceResult.WordWrap = false;
			this.ctlReplaceResult.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ctlReplaceResult_KeyDown);
			// 
			// panelReplaceResults
			// 
			this.Controls.Add(this.ctlReplaceResult);
			this.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "panelReplaceResults";
			this.Size = new System.Drawing.Size(544, 176);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
