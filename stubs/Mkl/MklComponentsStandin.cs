// Stands in for the two trainers of Microsoft.ML.Mkl.Components (not served): each hands the
// work to a served ML.NET trainer that does the same job.
using Microsoft.ML.Data;
using Microsoft.ML.Trainers;

namespace Microsoft.ML
{
    public static class MklComponentsStandin
    {
        // Ordinary least squares: the features are centred and scaled to unit variance, then
        // online gradient descent on the squared loss runs until it settles on the least-squares
        // fit. (ML.NET's SDCA regression diverges on small centred features, so it is not used.)
        public static EstimatorChain<RegressionPredictionTransformer<LinearRegressionModelParameters>> Ols(this RegressionCatalog.RegressionTrainers catalog,
            string labelColumnName = "Label", string featureColumnName = "Features")
            // The catalog does not hand out its context, so the (deterministic) normalizer comes from one of its own.
            => new MLContext().Transforms.NormalizeMeanVariance(featureColumnName, fixZero: false)
                .Append(catalog.OnlineGradientDescent(labelColumnName, featureColumnName, numberOfIterations: 500));

        // Logistic regression fitted by stochastic gradient descent, with calibrated probabilities.
        public static SgdCalibratedTrainer SymbolicSgdLogisticRegression(this BinaryClassificationCatalog.BinaryClassificationTrainers catalog,
            string labelColumnName = "Label", string featureColumnName = "Features", int numberOfIterations = 50)
            => catalog.SgdCalibrated(labelColumnName, featureColumnName, numberOfIterations: numberOfIterations);
    }
}
