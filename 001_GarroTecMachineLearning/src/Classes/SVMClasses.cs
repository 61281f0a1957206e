using System.Collections.Generic;
using Accord.MachineLearning;
using Accord.Statistics.Filters;

namespace GarroTec.MachineLearning.Classes
{
    // The kernels of the Kernel SVM Trainer's "Kernel Type" menu, numbered as its input takes them.
    public enum SVMKernelType { Linear, Polynomial, Gaussian, Laplacian, Sigmoid }

    // One column of data for the kernel SVM nodes: its name, its kind and its values as text.
    public class clsCodifyDataItem
    {
        public string Label { get; set; }
        public CodificationVariableType VariableType { get; set; }
        public List<string> Data { get; set; } = new List<string>();
    }

    // What the Kernel SVM Trainer hands to the tester: the machine and the codes of its text columns.
    public class SVMWrapper
    {
        public SupportVectorMachine svm;
        public Codification codebook;

        public SVMWrapper(SupportVectorMachine svm, Codification codebook)
        {
            this.svm = svm;
            this.codebook = codebook;
        }
    }
}
