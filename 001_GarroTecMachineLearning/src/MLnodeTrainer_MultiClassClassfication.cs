/*
 * Trains an ML.NET multiclass classification model in a Grasshopper component and offers a
 * right-click command to save it as a zip file. SolveInstance reads the data view, feature names,
 * label name and a trainer-settings object. It maps that object's runtime type to one of five
 * ML.NET multiclass trainers. It then fits a pipeline that turns the label column into keys,
 * concatenates the features, trains, and maps predicted keys back to the original label values.
 * The fitted transformer and the training schema go into two fields read by the save handler, so a
 * model must be trained before it can be saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Microsoft.ML;
using Microsoft.ML.Data;
using Microsoft.ML.Trainers;
using Microsoft.ML.Trainers.LightGbm;


// the properties.resources namespace is separate from this project's default!
using GarroTec.MachineLearning.Properties;
using GarroTec.MachineLearning.Classes;


namespace GarroTec.MachineLearning
{
	public class MLnodeTrainer_MultiClassClassfication : GH_Component
	{
		/// <summary>
		/// Last fitted pipeline, replaced only when Fit succeeds, so the save command keeps the
		/// earlier model when a later solve fails or returns early.
		/// </summary>
		private ITransformer trainedModel;
		/// <summary>
		/// Input schema saved alongside the model so the zip records the columns the model expects.
		/// </summary>
		private DataViewSchema schema;

		public MLnodeTrainer_MultiClassClassfication()
			: base("Multiclass Classifier Trainer", "Multiclass Classifier Trainer", "Train a model for multiclass classification problems.", "LunchBoxML", "Models")
		{ }

		/// <summary>
		/// Places the component in the panel's secondary group, below the primary items.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.secondary;

		/// <summary>
		/// Must stay constant, because Grasshopper links saved definitions to the component through
		/// this value.
		/// </summary>
		public override Guid ComponentGuid => new Guid("d5a8c008-1bc6-42b6-a8ed-2d502863b2a5");

		protected override System.Drawing.Bitmap Icon => Resources.PG_ML_MulticlassClassifierTrainer;

		/// <summary>
		/// SolveInstance reads these by index: 0 data, 1 feature name list, 2 label name, 3 trainer
		/// settings.
		/// </summary>
		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Training Data Set", "Training Data", "The training data set.", GH_ParamAccess.item);
			pManager.AddTextParameter("Feature Names", "Features", "The names of the columns in the data set to be categorized as features. The inputs to a machine learning model are called features.", GH_ParamAccess.list);
			pManager.AddTextParameter("Label Name", "Label", "The name of the column in the data set to be categorized as the label. The ground-truth values (sometimes known as outputs) are used to train a machine learning model are called labels.", GH_ParamAccess.item);
			pManager.AddGenericParameter("Trainer Type", "Trainer Type", "The type of trainer used for multiclass classification.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.Register_GenericParam("Model", "Model", "Trained Model");
		}

		public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
		{
			base.AppendAdditionalMenuItems(menu);

			Menu_AppendSeparator(menu);

			Menu_AppendItem(menu, "Save Multiclass Classification Model", SaveModel_Clicked, Resources.PG_ML_SaveFile);
		}

		private void SaveModel_Clicked(Object sender, EventArgs e)
		{
			// The two fields are set together after a successful Fit, so this blocks saving before
			// training.
			if (trainedModel != null && schema != null)
			{
				// dialog box info from rhino docs 
				// https://developer.rhino3d.com/api/grasshopper/html/1c28824c-b716-43ab-bfce-5338da960ee9.htm

				// dialog box for the user to save the trained model 
				using SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Title = "Save Model";
				saveFileDialog.Filter = "Zip File (*.zip)|*.zip";
				saveFileDialog.FilterIndex = 1;

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					// Converts the chosen name to an absolute path for ML.NET's save call.
					var modelPath = System.IO.Path.GetFullPath(saveFileDialog.FileName);

					var mlContext = PG_MLContext.Instance;

					// Writes the transformer chain and schema into one zip archive.
					mlContext.Model.Save(trainedModel, schema, modelPath);
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("No valid model found. Please create a valid model before trying to save.");
			}
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			// create empty inputs 
			GH_ObjectWrapper trainingData = new GH_ObjectWrapper();
			List<string> featureNames = new List<string>();
			string labelName = "";
			GH_ObjectWrapper trainerType = new GH_ObjectWrapper();

			// assign inputs 
			if (!DA.GetData(0, ref trainingData)) return;
			if (!DA.GetDataList(1, featureNames)) return;
			if (!DA.GetData(2, ref labelName)) return;
			// Any missing input ends the solve early with no output.
			if (!DA.GetData(3, ref trainerType)) return;

			// the key context for ML.NET operations
			MLContext mlContext = PG_MLContext.Instance;

			// ML.NET requires an IDataView, so create one from our training data set
			var dataView = trainingData.Value as IDataView;

			// create place holder for a trainer instance 
			IEstimator<ITransformer> trainer = null;

			// The branch is chosen by the settings object's type. The three Options-based branches
			// still set LabelColumnName and FeatureColumnName to the "Label" and "Features"
			// columns the pipeline creates. An unmatched type leaves trainer null and nothing is
			// fitted.
			try
			{
				// lbfgs maximum entropy multiclass trainer
				if (trainerType.Value is LbfgsMaximumEntropyTrainer)
				{
					var t = trainerType.Value as LbfgsMaximumEntropyTrainer;
					trainer = mlContext.MulticlassClassification.Trainers.LbfgsMaximumEntropy(labelColumnName: "Label", featureColumnName: "Features", l1Regularization: t.L1Regularization, l2Regularization: t.L2Regularization, optimizationTolerance: t.OptimizationTolerance, historySize: t.HistorySize, enforceNonNegativity: t.EnforceNonNegativity);
				}
				// SDCA maximum entropy multiclass trainer
				else if (trainerType.Value is SdcaMaximumEntropyTrainer)
				{
					var t = trainerType.Value as SdcaMaximumEntropyTrainer;

					var options = new SdcaMaximumEntropyMulticlassTrainer.Options
					{
						LabelColumnName = "Label",
						FeatureColumnName = "Features",
						ConvergenceTolerance = t.ConvergenceTolerance,
						L1Regularization = t.L1Regularization,
						L2Regularization = t.L2Regularization,
						BiasLearningRate = t.BiasLearningRate,
						Shuffle = t.Shuffle
					};

					trainer = mlContext.MulticlassClassification.Trainers.SdcaMaximumEntropy(options);
				}
				// SDCA non calibrated multiclass trainer
				else if (trainerType.Value is SdcaNonCalibratedTrainer)
				{
					var t = trainerType.Value as SdcaNonCalibratedTrainer;

					var options = new SdcaNonCalibratedMulticlassTrainer.Options
					{
						LabelColumnName = "Label",
						FeatureColumnName = "Features",
						ConvergenceTolerance = t.ConvergenceTolerance,
						L1Regularization = t.L1Regularization,
						L2Regularization = t.L2Regularization,
						BiasLearningRate = t.BiasLearningRate,
						Shuffle = t.Shuffle
					};

					trainer = mlContext.MulticlassClassification.Trainers.SdcaNonCalibrated(options);
				}
				// naive bayes multiclass trainer 
				else if (trainerType.Value is NaiveBayesTrainer)
				{
					// Naive Bayes takes only column names here, so the settings object matters
					// only for its type.
					trainer = mlContext.MulticlassClassification.Trainers.NaiveBayes(labelColumnName: "Label", featureColumnName: "Features");
				}
				// LightGBM multiclass trainer 
				else if (trainerType.Value is LightGbmTrainer)
				{
					var t = trainerType.Value as LightGbmTrainer;

					// Only the listed fields come from the settings object; the booster is always
					// a DART booster with a fixed 0.15 tree drop fraction.
					var options = new LightGbmMulticlassTrainer.Options
					{
						LabelColumnName = "Label",
						FeatureColumnName = "Features",
						EvaluationMetric = t.EvaluationMetric,
						LearningRate = t.LearningRate,
						Sigmoid = t.Sigmoid,
						UseSoftmax = t.UseSoftMax,
						MaximumBinCountPerFeature = t.MaxBinsPerFeature,
						Booster = new DartBooster.Options
						{
							TreeDropFraction = 0.15,
							XgboostDartMode = false
						}
					};

					trainer = mlContext.MulticlassClassification.Trainers.LightGbm(options);
				}
			}
			catch (Exception err)
			{
				// Reported at Error level, unlike the regression component's warning; trainer
				// stays null, so no pipeline is fitted.
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, err.Message);
			}

			// Example: labels "Cat", "Dog" and "Bird" become keys during training, and the trainer
			// predicts a key for each row. MapKeyToValue then uses the same mapping to turn
			// PredictedLabel back into a value such as "Dog".
			if (trainer != null)
			{
				// pipeline with all the necessary elements to create and train a model 
				var trainingPipeline = mlContext.Transforms.Conversion.MapValueToKey("Label", labelName)		// convert from string labels to numerical keys 
					.Append(mlContext.Transforms.Concatenate("Features", featureNames.ToArray()))				// combine all the data from columns used for training into a unique Features column 
					.Append(trainer)																			// select the training algorithm 
					.Append(mlContext.Transforms.Conversion.MapKeyToValue("PredictedLabel"));                   // convert back from numerical keys to string labels for predictions 

				// train the model 
				trainedModel = trainingPipeline.Fit(dataView);
				// Set only after Fit returns, so a throwing Fit leaves both fields unchanged.
				schema = dataView.Schema;

				// Outputs the fitted transformer for downstream prediction components.
				DA.SetData(0, trainedModel);
			}
		}
	}

}
