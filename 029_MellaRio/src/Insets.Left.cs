internal partial class Insets
{
		/// <summary>
		/// Edge widths held as plain integer fields; each starts at zero.
		/// </summary>
		internal int Left;
		internal int Top;
		internal int Right;
		internal int Bottom;

		public Insets()
	    {
		}
}
