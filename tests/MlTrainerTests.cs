/*
 * Trains each ML.NET trainer component on 120 seeded rows and checks the fitted model on those
 * rows: mean error for regression, 95% accuracy for the classifiers, and two clusters for k-means.
 * Each component takes the data, the feature column names, the label name or a number, and a
 * settings object. Its save menu item writes a model that loads back with the same scores. Missing
 * or foreign settings give nothing without complaint, and a missing column gives one error naming
 * it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using GarroTec.MachineLearning;
using GarroTec.MachineLearning.Classes;
using Grasshopper.Kernel;
using Microsoft.ML;
using Microsoft.ML.Data;
using Xunit;

// The ML.NET packages ship their native libraries for linux-x64 only; the kinds that call them are skipped on Arm.
public class NativeTheoryAttribute : TheoryAttribute
{
  /// <summary>
  /// Skip is set in the constructor, so on Arm64 xUnit reports every theory with this attribute as
  /// skipped.
  /// </summary>
  public NativeTheoryAttribute() { if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64) Skip = "ML.NET's native libraries are not shipped for linux-arm64"; }
}

// In the WinForms collection: its save test answers modal dialogs, which must not overlap another class's.
[Collection("WinForms")]
public class MlTrainerTests
{
  /// <summary>
  /// LoadFromEnumerable makes a column from each public field, by name: Pos a boolean label, Kind a
  /// text label.
  /// </summary>
  public class Row { public float A, B, X1, X2, Y; public bool Pos; public string Kind; }

  static readonly MLContext Ml = PG_MLContext.Instance;
  /// <summary>
  /// AB and X are the feature column lists given as input 1.
  /// </summary>
  static readonly string[] AB = { "A", "B" }, X = { "X1", "X2" };

  // A and B in [-1, 1], kept away from the axes and from a + b = 0: Pos is a + b > 0, Kind the quadrant.
  // X1, X2 are the same points moved to [0, 10], with Y = 2 X1 + 3 X2 + 1.
  static readonly Row[] Rows = MakeRows();
  /// <summary>
  /// Seed 7 gives the same rows on every run. Points too near an axis or the line a + b = 0 are
  /// dropped, leaving every class a margin. E.g. a = 0.6, b = -0.3: x1 = 8, x2 = 3.5, Y = 16 + 10.5
  /// + 1 = 27.5, Pos true, Kind EastSouth.
  /// </summary>
  static Row[] MakeRows()
  {
    var random = new Random(7);
    var rows = new System.Collections.Generic.List<Row>();
    while (rows.Count < 120)
    {
      float a = (float)random.NextDouble() * 2 - 1, b = (float)random.NextDouble() * 2 - 1;
      if (Math.Abs(a) < 0.1 || Math.Abs(b) < 0.1 || Math.Abs(a + b) < 0.2) continue;
      float x1 = 5 * (a + 1), x2 = 5 * (b + 1);
      rows.Add(new Row { A = a, B = b, X1 = x1, X2 = x2, Y = 2 * x1 + 3 * x2 + 1, Pos = a + b > 0, Kind = (a < 0 ? "West" : "East") + (b < 0 ? "South" : "North") });
    }
    return rows.ToArray();
  }
  /// <summary>
  /// Each read builds a new view over the same rows.
  /// </summary>
  static IDataView Data => Ml.Data.LoadFromEnumerable(Rows);

  /// <summary>
  /// Host.Solve fills the inputs in order; the model must be the only item on output 0, with no
  /// error.
  /// </summary>
  static ITransformer Fit(GH_Component component, params object[] inputs)
  {
    Host.Solve(component, inputs);
    Assert.Empty(component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    return Assert.IsAssignableFrom<ITransformer>(Host.Out(component, 0).Single());
  }

  static T[] Column<T>(ITransformer model, string name) => model.Transform(Data).GetColumn<T>(name).ToArray();

  /// <summary>
  /// Scores the training rows and compares their mean absolute error with Y against the tolerance.
  /// </summary>
  static void Regression(object settings, double tolerance)
  {
    var score = Column<float>(Fit(new MLnodeTrainerRegression(), Data, X, "Y", settings), "Score");
    double error = score.Zip(Rows, (s, r) => Math.Abs(s - r.Y)).Average();
    Assert.True(error < tolerance, settings.GetType().Name + ": mean error " + error);
  }

  static void Binary(object settings)
  {
    var predicted = Column<bool>(Fit(new MLnodeTrainerBinaryClassifier(), Data, AB, "Pos", settings), "PredictedLabel");
    Assert.True(predicted.Zip(Rows, (p, r) => p == r.Pos ? 1.0 : 0).Average() >= 0.95, settings.GetType().Name);
  }

  static void Multiclass(object settings)
  {
    // The predictions must come back as the original Kind strings, as text, so they can be
    // compared with Kind directly.
    var predicted = Column<ReadOnlyMemory<char>>(Fit(new MLnodeTrainer_MultiClassClassfication(), Data, AB, "Kind", settings), "PredictedLabel");
    Assert.True(predicted.Zip(Rows, (p, r) => p.ToString() == r.Kind ? 1.0 : 0).Average() >= 0.95, settings.GetType().Name);
  }

  /// <summary>
  /// Each trainer has its own bound on the mean error, looser for the tree, GAM and forest kinds;
  /// the online gradient one gets a small rate and 200 iterations.
  /// </summary>
  public static TheoryData<object, double> NativeRegressions => new TheoryData<object, double>
  {
    { new OLSRegressionTrainer(), 0.05 },
    { new OnlineGradientDescentRegressionTrainer { LearningRate = 0.001f, NumberOfIterations = 200 }, 0.5 },
    { new FastTreeRegressionTrainer(), 0.5 }, { new FastTreeTweedieRegressionTrainer(), 0.5 }, { new GAMRegressionTrainer(), 1 },
    { new LightGBMRegressionTrainer(), 1 }, { new FastForestRegressionTrainer(), 3 },
  };

  [NativeTheory, MemberData(nameof(NativeRegressions))]
  public void RegressionNativeKindsFitTheLine(object settings, double tolerance) => Regression(settings, tolerance);

  [Fact]
  public void RegressionManagedKindsFitTheLine()
  {
    Regression(new SDCARegressionTrainer(), 0.1);
    // A Poisson regression fits log(Y) linearly, so it only comes near the line (Y runs from 1 to 51).
    Regression(new LbfgsPoissonRegressionTrainer(), 3);
  }

  [NativeTheory]
  [InlineData(typeof(AveragedPerceptronBinaryClassificationTrainer)), InlineData(typeof(FastForestBinaryClassificationTrainer))]
  [InlineData(typeof(FastTreeBinaryClassificationTrainer)), InlineData(typeof(FieldAwareFactorizationMachineBinaryClassificationTrainer))]
  [InlineData(typeof(GAMBinaryClassificationTrainer)), InlineData(typeof(LightGBMBinaryClassificationTrainer))]
  [InlineData(typeof(LinearSVMBinaryClassificationTrainer))]
  public void BinaryNativeKindsSeparate(Type kind) => Binary(Activator.CreateInstance(kind));

  [Fact]
  public void BinaryManagedKindsSeparate()
  {
    foreach (var settings in new object[] { new LbfgsLogisticRegressionBinaryClassificationTrainer(), new LDSVMBinaryClassificationTrainer(),
      new SDCALogisticRegressionBinaryClassificationTrainer(), new SDCANoncalibratedBinaryClassificationTrainer(), new SGDCalibratedBinaryClassificationTrainer(),
      new SGDNoncalibratedBinaryClassificationTrainer(), new SymbolicSGDLogisticRegressionBinaryClassificationTrainer() })
      Binary(settings);
  }

  [NativeTheory, InlineData(typeof(LightGbmTrainer))]
  public void MulticlassNativeKindGivesTextLabels(Type kind) => Multiclass(Activator.CreateInstance(kind));

  [Fact]
  public void MulticlassManagedKindsGiveTextLabels()
  {
    foreach (var settings in new object[] { new LbfgsMaximumEntropyTrainer(), new SdcaMaximumEntropyTrainer(), new SdcaNonCalibratedTrainer(), new NaiveBayesTrainer() })
      Multiclass(settings);
  }

  [Fact]
  public void KMeansPutsFarGroupsInTwoClusters()
  {
    // Even rows sit near (0..4, 0..2) and odd rows near 100 more; e.g. i = 7 gives A = 100 + 2 =
    // 102, B = 100 + 1 = 101.
    var rows = Enumerable.Range(0, 40).Select(i => new Row { A = i % 2 * 100 + i % 5, B = i % 2 * 100 + i % 3 }).ToArray();
    var model = Fit(new MLnodeTrainerKMeansClustering(), Ml.Data.LoadFromEnumerable(rows), AB, 2);
    var cluster = model.Transform(Ml.Data.LoadFromEnumerable(rows)).GetColumn<uint>("PredictedLabel").ToArray();
    Assert.Equal(2, cluster.Distinct().Count());
    // Every row must share the cluster of row 0 or row 1, whichever has its parity.
    Assert.All(Enumerable.Range(0, 40), i => Assert.Equal(cluster[i % 2], cluster[i]));
  }

  static float[] Scores(ITransformer model)
  {
    var view = model.Transform(Data);
    var column = view.Schema["Score"];
    // Score is a vector for some models and a single float for others; both are flattened, so two
    // models compare value by value.
    return column.Type is VectorDataViewType ? view.GetColumn<float[]>(column).SelectMany(s => s).ToArray() : view.GetColumn<float>(column).ToArray();
  }

  // Each trainer component with inputs that fit, and the kind its save item names.
  static (GH_Component, object[], string) Case(int which)
  {
    // The kind string builds the menu item's text, "Save <kind> Model"; only cases 0 to 2 have a
    // settings input at index 3.
    switch (which)
    {
      case 0: return (new MLnodeTrainerRegression(), new object[] { Data, X, "Y", new SDCARegressionTrainer() }, "Regression");
      case 1: return (new MLnodeTrainerBinaryClassifier(), new object[] { Data, AB, "Pos", new LbfgsLogisticRegressionBinaryClassificationTrainer() }, "Binary Classification");
      case 2: return (new MLnodeTrainer_MultiClassClassfication(), new object[] { Data, AB, "Kind", new LbfgsMaximumEntropyTrainer() }, "Multiclass Classification");
      default: return (new MLnodeTrainerKMeansClustering(), new object[] { Data, AB, 4 }, "Clustering");
    }
  }

  [Theory, InlineData(0), InlineData(1), InlineData(2), InlineData(3)]
  public void SaveItemWritesAModelThatLoadsBack(int which)
  {
    var (component, inputs, kind) = Case(which);
    string item = "Save " + kind + " Model", path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
    // Before any fit, the save item must show one message box starting with "No valid" and write
    // no file.
    Assert.StartsWith("No valid", Dialogs.Answer(path, () => Host.Click(component, item)).Single());
    Assert.False(File.Exists(path));

    var model = Fit(component, inputs);
    // After fitting, the file dialog gets the path and no message box must appear.
    Assert.Empty(Dialogs.Answer(path, () => Host.Click(component, item)));
    try
    {
      var loaded = Ml.Model.Load(path, out DataViewSchema schema);
      // The saved schema must be the input data's, column for column, so the loaded model can
      // score Data.
      Assert.Equal(Data.Schema.Select(c => c.Name), schema.Select(c => c.Name));
      // The loaded model must score exactly as the fitted one.
      Assert.Equal(Scores(model), Scores(loaded));
    }
    finally { File.Delete(path); }
  }

  [Theory]
  [InlineData(0, null), InlineData(0, typeof(NaiveBayesTrainer)), InlineData(1, null), InlineData(1, typeof(OLSRegressionTrainer)), InlineData(2, null), InlineData(2, typeof(SDCARegressionTrainer))]
  public void NoOrForeignSettingsGiveNothingQuietly(int which, Type foreign)
  {
    var (component, inputs, _) = Case(which);
    // Settings from another trainer family, like a missing one, must give no model, error or
    // warning.
    inputs[3] = foreign == null ? null : Activator.CreateInstance(foreign);
    Host.Solve(component, inputs);
    Assert.Empty(Host.Out(component, 0));
    Assert.Empty(component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    Assert.Empty(component.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
  }

  [Theory]
  [InlineData(0, true), InlineData(1, true), InlineData(2, true), InlineData(0, false), InlineData(1, false), InlineData(2, false), InlineData(3, false)]
  public void MissingColumnGivesAnError(int which, bool label)
  {
    var (component, inputs, _) = Case(which);
    // A true label replaces the label column's name; false replaces one feature name. K-means has
    // no label input, so it is only tested with a missing feature.
    if (label) inputs[2] = "Nope"; else inputs[1] = new[] { "A", "Nope" };
    Host.Solve(component, inputs);
    Assert.Empty(Host.Out(component, 0));
    // Exactly one error is expected, and it must name the missing column.
    Assert.Contains("Nope", component.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
  }
}
