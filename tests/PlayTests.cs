/*
 * Exercises the play button with a fake game.exe placed in a KiemThe folder. On success, the
 * launcher remembers the folder, rewrites the three server list files and starts the game with
 * that folder as its working directory. A game.exe that cannot run ends in the error dialog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelveRo.Tests {
    public class PlayTests : LauncherTest {
        private string FolderWithGame(string script) {
            // This creates KiemThe/user so the ini files have a place to go, and returns the
            // KiemThe folder itself.
            string root = Directory.CreateDirectory(Path.Combine(Temp, "KiemThe", "user")).Parent.FullName;
            File.WriteAllText(Path.Combine(root, "game.exe"), script);
            return root;
        }

        [Fact]
        public void PlayWritesTheServerFilesAndStartsTheGameInItsFolder() {
            // The script writes to a temporary name and then renames it, so started.txt appears
            // only after pwd's output is complete.
            string root = FolderWithGame("#!/bin/sh\npwd > started.tmp && mv started.tmp started.txt\n"), started = Path.Combine(root, "started.txt"), common = Path.Combine(root, "user", "uicommon.ini");
            // The shell script can start as game.exe only once it is executable.
            Process.Start("chmod", "+x \"" + Path.Combine(root, "game.exe") + "\"").WaitForExit();
            File.WriteAllText(common, "1_Title=Old\n1_Address=198.51.100.1\nLastGameServer=Old\nVolume=3\n");
            using (LauncherForm form = Open()) {
                Find<TextBox>(form).Text = root;
                Find<LauncherButton>(form, "VÀO GAME").PerformClick();
            }
            // The game runs on its own after the form is disposed, so the test waits up to 10
            // seconds for its file.
            for (DateTime end = DateTime.Now.AddSeconds(10); !File.Exists(started) && DateTime.Now < end; ) Thread.Sleep(50);
            Assert.Equal(root + "\n", File.ReadAllText(started));
            Assert.Equal(root, Remembered());
            Assert.Contains("\r\n1_Address=203.0.113.20\r\n", File.ReadAllText(Path.Combine(root, "user", "serverlistdebug.ini")));
            // Title and LastGameServer are replaced, the other keys such as Volume are kept, and
            // the file keeps its \n line endings.
            Assert.Equal("1_Title=<color=yellow>(Mới) IxleVex<color>\n1_Address=203.0.113.20\nLastGameServer=<color=yellow>(Mới) IxleVex<color>\nVolume=3\n", File.ReadAllText(common));
            Assert.Contains("0_Address=203.0.113.20", File.ReadAllText(Path.Combine(root, "jxsjAutoPK", "AutoPk", "serverlist.ini")));
        }

        [Fact]
        public void AGameThatCannotStartEndsInTheErrorBox() {
            // A file whose text is not a program makes starting the process fail.
            string root = FolderWithGame("not a program");
            using (LauncherForm form = Open()) {
                Find<TextBox>(form).Text = root;
                Assert.Equal("Không thể mở game", ClickUntilDialog(form, Find<LauncherButton>(form, "VÀO GAME")));
            }
        }
    }
}
