// Stands in for Accord.NET's kernel functions (Accord.Statistics.Kernels): the five kernels that
// the Kernel SVM Trainer offers, and estimates of the Gaussian's and the sigmoid's scale from the data.
using System.Linq;

namespace Accord.Statistics.Kernels
{
    public interface IKernel
    {
        double Function(double[] x, double[] y);
    }

    public class Linear : IKernel
    {
        public double Function(double[] x, double[] y) => Vec.Dot(x, y);
    }

    public class Polynomial : IKernel
    {
        readonly int Degree;
        readonly double Constant;
        public Polynomial(int degree, double constant) { Degree = degree; Constant = constant; }
        public double Function(double[] x, double[] y) => System.Math.Pow(Vec.Dot(x, y) + Constant, Degree);
    }

    public class Gaussian : IKernel
    {
        public readonly double Sigma;
        public Gaussian(double sigma) { Sigma = sigma; }
        public double Function(double[] x, double[] y) => System.Math.Exp(-Vec.SquaredDistance(x, y) / (2 * Sigma * Sigma));

        // Sigma as the root of the mean squared distance between the rows (1 if they all coincide).
        public static Gaussian Estimate(double[][] inputs)
        {
            double sum = inputs.Sum(x => inputs.Sum(y => Vec.SquaredDistance(x, y)));
            double mean = sum / ((double)inputs.Length * inputs.Length);
            return new Gaussian(mean > 0 ? System.Math.Sqrt(mean) : 1);
        }
    }

    public class Laplacian : IKernel
    {
        readonly double Sigma;
        public Laplacian(double sigma) { Sigma = sigma; }
        public double Function(double[] x, double[] y) => System.Math.Exp(-System.Math.Sqrt(Vec.SquaredDistance(x, y)) / Sigma);
    }

    public class Sigmoid : IKernel
    {
        readonly double Alpha, Constant;
        public Sigmoid(double alpha, double constant) { Alpha = alpha; Constant = constant; }
        public double Function(double[] x, double[] y) => System.Math.Tanh(Alpha * Vec.Dot(x, y) + Constant);

        // Alpha as one over the rows' mean squared norm, so that a typical row gives tanh(0), and Constant -1.
        public static Sigmoid Estimate(double[][] inputs)
        {
            double mean = inputs.Average(x => Vec.Dot(x, x));
            return new Sigmoid(mean > 0 ? 1 / mean : 1, -1);
        }
    }

    static class Vec
    {
        public static double Dot(double[] x, double[] y)
        {
            double s = 0;
            for (int i = 0; i < x.Length; i++) s += x[i] * y[i];
            return s;
        }

        public static double SquaredDistance(double[] x, double[] y)
        {
            double s = 0;
            for (int i = 0; i < x.Length; i++) s += (x[i] - y[i]) * (x[i] - y[i]);
            return s;
        }
    }
}
