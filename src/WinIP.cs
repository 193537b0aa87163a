/*
 * Runs ipconfig /all when Go is clicked and shows its captured standard output in a read-only,
 * scrollable text box, while Exit ends the message loop. The click handler starts the child with
 * redirected streams, writes two lines to its input, and reads output until the child closes it.
 * Only then does it put the text on screen.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace WinIP
{
	public class WinIP : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnGo;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.TextBox txtInfo;
		private System.ComponentModel.Container components = null;

		Process proc;

		public WinIP() {
			InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			btnGo = new System.Windows.Forms.Button();
			btnExit = new System.Windows.Forms.Button();
			txtInfo = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// btnGo
			// 
			btnGo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			btnGo.Location = new System.Drawing.Point(400, 248);
			btnGo.Name = "btnGo";
			btnGo.TabIndex = 0;
			btnGo.Text = "Go";
			btnGo.Click += new System.EventHandler(btnGo_Click);
			// 
			// btnExit
			// 
			btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			btnExit.Location = new System.Drawing.Point(480, 248);
			btnExit.Name = "btnExit";
			btnExit.TabIndex = 2;
			btnExit.Text = "Exit";
			btnExit.Click += new System.EventHandler(btnExit_Click);
			// 
			// txtInfo
			// 
			txtInfo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			txtInfo.AutoSize = false;
			txtInfo.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			txtInfo.Location = new System.Drawing.Point(8, 8);
			txtInfo.Multiline = true;
			txtInfo.Name = "txtInfo";
			txtInfo.ReadOnly = true;
			txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			txtInfo.Size = new System.Drawing.Size(544, 232);
			txtInfo.TabIndex = 3;
			txtInfo.Text = "";
			// 
			// WinIP
			// 
			AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			ClientSize = new System.Drawing.Size(560, 278);
			Controls.AddRange(new System.Windows.Forms.Control[] {
																  txtInfo,
																  btnExit,
																  btnGo});
			Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Name = "WinIP";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "WinIP";
			Load += new System.EventHandler(WinIP_Load);
			ResumeLayout(false);
		}

		[STAThread]
		static void Main() {
			// Blocks until the form closes or Application.Exit is called.
			Application.Run(new WinIP());
		}

		private void btnGo_Click(object sender, System.EventArgs e) {
			// Each click starts a new process and replaces the field; the process and its streams
			// are disposed before the click returns, even when it fails.
			proc = new Process();
			string sOutput = null;

			proc.StartInfo.FileName = "ipconfig";
			proc.StartInfo.Arguments = " /all";
			// Redirecting the standard streams needs this to be false, or Start throws.
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.RedirectStandardInput = true;
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.RedirectStandardError = true;
			proc.Start();

			System.IO.StreamWriter streamin = proc.StandardInput;
			streamin.AutoFlush = true;
			System.IO.StreamReader streamout = proc.StandardOutput;
			try {
				streamin.Write(System.Environment.NewLine);
				streamin.Write("exit" + System.Environment.NewLine);
				// Blocks the UI thread until the child closes its output, so the window does not
				// repaint meanwhile.
				sOutput = streamout.ReadToEnd();

				// Kill only runs if the process is still alive after its output ended, so a stalled
				// child cannot outlive the click; one that exits between the check and the Kill is let go.
				if (!proc.HasExited) {
					try {
						proc.Kill();
					} catch (Exception) when (proc.HasExited) {
					}
				}

				txtInfo.Clear();
				txtInfo.Text = sOutput;
			} finally {
				streamin.Close();
				streamout.Close();
				proc.Dispose();
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e) {
			Application.Exit();
		}

		private void WinIP_Load(object sender, System.EventArgs e) {
		}
	}
}
