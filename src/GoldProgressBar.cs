/*
 * Draws a double-buffered dark strip whose left part is filled gold in proportion to Value, and
 * repaints whenever Value is set.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PelveRo {
    /// <summary>A dark bar filled with gold to Value percent (0..100).</summary>
    internal sealed class GoldProgressBar : Control {
        private int value;

        public GoldProgressBar() { DoubleBuffered = true; BackColor = Color.FromArgb(46, 40, 33); }
        public int Value { get { return value; } set { this.value = value; Invalidate(); } }
        protected override void OnPaint(PaintEventArgs e) {
            // The fill width uses integer math, so a Width of 400 and a Value of 25 fill
            // 400*25/100 = 100 pixels.
            using (SolidBrush gold = new SolidBrush(Color.FromArgb(238, 193, 93))) e.Graphics.FillRectangle(gold, 0, 0, Width * value / 100, Height);
        }
    }
}
