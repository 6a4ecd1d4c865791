/*
 * Renders a white bitmap with a 5×5 grid inside the margins and x labels taken from XValueMember
 * at six evenly spaced rows. It adds a legend strip along the top and one polyline per shown
 * series. Callers set DataSource, the window fields and the size, then call DrawCharts, which
 * reads only those fields and Series. A series keeps the colour it got the first time it was
 * drawn, because serieColor lives as long as the Chart.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;

namespace CSCharts
{
    /// <summary>
    /// Draws the series of DataSource whose ShowLine is set into an image: rows CurrRowIndex -
    /// ShowPointCount to CurrRowIndex (clipped to the table) over ShowPointCount intervals, between
    /// 20 px side margins. Each curve is scaled to its own range in the window; the axis labels
    /// belong to the YValueMember curve, or to the first shown one.
    /// </summary>
    public class Chart
    {
        public class Serie
        {
            public string YValueMembers;    //数据列名
            public string ChartArea;
            public string LegendText;
            public int BorderWidth = 1;
            public bool ShowLine;
        }

        /// <summary>
        /// ConcurrentDictionary gives no enumeration order, so only the selected series has a fixed
        /// place among the drawn curves.
        /// </summary>
        public ConcurrentDictionary<string, Serie> Series = new ConcurrentDictionary<string, Serie>();
        public DataTable DataSource;
        public string XValueMember;
        public string YValueMember;     //选中的信号
        public int CurrRowIndex;        //窗口最后一行
        public int ShowPointCount = 100;
        public int Width;
        public int Height;

        private const int m_xpy = 20;   //两侧边距，窗体点击换算依此
        private const int m_py = 30;    //上下边距
        private static readonly Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown, Color.DeepPink, Color.Teal };
        /// <summary>
        /// Keyed by Serie reference, so a new Serie object for the same column gets a new colour.
        /// The ninth series drawn reuses Red.
        /// </summary>
        private Dictionary<Serie, Color> serieColor = new Dictionary<Serie, Color>();
        private Font font = new Font("宋体", 9);

        public Image DrawCharts()
        {
            // The 100 px floor keeps the plot area positive after the 20 px side margins and 30 px
            // top and bottom margins.
            Bitmap bmp = new Bitmap(Math.Max(Width, 100), Math.Max(Height, 100));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                int X = bmp.Width - m_xpy, Y = bmp.Height - m_py;
                int n = Math.Max(ShowPointCount, 1);
                // Pixels per interval: a 440 px wide image gives X = 420, and with 100 points that
                // is (420 - 20) / 100 = 4 px.
                double dx = (X - m_xpy) / (double)n;
                // The window is drawn from the left edge: with CurrRowIndex 30 and 100 points,
                // rows 0–30 fill only the left third.
                int begin = Math.Max(CurrRowIndex - n, 0);
                // With no DataSource, end is -1, so end < begin and every curve is skipped; only
                // the grid and legend are drawn.
                int end = DataSource == null ? -1 : Math.Min(CurrRowIndex, DataSource.Rows.Count - 1);
                Pen grid = new Pen(Color.LightGray, 1);
                for (int i = 0; i <= 5; i++)
                {
                    float gx = (float)(m_xpy + (X - m_xpy) * i / 5.0), gy = (float)(m_py + (Y - m_py) * i / 5.0);
                    g.DrawLine(grid, gx, m_py, gx, Y);
                    g.DrawLine(grid, m_xpy, gy, X, gy);
                    // Grid line i maps to row begin + n·i/5, for example begin + 20 when n = 100
                    // and i = 1. Rows past end get no label.
                    int row = begin + (int)Math.Round(n * i / 5.0);
                    // row <= end is tested first, which also keeps a null DataSource from being
                    // read.
                    if (row <= end && DataSource.Columns.Contains(XValueMember ?? ""))
                        g.DrawString(Value(DataSource.Rows[row][XValueMember]).ToString("0.00"), font, Brushes.Black, gx - 15, Y + 4);
                }
                g.DrawRectangle(Pens.Black, m_xpy, m_py, X - m_xpy, Y - m_py);

                bool labelled = false;
                int legendX = m_xpy;
                List<Serie> shown = new List<Serie>();
                foreach (Serie s in Series.Values)
                    if (s.ShowLine) shown.Add(s);
                // The selected curve comes first, so it labels the axis.
                shown.Sort((a, b) => (b.YValueMembers == YValueMember).CompareTo(a.YValueMembers == YValueMember));
                foreach (Serie s in shown)
                {
                    if (!serieColor.ContainsKey(s)) serieColor[s] = colors[serieColor.Count % colors.Length];
                    Color c = serieColor[s];
                    g.FillRectangle(new SolidBrush(c), legendX, 8, 20, 10);
                    g.DrawString(s.LegendText, font, Brushes.Black, legendX + 22, 6);
                    legendX += 30 + (int)g.MeasureString(s.LegendText ?? "", font).Width;
                    // The legend entry is drawn even when the curve has no rows or no column to
                    // plot.
                    if (end < begin || !DataSource.Columns.Contains(s.YValueMembers ?? "")) continue;

                    double min = double.MaxValue, max = double.MinValue;
                    double[] v = new double[end - begin + 1];
                    for (int r = begin; r <= end; r++)
                    {
                        v[r - begin] = Value(DataSource.Rows[r][s.YValueMembers]);
                        if (double.IsNaN(v[r - begin])) continue;
                        min = Math.Min(min, v[r - begin]);
                        max = Math.Max(max, v[r - begin]);
                    }
                    // min > max only when every value is NaN; such a curve is skipped and does not
                    // label the axis.
                    if (min > max) continue;
                    // A flat curve, for example all values 5, is scaled over 4–6 and drawn across
                    // the middle.
                    if (min == max) { min -= 1; max += 1; }
                    double dy = (Y - m_py) / (max - min);
                    // Only the first curve that has data labels the y axis, in its own colour. If
                    // the selected curve is all NaN, the next curve labels it.
                    if (!labelled)
                    {
                        for (int i = 0; i <= 5; i++)
                            g.DrawString((min + (max - min) * i / 5).ToString("0.##"), font, new SolidBrush(c), m_xpy + 2, (float)(Y - (Y - m_py) * i / 5.0 - 12));
                        labelled = true;
                    }
                    List<PointF> pts = new List<PointF>();
                    for (int i = 0; i < v.Length; i++)
                        if (!double.IsNaN(v[i])) pts.Add(new PointF((float)(m_xpy + i * dx), (float)(Y - (v[i] - min) * dy)));
                    Pen pen = new Pen(c, Math.Max(s.BorderWidth, 1));
                    // pts cannot be empty here, since min <= max means at least one value was a
                    // number; a single point is drawn as a dot.
                    if (pts.Count > 1) g.DrawLines(pen, pts.ToArray());
                    else g.FillEllipse(new SolidBrush(c), pts[0].X - 2, pts[0].Y - 2, 4, 4);
                }
            }
            // The caller owns the returned bitmap.
            return bmp;
        }

        /// <summary>
        /// A cell as a number; NaN when empty or not a number (rows sampled before the column existed).
        /// </summary>
        private static double Value(object cell)
        {
            double d;
            // The text is parsed with the current culture, so the decimal separator follows the
            // system settings.
            return double.TryParse(Convert.ToString(cell), NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : double.NaN;
        }
    }
}
