/*
 * Drives the update button end to end against a local nginx on port 8080 that serves a temporary
 * folder, and points the launcher there through an environment variable. Each test writes files
 * into the served folder and runs the publish script to produce manifest.xml. It then clicks
 * update and checks the dialog caption, the labels and the installed bytes. The cases are a fresh
 * install, a second run with the served files gone, skipping and resuming, and failures from a bad
 * manifest, an MD5 mismatch or an unreachable server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelveRo.Tests {
    /// <summary>Updates through the window from nginx, run with stubs/nginx.conf on a temporary folder.</summary>
    public class UpdateTests : LauncherTest {
        /// <summary>
        /// This climbs four folders up from the test output folder to reach stubs.
        /// </summary>
        private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
        private readonly string served, root;
        private readonly Process nginx;

        public UpdateTests() {
            served = Directory.CreateDirectory(Path.Combine(Temp, "server")).FullName;
            root = Path.Combine(Temp, "KiemThe");
            // The -p option makes the served folder nginx's prefix path, which relative paths in
            // nginx.conf resolve against.
            nginx = Process.Start(new ProcessStartInfo("nginx", "-p \"" + served + "\" -c \"" + Stubs + "/nginx.conf\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Polls up to 100 times at 50 ms, about 5 seconds, until the port accepts a
            // connection, then continues either way.
            for (int i = 0; !Listening() && i < 100; i++) Thread.Sleep(50);
            // The launcher takes its base URL from this variable, and Dispose clears it so later
            // tests use the default.
            Environment.SetEnvironmentVariable("IXLEVEX_BASE_URL", "http://127.0.0.1:8080/client/");
        }
        public override void Dispose() {
            Environment.SetEnvironmentVariable("IXLEVEX_BASE_URL", null);
            // Killing nginx and waiting for it to exit frees port 8080 before the next test's
            // constructor starts another nginx.
            nginx.Kill(); nginx.WaitForExit();
            base.Dispose();
        }
        /// <summary>
        /// A refused connection throws SocketException, which here means nginx is not listening
        /// yet.
        /// </summary>
        private static bool Listening() { try { using (new TcpClient("127.0.0.1", 8080)) return true; } catch (SocketException) { return false; } }

        private void Serve(string path, byte[] content) { Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(served, path))); File.WriteAllBytes(Path.Combine(served, path), content); }
        /// <summary>
        /// The script writes manifest.xml for the served folder's files, and the tests edit or
        /// replace that file afterwards.
        /// </summary>
        private void Publish() { using (Process p = Process.Start(new ProcessStartInfo(Stubs + "/publish", "\"" + served + "\"") { UseShellExecute = false })) p.WaitForExit(); }
        private string Update(LauncherForm form) {
            Find<TextBox>(form).Text = root;
            return ClickUntilDialog(form, Find<LauncherButton>(form, "CÀI ĐẶT / CẬP NHẬT"));
        }

        [Fact]
        public void InstallsTheServedFolderAndASecondRunDownloadsNothing() {
            // Seed 1 makes the 3,000,000 random bytes identical on every run.
            var big = new byte[3000000];
            new Random(1).NextBytes(big);
            string[] files = { "game.exe", "data/big.bin", "data/sub dir/my file.txt" };
            // Each small file holds its own path as UTF-8, and one of them sits in a folder with a
            // space in its name.
            foreach (string file in files) Serve(file, file == "data/big.bin" ? big : System.Text.Encoding.UTF8.GetBytes(file));
            Publish();
            using (LauncherForm form = Open()) {
                Assert.Equal("IxleVex", Update(form));
                Find<Label>(form, "Cài đặt/cập nhật hoàn tất. Bạn có thể vào game.");
                Find<Label>(form, "100%");
                Assert.Equal(root, Remembered());
                foreach (string file in files) Assert.Equal(File.ReadAllBytes(Path.Combine(served, file)), File.ReadAllBytes(Path.Combine(root, file)));
                Assert.True(File.Exists(Path.Combine(root, "user", "serverlistdebug.ini")) && File.Exists(Path.Combine(root, "jxsjAutoPK", "AutoPk", "serverlist.ini")));
                Assert.True(Find<LauncherButton>(form, "VÀO GAME").Enabled);

                // With the served files gone, a second successful update shows that the run needed
                // no downloads.
                foreach (string file in files) File.Delete(Path.Combine(served, file));
                Assert.Equal("IxleVex", Update(form));
            }
        }

        [Fact]
        public void SkipsUnchangedAndPreservedFilesAndResumesAPartialOrWholeDownload() {
            var whole = new byte[2000000];
            new Random(2).NextBytes(whole);
            Serve("same.txt", new byte[] { 1 });
            Serve("kept.ini", new byte[] { 2 });
            Serve("big.bin", whole);
            Serve("done.bin", new byte[] { 4, 5 });
            Publish();
            string manifest = Path.Combine(served, "manifest.xml");
            // Marking kept.ini with Preserve="1" means the local copy (byte 3) must survive even
            // though the manifest describes byte 2.
            File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("Path=\"kept.ini\"", "Path=\"kept.ini\" Preserve=\"1\""));
            // With these deleted from the server, any attempt to fetch them would fail, so a
            // successful run shows they were skipped.
            File.Delete(Path.Combine(served, "same.txt"));
            File.Delete(Path.Combine(served, "kept.ini"));
            byte[] onlyTheRest = (byte[])whole.Clone();
            // The server's big.bin now has zeros in its first 1,000,000 bytes, so a full download
            // would not match the manifest's MD5. A correct big.bin therefore has to come from the
            // local partial file plus the rest fetched from the server.
            Array.Clear(onlyTheRest, 0, 1000000);
            Serve("big.bin", onlyTheRest);
            Directory.CreateDirectory(root);
            File.WriteAllBytes(Path.Combine(root, "same.txt"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(root, "kept.ini"), new byte[] { 3 });
            // This partial file holds the true first 1,000,000 of the 2,000,000 bytes.
            File.WriteAllBytes(Path.Combine(root, "big.bin.download"), whole.Take(1000000).ToArray());
            // This .download file is already complete; the asserts show it becomes done.bin and
            // the .download file is removed.
            File.WriteAllBytes(Path.Combine(root, "done.bin.download"), new byte[] { 4, 5 });
            using (LauncherForm form = Open()) Assert.Equal("IxleVex", Update(form));
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(Path.Combine(root, "kept.ini")));
            Assert.Equal(whole, File.ReadAllBytes(Path.Combine(root, "big.bin")));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(root, "done.bin")));
            Assert.False(File.Exists(Path.Combine(root, "big.bin.download")) || File.Exists(Path.Combine(root, "done.bin.download")));
        }

        [Theory]
        [InlineData("<IxleVexManifest />", "Manifest không có file.")]
        [InlineData("<IxleVexManifest><File Path=\"../outside.txt\" Url=\"a.txt\" MD5=\"0\" Size=\"1\" /></IxleVexManifest>", "Đường dẫn vượt thư mục game.")]
        [InlineData("changed", "File tải về không đúng MD5: a.txt")]
        [InlineData("down", "")]
        public void EachFailureEndsInTheErrorBoxAndLeavesTheInstalledGamePlayable(string manifest, string error) {
            Serve("a.txt", new byte[] { 1 });
            Directory.CreateDirectory(root);
            // An empty game.exe makes the folder count as installed, so play stays enabled when
            // the update fails.
            File.WriteAllText(Path.Combine(root, "game.exe"), "");
            Publish();
            // In the "changed" case a.txt is altered after publishing, so its MD5 no longer
            // matches. In the "down" case nothing listens on port 9, and the empty expected error
            // means any text after "Lỗi: " is accepted. Otherwise the given manifest replaces the
            // published one.
            if (manifest == "changed") Serve("a.txt", new byte[] { 2 });
            else if (manifest == "down") Environment.SetEnvironmentVariable("IXLEVEX_BASE_URL", "http://127.0.0.1:9/client/");
            else File.WriteAllText(Path.Combine(served, "manifest.xml"), manifest);
            using (LauncherForm form = Open()) {
                Assert.Equal("Không thể cập nhật", Update(form));
                // Single requires exactly one label to start with the error prefix.
                Assert.StartsWith("Lỗi: " + error, form.Controls.OfType<Label>().Single(l => l.Text.StartsWith("Lỗi: ")).Text);
                Assert.True(Find<LauncherButton>(form, "VÀO GAME").Enabled);
            }
            // In every case no a.txt.download is left behind, even after a download that failed
            // its MD5 check.
            Assert.False(File.Exists(Path.Combine(root, "a.txt.download")));
        }
    }
}
