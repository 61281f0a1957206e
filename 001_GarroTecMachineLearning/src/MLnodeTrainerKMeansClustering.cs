/*
 * Trains an ML.NET k-means clustering model inside a Grasshopper component and lets the user save
 * it to a zip file from the component menu. SolveInstance concatenates the named feature columns
 * into a Features vector, appends a k-means trainer with the requested cluster count, fits the
 * pipeline, and stores the fitted transformer and the input schema in fields. SaveModel_Clicked
 * reads those fields, so saving works only after a solve has fitted a model. No label column is
 * involved.
 */
using Microsoft.ML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;


namespace GarroTec.MachineLearning
{
    public class MLnodeTrainerKMeansClustering : GH_Component
    {
        ITransformer trainedModel;
        DataViewSchema schema;

        /// <summary>
        /// Initializes a new instance of the MLnodeTrainerKMeansClustering class.
        /// </summary>
        public MLnodeTrainerKMeansClustering()
          : base("K-Means Clustering Trainer", "K-Means Clustering Trainer",
              "Train a model for K-Means clustering problems.",
              "LunchBoxML", "Models")
        {
        }

        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear.
        /// </summary>
        public override GH_Exposure Exposure
        {
            // Hidden keeps the component off the toolbar panels.
            get { return GH_Exposure.hidden; }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d5b1bf2e-3c21-4882-8bca-c3fdceebb57d"); }
        }


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Training Data Set", "Training Data", "The training data set.", GH_ParamAccess.item);
            pManager.AddTextParameter("Feature Names", "Features", "The names of the columns in the data set to be categorized as features. The inputs to a machine learning model are called features.", GH_ParamAccess.list);
            // Defaults to 2 when nothing is connected, matching the local default in
            // SolveInstance.
            pManager.AddIntegerParameter("Number of Clusters", "Num Clusters", "The number of clusters in the data set.", GH_ParamAccess.item, 2);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Model", "Model", "Trained Model");
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);

            Menu_AppendSeparator(menu);
            Menu_AppendItem(menu, "Save Clustering Model", SaveModel_Clicked, Properties.Resources.PG_ML_SaveFile);
        }

        private void SaveModel_Clicked(Object sender, EventArgs e)
        {
            // Both fields are assigned together after a successful fit, so a null in either one
            // means no model exists yet.
            if (trainedModel != null && schema != null)
            {
                using SaveFileDialog saveFileDialog = new SaveFileDialog();

                saveFileDialog.Title = "Save Model";
                saveFileDialog.Filter = "Zip File (*.zip)|*.zip";
                saveFileDialog.FilterIndex = 1;

                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string filePath = Path.GetFullPath(saveFileDialog.FileName);
                    MLContext mlContext = Classes.PG_MLContext.Instance;

                    mlContext.Model.Save(trainedModel, schema, filePath);

                }
            }
            else
            {
                MessageBox.Show("No valid clustering model found. Please create a valid model before trying to save.");
            }

        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_ObjectWrapper trainingDataObj = new GH_ObjectWrapper();
            List<string> featureNames = new List<string>();
            int numClusters = 2;

            if (!DA.GetData(0, ref trainingDataObj)) return;                            // Training Data Set
            if (!DA.GetDataList(1, featureNames)) return;                               // Feature Column Names
            if (!DA.GetData(2, ref numClusters)) return;                                // Number of Clusters

            MLContext mlContext = Classes.PG_MLContext.Instance;
            // The as cast yields null when the wrapped value is not an IDataView.
            IDataView trainingDataView = trainingDataObj.Value as IDataView;

            // Example: features Width, Height and Depth give each row a three-element Features
            // vector, and k-means measures distances in that three-dimensional space.
            var dataProcessPipeline = mlContext.Transforms.Concatenate("Features", featureNames.ToArray());
            // The null second argument leaves the example weight column unset, so every row counts
            // equally; numClusters sets how many centroids are fitted.
            var trainer = mlContext.Clustering.Trainers.KMeans("Features", null, numClusters);
            var buildPipeline = dataProcessPipeline.Append(trainer);

            // Training repeats on every solve that reaches this line. The schema is taken from the
            // input view, which is what Model.Save expects.
            trainedModel = buildPipeline.Fit(trainingDataView);
            schema = trainingDataView.Schema;

            DA.SetData(0, trainedModel);
        }
    }
}
