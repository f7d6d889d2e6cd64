/*
 * Produces smooth pseudo-random values in one or two dimensions by summing octaves of value noise.
 * Each octave hashes the integer lattice points around the input to values in (-1, 1], blends them
 * with cosine interpolation and adds the result scaled by the current amplitude. From one octave
 * to the next, frequency doubles and amplitude is multiplied by persistence.
 */
using System;

    internal class TurbulenceNoise
	{
		/// <summary>
		/// With these defaults, the four octaves sample at 0.0625, 0.125, 0.25 and 0.5 with weights
		/// 1, 0.65, 0.4225 and 0.274625, so a result stays within about ±2.35.
		/// </summary>
		private double frequency = 0.0625;
		private double amplitude = 1.0;
		private double persistence = 0.65;
        private int octaves = 4;


		public TurbulenceNoise()
		{
		}

        /// <summary>
        /// This constructor does not clamp octaves the way the Octaves setter does, so a value of 0
        /// or less makes both Turbulence methods return 0.0.
        /// </summary>
        public TurbulenceNoise(double frequency, double amplitude, double persistence, int octaves)
        {
            this.frequency = frequency;
            this.amplitude = amplitude;
            this.persistence = persistence;
            this.octaves = octaves;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public double Frequency()
        {
            return frequency;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void Frequency(double value)
        {
            frequency = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
		public double Amplitude()
		{
            return amplitude;
		}

		[System.Runtime.CompilerServices.SpecialName]
        public void Amplitude(double value)
        {
            amplitude = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public double Persistence()
        {
            return persistence;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void Persistence(double value)
        {
            persistence = value;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public int Octaves()
        {
            return octaves;
        }

		[System.Runtime.CompilerServices.SpecialName]
        public void Octaves(int value)
        {
            octaves = Math.Max(1,value);
        }

        public double Turbulence1D(double x)
        {
            double currentFrequency = frequency;
            double currentAmplitude = amplitude;
            double returnValue = 0.0;
            int i = 0;
            
            while(i < octaves)
            {
                returnValue += ValueNoise1D(x*currentFrequency) * currentAmplitude;
                currentFrequency *= 2;
                currentAmplitude *= persistence;
                ++i;
            }

            return returnValue;
        }

        public double Turbulence2D(double x, double y)
        {
            double currentFrequency = frequency;
            double currentAmplitude = amplitude;
            double returnValue = 0.0;
            int i = 0;
            
            while(i < octaves)
            {
                returnValue += ValueNoise2D(x*currentFrequency, y*currentFrequency) * currentAmplitude;
                currentFrequency *= 2;
                currentAmplitude *= persistence;
                ++i;
            }

            return returnValue;
        }

        internal double HashValue1D(int x)
        {
            // The int products wrap on overflow in the default unchecked context. Masking with
            // 0x7fffffff keeps 0 to 2^31-1, and dividing by 2^30 and then subtracting from 1 maps
            // that to (-1, 1].
            int n = (x<<13) ^ x;

            return 1.0 - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff)/1073741824.0;
        }

        internal double HashValue2D(int x, int y)
        {
            // Combining the axes as x + y*57 makes points such as (57, 0) and (0, 1) hash alike.
            int n = x + y * 57;
            n = (n<<13) ^ n;
    
            return 1.0 - ( ( n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff)/1073741824.0;
        }

        internal double ValueNoise1D(double x)
        {
            // Math.Floor rounds toward negative infinity, so x = -0.25 gives xa = -1 and fraction
            // 0.75.
            int xa = (int)Math.Floor(x);
            double fraction = x - xa;

            return CosineInterpolate(HashValue1D(xa), HashValue1D(xa+1), fraction);
        }

        internal double CosineInterpolate(double v1, double v2, double fraction)
        {
            // f eases from 0 at fraction 0, through 0.5 at fraction 0.5, to 1 at fraction 1.
            double f = (1.0-Math.Cos(fraction*Math.PI))*0.5;

            return v1*(1.0-f) + v2*f;
        }

        internal double ValueNoise2D(double x, double y)
        {
            int xa = (int)Math.Floor(x);
            int ya = (int)Math.Floor(y);
            double xFraction = x - xa;
            double yFraction = y - ya;

            double v1 = HashValue2D(xa, ya);
            double v2 = HashValue2D(xa + 1, ya);
            double v3 = HashValue2D(xa, ya + 1);
            double v4 = HashValue2D(xa + 1, ya + 1);

            // Blends along x on the lower and upper rows first, then blends those two results
            // along y.
            double i1 = CosineInterpolate(v1, v2, xFraction);
            double i2 = CosineInterpolate(v3, v4, xFraction);

		    return CosineInterpolate(i1, i2, yFraction);
        }
	}
