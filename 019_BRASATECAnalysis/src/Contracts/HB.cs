// The hierarchical-Bayes helpers that no part holds, written from CovarianceMatrix: the current
// respondent betas, draws of correlated normal vectors, and the matrix inverse and Cholesky factor.
using System;

namespace BRASATEC.Analysis.HB
{
	public interface ICurrentBetas
	{
		/// <summary>Copies respondent <paramref name="resp"/>'s covariates and betas into the given arrays.</summary>
		void Get(int resp, ref double[] covariates, ref double[] betas);
	}

	public class MultivariateNormals
	{
		private readonly Random random;
		private double spare = double.NaN;

		public MultivariateNormals(int seed)
		{
			random = new Random(seed);
		}

		/// <summary>A standard normal draw (Box-Muller, the second value kept for the next call).</summary>
		private double DrawNormal()
		{
			if (!double.IsNaN(spare)) { double s = spare; spare = double.NaN; return s; }
			double u1 = 1.0 - random.NextDouble(), u2 = random.NextDouble();
			double r = Math.Sqrt(-2.0 * Math.Log(u1));
			spare = r * Math.Sin(2 * Math.PI * u2);
			return r * Math.Cos(2 * Math.PI * u2);
		}

		/// <summary>Fills <paramref name="v"/> with L z, z standard normal, so its covariance is L L'.</summary>
		public void DrawNormalVector(ref double[] v, double[][] lower)
		{
			int n = v.Length;
			var z = new double[n];
			for (int i = 0; i < n; i++) z[i] = DrawNormal();
			for (int i = 0; i < n; i++)
			{
				double sum = 0;
				for (int j = 0; j <= i; j++) sum += lower[i][j] * z[j];
				v[i] = sum;
			}
		}
	}

	public static class MatrixMath
	{
		/// <summary>Gauss-Jordan inverse with partial pivoting; the input is not changed.</summary>
		public static double[][] Inverse(double[][] m)
		{
			int n = m.Length;
			var a = m.Copy();
			var inv = CollectionExtensions.AllocateMatrix<double>(n);
			for (int i = 0; i < n; i++) inv[i][i] = 1;
			for (int c = 0; c < n; c++)
			{
				int p = c;
				for (int r = c + 1; r < n; r++) if (Math.Abs(a[r][c]) > Math.Abs(a[p][c])) p = r;
				if (a[p][c] == 0) throw new InvalidOperationException("The matrix is singular.");
				var t = a[p]; a[p] = a[c]; a[c] = t;
				t = inv[p]; inv[p] = inv[c]; inv[c] = t;
				double d = a[c][c];
				for (int k = 0; k < n; k++) { a[c][k] /= d; inv[c][k] /= d; }
				for (int r = 0; r < n; r++)
				{
					if (r == c || a[r][c] == 0) continue;
					double f = a[r][c];
					for (int k = 0; k < n; k++) { a[r][k] -= f * a[c][k]; inv[r][k] -= f * inv[c][k]; }
				}
			}
			return inv;
		}

		/// <summary>The lower-triangular L with L L' equal to the symmetric positive-definite input.</summary>
		public static double[][] Cholesky(double[][] m)
		{
			int n = m.Length;
			var l = CollectionExtensions.AllocateMatrix<double>(n);
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j <= i; j++)
				{
					double sum = m[i][j];
					for (int k = 0; k < j; k++) sum -= l[i][k] * l[j][k];
					if (i == j)
					{
						if (sum <= 0) throw new InvalidOperationException("The matrix is not positive definite.");
						l[i][i] = Math.Sqrt(sum);
					}
					else l[i][j] = sum / l[j][j];
				}
			}
			return l;
		}
	}
}
