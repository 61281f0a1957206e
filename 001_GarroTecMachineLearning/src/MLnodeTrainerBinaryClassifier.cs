/*
 * Trains an ML.NET binary classification model inside a Grasshopper component and lets the user
 * save it to a zip file from the component menu. SolveInstance reads a data view, a list of
 * feature column names, a label column name and a trainer settings object. It picks the matching
 * ML.NET trainer by the runtime type of the settings object, then fits a pipeline that copies the
 * label into a column named Label and concatenates the features into a column named Features. The
 * fitted transformer and the training data's schema are kept in fields, which SaveModel_Clicked
 * later reads to write the model, so saving works only after a solve has fitted one.
 */
using Microsoft.ML;
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Microsoft.ML.Trainers.LightGbm;
using Microsoft.ML.Trainers;
using GarroTec.MachineLearning.Classes;

namespace GarroTec.MachineLearning
{
    public class MLnodeTrainerBinaryClassifier : GH_Component
    {
        /// <summary>
        /// Assigned only after Fit succeeds in SolveInstance and kept across later solves;
        /// SaveModel_Clicked treats null as "no model yet".
        /// </summary>
        ITransformer trainedModel;
        /// <summary>
        /// Schema of the training data view as it was handed to Fit. It is stored next to
        /// trainedModel because Model.Save needs the input schema, so that a loaded model knows
        /// which columns it expects.
        /// </summary>
        DataViewSchema schema;

        /// <summary>
        /// Initializes a new instance of the MLnodeTrainerBinaryClassifier class.
        /// </summary>
        public MLnodeTrainerBinaryClassifier()
          : base("Binary Classifier Trainer", "Binary Classifier Trainer",
              "Train a model for binary classification problems.",
              "LunchBoxML", "Models")
        {
        }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        public override GH_Exposure Exposure
        {
            // Secondary places the icon in the second group of the LunchBoxML Models panel.
            get { return GH_Exposure.secondary; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper matches components in saved definitions by this value, so existing
            // definitions depend on it staying the same.
            get { return new Guid("a13c7624-91d4-4eb3-97f8-d54e9be53c83"); }
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.PG_ML_BinaryClassifierTrainer;
            }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Item access gives one data view per solve. The value is later cast to IDataView, so
            // any other wrapped value becomes null.
            pManager.AddGenericParameter("Training Data Set", "Training Data", "The training data set.", GH_ParamAccess.item);
            // List access: each name becomes one slot of the concatenated Features vector, in the
            // order given.
            pManager.AddTextParameter("Feature Names", "Features", "The names of the columns in the data set to be categorized as features. The inputs to a machine learning model are called features.", GH_ParamAccess.list);
            // The named column is copied into a column called Label, which is the name every
            // trainer call in SolveInstance reads.
            pManager.AddTextParameter("Label Name", "Label", "The name of the column in the data set to be categorized as the label. The ground-truth values (sometimes known as outputs) are used to train a machine learning model are called labels.", GH_ParamAccess.item);
            // Expects a trainer settings object; its runtime type selects the branch in
            // SolveInstance.
            pManager.AddGenericParameter("Trainer Type", "Trainer Type", "The type of trainer used for regression training.", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Outputs the fitted ITransformer itself, so downstream components receive the whole
            // chain, including the label copy and the feature concatenation.
            pManager.Register_GenericParam("Model", "Model", "Trained Model");
        }

        /// <summary>
        /// Adds the save entry after the standard menu items, with a separator between them.
        /// </summary>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            Menu_AppendSeparator(menu);
            Menu_AppendItem(menu, "Save Binary Classification Model", SaveModel_Clicked, Properties.Resources.PG_ML_SaveFile);
        }

