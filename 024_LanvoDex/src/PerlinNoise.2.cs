/*
 * Produces two-dimensional gradient noise, and sums of it over octaves, from static tables shared
 * by every caller. InitializeGradients seeds a generator through NormalizeSeed and NextRandom,
 * fills four tables of unit gradients and a shuffled permutation, then mirrors both past
 * tableSize. Until it runs, all entries are zero and ComputeNoise returns 0. ComputeTurbulence
 * scales a point, optionally snaps the frequencies for tiling, and sums ComputeNoise once per
 * octave.
 */
using System;

internal class PerlinNoise
{
	// Hash table size (must be a power of 2)
	private static int tableSize;
	/// <summary>
	/// Equals tableSize - 1, so x &amp; tableMask yields 0..255 for any int x.
	/// </summary>
	private static int tableMask;
	/// <summary>
	/// Added before truncation so that coordinates above -4096 give non-negative cells, where the
	/// (int) cast acts as floor.
	/// </summary>
	private static int offset;

	/// <summary>
	/// The second half repeats the first, so permutation[row + y] with both terms up to 255 needs
	/// no second wrap.
	/// </summary>
	private static int[] permutation;
	private static double[,,] gradients;

	private static int randomModulus;

	// Precomputed constants
	private static int randomMultiplier;
	private static int randomQuotient;
	private static int randomRemainder;

	/// <summary>
	/// Maps any int into 1..randomModulus-1. Int32.MaxValue is clamped down, and a non-positive
	/// seed becomes 1 minus its remainder: 0 gives 1, and -5 gives 6.
	/// </summary>
	public static int NormalizeSeed(int seed)
	{
		if (seed > randomModulus - 1)
		{
			seed = randomModulus - 1;
		}
		else
		{
			if (seed <= 0)
			{
				seed = -(seed % (randomModulus - 1)) + 1;
			}
		}

		return seed;
	}

	public static int NextRandom(int seed)
	{
		int result = randomMultiplier * seed % randomQuotient - randomRemainder * seed / randomQuotient;
		if (result <= 0)
		{
			result += randomModulus;
		}

		return result;
	}

	public static void InitializeGradients(int seed)
	{
		double length;
		int index, component, table, temp, swapIndex;

		seed = NormalizeSeed(seed);

		// Fill the tables with random numbers
		for (table = 0; table < 4; table++)
		{
			for (index = 0; index < tableSize; index++)
			{
				permutation[index] = index;
				for (component = 0; component < 2; component++)
				{
					// A positive random value is mapped into -256..255 and divided by 256: 700
					// gives (700 % 512 - 256) / 256 = -0.265625. The pair is then scaled to unit
					// length.
					gradients[table, index, component] = (double)((seed = NextRandom(seed)) % (tableSize + tableSize) - tableSize) / tableSize;
				}
				length = (double)System.Math.Sqrt(gradients[table, index, 0] * gradients[table, index, 0] + gradients[table, index, 1] * gradients[table, index, 1]);
				gradients[table, index, 0] /= length;
				gradients[table, index, 1] /= length;
			}
		}

		for (index = tableSize; index >= 0; index--)
		{
			temp = permutation[index];
			permutation[index] = permutation[swapIndex = (seed = NextRandom(seed)) % tableSize];
			permutation[swapIndex] = temp;
		}

		// Copies entries 0..257 to 256..513, filling both arrays to their end.
		for (index = 0; index < tableSize + 2; index++)
		{
			permutation[tableSize + index] = permutation[index];
			for (table = 0; table < 4; table++)
			{
				for (component = 0; component < 2; component++)
				{
					gradients[table, tableSize + index, component] = gradients[table, index, component];
				}
			}
		}
	}

	/// <summary>
	/// The curve 3t² − 2t³ keeps 0, 0.5 and 1 fixed and has zero slope at both ends.
	/// </summary>
	private static double SmoothCurve(double value)
	{
		return value * value * (3 - 2 * value);
	}

