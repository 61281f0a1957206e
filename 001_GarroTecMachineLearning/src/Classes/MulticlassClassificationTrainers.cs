/*
 * Declares settings-only classes for multiclass trainer kinds. The LightGbm namespace is imported
 * only for LightGbmTrainer.EvaluationMetric, which uses ML.NET's
 * LightGbmMulticlassTrainer.Options.EvaluateMetricType enum instead of a local one. Nullable
 * members start null, and the rest start at their initializers or at 0 and false.
 */
using Microsoft.ML.Trainers.LightGbm;

namespace GarroTec.MachineLearning.Classes
{
    // Settings for the Multiclass Classifier Trainer's "Trainer Type" input, one class per kind.
    // Defaults are ML.NET's own.
    public class LbfgsMaximumEntropyTrainer
    {
        public float L1Regularization { get; set; } = 1f;
        public float L2Regularization { get; set; } = 1f;
        public float OptimizationTolerance { get; set; } = 1e-7f;
        public int HistorySize { get; set; } = 20;
        public bool EnforceNonNegativity { get; set; }
    }

    /// <summary>
    /// SdcaMaximumEntropyTrainer and SdcaNonCalibratedTrainer have identical members and defaults.
    /// BiasLearningRate starts at 0 in both.
    /// </summary>
    public class SdcaMaximumEntropyTrainer
    {
        public float ConvergenceTolerance { get; set; } = 0.1f;
        public float? L1Regularization { get; set; }
        public float? L2Regularization { get; set; }
        public float BiasLearningRate { get; set; }
        public bool Shuffle { get; set; } = true;
    }

    public class SdcaNonCalibratedTrainer
    {
        public float ConvergenceTolerance { get; set; } = 0.1f;
        public float? L1Regularization { get; set; }
        public float? L2Regularization { get; set; }
        public float BiasLearningRate { get; set; }
        public bool Shuffle { get; set; } = true;
    }

    /// <summary>
    /// Has no properties, so the type alone names the kind.
    /// </summary>
    public class NaiveBayesTrainer
    {
    }

    public class LightGbmTrainer
    {
        public LightGbmMulticlassTrainer.Options.EvaluateMetricType EvaluationMetric { get; set; } = LightGbmMulticlassTrainer.Options.EvaluateMetricType.Error;
        public double? LearningRate { get; set; }
        public double Sigmoid { get; set; } = 0.5;
        public bool? UseSoftMax { get; set; }
        public int MaxBinsPerFeature { get; set; } = 255;
    }
}
