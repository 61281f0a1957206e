namespace GarroTec.MachineLearning.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the images in Resources.resx.
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("GarroTec.MachineLearning.Properties.Resources", typeof(Resources).Assembly));

        private static System.Drawing.Bitmap GetBitmap(string name) => (System.Drawing.Bitmap)ResourceManager.GetObject(name);

        internal static System.Drawing.Bitmap PG_ML_BinaryClassifierTrainer => GetBitmap("PG_ML_BinaryClassifierTrainer");
        internal static System.Drawing.Bitmap PG_ML_LinearRegressionTrainer => GetBitmap("PG_ML_LinearRegressionTrainer");
        internal static System.Drawing.Bitmap PG_ML_MulticlassClassifierTrainer => GetBitmap("PG_ML_MulticlassClassifierTrainer");
        internal static System.Drawing.Bitmap PG_ML_SaveFile => GetBitmap("PG_ML_SaveFile");
        internal static System.Drawing.Bitmap PG_ML_SVM_Tester => GetBitmap("PG_ML_SVM_Tester");
        internal static System.Drawing.Bitmap PG_ML_SVM_Trainer => GetBitmap("PG_ML_SVM_Trainer");
    }
}
