// The public length of the page renderers' front (WelriTec.Documents.Rendering.Unit), written from its callers, the Word
// viewers 056 (VirtualizingPagePanel, Page: Unit.FromPoint(x).Presentation) and 057 (DocDocumentViewer, Page,
// VirtualizingPagePanel; its FromPointF and ToWpfPoint stand in the same statements as 056's FromPoint: Page.SetPageSize /
// Page.Initialize, the bookmark-label click, the find offset): a length given in points and read in presentation units
// (pixels at 96 per inch), over the library's own Measurement.
namespace WelriTec.Documents.Rendering
{
	public struct Unit
	{
		private Measurement measurement;

		private Unit(Measurement measurement)
		{
			this.measurement = measurement;
		}

		/// <summary>
		/// The length of value points.
		/// </summary>
		public static Unit FromPoint(double value)
		{
			return new Unit(Measurement.FromPoints(value));
		}

		/// <summary>
		/// The length of value points (057 Page's name).
		/// </summary>
		public static Unit FromPointF(double value)
		{
			return FromPoint(value);
		}

		/// <summary>
		/// The length of value points (057 VirtualizingPagePanel's name).
		/// </summary>
		public static Unit ToWpfPoint(double value)
		{
			return FromPoint(value);
		}

		/// <summary>
		/// The length in presentation units (1/96 inch).
		/// </summary>
		public double Presentation
		{
			get
			{
				return measurement.Pixels;
			}
		}
	}
}
