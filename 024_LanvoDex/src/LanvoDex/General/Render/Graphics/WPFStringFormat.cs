/*
 * Holds text layout settings: horizontal alignment, vertical line alignment and format flags, each
 * kept in a plain property with no checks. The static presets build a fresh instance on every
 * read, so a caller may change the returned object without affecting later reads of the same
 * preset.
 */
namespace LanvoDex.General.Render.Graphics
{
	public class WPFStringFormat
	{
		#region Fields

		private string stringFormatData;

		private long[] measurableCharacterRanges;

		private int hotkeyPrefix = 0;

		private float[] storedTabs;

		private WPFStringAlignment stringAlignment;

		private WPFLineAlignment lineAlignment;

		private int digitSubstitution = 0;

		private float[] storedDigits = null;

		private WPFStringFormatFlags formatFlags;

		#endregion

		public WPFStringFormat()
		{
		}

		#region Properties

		public WPFStringAlignment Alignment
		{
			get
			{
				return stringAlignment;
			}
			set
			{
				stringAlignment = value;
			}
		}

		public WPFLineAlignment LineAlignment
		{
			get
			{
				return lineAlignment;
			}
			set
			{
				lineAlignment = value;
			}
		}

		/// <summary>
		/// Only the line alignment is set here, to BaseLine; Alignment and FormatFlags keep their
		/// field defaults.
		/// </summary>
		public static WPFStringFormat Default
		{
			get
			{
				WPFStringFormat sf = new WPFStringFormat();
				sf.LineAlignment = WPFLineAlignment.BaseLine;
				return sf;
			}
		}

		/// <summary>
		/// Pairs Near with Near; the presets below differ only in which two alignment values they
		/// combine.
		/// </summary>
		public static WPFStringFormat TopLeft
		{
			get
			{
				WPFStringFormat sf = new WPFStringFormat();
				sf.Alignment = WPFStringAlignment.Near;
				sf.LineAlignment = WPFLineAlignment.Near;
				return sf;
			}
		}

		public static WPFStringFormat Center
		{
			get
			{
				WPFStringFormat sf = new WPFStringFormat();
				sf.Alignment = WPFStringAlignment.Center;
				sf.LineAlignment = WPFLineAlignment.Center;
				return sf;
			}
		}

		public static WPFStringFormat TopCenter
		{
			get
			{
				WPFStringFormat sf = new WPFStringFormat();
				sf.Alignment = WPFStringAlignment.Center;
				sf.LineAlignment = WPFLineAlignment.Near;
				return sf;
			}
		}

		public static WPFStringFormat BottomCenter
		{
			get
			{
				WPFStringFormat sf = new WPFStringFormat();
				sf.Alignment = WPFStringAlignment.Center;
				sf.LineAlignment = WPFLineAlignment.Far;
				return sf;
			}
		}

		/// <summary>
		/// The setter replaces the stored flags as given and does not merge them with earlier
		/// values.
		/// </summary>
		public WPFStringFormatFlags FormatFlags
		{
			get
			{
				return this.formatFlags;
			}
			set
			{
				this.formatFlags = value;
			}
		}
		#endregion
	}
}
