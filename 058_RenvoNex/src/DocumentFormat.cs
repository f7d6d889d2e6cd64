/*
 * Defines a set of document kinds, each identified by a Guid and exposed as a shared static
 * instance through a read-only property. Equals and GetHashCode look only at the Guid, so two
 * instances built from the same Guid are equal and hash alike in dictionaries and sets. ToString
 * gives a display name for each known instance and shows any other instance as its Guid in
 * brackets.
 */
using System;

internal sealed class DocumentFormat
{
	private Guid id;

	public DocumentFormat(Guid id)
	{
		this.id = id;
	}

	public override bool Equals(object obj)
	{
		DocumentFormat other = obj as DocumentFormat;
		return other != null && this.id == other.id;
	}

	public override int GetHashCode()
	{
		return this.id.GetHashCode();
	}

	public override string ToString()
	{
		// No == operator is defined, so == compares references here and only the static instances
		// get a name; a new instance built with an equal Guid is Equals-equal to one of them but
		// still falls through to the bracketed form.
		if (this == excel)
		{
			return "Microsoft Office Excel Worksheet";
		}
		if (this == powerPoint)
		{
			return "Microsoft PowerPoint Presentation";
		}
		if (this == word)
		{
			return "Microsoft Office Word Document";
		}
		if (this == outlook)
		{
			return "Microsoft Outlook message";
		}
		if (this == acrobat)
		{
			return "Adobe Acrobat Document";
		}
		if (this == none)
		{
			return "None";
		}
		return "[DocumentFormat: " + this.id.ToString() + "]";
	}

	internal Guid Id
	{
		get
		{
			return this.id;
		}
	}

	public static DocumentFormat Outlook
	{
		get
		{
			return outlook;
		}
	}

	public static DocumentFormat Acrobat
	{
		get
		{
			return acrobat;
		}
	}

	public static DocumentFormat Excel
	{
		get
		{
			return excel;
		}
	}

	public static DocumentFormat Word
	{
		get
		{
			return word;
		}
	}

	public static DocumentFormat PowerPoint
	{
		get
		{
			return powerPoint;
		}
	}

	public static DocumentFormat None
	{
		get
		{
			return none;
		}
	}

	private static DocumentFormat excel = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D45"));

	private static DocumentFormat powerPoint = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D44"));

	private static DocumentFormat word = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D43"));

	private static DocumentFormat outlook = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D42"));

	private static DocumentFormat acrobat = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D41"));

	private static DocumentFormat none = new DocumentFormat(new Guid("8C20D75D-F0E8-4dc4-9A56-162BBC6C8D40"));
}
