/*
 * Declares plain option classes with no behaviour of their own. Each trainer kind is a separate
 * type, so which class an object is tells the kind, and its properties hold only the values that
 * kind can tune. Non-nullable properties start at their initializers, and those without an
 * initializer start at the type's zero value (0 or false). Nullable properties start null, so a
 * setting can stay unset instead of holding a number.
 */
namespace GarroTec.MachineLearning.Classes
{
    // Settings for the Binary Classifier Trainer's "Trainer Type" input, one class per kind.
    // Defaults are ML.NET's own.
    public class AveragedPerceptronBinaryClassificationTrainer
    {
        public float LearningRate { get; set; } = 1f;
        /// <summary>
        /// DecreaseLearningRate starts false and L2Regularization starts at 0, because neither has
        /// an initializer.
        /// </summary>
        public bool DecreaseLearningRate { get; set; }
        public float L2Regularization { get; set; }
        public int NumberOfIterations { get; set; } = 10;
    }

    /// <summary>
    /// Has the same three tree settings as FastTreeBinaryClassificationTrainer but no LearningRate
    /// property.
    /// </summary>
    public class FastForestBinaryClassificationTrainer
    {
        public int NumberOfLeaves { get; set; } = 20;
        public int NumberOfTrees { get; set; } = 100;
        public int MinExampleCountPerLeaf { get; set; } = 10;
    }

    public class FastTreeBinaryClassificationTrainer
    {
        public int NumberOfLeaves { get; set; } = 20;
        public int NumberOfTrees { get; set; } = 100;
        public int MinExampleCountPerLeaf { get; set; } = 10;
        public double LearningRate { get; set; } = 0.2;
    }

    /// <summary>
    /// Has no properties, so an instance carries nothing but its type.
    /// </summary>
    public class FieldAwareFactorizationMachineBinaryClassificationTrainer
    {
    }

    public class GAMBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 9500;
        public int MaxBinCountPerFeature { get; set; } = 255;
        public double LearningRate { get; set; } = 0.002;
    }

    public class LbfgsLogisticRegressionBinaryClassificationTrainer
    {
        public float L1Regularization { get; set; } = 1f;
        public float L2Regularization { get; set; } = 1f;
        public float OptimizationTolerance { get; set; } = 1e-7f;
        public int HistorySize { get; set; } = 20;
        public bool EnforceNonNegativity { get; set; }
    }

    public class LDSVMBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 15000;
        public int TreeDepth { get; set; } = 3;
        public bool UseBias { get; set; } = true;
        public bool UseCachedData { get; set; } = true;
    }

    /// <summary>
    /// The three nullable settings start null. NumberOfIterations always holds a number, which is
    /// 100 unless it is set.
    /// </summary>
    public class LightGBMBinaryClassificationTrainer
    {
        public int? NumberOfLeaves { get; set; }
        public int? MinExampleCountPerLeaf { get; set; }
        public double? LearningRate { get; set; }
        public int NumberOfIterations { get; set; } = 100;
    }

    public class LinearSVMBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 1;
    }

    /// <summary>
    /// Every setting here is nullable and starts null. SDCANoncalibratedBinaryClassificationTrainer
    /// below has the same three settings.
    /// </summary>
    public class SDCALogisticRegressionBinaryClassificationTrainer
    {
        public float? L2Regularization { get; set; }
        public float? L1Regularization { get; set; }
        public int? MaxIterations { get; set; }
    }

    public class SDCANoncalibratedBinaryClassificationTrainer
    {
        public float? L2Regularization { get; set; }
        public float? L1Regularization { get; set; }
        public int? MaxIterations { get; set; }
    }

    /// <summary>
    /// SGDCalibratedBinaryClassificationTrainer and SGDNoncalibratedBinaryClassificationTrainer
    /// have identical properties and defaults, so only the type tells them apart.
    /// </summary>
    public class SGDCalibratedBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 20;
        public double LearningRate { get; set; } = 0.01;
        public float L2Regularization { get; set; } = 1e-6f;
    }

    public class SGDNoncalibratedBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 20;
        public double LearningRate { get; set; } = 0.01;
        public float L2Regularization { get; set; } = 1e-6f;
    }

    public class SymbolicSGDLogisticRegressionBinaryClassificationTrainer
    {
        public int NumberOfIterations { get; set; } = 50;
    }
}
