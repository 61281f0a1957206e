using System;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using LunchBox.Nodes.Utility;

/// <summary>
/// Does the host's part: creates every component of both plug-ins and lists it, then solves
/// Encrypt Text on the given text and passphrase and hands its output to Decrypt Text.
/// With "chart" it opens the chart window instead.
/// </summary>
static class Program
{
  [STAThread]
  static int Main(string[] args)
  {
    if (args.Length > 0 && args[0] == "chart")
    {
      ChartExample.Run();
      return 0;
    }
    if (args.Length < 2)
    {
      Console.WriteLine("usage: example TEXT PASSPHRASE | example chart");
      return 1;
    }
    var assemblies = new[] { typeof(EncryptString).Assembly, typeof(GarroTec.MachineLearning.nodeSVMKernelTester).Assembly };
    foreach (Type type in assemblies.SelectMany(a => a.GetTypes()).Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract).OrderBy(t => t.FullName))
    {
      var component = (GH_Component)Activator.CreateInstance(type);
      var icon = component.Icon_24x24;
      Console.WriteLine($"{component.Category} / {component.SubCategory} / {component.Name}: icon {(icon == null ? "none" : icon.Width + "x" + icon.Height)}");
    }

    string cipher = Solve(new EncryptString(), args[0], args[1]);
    Console.WriteLine("Encrypted: " + cipher);
    Console.WriteLine("Decrypted: " + Solve(new DecryptString(), cipher, args[1]));
    return 0;
  }

  static string Solve(GH_Component component, string text, string passphrase)
  {
    component.Params.Input[0].AddVolatileData(new GH_Path(0), 0, text);
    component.Params.Input[1].AddVolatileData(new GH_Path(0), 0, passphrase);
    component.ExpireSolution(true);
    foreach (string error in component.RuntimeMessages(GH_RuntimeMessageLevel.Error)) Console.WriteLine("Error: " + error);
    return component.Params.Output[0].VolatileData.AllData(true).FirstOrDefault()?.ScriptVariable() as string;
  }
}
