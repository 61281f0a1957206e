/*
 * Declares settings-only classes for regression trainer kinds, one type per kind, with no
 * behaviour of their own. Non-nullable properties start at their initializers or at 0 and false.
 * Nullable properties start null, so a value can stay unset.
 */
namespace GarroTec.MachineLearning.Classes
{
    // Settings for the Regression Trainer's "Trainer Type" input, one class per kind.
    // Defaults are ML.NET's own.
    public class FastForestRegressionTrainer
    {
        public int NumberOfLeaves { get; set; } = 20;
        public int NumberOfTrees { get; set; } = 100;
        public int MinExampleCountPerLeaf { get; set; } = 10;
    }

    /// <summary>
    /// FastTreeRegressionTrainer and FastTreeTweedieRegressionTrainer have identical members and
    /// defaults. FastForestRegressionTrainer has the same three tree settings but no LearningRate.
    /// </summary>
    public class FastTreeRegressionTrainer
    {
        public int NumberOfLeaves { get; set; } = 20;
        public int NumberOfTrees { get; set; } = 100;
        public int MinExampleCountPerLeaf { get; set; } = 10;
        public double LearningRate { get; set; } = 0.2;
    }

    public class FastTreeTweedieRegressionTrainer
    {
        public int NumberOfLeaves { get; set; } = 20;
        public int NumberOfTrees { get; set; } = 100;
        public int MinExampleCountPerLeaf { get; set; } = 10;
        public double LearningRate { get; set; } = 0.2;
    }

    public class GAMRegressionTrainer
    {
        public int NumberOfIterations { get; set; } = 9500;
        public int MaxBinCountPerFeature { get; set; } = 255;
        public double LearningRate { get; set; } = 0.002;
    }

    public class LbfgsPoissonRegressionTrainer
    {
        public float L1Regularization { get; set; } = 1f;
        public float L2Regularization { get; set; } = 1f;
        public float OptimizationTolerance { get; set; } = 1e-7f;
        public int HistorySize { get; set; } = 20;
        public bool EnforceNonNegativity { get; set; }
    }

    /// <summary>
    /// The nullable trio starts null. NumberOfIterations always has a value, which is 100 unless it
    /// is set.
    /// </summary>
    public class LightGBMRegressionTrainer
    {
        public int? NumberOfLeaves { get; set; }
        public int? MinExampleCountPerLeaf { get; set; }
        public double? LearningRate { get; set; }
        public int NumberOfIterations { get; set; } = 100;
    }

    /// <summary>
    /// Has no properties, so the type alone names the kind.
    /// </summary>
    public class OLSRegressionTrainer
    {
    }

    /// <summary>
    /// Here DecreaseLearningRate starts true and LearningRate starts at 0.1, while L2Regularization
    /// starts at 0 because it has no initializer.
    /// </summary>
    public class OnlineGradientDescentRegressionTrainer
    {
        public float LearningRate { get; set; } = 0.1f;
        public bool DecreaseLearningRate { get; set; } = true;
        public float L2Regularization { get; set; }
        public int NumberOfIterations { get; set; } = 1;
    }

    /// <summary>
    /// All three settings are nullable and start null.
    /// </summary>
    public class SDCARegressionTrainer
    {
        public float? L1Regularization { get; set; }
        public float? L2Regularization { get; set; }
        public int? NumberOfIterations { get; set; }
    }
}
