using WelriTec.Collections;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// A section of a document: its body and its headers and footers.
	/// </summary>
	public partial class Section
	{
		private PageSetup m_pageSetup;

		private HeadersFooters m_headersFooters;

		private ColumnCollection m_columns;

		private FootEndnoteOptions m_footnoteOptions;

		private FootEndnoteOptions m_endnoteOptions;

		public Section(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Section; }
		}

		/// <summary>
		/// The section's layout data: its body stacked top to bottom, with the count of pages laid out in the section and
		/// the column-balance flags (DocumentPaginator.StartNewPage/.LayoutDocumentPages, BodyLayoutPass.3).
		/// </summary>
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new LayoutContainer2(Spire.Layouting.ChildrenLayoutDirection.Vertical);
		}

		/// <summary>
		/// The main text of the section; made on first use.
		/// </summary>
		public Body Body
		{
			get
			{
				foreach (DocumentObject child in ChildObjects)
				{
					if (child is Body && !(child is HeaderFooter))
					{
						return (Body)child;
					}
				}
				Body body = new Body(this);
				ChildObjects.Insert(0, body);
				return body;
			}
		}

		/// <summary>
		/// The footnote options of the section; what it does not set comes from the document's.
		/// </summary>
		public FootEndnoteOptions FootnoteOptions
		{
			get
			{
				if (m_footnoteOptions == null)
				{
					m_footnoteOptions = new FootEndnoteOptions(SectPr, true);
					if (Document != null)
					{
						m_footnoteOptions.BaseFormat = Document.FootnoteOptions;
					}
				}
				return m_footnoteOptions;
			}
		}

		/// <summary>
		/// The endnote options of the section; what it does not set comes from the document's.
		/// </summary>
		public FootEndnoteOptions EndnoteOptions
		{
			get
			{
				if (m_endnoteOptions == null)
				{
					m_endnoteOptions = new FootEndnoteOptions(SectPr, false);
					if (Document != null)
					{
						m_endnoteOptions.BaseFormat = Document.EndnoteOptions;
					}
				}
				return m_endnoteOptions;
			}
		}

		public PageSetup PageSetup
		{
			get
			{
				if (m_pageSetup == null)
				{
					m_pageSetup = new PageSetup(this);
				}
				return m_pageSetup;
			}
		}

		/// <summary>
		/// The text columns; empty for one column over the page width. The readers keep the columns they read in the
		/// section format (key 2380), where the writers take them from; columns added here are kept there too.
		/// </summary>
		public ColumnCollection Columns
		{
			get
			{
				ColumnCollection columns = SectPr.HasKey(SectionFormat.ColumnsKey) ? SectPr[SectionFormat.ColumnsKey] as ColumnCollection : null;
				if (columns != null)
				{
					return columns;
				}
				if (m_columns == null)
				{
					m_columns = new ColumnCollection(this);
				}
				return m_columns;
			}
		}

		/// <summary>
		/// Called when a column is added to <paramref name="columns" />: the section's own columns go into the section
		/// format under key 2380 once they hold a column.
		/// </summary>
		internal void OnColumnAdded(ColumnCollection columns)
		{
			if (columns == m_columns && !SectPr.HasKey(SectionFormat.ColumnsKey))
			{
				SectPr[SectionFormat.ColumnsKey] = columns;
			}
		}

		public HeadersFooters HeadersFooters
		{
			get
			{
				if (m_headersFooters == null)
				{
					m_headersFooters = new HeadersFooters(this);
				}
				return m_headersFooters;
			}
		}

		private SectionFormat m_sectPr;

		/// <summary>
		/// The section's keyed format (w:sectPr); the page setup and the break code are kept in it.
		/// </summary>
		internal SectionFormat SectPr
		{
			get
			{
				if (m_sectPr == null)
				{
					m_sectPr = new SectionFormat(this);
				}
				return m_sectPr;
			}
		}

		/// <summary>
		/// How the section starts: on a new page (the default), odd or even page, new column or without a break.
		/// </summary>
		public SectionBreakType BreakCode
		{
			get { return SectPr.GetBreakType(); }
			set { SectPr.SetBreakType(value); }
		}

		/// <summary>
		/// The direction of the section's text (kept in the section format under key 2440).
		/// </summary>
		public TextDirection TextDirection
		{
			get { return SectPr.TextDirection; }
			set { SectPr.TextDirection = value; }
		}

		/// <summary>
		/// Appends an empty table to the section's body; with <paramref name="showBorder" /> its borders are single lines.
		/// </summary>
		public Table AddTable(bool showBorder)
		{
			Table table = new Table(Document);
			if (showBorder)
			{
				table.TableFormat.Borders.BorderType = BorderStyle.Single;
				table.TableFormat.Borders.Horizontal.BorderType = BorderStyle.Single;
				table.TableFormat.Borders.Vertical.BorderType = BorderStyle.Single;
			}
			Body.ChildObjects.Add(table);
			return table;
		}

		/// <summary>
		/// The paragraphs of the section's body.
		/// </summary>
		public ParagraphCollection Paragraphs
		{
			get { return Body.Paragraphs; }
		}

		/// <summary>
		/// The tables of the section's body.
		/// </summary>
		public TableCollection Tables
		{
			get { return Body.Tables; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new SectionItemCollection(this);
		}

		protected override object CloneImpl()
		{
			Section clone = (Section)base.CloneImpl();
			clone.m_headersFooters = null;
			clone.m_columns = null;
			clone.m_footnoteOptions = null;
			clone.m_endnoteOptions = null;
			clone.m_sectPr = null;
			if (m_sectPr != null)
			{
				m_sectPr.CopyPropertiesTo(clone.SectPr);
				clone.SectPr.Remove(SectionFormat.ColumnsKey);
			}
			ColumnCollection columns = Columns;
			if (columns.Count > 0)
			{
				foreach (Column column in columns)
				{
					Column copy = new Column(clone.Document);
					copy.Width = column.Width;
					copy.Space = column.Space;
					clone.Columns.Add(copy);
				}
			}
			clone.m_pageSetup = m_pageSetup != null ? m_pageSetup.Clone(clone) : null;
			return clone;
		}

		public Paragraph AddParagraph()
		{
			return Body.AddParagraph();
		}
	}
}
