/*
 * Builds a fixed-size settings dialog whose IsFullscreenMode and IsVsyncEnabled read and write the
 * check boxes directly, so choices can be preset before showing it and read afterwards; Enter and
 * Escape act as Start and Exit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace sample
{
	/// <summary>
	/// 起動時の設定ダイアログ. Start closes it with OK; Exit closes it with Cancel, which quits.
	/// </summary>
	class StartOption : Form
	{
		private CheckBox fullscreenCheckBox;
		private CheckBox vsyncCheckBox;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Button exitButton;

		public bool IsFullscreenMode {
			get { return fullscreenCheckBox.Checked; }
			set { fullscreenCheckBox.Checked = value; }
		}
		public bool IsVsyncEnabled {
			get { return vsyncCheckBox.Checked; }
			set { vsyncCheckBox.Checked = value; }
		}

		public StartOption()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.fullscreenCheckBox = new CheckBox();
			this.vsyncCheckBox = new CheckBox();
			this.startButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// fullscreenCheckBox
			this.fullscreenCheckBox.Location = new Point(20, 15);
			this.fullscreenCheckBox.Size = new Size(200, 24);
			this.fullscreenCheckBox.Text = "Full screen";
			// vsyncCheckBox
			this.vsyncCheckBox.Location = new Point(20, 45);
			this.vsyncCheckBox.Size = new Size(200, 24);
			this.vsyncCheckBox.Text = "Vsync";
			// startButton
			this.startButton.DialogResult = DialogResult.OK;
			this.startButton.Location = new Point(20, 85);
			this.startButton.Size = new Size(90, 28);
			this.startButton.Text = "Start";
			// exitButton
			this.exitButton.DialogResult = DialogResult.Cancel;
			this.exitButton.Location = new Point(130, 85);
			this.exitButton.Size = new Size(90, 28);
			this.exitButton.Text = "Exit";
			// StartOption
			this.AcceptButton = this.startButton;
			this.CancelButton = this.exitButton;
			this.ClientSize = new Size(240, 130);
			this.Controls.Add(this.fullscreenCheckBox);
			this.Controls.Add(this.vsyncCheckBox);
			this.Controls.Add(this.startButton);
			this.Controls.Add(this.exitButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "versh";
			this.ResumeLayout(false);
		}
	}
}
