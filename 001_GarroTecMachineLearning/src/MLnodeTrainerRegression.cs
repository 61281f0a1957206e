/*
 * Trains an ML.NET regression model inside a Grasshopper component and lets the user save the
 * result to a zip file. SolveInstance reads a data view, a list of feature column names, a label
 * column name and a trainer-settings object. It picks the matching ML.NET regression trainer from
 * that object's runtime type. It then fits a pipeline that copies the label into "Label",
 * concatenates the features into "Features" and runs the trainer. The fitted transformer and the
 * input schema are kept in two fields that the context-menu save handler reads later, so saving
 * works only after a successful solve.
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


// the properties.resources namespace is separate from this project's default!
using GarroTec.MachineLearning.Properties;
using GarroTec.MachineLearning.Classes;


namespace GarroTec.MachineLearning
{
	public class MLnodeTrainerRegression : GH_Component
	{
		/// <summary>
		/// Last fitted pipeline; it stays null until SolveInstance fits one. It is not cleared when
		/// a later solve returns early, so the save command keeps offering the previous model.
		/// </summary>
		private ITransformer trainedModel;
		/// <summary>
		/// Schema of the training data view, passed to ML.NET's save call together with the model
		/// so the zip records the input columns the model expects.
		/// </summary>
		private DataViewSchema schema;

		public MLnodeTrainerRegression()
			: base("Regression Trainer", "Regression Trainer", "Train a model for regression problems.", "LunchBoxML", "Models")
		{ }


		public override GH_Exposure Exposure => GH_Exposure.primary;

		/// <summary>
		/// Grasshopper matches saved definitions to this component by this value, so changing it
		/// would break existing files that use the component.
		/// </summary>
		public override Guid ComponentGuid => new Guid("83caa148-b897-471d-b020-735b0d1bac9c");

		protected override System.Drawing.Bitmap Icon => Resources.PG_ML_LinearRegressionTrainer;

		/// <summary>
		/// SolveInstance reads inputs by index in this registration order: 0 data, 1 feature names
		/// as a list, 2 label name, 3 trainer settings.
		/// </summary>
		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Training Data Set", "Training Data", "The training data set.", GH_ParamAccess.item);
			pManager.AddTextParameter("Feature Names", "Features", "The names of the columns in the data set to be categorized as features. The inputs to a machine learning model are called features.", GH_ParamAccess.list);
			pManager.AddTextParameter("Label Name", "Label", "The name of the column in the data set to be categorized as the label. The ground-truth values (sometimes known as outputs) are used to train a machine learning model are called labels.", GH_ParamAccess.item);
			// Generic so that any trainer-settings object can be wired in; SolveInstance chooses
			// the algorithm purely from the object's runtime type.
			pManager.AddGenericParameter("Trainer Type", "Trainer Type", "The type of trainer used for regression training.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
			pManager.Register_GenericParam("Model", "Model", "Trained Model");
		}

		public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
		{
			base.AppendAdditionalMenuItems(menu);

			Menu_AppendSeparator(menu);

			// Adds the save entry to the component's right-click menu and wires it to
			// SaveModel_Clicked.
			Menu_AppendItem(menu, "Save Regression Model", SaveModel_Clicked, Resources.PG_ML_SaveFile);
		}

		private void SaveModel_Clicked(Object sender, EventArgs e)
		{
			// Both fields are assigned together only after Fit returns, so requiring both blocks
			// saving before any model has been trained.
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
					// Turns the chosen file name into an absolute path before ML.NET writes to it.
					var modelPath = System.IO.Path.GetFullPath(saveFileDialog.FileName);

					var mlContext = PG_MLContext.Instance;

					// Writes the transformer chain and the input schema into one zip archive at
					// the chosen path.
					mlContext.Model.Save(trainedModel, schema, modelPath);
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("No valid regression model found. Please create a valid model before trying to save.");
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
			// Any missing input ends the solve with no output, and the previously trained model
			// stays in the fields.
			if (!DA.GetDataList(1, featureNames)) return;
			if (!DA.GetData(2, ref labelName)) return;
			if (!DA.GetData(3, ref trainerType)) return;

			// the key context for ML.NET operations
			MLContext mlContext = PG_MLContext.Instance;

			// ML.NET requires an IDataView, so create one from our training data set
			var dataView = trainingData.Value as IDataView;

			// create place holder for a trainer instance 
			IEstimator<ITransformer> trainer = null;

			// Each branch tests the settings object's type and forwards its fields to the matching
			// ML.NET factory. Every branch names the same "Label" and "Features" columns that the
			// pipeline below creates. If no type matches, trainer stays null and no model is
			// output.
			try
			{
				// fast forest regression trainer 
				if (trainerType.Value is FastForestRegressionTrainer)
				{
					var t = trainerType.Value as FastForestRegressionTrainer;
					trainer = mlContext.Regression.Trainers.FastForest(labelColumnName: "Label",featureColumnName: "Features",numberOfLeaves: t.NumberOfLeaves,numberOfTrees: t.NumberOfTrees,minimumExampleCountPerLeaf: t.MinExampleCountPerLeaf);
				}
				// fast tree regression trainer 
				else if (trainerType.Value is FastTreeRegressionTrainer)
				{
					var t = trainerType.Value as FastTreeRegressionTrainer;
					trainer = mlContext.Regression.Trainers.FastTree(labelColumnName: "Label", featureColumnName: "Features", numberOfLeaves: t.NumberOfLeaves, numberOfTrees: t.NumberOfTrees, minimumExampleCountPerLeaf: t.MinExampleCountPerLeaf, learningRate: t.LearningRate);
				}
				// fast tree tweedie regression trainer 
				else if (trainerType.Value is FastTreeTweedieRegressionTrainer)
				{
					var t = trainerType.Value as FastTreeTweedieRegressionTrainer;
					trainer = mlContext.Regression.Trainers.FastTreeTweedie(labelColumnName: "Label", featureColumnName: "Features", numberOfLeaves: t.NumberOfLeaves, numberOfTrees: t.NumberOfTrees, minimumExampleCountPerLeaf: t.MinExampleCountPerLeaf, learningRate: t.LearningRate);
				}
				// gam regression trainer 
				else if (trainerType.Value is GAMRegressionTrainer)
				{
					var t = trainerType.Value as GAMRegressionTrainer;
					trainer = mlContext.Regression.Trainers.Gam(labelColumnName: "Label", featureColumnName: "Features", numberOfIterations: t.NumberOfIterations, maximumBinCountPerFeature: t.MaxBinCountPerFeature, learningRate: t.LearningRate);
				}
				// lbfgs poisson regression 
				else if (trainerType.Value is LbfgsPoissonRegressionTrainer)
				{
					var t = trainerType.Value as LbfgsPoissonRegressionTrainer;
					trainer = mlContext.Regression.Trainers.LbfgsPoissonRegression(labelColumnName: "Label",featureColumnName: "Features" ,l1Regularization: t.L1Regularization,l2Regularization: t.L2Regularization,optimizationTolerance: t.OptimizationTolerance,historySize: t.HistorySize,enforceNonNegativity: t.EnforceNonNegativity);
				}
				// LightGBM Regression Trainer
				else if (trainerType.Value is LightGBMRegressionTrainer)
				{
					var t = trainerType.Value as LightGBMRegressionTrainer;
					trainer = mlContext.Regression.Trainers.LightGbm(labelColumnName: "Label", featureColumnName: "Features", numberOfLeaves: t.NumberOfLeaves, minimumExampleCountPerLeaf: t.MinExampleCountPerLeaf, learningRate: t.LearningRate, numberOfIterations: t.NumberOfIterations);
				}
				// OLS Regression Trainer
				else if (trainerType.Value is OLSRegressionTrainer)
				{
					// OLS takes only the column names here, so the settings object matters only
					// for its type.
					trainer = mlContext.Regression.Trainers.Ols(labelColumnName: "Label", featureColumnName: "Features");
				}
				// Online Gradient Descent Regression Trainer
				else if (trainerType.Value is OnlineGradientDescentRegressionTrainer)
				{
					var t = trainerType.Value as OnlineGradientDescentRegressionTrainer;
					// Passing null for the loss keeps ML.NET's default loss for this trainer.
					trainer = mlContext.Regression.Trainers.OnlineGradientDescent(labelColumnName: "Label", featureColumnName: "Features", lossFunction: null, learningRate: t.LearningRate, decreaseLearningRate: t.DecreaseLearningRate, l2Regularization: t.L2Regularization, numberOfIterations: t.NumberOfIterations);
				}
				// SDCA Regression Trainer
				else if (trainerType.Value is SDCARegressionTrainer)
				{
					var t = trainerType.Value as SDCARegressionTrainer;
					trainer = mlContext.Regression.Trainers.Sdca(labelColumnName: "Label", featureColumnName: "Features", l1Regularization: t.L1Regularization, l2Regularization: t.L2Regularization, maximumNumberOfIterations: t.NumberOfIterations);
				}
			}
			catch (Exception err)
			{
				// A throwing factory call leaves trainer null, so the failure shows only as a
				// warning on the component and no model is produced.
				this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, err.Message);
			}

			// Example: with features ["Area", "Height"] and label "Price", each row gets a
			// two-element Features vector and a Label copied from Price. The trainer then learns
			// Price from that vector.
			if (trainer != null)
			{
				// pipeline with all the necessary elements to create and train a model 
				var trainingPipeline = mlContext.Transforms.CopyColumns("Label", labelName)         // map the training data column to a new column called Label
					.Append(mlContext.Transforms.Concatenate("Features", featureNames.ToArray()))   // combine all the data from columns used for training into a unique Features column 
					.Append(trainer);                                                               // select the training algorithm 

				// train the model 
				trainedModel = trainingPipeline.Fit(dataView);
				// Set only after Fit returns, so a throwing Fit leaves both fields holding their
				// previous values.
				schema = dataView.Schema;

				// Outputs the fitted transformer for downstream components to use.
				DA.SetData(0, trainedModel);
			}
		}
	}

}