        /// <summary>
        /// Handler for the save menu item. It writes the last fitted model, or shows a message box
        /// when no model exists yet.
        /// </summary>
        private void SaveModel_Clicked(Object sender, EventArgs e)
        {
            // Both fields are assigned together after a fit, so a null in either one means no
            // solve has produced a model.
            if (trainedModel != null && schema != null)
            {
                using SaveFileDialog saveFileDialog = new SaveFileDialog();

                // Only .zip is offered because Model.Save writes a zip archive.
                saveFileDialog.Title = "Save Model";
                saveFileDialog.Filter = "Zip File (*.zip)|*.zip";
                saveFileDialog.FilterIndex = 1;

                // Nothing is written when the user cancels the dialog.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // GetFullPath turns the chosen name into an absolute path before it is passed
                    // to Save.
                    string filePath = Path.GetFullPath(saveFileDialog.FileName);
                    // The same shared context that trained the model is used to save it.
                    MLContext mlContext = PG_MLContext.Instance;

                    mlContext.Model.Save(trainedModel, schema, filePath);

                }
            }
            else
            {
                // Shown when no solve has completed a fit, for example while a required input is
                // still missing.
                MessageBox.Show("No valid model found. Please create a valid model before trying to save.");
            }

        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each local starts empty; the GetData calls below either overwrite it or end the
            // solve early.
            GH_ObjectWrapper trainingDataObj = new GH_ObjectWrapper();
            List<string> featureNames = new List<string>();
            string labelName = "";
            GH_ObjectWrapper trainerTypeObj = new GH_ObjectWrapper();

            // GetData returns false when an input has no usable value. The solve then stops
            // without setting the output, so the Model output stays empty for this run.
            if (!DA.GetData(0, ref trainingDataObj)) return;                            // Training Data Set
            if (!DA.GetDataList(1, featureNames)) return;                               // Feature Column Names
            if (!DA.GetData(2, ref labelName)) return;                                  // Label Column Name

            if (!DA.GetData(3, ref trainerTypeObj)) return;                             // Trainer Type

            MLContext mlContext = PG_MLContext.Instance;
            // The as cast yields null when the wrapped value is not an IDataView.
            IDataView trainingDataView = trainingDataObj.Value as IDataView;
            // Stays null unless one branch below builds a trainer; the null check after the try
            // decides whether fitting happens.
            IEstimator<ITransformer> trainer = null;

