using System;
using System.Data;
using LunchBox;

/// <summary>Opens the chart window on a small table, as a chart component would, and prints the choices it hands back.</summary>
static class ChartExample
{
  public static void Run()
  {
    var table = new DataTable("Daylight hours");
    table.Columns.Add("Month");
    table.Columns.Add("Oslo", typeof(double));
    table.Columns.Add("Rome", typeof(double));
    string[] months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
    double[] oslo = { 6.5, 9, 11.8, 14.6, 17.4, 18.8, 18, 15.8, 12.9, 10, 7.3, 6 };
    double[] rome = { 9.5, 10.5, 11.9, 13.3, 14.6, 15.2, 14.9, 13.8, 12.4, 11, 9.8, 9.2 };
    for (int i = 0; i < months.Length; i++) table.Rows.Add(months[i], oslo[i], rome[i]);
    using (var form = new form_Chart(table, "Berry", "Column"))
    {
      form.ShowDialog();
      Console.WriteLine("Chart type: " + form._type + ", theme: " + form._theme);
    }
  }
}
