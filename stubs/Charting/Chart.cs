// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy throws NotImplementedException from
// ChartAreas.Add): a plain chart control that draws the series bound from a DataTable, with title, X labels and legend.
// For tests: Series.Points (DataPoint.AxisLabel, YValues) shows what DataBind read.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting {
    /// <summary>
    /// Has far fewer members than the library's SeriesChartType, so most numeric values differ from
    /// it.
    /// </summary>
    public enum SeriesChartType { Point, Line, Spline, StepLine, Bar, StackedBar, Column, StackedColumn, StackedArea }
    /// <summary>
    /// Members are in alphabetical order after None, unlike the library's enum, so a palette cast
    /// from a number can differ from the library's.
    /// </summary>
    public enum ChartColorPalette { None, Berry, Bright, BrightPastel, Chocolate, EarthTones, Excel, Fire, Grayscale, Light, Pastel, SeaGreen, SemiTransparent }
    /// <summary>
    /// Only NotSet and Solid exist, so Solid is 1 here but 5 in the library. Draw ignores
    /// BorderDashStyle and always strokes solid lines.
    /// </summary>
    public enum ChartDashStyle { NotSet, Solid }

    /// <summary>
    /// Angle has no range check here, unlike the library, which throws for values outside -90 to
    /// 90.
    /// </summary>
    public class LabelStyle { public int Angle { get; set; } }
    public class Grid { public Color LineColor { get; set; } = Color.Black; }
    public class Axis {
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public Grid MajorGrid { get; } = new Grid();
        /// <summary>
        /// Only AxisX.Interval is read, and it is truncated to a whole number of labels.
        /// AxisY.Interval is ignored, and Draw picks the Y grid step itself.
        /// </summary>
        public double Interval { get; set; }
    }
    public class ChartArea {
        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
    }
    public class Legend { public string Name { get; set; } }
    public class Title { public string Text { get; set; } }
    public class TitleCollection : Collection<Title> {
        public Title Add(string text) { var t = new Title { Text = text }; Add(t); return t; }
    }
    public class DataPoint {
        public string AxisLabel { get; set; }
        public double[] YValues { get; set; }
    }
    public class Series {
        public string Name { get; set; }
        public SeriesChartType ChartType { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; }
        public string XValueMember { get; set; }
        public string YValueMembers { get; set; }
        public List<DataPoint> Points { get; } = new List<DataPoint>();
    }
    public class SeriesCollection : Collection<Series> {
        public Series Add(string name) { var s = new Series { Name = name }; Add(s); return s; }
    }

    public class Chart : Control, ISupportInitialize {
        // Colours of each palette, in the order of ChartColorPalette; None draws in plain defaults.
        static readonly string[] Palettes = {
            "SteelBlue DarkOrange SeaGreen IndianRed SlateGray Goldenrod",
            "BlueViolet MediumOrchid Purple Plum DarkMagenta Thistle",
            "Red Blue Gold Green Magenta DarkTurquoise",
            "CornflowerBlue Coral YellowGreen Orchid Gold MediumTurquoise",
            "Sienna Chocolate Peru SandyBrown Maroon Tan",
            "DarkGoldenrod Olive SaddleBrown DarkKhaki OliveDrab RosyBrown",
            "SlateBlue Brown LightYellow LightCyan Indigo Salmon",
            "Gold Red Orange DarkRed OrangeRed Yellow",
            "DimGray DarkGray Gray Silver Black LightGray",
            "Lavender PeachPuff LemonChiffon MistyRose Honeydew AliceBlue",
            "SkyBlue LightGreen LightPink Khaki Plum LightSalmon",
            "SeaGreen MediumAquamarine SteelBlue DarkCyan CadetBlue MediumSeaGreen",
            "Red Lime Blue Yellow Magenta Cyan",
        };

        /// <summary>
        /// Draw uses only the first area and puts every series in it, whereas the library draws
        /// each area with the series assigned to it.
        /// </summary>
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public List<Legend> Legends { get; } = new List<Legend>();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public TitleCollection Titles { get; } = new TitleCollection();
        public object DataSource { get; set; }
        public ChartColorPalette Palette { get; set; }

        public Chart() {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        public void BeginInit() => SuspendLayout();
        public void EndInit() { ResumeLayout(); Invalidate(); }

        /// <summary>
        /// Accepts only a DataTable source and one column per member. The library also binds other
        /// sources and reads comma-separated column lists in YValueMembers for several Y values.
        /// </summary>
        public void DataBind() {
            var rows = ((DataTable)DataSource).Rows.Cast<DataRow>().ToList();
            foreach (var s in Series) {
                s.Points.Clear();
                s.Points.AddRange(rows.Select(r => new DataPoint { AxisLabel = Convert.ToString(r[s.XValueMember]), YValues = new[] { Convert.ToDouble(r[s.YValueMembers]) } }));
            }
            Invalidate();
        }

        public void SaveImage(string path, ImageFormat format) {
            using (var bmp = new Bitmap(Width, Height)) {
                using (var g = Graphics.FromImage(bmp)) Draw(g);
                bmp.Save(path, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e) => Draw(e.Graphics);

        static bool Stacked(SeriesChartType t) => t == SeriesChartType.StackedArea || t == SeriesChartType.StackedBar || t == SeriesChartType.StackedColumn;

        void Draw(Graphics g) {
            g.Clear(BackColor);
            if (ChartAreas.Count == 0) return;
            g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var font = Font;
            var area = ChartAreas[0];
            var colors = Palettes[(int)Palette].Split(' ').Select(c => Color.FromArgb(Palette == ChartColorPalette.SemiTransparent ? 140 : 255, Color.FromName(c))).ToArray();
            float top = 8, fh = font.Height;
            // All titles are joined into one centred line, whereas the library lays out each Title
            // as a separate element.
            string title = string.Join(" ", Titles.Select(t => t.Text));
            if (title.Length > 0)
                using (var tf = new Font(font.FontFamily, font.Size + 3, FontStyle.Bold)) {
                    var size = g.MeasureString(title, tf);
                    g.DrawString(title, tf, Brushes.Black, (Width - size.Width) / 2, top);
                    top += size.Height + 6;
                }
            float legendW = Legends.Count == 0 || Series.Count == 0 ? 0 : Series.Max(s => g.MeasureString(s.Name, font).Width) + 32;
            for (int k = 0; k < Series.Count && legendW > 0; k++) {
                float x = Width - legendW, y = top + 10 + k * (fh + 4);
                using (var b = new SolidBrush(colors[k % colors.Length])) g.FillRectangle(b, x, y + 2, 14, fh - 4);
                g.DrawString(Series[k].Name, font, Brushes.Black, x + 20, y);
            }

            // Value range: stacked types add up per X label.
            var labels = Series.Count == 0 ? new string[0] : Series[0].Points.Select(p => p.AxisLabel).ToArray();
            int n = Math.Max(labels.Length, 1);
            double min = 0, max = 0;
            var cum = new double[n];
            foreach (var s in Series)
                for (int i = 0; i < s.Points.Count && i < n; i++) {
                    double v = s.Points[i].YValues[0] + (Stacked(s.ChartType) ? cum[i] : 0);
                    if (Stacked(s.ChartType)) cum[i] = v;
                    min = Math.Min(min, v); max = Math.Max(max, v);
                }
            if (max == min) max = min + 1;
            double raw = (max - min) / 5, mag = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / mag;
            double step = (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * mag;
            min = Math.Floor(min / step) * step; max = Math.Ceiling(max / step) * step;

            // Layout: Bar types lay the X labels down the left side, the others under the plot at the label angle.
            bool horizontal = Series.Count > 0 && (Series[0].ChartType == SeriesChartType.Bar || Series[0].ChartType == SeriesChartType.StackedBar);
            float catW = labels.Select(l => g.MeasureString(l, font).Width).DefaultIfEmpty(0).Max();
            float valW = g.MeasureString(max.ToString("G6"), font).Width + 4;
            double angle = area.AxisX.LabelStyle.Angle * Math.PI / 180;
            float left = horizontal ? catW + 10 : valW + 10;
            float bottom = horizontal || angle == 0 ? fh + 10 : (float)(catW * Math.Abs(Math.Sin(angle)) + fh) + 10;
            var plot = new RectangleF(left, top, Width - legendW - 16 - left, Height - top - bottom);
            PointF P(double c, double v) {
                float fc = (float)(c / n), fv = (float)((v - min) / (max - min));
                return horizontal ? new PointF(plot.Left + fv * plot.Width, plot.Bottom - fc * plot.Height)
                                  : new PointF(plot.Left + fc * plot.Width, plot.Bottom - fv * plot.Height);
            }
            RectangleF Box(double c0, double c1, double v0, double v1) {
                PointF a = P(c0, v0), b = P(c1, v1);
                return RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            }

            using (var gx = new Pen(area.AxisX.MajorGrid.LineColor))
            using (var gy = new Pen(area.AxisY.MajorGrid.LineColor)) {
                int every = Math.Max(1, (int)area.AxisX.Interval);
                for (int i = 0; i < labels.Length; i += every) {
                    g.DrawLine(gx, P(i + 0.5, min), P(i + 0.5, max));
                    var at = P(i + 0.5, min);
                    float w = g.MeasureString(labels[i], font).Width;
                    if (horizontal) g.DrawString(labels[i], font, Brushes.Black, at.X - w - 4, at.Y - fh / 2);
                    else if (angle == 0) g.DrawString(labels[i], font, Brushes.Black, at.X - w / 2, at.Y + 4);
                    else {
                        g.TranslateTransform(at.X, at.Y + 4);
                        g.RotateTransform(area.AxisX.LabelStyle.Angle);
                        g.DrawString(labels[i], font, Brushes.Black, -w, -fh / 2);
                        g.ResetTransform();
                    }
                }
                for (double v = min; v <= max + step / 2; v += step) {
                    g.DrawLine(gy, P(0, v), P(n, v));
                    var at = P(0, v);
                    string text = v.ToString("G6");
                    float w = g.MeasureString(text, font).Width;
                    if (horizontal) g.DrawString(text, font, Brushes.Black, at.X - w / 2, at.Y + 4);
                    else g.DrawString(text, font, Brushes.Black, at.X - w - 4, at.Y - fh / 2);
                }
                g.DrawLine(Pens.Gray, P(0, min), P(n, min));
                g.DrawLine(Pens.Gray, P(0, min), P(0, max));
            }

            // Series: clustered types share each X slot side by side, stacked types pile on cum.
            cum = new double[n];
            var clustered = Series.Where(s => s.ChartType == SeriesChartType.Column || s.ChartType == SeriesChartType.Bar).ToList();
            for (int k = 0; k < Series.Count; k++) {
                var s = Series[k];
                int m = Math.Min(s.Points.Count, n);
                var y = s.Points.Take(m).Select(p => p.YValues[0]).ToArray();
                var pts = y.Select((v, i) => P(i + 0.5, v)).ToArray();
                using (var fill = new SolidBrush(colors[k % colors.Length]))
                using (var border = new Pen(s.BorderColor, s.BorderWidth))
                using (var line = new Pen(fill.Color, s.BorderWidth)) {
                    switch (s.ChartType) {
                        case SeriesChartType.Column:
                        case SeriesChartType.Bar:
                            double bw = 0.8 / clustered.Count, c0 = 0.1 + clustered.IndexOf(s) * bw;
                            for (int i = 0; i < m; i++) Bar(g, Box(i + c0, i + c0 + bw, 0, y[i]), fill, border);
                            break;
                        case SeriesChartType.StackedColumn:
                        case SeriesChartType.StackedBar:
                            for (int i = 0; i < m; i++) { Bar(g, Box(i + 0.2, i + 0.8, cum[i], cum[i] + y[i]), fill, border); cum[i] += y[i]; }
                            break;
                        case SeriesChartType.StackedArea:
                            if (m < 2) break;
                            var upper = y.Select((v, i) => P(i + 0.5, cum[i] + v)).ToArray();
                            var poly = upper.Concat(Enumerable.Range(0, m).Reverse().Select(i => P(i + 0.5, cum[i]))).ToArray();
                            g.FillPolygon(fill, poly);
                            g.DrawLines(border, upper);
                            for (int i = 0; i < m; i++) cum[i] += y[i];
                            break;
                        case SeriesChartType.Line:
                            if (m > 1) g.DrawLines(line, pts);
                            break;
                        case SeriesChartType.Spline:
                            if (m > 1) g.DrawCurve(line, pts);
                            break;
                        case SeriesChartType.StepLine:
                            if (m > 1) g.DrawLines(line, pts.SelectMany((p, i) => i == 0 ? new[] { p } : new[] { new PointF(p.X, pts[i - 1].Y), p }).ToArray());
                            break;
                        default:
                            foreach (var p in pts) { g.FillEllipse(fill, p.X - 4, p.Y - 4, 8, 8); g.DrawEllipse(border, p.X - 4, p.Y - 4, 8, 8); }
                            break;
                    }
                }
            }
        }

        static void Bar(Graphics g, RectangleF r, Brush fill, Pen border) {
            g.FillRectangle(fill, r);
            g.DrawRectangle(border, r.X, r.Y, r.Width, r.Height);
        }
    }
}
