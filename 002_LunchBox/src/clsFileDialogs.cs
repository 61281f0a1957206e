using System.Windows.Forms;

namespace LunchBox
{
  /// <summary>
  /// File dialogs for the chart window.
  /// </summary>
  public class clsFileDialogs
  {
    /// <summary>
    /// Shows a save dialog with the given name, extension and filter; gives the chosen path, or null when cancelled.
    /// </summary>
    public string SaveFile(ref string initialName, ref string defaultExtension, ref string fileTypes)
    {
      using (var dialog = new SaveFileDialog { FileName = initialName, DefaultExt = defaultExtension, Filter = fileTypes, AddExtension = true })
        return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
    }
  }
}
