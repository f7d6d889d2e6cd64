internal partial class TableStyle2 : WelriTec.Documents.Style, WelriTec.Interface.IStyle {
	#region Properties
	//
	// Gets the paragraph format that is used for this style.
	//
	internal WelriTec.Formatting.ParagraphFormat ParagraphFormatData
	{
		get
		{
			return m_paragraphFormat;
		}
	}

	/// <summary>
	/// ShadingFormatData exposes the CellFormat4 container held in m_characterFormat, and
	/// TableFormatData below exposes the BorderProperties held in m_tabs.
	/// </summary>
	internal CellFormat4 ShadingFormatData
	{
		get
		{
			return m_characterFormat;
		}
	}

	internal BorderFormat BorderFormatData
	{
		get
		{
			return m_borders;
		}
	}

	internal BorderProperties TableFormatData
	{
		get
		{
			return m_tabs;
		}
	}

	//
	// Gets the conditional code of this style.
	//
	internal WelriTec.Documents.ConditionalFormattingCode ConditionalFormatting
	{
		get
		{
			return m_Code;
		}
	}

	/// <summary>
	/// Always reports TableStyle, whatever conditional code the instance holds.
	/// </summary>
	public override WelriTec.Documents.StyleType Type
	{
		get { return WelriTec.Documents.StyleType.TableStyle; }
	}
	#endregion

	#region Initialization
	/// <summary>
	/// Each of the four format containers is created for the owning document and then given this
	/// style as owner, so all four are non-null until Close.
	/// </summary>
	internal TableStyle2(WelriTec.Documents.ConditionalFormattingCode firstRowLastColumn, WelriTec.Interface.IDocument document)
		: base((WelriTec.Document)document)
	{
		m_Code = firstRowLastColumn;
		m_paragraphFormat = new WelriTec.Formatting.ParagraphFormat(Document);
		m_paragraphFormat.SetOwner(this);
		m_characterFormat = new CellFormat4(Document);
		m_characterFormat.SetOwner(this);
		m_borders = new BorderFormat(Document);
		m_borders.SetOwner(this);
		m_tabs = new BorderProperties(Document);
		m_tabs.SetOwner(this);
	}
	#endregion

	#region Clone
	//
	// Returns a duplicate of this style.
	//
	// Returns:
	//   A new style identical to this style.
	public override WelriTec.Interface.IStyle Clone()
	{
		return (TableStyle2)CloneImpl();
	}
	#endregion

	#region IClonable Members
	protected override object CloneImpl()
	{
		// After the base clone, the copy gets fresh containers that ImportContainer fills from
		// this style's data and that the clone owns. The copy's formats are therefore separate
		// objects from the source's.
		TableStyle2 docStyle = (TableStyle2)base.CloneImpl();
		docStyle.m_paragraphFormat = new WelriTec.Formatting.ParagraphFormat(Document);
		docStyle.m_paragraphFormat.ImportContainer(ParagraphFormatData);
		docStyle.m_paragraphFormat.SetOwner(docStyle);

		docStyle.m_characterFormat = new CellFormat4(Document);
		docStyle.m_characterFormat.ImportContainer(ShadingFormatData);
		docStyle.m_characterFormat.SetOwner(docStyle);

		docStyle.m_borders = new BorderFormat(Document);
		docStyle.m_borders.ImportContainer(BorderFormatData);
		docStyle.m_borders.SetOwner(docStyle);

		docStyle.m_tabs = new BorderProperties(Document);
		docStyle.m_tabs.ImportContainer(TableFormatData);
		docStyle.m_tabs.SetOwner(docStyle);

		return docStyle;
	}
	#endregion


	#region Close
	internal override void Close()
	{
		// The base style closes first, then each container is closed and set to null; the null
		// checks let a second Close skip containers already released.
		base.Close();
		if (m_paragraphFormat != null)
		{
			m_paragraphFormat.Close();
			m_paragraphFormat = null;
		}
		if (m_characterFormat != null)
		{
			m_characterFormat.Close();
			m_characterFormat = null;
		}
		if (m_borders != null)
		{
			m_borders.Close();
			m_borders = null;
		}
		if (m_tabs != null)
		{
			m_tabs.Close();
			m_tabs = null;
		}
	}
	#endregion
}
