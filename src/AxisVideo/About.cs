using System;
using System.Drawing;
using System.Windows.Forms;

namespace AxisVideo
{
	/// <summary>
	/// The About window. MainForm creates it once and shows it again from Help > About, so closing
	/// it only hides it. textBox2 tells that the copy is unregistered and is hidden for a licensed
	/// copy; okButton carries the art, which is cleared for an unregistered copy.
	/// </summary>
	public class About : Form
	{
		public TextBox textBox2;
		public Button okButton;
		private Label lbProgram;

		public About(MainForm Main)
		{
			InitializeComponent();
			Owner = Main;
			lbProgram.Text = Common.Txt.GetProgramShortFileName();
		}

		void okButton_Click(object sender, EventArgs e)
		{
			Hide();
		}

		void About_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing) {
				e.Cancel = true;
				Hide();
			}
		}

		private void InitializeComponent()
		{
			this.lbProgram = new Label();
			this.textBox2 = new TextBox();
			this.okButton = new Button();
			this.SuspendLayout();
			// 
			// lbProgram
			// 
			this.lbProgram.AutoSize = true;
			this.lbProgram.Location = new Point(12, 12);
			this.lbProgram.Name = "lbProgram";
			// 
			// textBox2
			// 
			this.textBox2.Location = new Point(12, 36);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new Size(260, 40);
			this.textBox2.Text = "This copy is not registered.";
			// 
			// okButton
			// 
			this.okButton.Image = new Bitmap(16, 16);
			this.okButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.okButton.Location = new Point(197, 86);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);
			// 
			// About
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new Size(284, 121);
			this.Controls.Add(this.lbProgram);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.Text = "About";
			this.FormClosing += new FormClosingEventHandler(this.About_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
