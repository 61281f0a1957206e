/*
 * Trains a two-class kernel support vector machine. Each solve reads a list of codify items (one
 * column each) and a list of integer labels, and builds a DataTable from them. A Codification
 * turns the table's text into integer codes, and the coded rows are read as double arrays. The
 * code then picks a kernel by number, learns by sequential minimal optimization and calibrates
 * probabilities on the same rows. The machine and its codebook leave together in one SVMWrapper,
 * so the codes learned here travel with the machine.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Accord.MachineLearning;
using Accord.Math;
using Accord.Statistics.Filters;
using Accord.Statistics.Kernels;
using GarroTec.MachineLearning.Classes;
using GarroTec.MachineLearning.Properties;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace GarroTec.MachineLearning
{
  public class nodeSVMKernelTrainer : GH_Component
  {
    public nodeSVMKernelTrainer() : base("Kernel SVM Trainer", "SVM Trainer", "This component trains a kernel-based Support Vector Machine (SVM) classifier.", "LunchBoxML", "Accord.net") { }

    public override GH_Exposure Exposure => GH_Exposure.secondary;
    public override Guid ComponentGuid => new Guid("3f0c5d7e-8a61-4b2e-9d47-51c2a9e6b813");
    protected override Bitmap Icon => Resources.PG_ML_SVM_Trainer;

    // The kernel input takes its value from its own menu only while nothing else feeds it.
    public bool ShowMenu => Params.Input[2].SourceCount == 0;
    // The chosen kernel's number (SVMKernelType), set by the menu and by each solve from the input.
    public int SVMKernelTypeInt;

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Training Input Data", "Input", "Training data, one codify item per column.", GH_ParamAccess.list);
      pManager.AddIntegerParameter("Labels", "Labels", "The class of each row: 0 or 1.", GH_ParamAccess.list);
      var kernel = new SVMKernelType_Param();
      // Persistent data of 0 makes Linear the kernel whenever no wire feeds this input.
      kernel.SetPersistentData(0);
      pManager.AddParameter(kernel, "Kernel Type", "Kernel", "The kernel: 0 Linear, 1 Polynomial, 2 Gaussian, 3 Laplacian, 4 Sigmoid. Right-click to choose.", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Support Vector Machine", "SVM", "The trained Support Vector Machine.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      List<GH_ObjectWrapper> data = new List<GH_ObjectWrapper>();
      List<int> labels = new List<int>();

      if (!DA.GetDataList(0, data) || !DA.GetDataList(1, labels)) return;
      // The return value is not checked, so a failed read leaves SVMKernelTypeInt as it was.
      DA.GetData(2, ref SVMKernelTypeInt);
      // The range matches the five SVMKernelType members, from 0 Linear to 4 Sigmoid.
      if (SVMKernelTypeInt < 0 || SVMKernelTypeInt > 4)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "The kernel type must be 0 to 4.");
        return;
      }

      // The training table, built as the tester builds its own: one column per item, a number
      // column where the first value parses as a number, else a text column.
      List<clsCodifyDataItem> items = data.Select(d => (clsCodifyDataItem)d.Value).ToList();
      DataTable table = new DataTable("Data");
      foreach (clsCodifyDataItem item in items)
        table.Columns.Add(item.Label, double.TryParse(item.Data[0], out double _) ? typeof(double) : typeof(string));
      // The first item's length sets the row count, and every item is indexed with the same j, so
      // each item needs at least that many values.
      for (int j = 0; j < items[0].Data.Count; j++)
        table.Rows.Add(items.Select(item => (object)item.Data[j]).ToArray());

      // The codebook is learned from the whole table and then applied to it, so every text value
      // gets a code drawn from these rows.
      Codification codebook = new Codification(table);
      // Columns are read in item order, which gives one double[] per table row.
      double[][] inputs = codebook.Apply(table).ToJagged<double>(items.Select(item => item.Label).ToArray());
      // Any label above 0 is the positive class, so 0 and negative labels become false and 1, 2
      // and higher become true.
      bool[] outputs = labels.Select(l => l > 0).ToArray();

      IKernel kernel;
      switch ((SVMKernelType)SVMKernelTypeInt)
      {
        // Degree 2 with constant 1, that is (x·y + 1)².
        case SVMKernelType.Polynomial: kernel = new Polynomial(2, 1); break;
        case SVMKernelType.Gaussian: kernel = Gaussian.Estimate(inputs); break;
        // The Laplacian uses the sigma that Gaussian.Estimate derives from the same inputs.
        case SVMKernelType.Laplacian: kernel = new Laplacian(Gaussian.Estimate(inputs).Sigma); break;
        case SVMKernelType.Sigmoid: kernel = Sigmoid.Estimate(inputs); break;
        default: kernel = new Linear(); break;
      }

      // Calibrate needs the scores of the machine that Learn returns, so it must run after Learn.
      // It fits on the training rows themselves.
      SupportVectorMachine machine = new SequentialMinimalOptimization(kernel).Learn(inputs, outputs);
      machine.Calibrate(inputs, outputs);

      DA.SetData(0, new SVMWrapper(machine, codebook));
    }
  }
}
