// Stands in for the two trainers of Microsoft.ML.Mkl.Components (not served): each hands the
// work to a served ML.NET trainer that does the same job.
using Microsoft.ML.Trainers;

namespace Microsoft.ML
{
    public static class MklComponentsStandin
    {
        // Ordinary least squares: SDCA on the squared loss, with no L1 and a vanishing L2 term,
        // run until it converges on the least-squares fit.
        public static SdcaRegressionTrainer Ols(this RegressionCatalog.RegressionTrainers catalog,
            string labelColumnName = "Label", string featureColumnName = "Features", string exampleWeightColumnName = null)
            => catalog.Sdca(new SdcaRegressionTrainer.Options
            {
                LabelColumnName = labelColumnName, FeatureColumnName = featureColumnName, ExampleWeightColumnName = exampleWeightColumnName,
                L1Regularization = 0f, L2Regularization = 1e-9f, ConvergenceTolerance = 1e-6f, MaximumNumberOfIterations = 1000, Shuffle = false
            });

        // Logistic regression fitted by stochastic gradient descent, with calibrated probabilities.
        public static SgdCalibratedTrainer SymbolicSgdLogisticRegression(this BinaryClassificationCatalog.BinaryClassificationTrainers catalog,
            string labelColumnName = "Label", string featureColumnName = "Features", int numberOfIterations = 50)
            => catalog.SgdCalibrated(labelColumnName, featureColumnName, numberOfIterations: numberOfIterations);
    }
}
