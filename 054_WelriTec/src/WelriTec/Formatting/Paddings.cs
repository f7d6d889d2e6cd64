namespace WelriTec.Formatting
{
	/// <summary>
	/// The inner margins of a table, row or cell, in points.
	/// </summary>
	public class Paddings : WordAttrCollection
	{
		internal const int LeftKey = 1;
		internal const int TopKey = 2;
		internal const int BottomKey = 3;
		internal const int RightKey = 4;

		public Paddings()
		{
		}

		internal Paddings(FormatBase parent, int key)
			: base(parent, key)
		{
		}

		/// <summary>
		/// True when no side is set.
		/// </summary>
		internal override bool IsDefault
		{
			get { return Count == 0; }
		}

		public float Left
		{
			get { return (float)this[LeftKey]; }
			set { this[LeftKey] = value; }
		}

		public float Top
		{
			get { return (float)this[TopKey]; }
			set { this[TopKey] = value; }
		}

		public float Bottom
		{
			get { return (float)this[BottomKey]; }
			set { this[BottomKey] = value; }
		}

		public float Right
		{
			get { return (float)this[RightKey]; }
			set { this[RightKey] = value; }
		}

		/// <summary>
		/// Left and right padding together, in points.
		/// </summary>
		internal float PaddingWidth
		{
			get { return Left + Right; }
		}

		/// <summary>
		/// Sets the four paddings to one value.
		/// </summary>
		public float All
		{
			set
			{
				Left = value;
				Top = value;
				Bottom = value;
				Right = value;
			}
		}

		/// <summary>
		/// True when no padding is set.
		/// </summary>
		public bool IsEmpty
		{
			get { return Count == 0; }
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case LeftKey:
				case TopKey:
				case BottomKey:
				case RightKey:
					return 0f;
			}
			return base.GetDefValue(key);
		}
	}
}
