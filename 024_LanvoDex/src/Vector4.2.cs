/// <summary>
/// Four doubles. The two-argument constructor sets Z and W to zero, and Empty is built that way, so
/// all four of its components are zero.
/// </summary>
internal struct Vector4
	{
		public static Vector4 Empty;

		public double X;

		public double Y;

		public double Z;

		public double W;

		public Vector4(double x, double y)
		{
			this.X = x;
			this.Y = y;
			this.W = 0.0;
			this.Z = 0.0;
		}

		public Vector4(double x, double y, double z, double w)
		{
			this.X = x;
			this.Y = y;
			this.W = w;
			this.Z = z;
		}

		static Vector4()
		{
			Vector4.Empty = new Vector4(0.0, 0.0);
		}
	}