            // Only trainer construction sits inside the try. An exception there becomes a
            // component warning and leaves trainer null, so no model is fitted.
            try
            {
                // Branches are tested top to bottom and the first type match wins. Each trainer
                // reads the fixed Label and Features columns that the pipeline further down
                // creates. The null after the two column names leaves that optional argument at
                // the library default.
                if (trainerTypeObj.Value is AveragedPerceptronBinaryClassificationTrainer)
                {
                    AveragedPerceptronBinaryClassificationTrainer averagedPerceptronBinaryClassificationTrainer = trainerTypeObj.Value as AveragedPerceptronBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.AveragedPerceptron(
                        "Label",
                        "Features",
                        null,
                        averagedPerceptronBinaryClassificationTrainer.LearningRate,
                        averagedPerceptronBinaryClassificationTrainer.DecreaseLearningRate,
                        averagedPerceptronBinaryClassificationTrainer.L2Regularization,
                        averagedPerceptronBinaryClassificationTrainer.NumberOfIterations
                        );
                }
                else if (trainerTypeObj.Value is FastForestBinaryClassificationTrainer)
                {
                    FastForestBinaryClassificationTrainer fastForestBinaryClassificationTrainer = trainerTypeObj.Value as FastForestBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.FastForest(
                        "Label",
                        "Features", null,
                        fastForestBinaryClassificationTrainer.NumberOfLeaves,
                        fastForestBinaryClassificationTrainer.NumberOfTrees,
                        fastForestBinaryClassificationTrainer.MinExampleCountPerLeaf
                        );
                }
                else if (trainerTypeObj.Value is FastTreeBinaryClassificationTrainer)
                {
                    FastTreeBinaryClassificationTrainer fastTreeBinaryClassificationTrainer = trainerTypeObj.Value as FastTreeBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.FastTree(
                        "Label",
                        "Features", null,
                        fastTreeBinaryClassificationTrainer.NumberOfLeaves,
                        fastTreeBinaryClassificationTrainer.NumberOfTrees,
                        fastTreeBinaryClassificationTrainer.MinExampleCountPerLeaf,
                        fastTreeBinaryClassificationTrainer.LearningRate
                        );
                }
                else if (trainerTypeObj.Value is FieldAwareFactorizationMachineBinaryClassificationTrainer)
                {
                    // None of the settings object's fields are read here, so this trainer runs
                    // with the library's default settings. Its overload takes the feature column
                    // before the label column, which is why the names appear in reversed order.
                    trainer = mlContext.BinaryClassification.Trainers.FieldAwareFactorizationMachine("Features", "Label", null);
                }
                else if (trainerTypeObj.Value is GAMBinaryClassificationTrainer)
                {
                    GAMBinaryClassificationTrainer gamBinaryClassificationTrainer = trainerTypeObj.Value as GAMBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.Gam(
                        "Label",
                        "Features",
                        null,
                        gamBinaryClassificationTrainer.NumberOfIterations,
                        gamBinaryClassificationTrainer.MaxBinCountPerFeature,
                        gamBinaryClassificationTrainer.LearningRate
                        );
                }
                else if (trainerTypeObj.Value is LbfgsLogisticRegressionBinaryClassificationTrainer)
                {
                    LbfgsLogisticRegressionBinaryClassificationTrainer lbfgsLogisticRegressionBinaryClassificationTrainer = trainerTypeObj.Value as LbfgsLogisticRegressionBinaryClassificationTrainer;
                    // This overload takes L1 before L2; the SDCA logistic call below takes L2
                    // first.
                    trainer = mlContext.BinaryClassification.Trainers.LbfgsLogisticRegression(
                        "Label",
                        "Features",
                        null,
                        lbfgsLogisticRegressionBinaryClassificationTrainer.L1Regularization,
                        lbfgsLogisticRegressionBinaryClassificationTrainer.L2Regularization,
                        lbfgsLogisticRegressionBinaryClassificationTrainer.OptimizationTolerance,
                        lbfgsLogisticRegressionBinaryClassificationTrainer.HistorySize,
                        lbfgsLogisticRegressionBinaryClassificationTrainer.EnforceNonNegativity
                        );
                }
                else if (trainerTypeObj.Value is LDSVMBinaryClassificationTrainer)
                {
                    LDSVMBinaryClassificationTrainer ldsvmBinaryClassificationTrainer = trainerTypeObj.Value as LDSVMBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.LdSvm(
                        "Label",
                        "Features",
                        null,
                        ldsvmBinaryClassificationTrainer.NumberOfIterations,
                        ldsvmBinaryClassificationTrainer.TreeDepth,
                        ldsvmBinaryClassificationTrainer.UseBias,
                        ldsvmBinaryClassificationTrainer.UseCachedData
                        );
                }
                else if (trainerTypeObj.Value is LightGBMBinaryClassificationTrainer)
                {
                    LightGBMBinaryClassificationTrainer lightGBMBinaryClassificationTrainer = trainerTypeObj.Value as LightGBMBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.LightGbm(
                        "Label",
                        "Features",
                        null,
                        lightGBMBinaryClassificationTrainer.NumberOfLeaves,
                        lightGBMBinaryClassificationTrainer.MinExampleCountPerLeaf,
                        lightGBMBinaryClassificationTrainer.LearningRate,
                        lightGBMBinaryClassificationTrainer.NumberOfIterations
                        );
                }
                else if (trainerTypeObj.Value is LinearSVMBinaryClassificationTrainer)
                {
                    LinearSVMBinaryClassificationTrainer linearSVMBinaryClassificationTrainer = trainerTypeObj.Value as LinearSVMBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.LinearSvm(
                        "Label",
                        "Features",
                        null,
                        linearSVMBinaryClassificationTrainer.NumberOfIterations
                        );
                }
                else if (trainerTypeObj.Value is SDCALogisticRegressionBinaryClassificationTrainer)
                {
                    SDCALogisticRegressionBinaryClassificationTrainer sdcaLogisticRegressionBinaryClassificationTrainer = trainerTypeObj.Value as SDCALogisticRegressionBinaryClassificationTrainer;
                    // L2 comes before L1 here, the reverse of the L-BFGS call above.
                    trainer = mlContext.BinaryClassification.Trainers.SdcaLogisticRegression(
                        "Label",
                        "Features",
                        null,
                        sdcaLogisticRegressionBinaryClassificationTrainer.L2Regularization,
                        sdcaLogisticRegressionBinaryClassificationTrainer.L1Regularization,
                        sdcaLogisticRegressionBinaryClassificationTrainer.MaxIterations
                        );
                }
                else if (trainerTypeObj.Value is SDCANoncalibratedBinaryClassificationTrainer)
                {
                    SDCANoncalibratedBinaryClassificationTrainer sdcaNoncalibratedBinaryClassificationTrainer = trainerTypeObj.Value as SDCANoncalibratedBinaryClassificationTrainer;
                    // There are two nulls here: the first leaves the weight column unset, and the
                    // second leaves the loss function at the library default.
                    trainer = mlContext.BinaryClassification.Trainers.SdcaNonCalibrated(
                        "Label",
                        "Features",
                        null,
                        null,
                        sdcaNoncalibratedBinaryClassificationTrainer.L2Regularization,
                        sdcaNoncalibratedBinaryClassificationTrainer.L1Regularization,
                        sdcaNoncalibratedBinaryClassificationTrainer.MaxIterations
                        );
                }
                else if (trainerTypeObj.Value is SGDCalibratedBinaryClassificationTrainer)
                {
                    SGDCalibratedBinaryClassificationTrainer sgdCalibratedBinaryClassificationTrainer = trainerTypeObj.Value as SGDCalibratedBinaryClassificationTrainer;
                    trainer = mlContext.BinaryClassification.Trainers.SgdCalibrated(
                        "Label",
                        "Features",
                        null,
                        sgdCalibratedBinaryClassificationTrainer.NumberOfIterations,
                        sgdCalibratedBinaryClassificationTrainer.LearningRate,
                        sgdCalibratedBinaryClassificationTrainer.L2Regularization
                        );
                }
                else if (trainerTypeObj.Value is SGDNoncalibratedBinaryClassificationTrainer)
                {
                    SGDNoncalibratedBinaryClassificationTrainer sgdNoncalibratedBinaryClassificationTrainer = trainerTypeObj.Value as SGDNoncalibratedBinaryClassificationTrainer;
                    // As with the SDCA non-calibrated call, the second null leaves the loss
                    // function at its library default.
                    trainer = mlContext.BinaryClassification.Trainers.SgdNonCalibrated(
                        "Label",
                        "Features",
                        null,
                        null,
                        sgdNoncalibratedBinaryClassificationTrainer.NumberOfIterations,
                        sgdNoncalibratedBinaryClassificationTrainer.LearningRate,
                        sgdNoncalibratedBinaryClassificationTrainer.L2Regularization
                        );
                }
                else if (trainerTypeObj.Value is SymbolicSGDLogisticRegressionBinaryClassificationTrainer)
                {
                    SymbolicSGDLogisticRegressionBinaryClassificationTrainer symbolicSGDLogisticRegressionBinaryClassificationTrainer = trainerTypeObj.Value as SymbolicSGDLogisticRegressionBinaryClassificationTrainer;
                    // This overload has no weight-column argument, so the iteration count follows
                    // the two column names directly.
                    trainer = mlContext.BinaryClassification.Trainers.SymbolicSgdLogisticRegression(
                        "Label",
                        "Features",
                        symbolicSGDLogisticRegressionBinaryClassificationTrainer.NumberOfIterations
                        );
                }
            }
            catch (Exception ex)
            {
                // The exception surfaces as a warning rather than an error, and trainer stays
                // null.
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, ex.Message);
            }

            // When no branch matched or construction threw, nothing is fitted or output, and
            // trainedModel and schema keep whatever an earlier solve stored.
            if (trainer != null)
            {
                // Example: with features Width and Height and label IsValid, the pipeline copies
                // IsValid into Label and joins Width and Height into a two-element Features
                // vector, which are the two columns every trainer above was told to read.
                var dataProcessPipeline = mlContext.Transforms.CopyColumns("Label", labelName).Append(mlContext.Transforms.Concatenate("Features", featureNames.ToArray()));
                // The trainer runs last, after the columns it reads exist.
                var buildPipeline = dataProcessPipeline.Append(trainer);

                // Fit runs the whole pipeline over the training data, so training repeats on every
                // solve that reaches this line.
                trainedModel = buildPipeline.Fit(trainingDataView);
                // The schema of the data as passed in, not of the transformed output, is what
                // Model.Save expects.
                schema = trainingDataView.Schema;

                DA.SetData(0, trainedModel);
            }
        }
    }
}
