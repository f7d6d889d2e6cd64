namespace WelriTec.Formatting
{
	/// <summary>
	/// How the document is shown when opened: view type, zoom, page boundaries, background shape, forms design mode.
	/// </summary>
	public class ViewSetup
	{
		private DocumentViewType m_documentViewType = DocumentViewType.PrintLayout;

		private int m_zoomPercent = 100;

		private ZoomType m_zoomType = ZoomType.None;

		private bool m_doNotDisplayPageBoundaries;

		private bool m_displayBackgroundShape;

		private bool m_formsDesign;

		internal ViewSetup()
		{
		}

		public DocumentViewType DocumentViewType
		{
			get { return m_documentViewType; }
			set { m_documentViewType = value; }
		}

		public int ZoomPercent
		{
			get { return m_zoomPercent; }
			set { m_zoomPercent = value; }
		}

		internal void SetZoomPercent(int value)
		{
			m_zoomPercent = value;
		}

		public ZoomType ZoomType
		{
			get { return m_zoomType; }
			set { m_zoomType = value; }
		}

		public bool DoNotDisplayPageBoundaries
		{
			get { return m_doNotDisplayPageBoundaries; }
			set { m_doNotDisplayPageBoundaries = value; }
		}

		internal bool DisplayBackgroundShape
		{
			get { return m_displayBackgroundShape; }
			set { m_displayBackgroundShape = value; }
		}

		internal bool FormsDesign
		{
			get { return m_formsDesign; }
			set { m_formsDesign = value; }
		}
	}
}
