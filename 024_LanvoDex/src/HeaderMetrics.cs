/// <summary>
/// Plain holder of one float Scale and sixteen public short fields, with no methods or logic of its
/// own.
/// </summary>
internal class HeaderMetrics
	{
		public float Scale;

		public short Left;

		public short Top;

		public short Right;

		public short Bottom;

		public short Width;

		public short Height;

		public short OffsetX;

		public short OffsetY;

		public short Ascent;

		public short Descent;

		public short LineGap;

		public short Padding;

		public short Spacing;

		public short Reserved1;

		public short Reserved2;

		public short Reserved3;
	}