	public static double ComputeNoise(int channel, double[] point, ref TileBounds bounds)
	{
		double position, fracX, fracX1, fracY, fracY1, curveX, curveY, u, v, top, bottom;
		int x0, x1, y0, y1, row0, row1, g00, g10, g01, g11;

		// For example, -1.25 gives position 4094.75, cell 4094 and fraction 0.75; the mask later
		// turns 4094 into 254.
		position = point[0] + offset;
		x0 = (int)position;
		x1 = x0 + 1;
		fracX = position - (int)position;
		fracX1 = fracX - 1;

		position = point[1] + offset;
		y0 = (int)position;
		y1 = y0 + 1;
		fracY = position - (int)position;
		fracY1 = fracY - 1;

		// With stitching on, a cell at or past the wrap limit moves back one period, so opposite
		// tile edges share lattice points.
		if (bounds.agnt > 0)
		{
			if (x0 >= bounds.agnv)
				x0 -= bounds.agnt;
			if (x1 >= bounds.agnv)
				x1 -= bounds.agnt;
			if (y0 >= bounds.agnw)
				y0 -= bounds.agnu;
			if (y1 >= bounds.agnw)
				y1 -= bounds.agnu;
		}

		x0 &= tableMask;
		x1 &= tableMask;
		y0 &= tableMask;
		y1 &= tableMask;

		row0 = permutation[x0];
		row1 = permutation[x1];

		g00 = permutation[row0 + y0];
		g10 = permutation[row1 + y0];

		g01 = permutation[row0 + y1];
		g11 = permutation[row1 + y1];

		curveX = SmoothCurve(fracX);
		curveY = SmoothCurve(fracY);

		// Each corner contributes the dot product of its gradient with the point's offset from
		// that corner. The corners are blended along x by curveX, and the two rows along y by
		// curveY.
		u = fracX * gradients[channel, g00, 0] + fracY * gradients[channel, g00, 1];
		v = fracX1 * gradients[channel, g10, 0] + fracY * gradients[channel, g10, 1];

		top = u + curveX * (v - u);

		u = fracX * gradients[channel, g01, 0] + fracY1 * gradients[channel, g01, 1];
		v = fracX1 * gradients[channel, g11, 0] + fracY1 * gradients[channel, g11, 1];

		bottom = u + curveX * (v - u);

		return top + curveY * (bottom - top);
	}

	public static double ComputeTurbulence(int channel, ref double[] point, double baseFrequencyX, double baseFrequencyY, int octaves, bool fractalSum, bool stitchTiles, double tileX, double tileY, double tileWidth, double tileHeight)
	{
		double sum, lowFrequency, highFrequency, ratio;
		double[] scaled;
		TileBounds bounds = new TileBounds();
		int octave;

		if (stitchTiles)
		{
			if (baseFrequencyX != 0)
			{
				// Picks whichever of floor or ceiling of tileWidth·frequency, divided by
				// tileWidth, is nearer by ratio, so the tile holds whole periods. Width 100 and
				// frequency 0.053 choose 0.05 (ratio 1.06) over 0.06 (ratio 1.13). A floor of 0
				// gives an infinite ratio, so the ceiling wins.
				lowFrequency = (double)(System.Math.Floor(tileWidth * baseFrequencyX) / tileWidth);
				highFrequency = (double)(System.Math.Ceiling(tileWidth * baseFrequencyX) / tileWidth);

				if (baseFrequencyX / lowFrequency < highFrequency / baseFrequencyX)
					baseFrequencyX = lowFrequency;
				else
					baseFrequencyX = highFrequency;
			}

			if (baseFrequencyY != 0)
			{
				lowFrequency = (double)(System.Math.Floor(tileHeight * baseFrequencyY) / tileHeight);
				highFrequency = (double)(System.Math.Ceiling(tileHeight * baseFrequencyY) / tileHeight);

				if (baseFrequencyY / lowFrequency < highFrequency / baseFrequencyY)
					baseFrequencyY = lowFrequency;
				else
					baseFrequencyY = highFrequency;
			}

			bounds.agnt = (int)(tileWidth * baseFrequencyX + 0.5);
			bounds.agnv = (int)(tileX * baseFrequencyX + offset + bounds.agnt);
			bounds.agnu = (int)(tileHeight * baseFrequencyY + 0.5);
			bounds.agnw = (int)(tileY * baseFrequencyY + offset + bounds.agnu);
		}

		sum = 0;
		scaled = new double[2];
		scaled[0] = point[0] * baseFrequencyX;
		scaled[1] = point[1] * baseFrequencyY;
		ratio = 1;

		// Each octave doubles the frequency and halves the weight. It adds the signed noise when
		// fractalSum is set and its absolute value otherwise; octaves ≤ 0 return 0.
		for (octave = 0; octave < octaves; octave++)
		{
			if (fractalSum)
				sum += (double)(ComputeNoise(channel, scaled, ref bounds) / ratio);
			else
				sum += (double)(System.Math.Abs(ComputeNoise(channel, scaled, ref bounds)) / ratio);

			scaled[0] *= 2;
			scaled[1] *= 2;
			ratio *= 2;

			if (bounds.agnt > 0)
			{
				bounds.agnt = bounds.agnt * 2;
				// Doubling the limit also doubles the offset inside it, so one offset is
				// subtracted back.
				bounds.agnv = 2 * bounds.agnv - offset;
				bounds.agnu = bounds.agnu * 2;
				bounds.agnw = 2 * bounds.agnw - offset;
			}
		}
		return sum;
	}

	static PerlinNoise()
	{
		tableSize = 256;
		tableMask = 255;
		offset = 0x1000;

		permutation = new int[tableSize + tableSize + 2];
		gradients = new double[4, 514, 2];

		randomModulus = Int32.MaxValue;

		randomMultiplier = 16807;
		randomQuotient = 127773;
		randomRemainder = 2836;
	}
}
