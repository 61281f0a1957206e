using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

/// <summary>The host's part: gives inputs, solves, reads outputs.</summary>
static class Host
{
  /// <summary>Gives input i its value (a list for an IEnumerable other than a string; null leaves it empty) and solves.</summary>
  public static T Solve<T>(T component, params object[] inputs) where T : GH_Component
  {
    for (int i = 0; i < inputs.Length; i++)
    {
      IGH_Param param = component.Params.Input[i];
      param.ClearData();
      if (inputs[i] is IEnumerable list && !(inputs[i] is string)) param.AddVolatileDataList(new GH_Path(0), list);
      else if (inputs[i] != null) param.AddVolatileData(new GH_Path(0), 0, inputs[i]);
    }
    component.ExpireSolution(true);
    return component;
  }

  /// <summary>The component's context menu, as the host builds it.</summary>
  public static List<ToolStripMenuItem> Menu(GH_DocumentObject obj)
  {
    var menu = new ToolStripDropDown();
    obj.AppendAdditionalMenuItems(menu);
    return menu.Items.OfType<ToolStripMenuItem>().ToList();
  }

  /// <summary>Clicks the menu item with this text.</summary>
  public static void Click(GH_DocumentObject obj, string text) => Menu(obj).Single(i => i.Text == text).PerformClick();

  /// <summary>The raw values of output i.</summary>
  public static List<object> Out(GH_Component component, int i) =>
    component.Params.Output[i].VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList();
}
