/*
 * Opens form_Chart on a two-row table, finds its controls by name and checks the chart it draws:
 * title, series, labels, values, palette, label angle and borders. Picking another type or theme
 * must redraw in place. The save button writes a JPEG to the path typed into its file dialog by
 * Dialogs.Answer. The close button disposes the form but leaves the chosen type and theme in its
 * fields.
 */
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using LunchBox;
using Xunit;

/// <summary>
/// Shares the WinForms collection with MlTrainerTests, so xUnit runs the two classes one after the
/// other; Dialogs answers whatever modal form is open, and dialogs from both at once could be
/// answered by the wrong test.
/// </summary>
[Collection("WinForms")]
public class ChartTests
{
  /// <summary>
  /// The asserts expect the table's name as the chart title, each number column as a series and the
  /// text column's values as the point labels.
  /// </summary>
  static form_Chart Open(string theme, string type)
  {
    var table = new DataTable("Fruit");
    table.Columns.Add("Month");
    table.Columns.Add("Apples", typeof(double));
    table.Columns.Add("Pears", typeof(double));
    table.Rows.Add("Jan", 3, 10);
    table.Rows.Add("Feb", 5, 8);
    var form = new form_Chart(table, theme, type);
    form.Show();
    return form;
  }

  /// <summary>
  /// The search includes nested controls; Single fails the test if no control, or more than one,
  /// has the name.
  /// </summary>
  static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

  [Fact]
  public void ChartsTheTableAndRedrawsOnAnotherTypeOrTheme()
  {
    using (var form = Open("Berry", "Column"))
    {
      var chart = Find<Chart>(form, "Chart_Grasshopper");
      Assert.Equal("Fruit", chart.Titles.Single().Text);
      Assert.Equal(new[] { "Apples", "Pears" }, chart.Series.Select(s => s.Name));
      Assert.Equal(new[] { "Jan", "Feb" }, chart.Series[1].Points.Select(p => p.AxisLabel));
      // Series 1 is Pears, so its values are the Pears column: 10 for Jan, 8 for Feb.
      Assert.Equal(new[] { 10.0, 8.0 }, chart.Series[1].Points.Select(p => p.YValues[0]));
      Assert.Equal(ChartColorPalette.Berry, chart.Palette);
      // Setting SelectedItem raises the selection change, and the asserts below expect that alone
      // to redraw the chart.
      Find<ComboBox>(form, "ComboBox_Type").SelectedItem = "Line";
      Find<ComboBox>(form, "ComboBox_Theme").SelectedItem = "Fire";
      Assert.All(chart.Series, s => Assert.Equal(SeriesChartType.Line, s.ChartType));
      Assert.Equal(ChartColorPalette.Fire, chart.Palette);
      // The redraw replaces the two series rather than adding more.
      Assert.Equal(2, chart.Series.Count);
    }
  }

  /// <summary>
  /// Bar kinds keep labels level (angle 0) and the others turn them to -60; only Step Line and
  /// Spline get 2-wide borders; the Stacked Area row expects no palette and the Pie row a Point
  /// series.
  /// </summary>
  [Theory]
  [InlineData("Bar", "Berry", SeriesChartType.Bar, ChartColorPalette.Berry, 0, 1, "White")]
  [InlineData("Stacked Bar", "Excel", SeriesChartType.StackedBar, ChartColorPalette.Excel, 0, 1, "DarkGray")]
  [InlineData("Step Line", "Semi-Transparent", SeriesChartType.StepLine, ChartColorPalette.SemiTransparent, -60, 2, "DarkGray")]
  [InlineData("Spline", "Light", SeriesChartType.Spline, ChartColorPalette.Light, -60, 2, "DarkGray")]
  [InlineData("Point", "Sea Green", SeriesChartType.Point, ChartColorPalette.SeaGreen, -60, 1, "DarkGray")]
  [InlineData("Stacked Area", "Plaid", SeriesChartType.StackedArea, ChartColorPalette.None, -60, 1, "White")]
  [InlineData("Pie", "Earth Tones", SeriesChartType.Point, ChartColorPalette.EarthTones, -60, 1, "DarkGray")]
  public void TypeAndThemeSetSeriesPaletteAndLabels(string type, string theme, SeriesChartType chartType, ChartColorPalette palette, int angle, int width, string border)
  {
    using (var form = Open(theme, type))
    {
      var chart = Find<Chart>(form, "Chart_Grasshopper");
      Assert.Equal(palette, chart.Palette);
      Assert.Equal(angle, chart.ChartAreas[0].AxisX.LabelStyle.Angle);
      Assert.Equal(2, chart.Series.Count);
      Assert.All(chart.Series, s =>
      {
        Assert.Equal(chartType, s.ChartType);
        Assert.Equal(width, s.BorderWidth);
        Assert.Equal(Color.FromName(border), s.BorderColor);
        Assert.Equal(2, s.Points.Count);
      });
    }
  }

  [Theory]
  [InlineData(true)]
  [InlineData(false)]
  public void SaveChartWritesTheJpegWhereTheDialogSays(bool accept)
  {
    string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(dir);
    string path = Path.Combine(dir, "chart.jpeg");
    using (var form = Open("Pastel", "Stacked Column"))
    {
      var messages = Dialogs.Answer(accept ? path : null, () => Find<Button>(form, "Button_SaveChart").PerformClick());
      if (accept)
      {
        // The accepted save must raise exactly one message box, naming the path.
        Assert.Equal(new[] { "File saved to " + path }, messages);
        using (var image = Image.FromFile(path))
        {
          Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
          // The format is read from the file's contents, not its extension, and the image must
          // match the chart control's size.
          Assert.Equal(Find<Chart>(form, "Chart_Grasshopper").Size, image.Size);
        }
      }
      else
      {
        Assert.Empty(messages);
        // The directory is new and random, so an empty listing shows the cancelled save wrote
        // nothing.
        Assert.Empty(Directory.GetFiles(dir));
      }
    }
    Directory.Delete(dir, true);
  }

  [Fact]
  public void CloseHandsBackTheChosenTypeAndTheme()
  {
    // No using block: the close button is expected to dispose the form itself.
    var form = Open("Plaid", "Column");
    // The theme box starts with nothing selected, although Plaid was passed in.
    Assert.Null(Find<ComboBox>(form, "ComboBox_Theme").SelectedItem);
    Find<ComboBox>(form, "ComboBox_Type").SelectedItem = "Stacked Column";
    Find<ComboBox>(form, "ComboBox_Theme").SelectedItem = "Pastel";
    Find<Button>(form, "Button_Close").PerformClick();
    Assert.True(form.IsDisposed);
    // The fields are read after disposal, so they must still hold the last choices.
    Assert.Equal("Stacked Column", form._type);
    Assert.Equal("Pastel", form._theme);
  }
}
