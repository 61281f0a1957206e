using Microsoft.ML;

namespace GarroTec.MachineLearning.Classes
{
    /// <summary>
    /// The plug-in's one ML.NET context, shared by every trainer component and the save items.
    /// A fixed seed keeps fits repeatable from one solve to the next.
    /// </summary>
    public static class PG_MLContext
    {
        public static MLContext Instance { get; } = new MLContext(seed: 0);
    }
}
