// Stands in for Accord.NET's kernel support vector machine and its learning by sequential minimal
// optimization (Accord.MachineLearning), with Platt's sigmoid over the scores for probabilities.
// SupportVectorMachine.Kernel is read only by the tests (which kernel was trained).
using System;
using System.Linq;
using Accord.Statistics.Kernels;

namespace Accord.MachineLearning
{
    public class SupportVectorMachine
    {
        public readonly IKernel Kernel;
        readonly double[][] SupportVectors;
        readonly double[] Weights;
        readonly double Threshold;
        // Platt's sigmoid: P(true | score f) = 1 / (1 + exp(A f + B)); before calibration, the plain logistic.
        double SigmoidA = -1, SigmoidB;

        public SupportVectorMachine(IKernel kernel, double[][] supportVectors, double[] weights, double threshold)
        {
            Kernel = kernel; SupportVectors = supportVectors; Weights = weights; Threshold = threshold;
        }

        double Score(double[] x)
        {
            double f = Threshold;
            for (int i = 0; i < SupportVectors.Length; i++) f += Weights[i] * Kernel.Function(SupportVectors[i], x);
            return f;
        }

        double Probability(double[] x) => 1 / (1 + System.Math.Exp(SigmoidA * Score(x) + SigmoidB));

        // The class whose probability is the larger.
        public bool[] Decide(double[][] x) => x.Select(r => Probability(r) > 0.5).ToArray();

        // One row per input: the probabilities of false (0) and true (1).
        public double[][] Probabilities(double[][] x) => x.Select(r => { double p = Probability(r); return new[] { 1 - p, p }; }).ToArray();

        // Fits A and B by Newton's method on the training scores, with Platt's regularized targets.
        public void Calibrate(double[][] x, bool[] y)
        {
            double[] f = x.Select(Score).ToArray();
            double pos = y.Count(v => v), neg = y.Length - pos;
            double[] t = y.Select(v => v ? (pos + 1) / (pos + 2) : 1 / (neg + 2)).ToArray();
            double a = 0, b = System.Math.Log((neg + 1) / (pos + 1)), loss = Loss(f, t, a, b);
            for (int it = 0; it < 100; it++)
            {
                double h11 = 1e-12, h22 = 1e-12, h21 = 0, g1 = 0, g2 = 0;
                for (int k = 0; k < f.Length; k++)
                {
                    double p = 1 / (1 + System.Math.Exp(a * f[k] + b)), d = p * (1 - p);
                    h11 += f[k] * f[k] * d; h22 += d; h21 += f[k] * d;
                    g1 += f[k] * (t[k] - p); g2 += t[k] - p;
                }
                if (System.Math.Abs(g1) < 1e-5 && System.Math.Abs(g2) < 1e-5) break;
                double det = h11 * h22 - h21 * h21;
                double da = -(h22 * g1 - h21 * g2) / det, db = -(h11 * g2 - h21 * g1) / det;
                double step = 1;
                for (; step >= 1e-10; step /= 2)
                {
                    double next = Loss(f, t, a + step * da, b + step * db);
                    if (next < loss + 1e-4 * step * (g1 * da + g2 * db)) { a += step * da; b += step * db; loss = next; break; }
                }
                if (step < 1e-10) break;
            }
            SigmoidA = a; SigmoidB = b;
        }

        static double Loss(double[] f, double[] t, double a, double b)
        {
            double sum = 0;
            for (int k = 0; k < f.Length; k++)
            {
                double z = a * f[k] + b;
                sum += z >= 0 ? t[k] * z + System.Math.Log(1 + System.Math.Exp(-z)) : (t[k] - 1) * z + System.Math.Log(1 + System.Math.Exp(z));
            }
            return sum;
        }
    }

    // Solves the soft-margin dual two multipliers at a time, each time the pair that most violates
    // the optimality conditions, until the violation falls under Tolerance.
    public class SequentialMinimalOptimization
    {
        readonly IKernel Kernel;
        /// <summary>
        /// Complexity and Tolerance are fixed constants here, whereas Accord's
        /// SequentialMinimalOptimization lets both be set as properties.
        /// </summary>
        const double Complexity = 1, Tolerance = 1e-3;
        const int MaxIterations = 100000;

        public SequentialMinimalOptimization(IKernel kernel) { Kernel = kernel; }

        public SupportVectorMachine Learn(double[][] x, bool[] y)
        {
            int n = x.Length;
            if (y.Length != n) throw new ArgumentException($"{y.Length} labels were given for {n} rows.");
            if (!y.Contains(true) || !y.Contains(false)) throw new ArgumentException("The labels must hold two classes.");
            double c = Complexity, up = 0, low = 0;
            double[] s = y.Select(v => v ? 1.0 : -1.0).ToArray(), alpha = new double[n], g = Enumerable.Repeat(-1.0, n).ToArray();
            for (int it = 0; it < MaxIterations; it++)
            {
                int i = -1, j = -1;
                up = double.NegativeInfinity; low = double.PositiveInfinity;
                for (int t = 0; t < n; t++)
                {
                    double v = -s[t] * g[t];
                    if ((s[t] > 0 ? alpha[t] < c : alpha[t] > 0) && v > up) { up = v; i = t; }
                    if ((s[t] > 0 ? alpha[t] > 0 : alpha[t] < c) && v < low) { low = v; j = t; }
                }
                if (up - low < Tolerance) break;
                double[] ki = x.Select(r => Kernel.Function(r, x[i])).ToArray(), kj = x.Select(r => Kernel.Function(r, x[j])).ToArray();
                double curvature = System.Math.Max(ki[i] + kj[j] - 2 * ki[j], 1e-12);
                double step = System.Math.Min((up - low) / curvature, System.Math.Min(s[i] > 0 ? c - alpha[i] : alpha[i], s[j] > 0 ? alpha[j] : c - alpha[j]));
                alpha[i] += s[i] * step; alpha[j] -= s[j] * step;
                for (int t = 0; t < n; t++) g[t] += step * s[t] * (ki[t] - kj[t]);
            }
            int[] sv = Enumerable.Range(0, n).Where(t => alpha[t] > 0).ToArray();
            return new SupportVectorMachine(Kernel, sv.Select(t => x[t]).ToArray(), sv.Select(t => alpha[t] * s[t]).ToArray(), (up + low) / 2);
        }
    }
}
