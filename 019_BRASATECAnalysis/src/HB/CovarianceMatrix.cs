/*
 * Draws a new covariance matrix for the respondent-level parameters from the current individual
 * values and their mean or covariate regression. Initialize must run first: it sizes the scratch
 * vectors, starts both matrices at the identity, scales the prior and picks the routine that
 * DrawCovariances points to. Each draw adds the residual scatter from ICurrentBetas to the scaled
 * prior, then inverts that sum and takes its Cholesky factor. It sums ietah outer products of
 * normal vectors drawn with that factor into InverseCovariances and inverts the result into
 * Covariances.
 */
using System.Collections.Generic;
using BRASATEC.Analysis.HB;

namespace BRASATEC.Analysis.HB
{
	public class CovarianceMatrix
	{
		private int varcount; 
		private int covariatecount;
		private int respcount;

		private MultivariateNormals normals;

		private ICurrentBetas currentbetas;

		private double[][] priorcovariances;

		/// <summary>
		/// Scratch matrix rebuilt on each draw: first the prior plus residual scatter, then the
		/// lower Cholesky factor of its inverse.
		/// </summary>
		private double[][] aadCovariances;
		/// <summary>
		/// Scratch buffers reused by every draw: covariates for one respondent from
		/// currentbetas.Get, and the residual or normal draw of length varcount.
		/// </summary>
		private double[]   adZ;
		private double[]   adTemp;
		private int        ietah;

		public double[][] Covariances { get; private set; }
		public double[][] InverseCovariances { get; private set; }
		
		public void Initialize(int varcount, int covariatecount, int respcount, MultivariateNormals normals, ICurrentBetas currentbetas, double[][] priorcovariances)
		{
			this.varcount = varcount;
			this.covariatecount = covariatecount;
			this.respcount = respcount;
			this.normals = normals;
			this.currentbetas = currentbetas;

			adZ = new double[this.covariatecount];
			adTemp = new double[this.varcount];
			// Number of normal vectors summed per draw; for 200 respondents and 4 variables it is
			// 200 + 4 + 5 = 209.
			ietah = this.respcount + this.varcount + priordegreesoffreedom;

			Covariances = CollectionExtensions.AllocateMatrix<double>(this.varcount);
			for (int i = 0; i < this.varcount; i++) { Covariances[i][i] = 1; }
			InverseCovariances = MatrixMath.Inverse(Covariances);

			// A single covariate column means alpha holds only a mean vector, so the simpler
			// residual path is used.
			if (this.covariatecount == 1)
				DrawCovariances = DrawCovariancesNoCovariates;
			else
				DrawCovariances = DrawCovariancesFromCovariates;

			this.priorcovariances = priorcovariances.Copy();
			for (int i = 0; i < this.varcount; i++)
			{
				for (int j = 0; j < this.varcount; j++)
				{
					// Scales the prior by its degrees of freedom plus varcount; with 4 variables
					// each entry is multiplied by 9.
					this.priorcovariances[i][j] *= (this.varcount + priordegreesoffreedom);
				}
			}

		}


		public delegate void DrawCovariancesHandler(double[][] alpha);
		public DrawCovariancesHandler DrawCovariances { get; private set; }

		private void DrawCovariancesNoCovariates(double[][] alpha)
		{
			//initialize the covariance matrix
			aadCovariances = priorcovariances.Copy();

			//add vectors
			double[] adAlpha = alpha[0];
			for (int i = 0; i < respcount; i++)
			{
				currentbetas.Get(i, ref adZ, ref adTemp);
				// Residual from the population mean alpha[0]; its outer product is added to the
				// scatter below.
				for (int k = 0; k < varcount; k++) { adTemp[k] -= adAlpha[k]; }
				for (int j = 0; j < varcount; j++)
				{
					double dCache = adTemp[j];
					double[] adCache = aadCovariances[j];
					for (int k = 0; k < varcount; k++)
					{
						adCache[k] += dCache * adTemp[k];
					}
				}
			}

			//make it lower triangular
			aadCovariances = MatrixMath.Inverse(aadCovariances);
			// Inverting before factoring means the normal draws below use the factor of the
			// inverse scale matrix.
			aadCovariances = MatrixMath.Cholesky(aadCovariances);

			//initialize the inverse covariance matrix to zero
			InverseCovariances.InitializeZero();

			//add vectors
			for (int i = 0; i < ietah; i++)
			{
				normals.DrawNormalVector(ref adTemp, aadCovariances);
				for (int j = 0; j < varcount; j++)
				{
					double dCache = adTemp[j];
					double[] adCache = InverseCovariances[j];
					for (int k = 0; k < varcount; k++)
					{
						adCache[k] += dCache * adTemp[k];
					}
				}
			}

			// Covariances is rebuilt from the freshly drawn InverseCovariances, so the two stay
			// paired.
			Covariances = MatrixMath.Inverse(InverseCovariances);
		}

		private void DrawCovariancesFromCovariates(double[][] alpha)
		{
			//initialize the covariance matrix
			aadCovariances = priorcovariances.Copy();

			//add vectors
			for (int i = 0; i < respcount; i++)
			{
				currentbetas.Get(i, ref adZ, ref adTemp);

				for (int j = 0; j < covariatecount; j++)
				{
					double dCache = adZ[j];
					double[] adCache = alpha[j];
					for (int l = 0; l < varcount; l++)
					{
						// Subtracts the covariate-weighted prediction, the sum over j of
						// adZ[j]*alpha[j], leaving the residual.
						adTemp[l] = adTemp[l] - dCache * adCache[l];
					}
				}

				for (int k = 0; k < varcount; k++) { for (int l = 0; l < varcount; l++) { aadCovariances[k][l] = aadCovariances[k][l] + adTemp[k] * adTemp[l]; } }
			}

			//make it lower triangular
			aadCovariances = MatrixMath.Inverse(aadCovariances);
			aadCovariances = MatrixMath.Cholesky(aadCovariances);

			//initialize the inverse covariance matrix to zero
			InverseCovariances.InitializeZero();

			//add vectors
			for (int i = 0; i < ietah; i++)
			{
				normals.DrawNormalVector(ref adTemp, aadCovariances);
				for (int j = 0; j < varcount; j++)
				{
					for (int k = 0; k < varcount; k++)
					{
						InverseCovariances[j][k] += adTemp[j] * adTemp[k];
					}
				}
			}

			Covariances = MatrixMath.Inverse(InverseCovariances);
		}

		// Hyper-parameters to the prior distribution

		// Prior degrees of freedom, correlated parameters
		const int priordegreesoffreedom = 5;
	}
}
