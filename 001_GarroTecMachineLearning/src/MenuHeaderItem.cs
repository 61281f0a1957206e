using System.Windows.Forms;

namespace GarroTec.MachineLearning.Components
{
    // A header line in a context menu: a label, not a clickable item.
    public class MenuHeaderItem : ToolStripLabel { }
}
