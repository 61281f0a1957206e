/*
 * Draws a DataTable as a chart whose first column gives the X values and each later column one
 * series, and lets the user switch chart type and color palette and save the chart as a JPEG. The
 * constructor fills both drop-downs and preselects the passed theme and type. Load and every
 * drop-down change call RefreshChart, which rebuilds the whole chart from the table and the
 * current selections. The Close button copies the selections into the public _theme and _type
 * fields so a caller can read them after the form closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Rhino;

namespace LunchBox {
    public partial class form_Chart
    {
        /// <summary>
        /// Read again by every RefreshChart; column 0 is the X column and columns 1 onward each
        /// become a series.
        /// </summary>
        private DataTable _datatable;
        /// <summary>
        /// Holds the theme passed to the constructor, replaced by the selected theme only when the
        /// Close button is used; closing the window any other way leaves the initial value.
        /// </summary>
        public string _theme;
        /// <summary>
        /// Same rule as _theme, for the chart type.
        /// </summary>
        public string _type;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls and wires the
        /// SelectedIndexChanged handlers the lines below rely on.
        /// </summary>
        public form_Chart(DataTable dt, string th, string tp)
        {
            InitializeComponent();
            _datatable = dt;
            _theme = th;
            _type = tp;
            ComboBox_Theme.Items.Clear();
            ComboBox_Theme.Items.Add("Berry");
            ComboBox_Theme.Items.Add("Bright");
            ComboBox_Theme.Items.Add("Bright Pastel");
            ComboBox_Theme.Items.Add("Chocolate");
            ComboBox_Theme.Items.Add("Earth Tones");
            ComboBox_Theme.Items.Add("Excel");
            ComboBox_Theme.Items.Add("Fire");
            ComboBox_Theme.Items.Add("Grayscale");
            ComboBox_Theme.Items.Add("Light");
            ComboBox_Theme.Items.Add("Pastel");
            ComboBox_Theme.Items.Add("Sea Green");
            ComboBox_Theme.Items.Add("Semi-Transparent");
            // Selection matches by item equality, so th must equal a listed name exactly, for
            // example "Sea Green". A match changes the selection and already runs RefreshChart
            // here, before the type list exists. With no match nothing is selected, and
            // RefreshChart falls back to ChartColorPalette.None.
            ComboBox_Theme.SelectedItem = _theme;
            ComboBox_Type.Items.Clear();
            ComboBox_Type.Items.Add("Bar");
            ComboBox_Type.Items.Add("Column");
            ComboBox_Type.Items.Add("Line");
            ComboBox_Type.Items.Add("Point");
            ComboBox_Type.Items.Add("Spline");
            ComboBox_Type.Items.Add("Stacked Area");
            ComboBox_Type.Items.Add("Stacked Column");
            ComboBox_Type.Items.Add("Stacked Bar");
            ComboBox_Type.Items.Add("Step Line");
            // As with the theme, a matching tp triggers a redraw; an unmatched one leaves no
            // selection, which RefreshChart draws as Point.
            ComboBox_Type.SelectedItem = _type;
            // Replaces the underscore-prefixed Name values the designer assigned with the property
            // names.
            Button_Close.Name = "Button_Close";
            Button_SaveChart.Name = "Button_SaveChart";
            ComboBox_Type.Name = "ComboBox_Type";
            ComboBox_Theme.Name = "ComboBox_Theme";
        }

        /// <summary>
        /// Redraws once the form loads, when both drop-downs hold their final selections.
        /// </summary>
        private void form_Chart_Load(object sender, EventArgs e) => RefreshChart();

        private void ComboBox_Theme_Changed(object sender, EventArgs e) => RefreshChart();

        private void ComboBox_Type_SelectedIndexChanged(object sender, EventArgs e) => RefreshChart();

        /// <summary>
        /// Asks clsFileDialogs for a path, passing a default name, extension and filter by
        /// reference.
        /// </summary>
        private void Button_SaveChart_Click(object sender, EventArgs e) {
            try {
                var fileDialogs = new clsFileDialogs();
                string InitialName;
                string defaultExtensions;
                string fileTypes;
                InitialName = "Image";
                defaultExtensions = ".jpeg";
                fileTypes = "JPEG Image Format | *.jpeg";
                string filePath = fileDialogs.SaveFile(ref InitialName, ref defaultExtensions, ref fileTypes);
                // A null path skips saving. A failure while saving shows its message instead of the
                // confirmation.
                if (filePath != null) {
                    // Always writes JPEG data, whatever extension the chosen path ends with.
                    Chart_Grasshopper.SaveImage(filePath, ImageFormat.Jpeg);
                    MessageBox.Show("File saved to " + filePath);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void Button_Close_Click(object sender, EventArgs e) {
            // The cast yields null when nothing is selected.
            _type = (string)ComboBox_Type.SelectedItem;
            _theme = (string)ComboBox_Theme.SelectedItem;
            Close();
        }

        /// <summary>
        /// Every call rebuilds the titles, series and formatting from scratch. A failure can leave
        /// the chart partly built, and shows its message.
        /// </summary>
        private void RefreshChart() {
            // Any exception below stops the rebuild at that step and is shown in a message box.
            try {
                DataTable dt = _datatable;
                // Clear chart
                Chart_Grasshopper.Visible = true;
                Chart_Grasshopper.Titles.Clear();
                Chart_Grasshopper.Series.Clear();
                // Binding the table here lets DataBind at the end read the X and Y members set on
                // each series.
                Chart_Grasshopper.DataSource = dt;
                // Chart Type
                SeriesChartType chartType = SeriesChartType.Point;
                // Equals(object, object) compares the selected item with each name. A null
                // selection or an unlisted name matches no branch and keeps Point.
                if (Equals(ComboBox_Type.SelectedItem, "Bar")) {
                    chartType = SeriesChartType.Bar;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Column")) {
                    chartType = SeriesChartType.Column;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Step Line")) {
                    chartType = SeriesChartType.StepLine;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Line")) {
                    chartType = SeriesChartType.Line;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Point")) {
                    chartType = SeriesChartType.Point;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Stacked Area")) {
                    chartType = SeriesChartType.StackedArea;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Stacked Column")) {
                    chartType = SeriesChartType.StackedColumn;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Stacked Bar")) {
                    chartType = SeriesChartType.StackedBar;
                }
                else if (Equals(ComboBox_Type.SelectedItem, "Spline")) {
                    chartType = SeriesChartType.Spline;
                }
                // Theme
                ChartColorPalette theme = ChartColorPalette.None;
                // With no theme selected, theme stays None and the chart keeps its own default
                // colors.
                if (Equals(ComboBox_Theme.SelectedItem, "Berry")) {
                    theme = ChartColorPalette.Berry;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Bright")) {
                    theme = ChartColorPalette.Bright;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Bright Pastel")) {
                    theme = ChartColorPalette.BrightPastel;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Chocolate")) {
                    theme = ChartColorPalette.Chocolate;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Earth Tones")) {
                    theme = ChartColorPalette.EarthTones;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Excel")) {
                    theme = ChartColorPalette.Excel;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Fire")) {
                    theme = ChartColorPalette.Fire;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Grayscale")) {
                    theme = ChartColorPalette.Grayscale;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Light")) {
                    theme = ChartColorPalette.Light;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Pastel")) {
                    theme = ChartColorPalette.Pastel;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Sea Green")) {
                    theme = ChartColorPalette.SeaGreen;
                }
                else if (Equals(ComboBox_Theme.SelectedItem, "Semi-Transparent")) {
                    theme = ChartColorPalette.SemiTransparent;
                }
                Chart_Grasshopper.Palette = theme;
                // Alter X/Y display for bar and stacked bar
                if (Equals(ComboBox_Type.SelectedItem, "Bar") || Equals(ComboBox_Type.SelectedItem, "Stacked Bar")) {
                    // Bar types lay categories along the vertical axis, so labels stay level;
                    // other types tilt them to -60 degrees so they fit. Interval 1 in both
                    // branches labels every category.
                    Chart_Grasshopper.ChartAreas[0].AxisX.LabelStyle.Angle = 0;
                    Chart_Grasshopper.ChartAreas[0].AxisX.Interval = 1d;
                }
                else {
                    Chart_Grasshopper.ChartAreas[0].AxisX.LabelStyle.Angle = -60;
                    Chart_Grasshopper.ChartAreas[0].AxisX.Interval = 1d;
                }

                // Add Title
                Chart_Grasshopper.Titles.Add(_datatable.TableName);

                // Add Gridlines
                Chart_Grasshopper.ChartAreas[0].AxisX.MajorGrid.LineColor = Color.LightGray;
                // Only the major grid lines of the first chart area are recolored.
                Chart_Grasshopper.ChartAreas[0].AxisY.MajorGrid.LineColor = Color.LightGray;

                // Add Series (loop does not include ID)
                int i = 0;
                // n is the index of the last series, one less than the number of Y columns. A
                // table with 4 columns gives n = 2, so i runs 0, 1, 2 and draws columns 1 to 3. A
                // table with one column gives n = -1, and no series is added.
                int n = _datatable.Columns.Count - 2;
                while (i <= n) {
                    // Set new series
                    Chart_Grasshopper.Series.Add("Series" + i);
                    // Connect data
                    Chart_Grasshopper.Series[i].Name = dt.Columns[i + 1].ToString();
                    Chart_Grasshopper.Series[i].ChartType = chartType;
                    // Borders start white and turn DarkGray for the Light, Excel and
                    // SemiTransparent palettes and for Point charts.
                    Chart_Grasshopper.Series[i].BorderColor = Color.White;
                    if (theme == ChartColorPalette.Light | 
                        theme == ChartColorPalette.Excel | 
                        theme == ChartColorPalette.SemiTransparent) {
                        Chart_Grasshopper.Series[i].BorderColor = Color.DarkGray;
                    }
                    if (chartType == SeriesChartType.Point) {
                        Chart_Grasshopper.Series[i].BorderColor = Color.DarkGray;
                    }
                    if (theme == ChartColorPalette.Light | 
                        theme == ChartColorPalette.Excel | 
                        theme == ChartColorPalette.SemiTransparent) {
                        Chart_Grasshopper.Series[i].BorderColor = Color.DarkGray;
                    }
                    // Format Charts
                    if (chartType == SeriesChartType.Line | 
                        chartType == SeriesChartType.Spline | 
                        chartType == SeriesChartType.StepLine) {
                        // Line, Spline and StepLine draw their lines with the border width, so
                        // they get 2 pixels; the other types get 1.
                        Chart_Grasshopper.Series[i].BorderWidth = 2;
                    }
                    else {
                        Chart_Grasshopper.Series[i].BorderWidth = 1;
                    }
                    Chart_Grasshopper.Series[i].BorderDashStyle = ChartDashStyle.Solid;
                    // Every series shares column 0 as X and takes its Y from column i + 1,
                    // matching the name given at the top of the loop.
                    Chart_Grasshopper.Series[i].XValueMember = dt.Columns[0].ToString();
                    Chart_Grasshopper.Series[i].YValueMembers = dt.Columns[i + 1].ToString();
                    i += 1;
                }
                // Must follow the loop: DataBind builds the points from DataSource using each
                // series' members.
                Chart_Grasshopper.DataBind();
                // Shows the chart again after a successful rebuild; a failure before this line
                // skips it and leaves the partly built chart on screen.
                Chart_Grasshopper.Visible = true;
            }
            catch (Exception ex) {
                // Shows the failure's message instead of redrawing.
                MessageBox.Show(ex.Message);
            }
        }
    }
}
