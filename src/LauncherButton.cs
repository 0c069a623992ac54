using System.Drawing;
using System.Windows.Forms;

namespace PelveRo {
    /// <summary>A flat button in the launcher's dark and gold palette; the main one is filled with gold.</summary>
    internal sealed class LauncherButton : Button {
        public LauncherButton(bool main) {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Color.FromArgb(238, 193, 93);
            BackColor = main ? Color.FromArgb(201, 146, 45) : Color.FromArgb(46, 40, 33);
            ForeColor = main ? Color.FromArgb(40, 24, 10) : Color.FromArgb(238, 193, 93);
            Font = new Font("Segoe UI Semibold", main ? 12f : 9f, FontStyle.Bold);
            Cursor = Cursors.Hand;
        }
    }
}
