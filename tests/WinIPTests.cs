/*
 * Tests drive the WinIP form through its real controls, found by name. They check the window that
 * Main shows, that Go replaces the text box contents with this machine's details, and that
 * repeated Go clicks leave the process's count of open file descriptors unchanged.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WinIP.Tests
{
	// One class: xunit runs classes in parallel, and two forms on two threads at once break.
	public class WinIPTests
	{
		static T Find<T>(Form form, string name) where T : Control {
			// Searches child controls recursively and takes the first match, so a missing name
			// throws an index error and a wrong type fails the cast.
			return (T)form.Controls.Find(name, true)[0];
		}

		[Fact]
		public void MainOpensTheWindowAndExitEndsIt() {
			Form shown = null;
			System.Windows.Forms.TextBox txtInfo = null;
			System.Windows.Forms.Button btnGo = null;
			EventHandler clickExit = null;
			// Main blocks in its message loop, so this runs on idle once a form is open,
			// unsubscribes itself to run only once, then clicks Exit to end the loop.
			clickExit = (sender, e) => {
				if (Application.OpenForms.Count == 0)
					return;
				Application.Idle -= clickExit;
				shown = Application.OpenForms[0];
				txtInfo = Find<System.Windows.Forms.TextBox>(shown, "txtInfo");
				btnGo = Find<System.Windows.Forms.Button>(shown, "btnGo");
				Find<System.Windows.Forms.Button>(shown, "btnExit").PerformClick();
			};
			Application.Idle += clickExit;

			// Main is non-public and static, so it is found by reflection.
			typeof(WinIP).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

			Assert.Equal("WinIP", shown.Text);
			Assert.True(txtInfo.ReadOnly);
			Assert.Equal("Go", btnGo.Text);
		}

		[Fact]
		public void GoReplacesTheTextWithThisMachinesConfiguration() {
			using (WinIP form = new WinIP()) {
				form.Show();
				System.Windows.Forms.TextBox txtInfo = Find<System.Windows.Forms.TextBox>(form, "txtInfo");
				txtInfo.Text = "stale";

				Find<System.Windows.Forms.Button>(form, "btnGo").PerformClick();

				Assert.Contains(Environment.MachineName, txtInfo.Text);
				Assert.DoesNotContain("stale", txtInfo.Text);
			}
		}

		[Fact]
		public void GoAgainAndAgainLeavesNoHandlesOpen() {
			using (WinIP form = new WinIP()) {
				form.Show();
				System.Windows.Forms.Button btnGo = Find<System.Windows.Forms.Button>(form, "btnGo");
				btnGo.PerformClick();
				// Finalizing first keeps handles still awaiting finalization out of the baseline.
				GC.Collect();
				GC.WaitForPendingFinalizers();
				// Counts entries under /proc/self/fd, which only Linux provides.
				int open = System.IO.Directory.GetFileSystemEntries("/proc/self/fd").Length;

				for (int i = 0; i < 20; i++)
					btnGo.PerformClick();

				Assert.Equal(open, System.IO.Directory.GetFileSystemEntries("/proc/self/fd").Length);
			}
		}
	}
}
