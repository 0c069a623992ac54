/*
 * Checks the window as it first opens and how it picks the install folder. The first test checks
 * the client size, the art, the labels, the buttons and the progress bar, and samples one pixel to
 * show that the news panel is drawn light over the background. The second test sets the remembered
 * registry value and reads the folder text box. A folder containing game.exe is kept, a folder
 * named KiemThe is kept, and any other folder gets KiemThe appended. With nothing remembered, the
 * exe's folder is used if it has game.exe.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace PelveRo.Tests {
    public class StartTests : LauncherTest {
        [Fact]
        public void OpensTheWindowWithItsArtAndControls() {
            using (LauncherForm form = Open()) {
                Assert.Equal(new Size(1000, 600), form.ClientSize);
                Assert.NotNull(Find<PictureBox>(form).Image);
                foreach (string label in new[] { "TRANG CHỦ", "ĐĂNG KÝ", "HỖ TRỢ", "CỘNG ĐỒNG", "TIN TỨC GIANG HỒ", "0%" }) Find<Label>(form, label);
                foreach (string button in new[] { "CHỌN", "CÀI ĐẶT / CẬP NHẬT", "VÀO GAME" }) Find<LauncherButton>(form, button);
                Find<GoldProgressBar>(form);
                using (Bitmap shot = new Bitmap(1000, 600)) {
                    form.DrawToBitmap(shot, new Rectangle(0, 0, 1000, 600));
                    // Pixel (615, 300) is where the test expects the news panel, and a brightness
                    // above 0.5 means something light was painted over the dark art.
                    Assert.True(shot.GetPixel(615, 300).GetBrightness() > 0.5f, "the light news panel is drawn over the background");
                }
            }
        }

        [Fact]
        public void InstallFolderFollowsTheRegistryTheExeFolderAndKiemThe() {
            // BaseDirectory ends with a separator, and trimming it lets the value compare equal to
            // the text box.
            string exeFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar), withGame = Path.Combine(Temp, "Games"), named = Path.Combine(Temp, "KiemThe");
            Directory.CreateDirectory(withGame);
            File.WriteAllText(Path.Combine(withGame, "game.exe"), "");
            // Temp has no game.exe and is not named KiemThe, so the launcher shows Temp/KiemThe;
            // the next line shows that a KiemThe folder is kept even without game.exe.
            Assert.Equal(named, FolderAt(Temp));
            Assert.Equal(named, FolderAt(named));
            Assert.Equal(withGame, FolderAt(withGame));
            // Passing null deletes the remembered value, so the launcher falls back to the exe's
            // folder, with KiemThe appended because that folder has no game.exe yet.
            Assert.Equal(Path.Combine(exeFolder, "KiemThe"), FolderAt(null));
            File.WriteAllText(Path.Combine(exeFolder, "game.exe"), "");
            // The finally block deletes the fake game.exe so later tests see the exe folder as it
            // was.
            try { Assert.Equal(exeFolder, FolderAt(null)); } finally { File.Delete(Path.Combine(exeFolder, "game.exe")); }

            Remember(withGame);
            using (LauncherForm form = Open()) {
                TextBox folder = Find<TextBox>(form);
                Button play = Find<LauncherButton>(form, "VÀO GAME");
                Assert.True(play.Enabled);
                folder.Text = Temp;
                // Play is disabled immediately after the text changes, with no message pumping in
                // between.
                Assert.False(play.Enabled);
                // After the folder browser is closed with OK, the box holds Temp's KiemThe folder,
                // the same result the start-up rule gives.
                Assert.Equal("Browse For Folder", ClickUntilDialog(form, Find<LauncherButton>(form, "CHỌN")));
                Assert.Equal(named, folder.Text);
                folder.Text = withGame;
                Assert.True(play.Enabled);
            }
        }

        private static string FolderAt(string remembered) {
            Remember(remembered);
            // Each call opens a fresh form, because the folder is picked when the form opens.
            using (LauncherForm form = Open()) return Find<TextBox>(form).Text;
        }
    }
}
