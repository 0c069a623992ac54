/*
 * Base class for the launcher's UI tests. Each instance creates a unique temporary folder and
 * saves the registry value that remembers the install folder, and Dispose restores both. Its
 * helpers open the form under a Windows Forms synchronization context and find controls by type
 * and text. They can also click a button while a timer closes the first modal dialog with OK and
 * reports its caption. Tests run one at a time because they share that registry value, the
 * open-forms list and the thread's synchronization context.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelveRo.Tests {
    /// <summary>A temporary folder, the remembered install folder restored afterwards, and the window driven as a person would.</summary>
    public abstract class LauncherTest : IDisposable {
        protected readonly string Temp = Path.Combine(Path.GetTempPath(), "ixlevex-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is read when the test object is built, before the test changes anything, so Dispose
        /// can write the old value back or delete it if there was none.
        /// </summary>
        private readonly object saved = Remembered();

        protected LauncherTest() { Directory.CreateDirectory(Temp); }
        public virtual void Dispose() { Remember(saved as string); Directory.Delete(Temp, true); }

        protected static object Remembered() { using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\IxleVex")) return key == null ? null : key.GetValue("InstallPath"); }
        protected static void Remember(string path) {
            // Passing false to DeleteValue means an absent value does not throw.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\IxleVex")) if (path == null) key.DeleteValue("InstallPath", false); else key.SetValue("InstallPath", path);
        }

        /// <summary>Shows a new window with the synchronization context that Application.Run installs.</summary>
        private protected static LauncherForm Open() {
            // Application.Run would normally install this context; setting it here means work
            // posted back to the UI thread runs when DoEvents pumps messages.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            LauncherForm form = new LauncherForm();
            form.Show(); Application.DoEvents();
            return form;
        }
        protected static T Find<T>(Form form, string text = null) where T : Control { return form.Controls.OfType<T>().First(c => text == null || c.Text == text); }

        /// <summary>Clicks, pumps messages until a modal window opens, closes it with OK and returns its caption.</summary>
        protected static string ClickUntilDialog(Form form, Button button) {
            string caption = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 }) {
                timer.Tick += delegate {
                    // Any open form other than the launcher counts as the dialog, and setting its
                    // DialogResult closes a modal form.
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                    if (dialog != null) { caption = dialog.Text; dialog.DialogResult = DialogResult.OK; }
                };
                timer.Start();
                button.PerformClick();
                // Pumping lets both the click's work and the timer ticks run; after 30 seconds the
                // loop stops and the NotNull assert fails.
                for (DateTime end = DateTime.Now.AddSeconds(30); caption == null && DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents();
            }
            Assert.NotNull(caption);
            return caption;
        }
    }
}
