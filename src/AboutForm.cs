/*
 * Shows a fixed-size About dialog built by the designer, with labels, three links and an OK
 * button. At load time the product label is overwritten with the running application's name and
 * version. Each link handler passes a URL or mailto string to the shell through Process.Start, and
 * OK closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalnomex.Decipher.GUI
{
	public class AboutForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.PictureBox ctlAppIcon;
        private System.Windows.Forms.LinkLabel ctlWebSiteLink;
        private System.Windows.Forms.LinkLabel ctlDotNetMagicLink;
        private System.Windows.Forms.Label lblProductName;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblDotNetMagic;
        private System.Windows.Forms.LinkLabel ctlEmailLink;
        private System.Windows.Forms.Button btnOK;

        private System.ComponentModel.Container components = null;

		#region " Construction and Destruction "

		public AboutForm()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion 

		#region " Windows Form Designer generated code "
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
            this.ctlAppIcon = new System.Windows.Forms.PictureBox();
            this.ctlWebSiteLink = new System.Windows.Forms.LinkLabel();
            this.ctlDotNetMagicLink = new System.Windows.Forms.LinkLabel();
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblDotNetMagic = new System.Windows.Forms.Label();
            this.ctlEmailLink = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ctlAppIcon
            // 
            this.ctlAppIcon.Image = ((System.Drawing.Image)(resources.GetObject("ctlAppIcon.Image")));
            this.ctlAppIcon.Location = new System.Drawing.Point(32, 8);
            this.ctlAppIcon.Name = "ctlAppIcon";
            this.ctlAppIcon.Size = new System.Drawing.Size(32, 32);
            this.ctlAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ctlAppIcon.TabIndex = 0;
            this.ctlAppIcon.TabStop = false;
            // 
            // ctlWebSiteLink
            // 
            this.ctlWebSiteLink.AutoSize = true;
            this.ctlWebSiteLink.Location = new System.Drawing.Point(76, 52);
            this.ctlWebSiteLink.Name = "ctlWebSiteLink";
            this.ctlWebSiteLink.Size = new System.Drawing.Size(185, 18);
            this.ctlWebSiteLink.TabIndex = 1;
            this.ctlWebSiteLink.TabStop = true;
            this.ctlWebSiteLink.Text = "http://www.regex-tools.example/";
            this.ctlWebSiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ctlWebSiteLink_LinkClicked);
            // 
            // ctlDotNetMagicLink
            // 
            this.ctlDotNetMagicLink.AutoSize = true;
            this.ctlDotNetMagicLink.Location = new System.Drawing.Point(76, 124);
            this.ctlDotNetMagicLink.Name = "ctlDotNetMagicLink";
            this.ctlDotNetMagicLink.Size = new System.Drawing.Size(170, 18);
            this.ctlDotNetMagicLink.TabIndex = 2;
            this.ctlDotNetMagicLink.TabStop = true;
            this.ctlDotNetMagicLink.Text = "http://www.dotnetmagic.com/";
            this.ctlDotNetMagicLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ctlDotNetMagicLink_LinkClicked);
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProductName.Location = new System.Drawing.Point(72, 8);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(271, 18);
            this.lblProductName.TabIndex = 3;
            this.lblProductName.Text = "Zalnomex Software Regular Expression Designer";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Location = new System.Drawing.Point(72, 28);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(174, 18);
            this.lblCopyright.TabIndex = 4;
            this.lblCopyright.Text = "Copyright © 2003-2007 Sample Author";
            // 
            // lblDotNetMagic
            // 
            this.lblDotNetMagic.AutoSize = true;
            this.lblDotNetMagic.Location = new System.Drawing.Point(72, 104);
            this.lblDotNetMagic.Name = "lblDotNetMagic";
            this.lblDotNetMagic.Size = new System.Drawing.Size(334, 18);
            this.lblDotNetMagic.TabIndex = 5;
            this.lblDotNetMagic.Text = "Parts of this application use the Magic User Interface Library";
            // 
            // ctlEmailLink
            // 
            this.ctlEmailLink.AutoSize = true;
            this.ctlEmailLink.Location = new System.Drawing.Point(76, 76);
            this.ctlEmailLink.Name = "ctlEmailLink";
            this.ctlEmailLink.Size = new System.Drawing.Size(144, 18);
            this.ctlEmailLink.TabIndex = 6;
            this.ctlEmailLink.TabStop = true;
            this.ctlEmailLink.Text = "info@regex-tools.example";
            this.ctlEmailLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ctlEmailLink_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(364, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 24);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // AboutForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(474, 186);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ctlEmailLink);
            this.Controls.Add(this.lblDotNetMagic);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.ctlDotNetMagicLink);
            this.Controls.Add(this.ctlWebSiteLink);
            this.Controls.Add(this.ctlAppIcon);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            this.Load += new System.EventHandler(this.AboutForm_Load);
            this.ResumeLayout(false);
        }
		#endregion

        private void ctlWebSiteLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The URL opened differs from the link's visible text because it adds a query
            // parameter.
            System.Diagnostics.Process.Start("http://www.regex-tools.example/?from=RegexDesigner");
        }

        private void ctlEmailLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The mailto URI also fills in a subject line for the new message.
            System.Diagnostics.Process.Start("mailto:info@regex-tools.example?Subject=From Regular Expression Designer");
        }

        private void ctlDotNetMagicLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.dotnetmagic.com/");
        }

        private void AboutForm_Load(object sender, System.EventArgs e)
        {
            // Replaces the designer's fixed text, so the label follows the name and version that
            // Application reports for the running assembly.
            lblProductName.Text = Application.ProductName + " " + Application.ProductVersion;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // When the form is shown modally, the button's DialogResult already closes it; Close
            // also covers a form shown modelessly.
            this.Close();
        }
	}
}
