/*
 * Keeps layout and state for one section of a Document: margins, borders, an id, an index and an
 * enabled flag, with Margins, Borders and Helper each built on first read.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class WebSection:OwnerHolder
{
	private MarginsF margins;
	
	private Borders borders;
	
	private int id;
	
	private int index;
	
	private DocumentHelper helper;
	
	private bool enabled;
	
	private Document document;
	
	internal Document SourceDocument
	{
		get
		{
			return this.document;
		}
	}
	
	internal MarginsF Margins
	{
		get
		{
			if (this.margins == null)
			{
				this.margins = new MarginsF();
			}
			return this.margins;
		}
	}
	
	internal Borders Borders
	{
		get
		{
			if (this.borders == null)
			{
				this.borders = new Borders();
			}
			return this.borders;
		}
	}
	
	internal int Id
	{
		get
		{
			return this.id;
		}
		set
		{
			this.id = value;
		}
	}
	
	internal int Index
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}
	
	internal bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}
	
	internal DocumentHelper Helper
	{
		get
		{
			if (this.helper == null)
			{
				// Built once from the constructor's document and then reused, so every caller
				// shares one helper.
				this.helper = new DocumentHelper(this.document);
			}
			return this.helper;
		}
	}
	
	/// <summary>
	/// The same document fills both base constructor arguments and is kept for SourceDocument and
	/// Helper.
	/// </summary>
	public WebSection(Document A_0):base(A_0, A_0)
	{
		this.document = A_0;
	}
}
