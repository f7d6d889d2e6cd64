/*
 * Keeps settings for one Document: margins, borders and a format object, each created on its first
 * read, plus two integers and a flag that are stored as given.
 */
using WelriTec;
using WelriTec.Documents;

internal class DocumentSettingsHolder : OwnerHolder
{
	private MarginsF margins;
	private Borders borders;
	private int primaryValue;
	private int secondaryValue;
	private ade format;
	private bool isEnabled;
	private Document document;

	/// <summary>
	/// The document goes to the base constructor twice and is also kept here for the Document and
	/// Format getters.
	/// </summary>
	public DocumentSettingsHolder(Document A_0) : base(A_0, A_0)
	{
		this.document = A_0;
	}

	internal Document Document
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
			// Never returns null; later reads get the instance made on the first read.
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

	internal int PrimaryValue
	{
		get
		{
			return this.primaryValue;
		}
		set
		{
			this.primaryValue = value;
		}
	}

	internal int SecondaryValue
	{
		get
		{
			return this.secondaryValue;
		}
		set
		{
			this.secondaryValue = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	internal ade Format
	{
		get
		{
			// The instance built on first read is tied to this holder's document.
			if (this.format == null)
			{
				this.format = new ade(this.document);
			}
			return this.format;
		}
	}
}
