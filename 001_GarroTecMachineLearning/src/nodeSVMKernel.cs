/*
 * Classifies test data with a trained kernel SVM and provides an integer parameter that lets the
 * user pick a kernel type from a context menu. The tester component reads a wrapped SVM and a list
 * of codified data items. It builds a DataTable with one column per item and one row per data
 * index, and encodes that table with the SVM's stored codebook. It then turns the table into
 * vectors and outputs 0/1 decisions plus one probability branch per row. The parameter keeps its
 * kernel choice in a field, copies it to its parent component and to its persistent data, and
 * saves it with the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Accord.MachineLearning;
using Grasshopper.Kernel.Types;
using System.Linq;
using GarroTec.MachineLearning.Properties;
using GarroTec.MachineLearning.Classes;
using System.Windows.Forms;
using Grasshopper.Kernel.Parameters;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using GarroTec.MachineLearning.Components;
using Grasshopper.Kernel.Special;
using System.Data;
using Accord.Statistics;
using Accord.Statistics.Filters;
using Accord.Math;

namespace GarroTec.MachineLearning
{
  public class nodeSVMKernelTester : GH_Component
  {
    public nodeSVMKernelTester() : base("Kernel SVM Tester", "SVM Tester", "This component tests an kernel-based Support Vector Machine (SVM) classifier.", "LunchBoxML", "Accord.net") { }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    public override Guid ComponentGuid => new Guid("6d78b308-bcfd-4821-9365-aea5cfd9178b");
    protected override Bitmap Icon => Resources.PG_ML_SVM_Tester;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Support Vector Machine", "SVM", "The Support Vector Machine to test.", GH_ParamAccess.item);
      pManager.AddGenericParameter("Test Input Data", "Input", "Test input data to classify.", GH_ParamAccess.list);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Classifications", "Classifications", "Classifications based on input data.", GH_ParamAccess.list);
      pManager.AddNumberParameter("Probabilties", "Probabilties", "Probabilty that an input vector belongs to its predicted classification.", GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<GH_ObjectWrapper> testdata = new List<GH_ObjectWrapper>();
      GH_ObjectWrapper svm = new GH_ObjectWrapper();

      DataTree<double> probabilityTree = new DataTree<double>();

      double[][] testVectors;

      List<string> cols = new List<string>();
      List<string> filters = new List<string>();

      // Both the SVM and the test list must be present; otherwise the solve sets no outputs.
      if (DA.GetData(0, ref svm) && DA.GetDataList(1, testdata))
      {
        try
        {
          SVMWrapper svmWrapper = svm.Value as SVMWrapper;

          DataTable inputData = new DataTable("Data");
          // One label per input item; passed to ToJagged, it selects the columns and fixes their
          // order in each vector.
          string[] columns = new string[testdata.Count];

          // Columns must exist before populateRows adds rows, because each row's values are
          // matched to the columns by position.
          populateColumns(ref inputData, ref columns, ref cols, testdata);
          populateRows(ref inputData, testdata);

          Codification codeBook = svmWrapper.codebook;

          // Reusing the codebook from the SVM wrapper encodes category strings here with the same
          // codes the SVM was given, so test vectors line up with its inputs.
          DataTable codedData = codeBook.Apply(inputData);
          testVectors = codedData.ToJagged<double>(columns);

          // Get the predicted classes and probabilities
          bool[] prediction = svmWrapper.svm.Decide(testVectors);   
          // ToZeroOne maps each true decision to 1 and each false decision to 0.
          int[] classifications = prediction.ToZeroOne();
          double[][] probabilities = svmWrapper.svm.Probabilities(testVectors);

          int g = 0;
          foreach(double[] item in probabilities)
          {
            // Row g of the test data gets branch {g}, so the first row's probabilities land in {0}
            // and the second row's in {1}.
            GH_Path path = new GH_Path(g);

            for (int i = 0; i < item.Length; i++)
            {
              double val = item[i];
              // NaN probabilities are written as 0 so the output tree holds only numbers.
              if (double.IsNaN(val))
                val = 0;
              probabilityTree.Insert(val, path, i);
            }

            g++;
          }

          DA.SetDataList(0, classifications.ToList());
          DA.SetDataTree(1, probabilityTree);
        }
        catch (InvalidCastException e)
        {
          // Runtime message
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
        }
      }
    }
    /// <summary>
    /// Each column's type is set by the item's first value: "3.5" parses as a double and gives a
    /// double column, while "red" gives a string column. Item.Data therefore needs at least one
    /// entry. Labels of Ordinal, CategoricalBaseline and Categorical items are collected in
    /// filters.
    /// </summary>
    private void populateColumns(ref DataTable table, ref string[] columns, ref List<string> filters, List<GH_ObjectWrapper> inputs)
    {
      double temp = 0.00;

      for (int i = 0; i < inputs.Count; i++)
      {
        // get the codify item from the input
        clsCodifyDataItem item = inputs[i].Value as clsCodifyDataItem;
        // get the variable type
        CodificationVariableType type = item.VariableType;

        if (double.TryParse(item.Data[0], out temp))
        {
          table.Columns.Add(item.Label, typeof(double));
        }
        else
        {
          table.Columns.Add(item.Label, typeof(string));
        }

        columns[i] = item.Label;

        if (type == CodificationVariableType.Ordinal || type == CodificationVariableType.CategoricalBaseline || type == CodificationVariableType.Categorical)
        {
          filters.Add(item.Label);
        }
      }
    }
    /// <summary>
    /// Transposes the items into rows: value j of item i goes to branch {j} at index i. For
    /// example, items A=[1,2] and B=["x","y"] give rows [1,"x"] and [2,"y"], added in branch order.
    /// </summary>
    private void populateRows(ref DataTable table, List<GH_ObjectWrapper> inputs)
    {

      DataTree<object> branches = new DataTree<object>();

      for (int i = 0; i < inputs.Count; i++)
      {
        // get the codify item from the input
        clsCodifyDataItem item = inputs[i].Value as clsCodifyDataItem;

        // insert columns of the datatree
        for (int j = 0; j < item.Data.Count; j++)
        {
          GH_Path path = new GH_Path(j);
          branches.Insert(item.Data[j], path, i);
        }
      }

      for (int k = 0; k < branches.BranchCount; k++)
      {
        table.Rows.Add(branches.Branches[k].ToArray());
      }
    }
  }

  public class SVMKernelType_Param : Grasshopper.Kernel.Parameters.Param_Integer
  {
    public SVMKernelType KernelType
    {
      get { return m_kernelType; }
      set { m_kernelType = value; }
    }

    /// <summary>
    /// Linear is used until a menu click or a saved value changes it.
    /// </summary>
    private SVMKernelType m_kernelType = SVMKernelType.Linear;

    public override GH_Exposure Exposure => GH_Exposure.hidden;
    public override Guid ComponentGuid => new Guid("b83f4fbe-99c3-4263-a84d-34124e2e83ef");

    public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
    {
      // The parent component is cast to nodeSVMKernelTrainer and its ShowMenu flag controls the
      // menu.
      var currComponent = Attributes.Parent.DocObject as nodeSVMKernelTrainer;

      Menu_AppendSeparator(menu);
      var headerMsg = new MenuHeaderItem();
      headerMsg.Text = "Kernel Type";
      headerMsg.Font = GH_FontServer.StandardItalic;
      if (!currComponent.ShowMenu)
        headerMsg.Enabled = false;
      else
        headerMsg.Enabled = true;
      menu.Items.Add(headerMsg);

      // Create a menu for each kernel type
      for (int i = 0; i < 5; i++)
      {


        // One entry is made for each enum value from 0 to 4. Entries are enabled only when
        // ShowMenu is true and checked only for the current KernelType. The Tag holds the enum
        // value that MenuItem_Clicked reads back.
        ToolStripMenuItem item = Menu_AppendItem(menu, ((SVMKernelType)i).ToString(), MenuItem_Clicked, currComponent.ShowMenu, currComponent.ShowMenu && ((int)KernelType == i));
        item.Tag = (SVMKernelType)i;
      }
    }
    private void MenuItem_Clicked(Object sender, EventArgs e)
    {
      if (sender is ToolStripMenuItem)
      {
        ToolStripMenuItem item = sender as ToolStripMenuItem;
        KernelType = (SVMKernelType)item.Tag;

        var currComponent = Attributes.Parent.DocObject as nodeSVMKernelTrainer;
        // The parent's integer field and the first persistent value are both updated, so the
        // component and the parameter's output agree. ExpireSolution(true) then recomputes with
        // the new kernel.
        currComponent.SVMKernelTypeInt = (int)KernelType;      

        PersistentData[0][0].Value = (int)KernelType;
        ExpireSolution(true);
      }
    }
    public override bool Write(GH_IWriter writer)
    {
      // The key must match the one Read looks up.
      writer.SetInt32("m_SVMKernelType", (int)KernelType);

      return base.Write(writer);
    }
    public override bool Read(GH_IReader reader)
    {
      int val = 0;

      // Get KernelType value
      if (reader.TryGetInt32("m_SVMKernelType", ref val))
      {
        // When the key is absent, KernelType keeps its Linear default.
        KernelType = (SVMKernelType)val;
      }

      return base.Read(reader);
    }
  }
}
