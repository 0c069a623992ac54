/*
 * Builds a fixed-size Windows Forms window that installs, updates and starts a game from a remote
 * XML manifest. The install-folder text box is the shared state: the browse dialog, the update
 * routine and the play button all read it and write it back through EnsureGameFolder. UpdateAsync
 * downloads the manifest and skips files whose size and MD5 already match, or that are marked
 * Preserve and exist. It fetches the remaining files into ".download" temp files with HTTP range
 * resume, verifies them, and swaps each into place with AtomicInstall. WriteServerFiles rewrites
 * the game's server-list ini files after a full pass and before each launch, and one
 * CancellationTokenSource, cancelled when the form closes, stops the download loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace PelveRo {
    internal sealed class LauncherForm : Form {
        private readonly TextBox folder = new TextBox();
        private readonly LauncherButton browse = new LauncherButton(false);
        private readonly LauncherButton update = new LauncherButton(false);
        private readonly LauncherButton play = new LauncherButton(true);
        private readonly GoldProgressBar progress = new GoldProgressBar();
        private readonly Label status = new Label();
        private readonly Label percent = new Label();
        /// <summary>
        /// Cancelled in FormClosing; the update loop checks it before each file and DownloadResume
        /// passes its token to every read and write, so closing mid-download ends the update
        /// through the OperationCanceledException branch.
        /// </summary>
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        /// <summary>
        /// Stays null when the embedded resource is missing, and then OnPaintBackground falls back
        /// to default painting; it is disposed when the form closes.
        /// </summary>
        private Image background;
        private Image logo;

        public LauncherForm() {
            Text = "IxleVex Launcher";
            ClientSize = new Size(1000, 600);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.FromArgb(20, 20, 18);
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 9.5f);
            DoubleBuffered = true;
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            // Must run before the logo PictureBox is built, because that box reads the logo field.
            LoadAssets();

            var logoBox = new PictureBox { Image = logo, BackColor = Color.Transparent, SizeMode = PictureBoxSizeMode.Zoom };
            logoBox.SetBounds(626, 47, 345, 125);
            Controls.Add(logoBox);
            AddLinkButton("TRANG CHỦ", 625);
            AddLinkButton("ĐĂNG KÝ", 715);
            AddLinkButton("HỖ TRỢ", 805);
            AddLinkButton("CỘNG ĐỒNG", 895);

            AddLabel("TIN TỨC GIANG HỒ", new Font("Segoe UI Semibold", 11f, FontStyle.Bold), Color.FromArgb(110, 60, 22), 650, 211, 250, 26, ContentAlignment.MiddleLeft);
            AddNews("Chào mừng đến với IxleVex", "Máy chủ đã sẵn sàng đón nhân sĩ.", 245);
            AddNews("Tự động cập nhật", "Launcher kiểm tra MD5 và chỉ tải file thay đổi.", 296);
            AddNews("Hỗ trợ cài đặt", "Có thể tiếp tục tải nếu đường truyền gián đoạn.", 347);

            AddLabel("THƯ MỤC CÀI ĐẶT", new Font("Segoe UI Semibold", 9f), Color.FromArgb(229, 209, 171), 33, 465, 160, 22, ContentAlignment.MiddleLeft);
            // Set before the TextChanged handler is attached further down, so play.Enabled is
            // computed explicitly once after the buttons exist.
            folder.Text = DefaultInstallPath();
            folder.BorderStyle = BorderStyle.FixedSingle;
            folder.BackColor = Color.FromArgb(242, 235, 215);
            folder.ForeColor = Color.FromArgb(54, 44, 35);
            folder.SetBounds(33, 490, 535, 26);
            Controls.Add(folder);
            browse.Text = "CHỌN";
            browse.SetBounds(577, 488, 88, 30);
            Controls.Add(browse);
            browse.Click += delegate {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog()) {
                    dialog.Description = "Chọn ổ đĩa hoặc thư mục chứa game. Launcher sẽ tự tạo thư mục KiemThe.";
                    // Starting the dialog at the parent of the install folder lets the user
                    // re-pick the same drive or folder; EnsureGameFolder then re-appends the
                    // install folder name rather than nesting it twice.
                    dialog.SelectedPath = ParentForBrowse(folder.Text);
                    if (dialog.ShowDialog() == DialogResult.OK) folder.Text = EnsureGameFolder(dialog.SelectedPath);
                }
            };

            progress.SetBounds(33, 532, 632, 13);
            Controls.Add(progress);
            status.Text = "Sẵn sàng cài đặt hoặc kiểm tra cập nhật.";
            status.ForeColor = Color.FromArgb(225, 216, 194);
            status.BackColor = Color.Transparent;
            status.AutoEllipsis = true;
            status.SetBounds(33, 550, 570, 24);
            Controls.Add(status);
            percent.Text = "0%";
            percent.TextAlign = ContentAlignment.TopRight;
            percent.ForeColor = Color.FromArgb(238, 193, 93);
            percent.BackColor = Color.Transparent;
            percent.SetBounds(605, 550, 60, 24);
            Controls.Add(percent);

            update.Text = "CÀI ĐẶT / CẬP NHẬT";
            update.SetBounds(690, 486, 145, 38);
            Controls.Add(update);
            play.Text = "VÀO GAME";
            play.SetBounds(845, 475, 125, 62);
            Controls.Add(play);
            play.Enabled = File.Exists(Path.Combine(folder.Text, ProductConfig.GameExe));
            AddLabel("IxleVex Launcher 2.0", new Font("Segoe UI", 8.5f), Color.FromArgb(164, 151, 124), 805, 552, 162, 22, ContentAlignment.TopRight);

            // UpdateAsync catches every exception itself, so nothing escapes this async event
            // handler.
            update.Click += async delegate {
                await UpdateAsync();
            };
            play.Click += delegate { LaunchGame(); };
            folder.TextChanged += delegate { play.Enabled = File.Exists(Path.Combine(folder.Text, ProductConfig.GameExe)); };
            // Cancels any running download first, then releases the two bitmaps that
            // OnPaintBackground draws.
            FormClosing += delegate {
                stop.Cancel();
                if (background != null) background.Dispose();
                if (logo != null) logo.Dispose();
            };
        }

        private void LoadAssets() {
            // GDI+ needs the source stream alive for an Image made from a stream, so each image is
            // copied into a new Bitmap that outlives the disposed stream.
            using (Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("PelveRo.Background")) if (s != null) using (Image i = Image.FromStream(s)) background = new Bitmap(i);
            using (Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("PelveRo.Logo")) if (s != null) using (Image i = Image.FromStream(s)) logo = new Bitmap(i);
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            if (background == null) { base.OnPaintBackground(e); return; }
            e.Graphics.DrawImage(background, ClientRectangle);
            // Darkens the bottom strip from y 430 to y 600, which is the full client height,
            // behind the folder box, progress bar and buttons; the 90-degree gradient runs top to
            // bottom, from alpha 220 to alpha 248.
            using (var overlay = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 430, Width, 170), Color.FromArgb(220, 21, 20, 18), Color.FromArgb(248, 9, 10, 11), 90f))
                e.Graphics.FillRectangle(overlay, 0, 430, Width, 170);
            // Translucent light panel from x 612 to 982 and y 42 to 407, behind the logo, link
            // labels and news lines.
            using (SolidBrush panel = new SolidBrush(Color.FromArgb(190, 255, 250, 234))) e.Graphics.FillRectangle(panel, 612, 42, 370, 365);
            using (Pen border = new Pen(Color.FromArgb(150, 124, 74, 31))) e.Graphics.DrawRectangle(border, 612, 42, 370, 365);
        }
        private void AddLabel(string text, Font font, Color color, int x, int y, int w, int h, ContentAlignment align) {
            Label label = new Label { Text = text, Font = font, ForeColor = color, BackColor = Color.Transparent, TextAlign = align };
            label.SetBounds(x, y, w, h); Controls.Add(label);
        }
        /// <summary>
        /// Each link label opens the same ProductConfig.Website, whatever its caption.
        /// </summary>
        private void AddLinkButton(string text, int x) {
            Label link = new Label { Text = text, Cursor = Cursors.Hand, ForeColor = Color.FromArgb(98, 55, 24), BackColor = Color.Transparent, Font = new Font("Segoe UI Semibold", 8.5f), TextAlign = ContentAlignment.MiddleCenter };
            link.SetBounds(x, 174, 80, 25);
            link.Click += delegate { OpenWebsite(ProductConfig.Website); };
            link.MouseEnter += delegate { link.ForeColor = Color.FromArgb(190, 91, 25); };
            link.MouseLeave += delegate { link.ForeColor = Color.FromArgb(98, 55, 24); };
            Controls.Add(link);
        }
        private void AddNews(string heading, string detail, int y) {
            AddLabel("◆  " + heading, new Font("Segoe UI Semibold", 9.5f), Color.FromArgb(101, 55, 23), 647, y, 310, 22, ContentAlignment.MiddleLeft);
            AddLabel(detail, new Font("Segoe UI", 8.5f), Color.FromArgb(91, 77, 61), 669, y + 22, 285, 25, ContentAlignment.MiddleLeft);
        }
        /// <summary>
        /// A failure to start the shell handler is reported in a message box instead of being
        /// thrown to the caller.
        /// </summary>
        private static void OpenWebsite(string url) { try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); } catch (Exception ex) { MessageBox.Show(ex.Message, "Không thể mở liên kết", MessageBoxButtons.OK, MessageBoxIcon.Error); } }
        /// <summary>
        /// Tries three sources in order: the InstallPath value under the current user's registry
        /// key, then the launcher's own directory if it already holds the game executable, and
        /// finally an InstallFolderName subfolder of the launcher directory.
        /// </summary>
        private static string DefaultInstallPath() {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\IxleVex")) {
                string value = key == null ? null : key.GetValue("InstallPath") as string;
                if (!string.IsNullOrWhiteSpace(value)) return EnsureGameFolder(value);
            }
            string local = AppDomain.CurrentDomain.BaseDirectory;
            // The trailing separator is trimmed so the result has the same form NormalizeDirectory
            // produces.
            if (File.Exists(Path.Combine(local, ProductConfig.GameExe))) return local.TrimEnd(Path.DirectorySeparatorChar);
            return Path.Combine(local, ProductConfig.InstallFolderName);
        }

        /// <summary>
        /// Idempotent, because its result always either holds the executable or ends in
        /// InstallFolderName. For example, "D:\Games" without the executable becomes "D:\Games\"
        /// plus InstallFolderName, and passing that result in again returns it unchanged.
        /// </summary>
        private static string EnsureGameFolder(string selectedPath) {
            string selected = NormalizeDirectory(selectedPath);
            if (File.Exists(Path.Combine(selected, ProductConfig.GameExe))) return selected;
            if (string.Equals(Path.GetFileName(selected), ProductConfig.InstallFolderName, StringComparison.OrdinalIgnoreCase)) return selected;
            return Path.Combine(selected, ProductConfig.InstallFolderName);
        }

        /// <summary>
        /// A bare root such as "C:\" is returned whole, because trimming it would leave "C:", which
        /// is a drive-relative path.
        /// </summary>
        private static string NormalizeDirectory(string path) {
            string full = Path.GetFullPath(path.Trim());
            string root = Path.GetPathRoot(full);
            if (full.Length <= root.Length) return root;
            return full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Any failure while resolving the path falls back to the launcher's own directory.
        /// </summary>
        private static string ParentForBrowse(string installPath) {
            try {
                string full = NormalizeDirectory(installPath);
                if (string.Equals(Path.GetFileName(full), ProductConfig.InstallFolderName, StringComparison.OrdinalIgnoreCase)) {
                    DirectoryInfo parent = Directory.GetParent(full);
                    if (parent != null) return parent.FullName;
                }
                return full;
            } catch { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        private async Task UpdateAsync() {
            // The folder and all buttons stay locked for the whole run so the target root cannot
            // change mid-update; the finally block unlocks them.
            update.Enabled = browse.Enabled = folder.Enabled = play.Enabled = false;
            try {
                string root = EnsureGameFolder(folder.Text);
                folder.Text = root;
                Directory.CreateDirectory(root);
                // The path is saved before downloading, so the next start finds it even if this
                // update fails.
                SaveInstallPath(root);
                status.Text = "Đang tải danh sách phiên bản...";
                byte[] manifestData;
                using (var web = new WebClient()) manifestData = await web.DownloadDataTaskAsync(BaseUrl + ProductConfig.ManifestName);
                var files = ParseManifest(manifestData);
                long total = 0, done = 0;
                // The total covers every manifest entry, and skipped files are added to done, so
                // the bar reaches 100% even when nothing needs downloading.
                foreach (var file in files) total += file.Size;
                int count = 0;
                foreach (var file in files) {
                    stop.Token.ThrowIfCancellationRequested();
                    count++;
                    // Throws for an entry that would land outside root, which aborts the whole
                    // update.
                    string target = SafeTarget(root, file.Path);
                    // Length is compared first so the MD5 is only hashed for files of the right
                    // size; both sides are uppercase hex, so the comparison works whatever case
                    // the manifest uses.
                    bool same = File.Exists(target) && new FileInfo(target).Length == file.Size && Md5(target) == file.Md5;
                    // An existing Preserve file is never overwritten, even when its content
                    // differs from the manifest.
                    if (same || (file.Preserve && File.Exists(target))) { done += file.Size; SetProgress(done, total); continue; }
                    status.Text = string.Format("Đang tải {0}/{1}: {2}", count, files.Count, file.Path);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // The fixed temp name lets a later run resume a partial download left behind
                    // by an interrupted one.
                    string temp = target + ".download";
                    // Progress adds the current file's received bytes to done; with done 300,
                    // received 200 and total 1000, the bar shows 50%.
                    await DownloadResume(RemoteUrl(file.Url), temp, file.Size, received => SetProgress(done + received, total));
                    // A bad temp file is deleted so the next run downloads from zero instead of
                    // resuming corrupt data.
                    if (new FileInfo(temp).Length != file.Size || Md5(temp) != file.Md5) { File.Delete(temp); throw new InvalidDataException("File tải về không đúng MD5: " + file.Path); }
                    AtomicInstall(temp, target); done += file.Size; SetProgress(done, total);
                }
                // Server files are only written after every manifest entry is in place.
                WriteServerFiles(root);
                status.Text = "Cài đặt/cập nhật hoàn tất. Bạn có thể vào game.";
                play.Enabled = File.Exists(Path.Combine(root, ProductConfig.GameExe));
                MessageBox.Show("IxleVex đã sẵn sàng!", "IxleVex", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } catch (OperationCanceledException) { status.Text = "Đã dừng."; }
            catch (Exception ex) { status.Text = "Lỗi: " + ex.Message; MessageBox.Show(ex.Message, "Không thể cập nhật", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { update.Enabled = browse.Enabled = folder.Enabled = true; play.Enabled = File.Exists(Path.Combine(folder.Text, ProductConfig.GameExe)); }
        }

        /// <summary>
        /// Reads the Path, Url, MD5, Size and Preserve attributes of each File element under the
        /// root element; a missing attribute reads as an empty string. An empty Size therefore
        /// makes long.Parse throw, and Preserve counts only when it is exactly "1".
        /// </summary>
        private static List<ManifestFile> ParseManifest(byte[] data) {
            var list = new List<ManifestFile>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the downloaded manifest are not
            // fetched.
            doc.XmlResolver = null;
            using (var ms = new MemoryStream(data)) doc.Load(ms);
            foreach (XmlElement node in doc.SelectNodes("/IxleVexManifest/File")) {
                list.Add(new ManifestFile {
                    Path = node.GetAttribute("Path"),
                    Url = node.GetAttribute("Url"),
                    Md5 = node.GetAttribute("MD5").ToUpperInvariant(),
                    Size = long.Parse(node.GetAttribute("Size"), CultureInfo.InvariantCulture),
                    Preserve = node.GetAttribute("Preserve") == "1"
                });
            }
            // An empty list is rejected so an empty manifest cannot be reported as a finished
            // install.
            if (list.Count == 0) throw new InvalidDataException("Manifest không có file.");
            return list;
        }

        private async Task DownloadResume(string url, string temp, long expected, Action<long> report) {
            // The length of a leftover temp file is the resume offset; one already at least the
            // expected size cannot be a partial copy, so the download restarts from zero.
            long start = File.Exists(temp) ? new FileInfo(temp).Length : 0;
            if (start >= expected) { File.Delete(temp); start = 0; }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = "IxleVex-Launcher/2.0";
            request.Timeout = 30000; request.ReadWriteTimeout = 30000;
            // Requests the bytes from start to the end of the resource.
            if (start > 0) request.AddRange(start);
            using (var response = (HttpWebResponse)await request.GetResponseAsync()) {
                // A server that ignores the range answers with the whole body instead of 206, so
                // the temp file is recreated; appending that body would duplicate the prefix.
                if (start > 0 && response.StatusCode != HttpStatusCode.PartialContent) { start = 0; File.Delete(temp); }
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(temp, start > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None, 1048576, true)) {
                    byte[] buffer = new byte[1048576]; long current = start; int n;
                    // report receives the total bytes now in the temp file, resumed part included;
                    // resuming at 4 MiB, the first 1 MiB read reports 5 MiB.
                    while ((n = await input.ReadAsync(buffer, 0, buffer.Length, stop.Token)) > 0) {
                        await output.WriteAsync(buffer, 0, n, stop.Token); current += n; report(current);
                    }
                }
            }
        }
        /// <summary>
        /// Rooted paths are rejected before combining, because Path.Combine would drop root. For
        /// example, with root "C:\G", the path "..\x" resolves to "C:\x", which fails the prefix
        /// check.
        /// </summary>
        private static string SafeTarget(string root, string relative) {
            if (string.IsNullOrWhiteSpace(relative) || Path.IsPathRooted(relative)) throw new InvalidDataException("Đường dẫn không hợp lệ.");
            string full = Path.GetFullPath(Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar)));
            // The trailing separator keeps a sibling such as "C:\G2\a" from passing for root
            // "C:\G".
            string prefix = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!full.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) throw new InvalidDataException("Đường dẫn vượt thư mục game.");
            return full;
        }
        /// <summary>
        /// Escapes each segment separately so slashes stay separators; "data\my file.pak" becomes
        /// BaseUrl plus "data/my%20file.pak".
        /// </summary>
        private static string RemoteUrl(string relative) {
            string[] parts = relative.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length; i++) parts[i] = Uri.EscapeDataString(parts[i]);
            return BaseUrl + string.Join("/", parts);
        }
        /// <summary>
        /// The environment variable overrides the configured base; callers append names to it
        /// without adding a separator.
        /// </summary>
        private static string BaseUrl { get { return Environment.GetEnvironmentVariable("IXLEVEX_BASE_URL") ?? ProductConfig.BaseUrl; } }
        /// <summary>
        /// Returns the hash as uppercase hex with the dashes removed, matching the uppercased
        /// manifest value.
        /// </summary>
        private static string Md5(string path) { using (MD5 md5 = MD5.Create()) using (FileStream s = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) return BitConverter.ToString(md5.ComputeHash(s)).Replace("-", ""); }
        private static void SaveInstallPath(string path) { using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\IxleVex")) key.SetValue("InstallPath", path, RegistryValueKind.String); }
        /// <summary>
        /// The old file is kept as ".previous" until the new one is moved in; if the move fails,
        /// any partial target is removed and the backup restored before rethrowing. A stale backup
        /// is deleted first because File.Move fails when its destination exists.
        /// </summary>
        private static void AtomicInstall(string temp, string target) {
            string backup = target + ".previous";
            if (File.Exists(backup)) File.Delete(backup);
            if (File.Exists(target)) File.Move(target, backup);
            try { File.Move(temp, target); if (File.Exists(backup)) File.Delete(backup); }
            catch { if (File.Exists(target)) File.Delete(target); if (File.Exists(backup)) File.Move(backup, target); throw; }
        }
        /// <summary>
        /// Integer percent capped at 100, or 0 when max is not positive; for example, 250 of 1000
        /// gives 25. It is posted with BeginInvoke when called off the UI thread.
        /// </summary>
        private void SetProgress(long value, long max) { int percentValue = max <= 0 ? 0 : (int)Math.Min(100, value * 100 / max); Action a = delegate { progress.Value = percentValue; percent.Text = percentValue.ToString(CultureInfo.InvariantCulture) + "%"; }; if (InvokeRequired) BeginInvoke(a); else a(); }
        /// <summary>
        /// Overwrites serverlistdebug.ini as UTF-8 with BOM, edits uicommon.ini only if it already
        /// exists, and overwrites the AutoPk serverlist.ini as UTF-8 without BOM, all pointing at
        /// ProductConfig.GameServerIp.
        /// </summary>
        private static void WriteServerFiles(string root) {
            const string serverList = "[Info]\r\nTime=2010-01-01 00:00:00\r\n[List]\r\nAdviceRegion=1\r\nRegionCount=1\r\nRegion_1=IxleVex\r\n\r\n[Region_1]\r\nCount=1\r\n1_Title=<color=yellow>(Mới) IxleVex<color>\r\n1_Address=" + ProductConfig.GameServerIp + "\r\n1_GatewayName=username\r\n";
            string userDir = Path.Combine(root, "user");
            Directory.CreateDirectory(userDir);
            File.WriteAllText(Path.Combine(userDir, "serverlistdebug.ini"), serverList, new UTF8Encoding(true));
            string commonPath = Path.Combine(userDir, "uicommon.ini");
            if (File.Exists(commonPath)) {
                string common = File.ReadAllText(commonPath, Encoding.UTF8);
                // (?m) makes ^ and $ match at each line, so only whole lines that start with the
                // key are replaced.
                common = System.Text.RegularExpressions.Regex.Replace(common, "(?m)^1_Title=.*$", "1_Title=<color=yellow>(Mới) IxleVex<color>");
                common = System.Text.RegularExpressions.Regex.Replace(common, "(?m)^1_Address=.*$", "1_Address=" + ProductConfig.GameServerIp);
                common = System.Text.RegularExpressions.Regex.Replace(common, "(?m)^LastGameServer=.*$", "LastGameServer=<color=yellow>(Mới) IxleVex<color>");
                File.WriteAllText(commonPath, common, new UTF8Encoding(false));
            }
            string auto = Path.Combine(root, "jxsjAutoPK", "AutoPk");
            Directory.CreateDirectory(auto);
            const string autoList = "[List]\r\nCount=1\r\nRegion_0=IxleVex\r\n\r\n[Region_0]\r\nCount=1\r\n0_Title=IxleVex\r\n0_Address=" + ProductConfig.GameServerIp + "\r\n";
            File.WriteAllText(Path.Combine(auto, "serverlist.ini"), autoList, new UTF8Encoding(false));
        }
        /// <summary>
        /// Runs the same normalize, save and server-file steps as an update on every launch, then
        /// starts the executable with the game root as its working directory; any error is shown in
        /// a message box.
        /// </summary>
        private void LaunchGame() { try { string gameRoot = EnsureGameFolder(folder.Text); folder.Text = gameRoot; SaveInstallPath(gameRoot); WriteServerFiles(gameRoot); Process.Start(new ProcessStartInfo(Path.Combine(gameRoot, ProductConfig.GameExe)) { WorkingDirectory = gameRoot }); } catch (Exception ex) { MessageBox.Show(ex.Message, "Không thể mở game", MessageBoxButtons.OK, MessageBoxIcon.Error); } }
    }
}
