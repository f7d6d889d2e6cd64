/*
 * Pairs a PdfTemplate with a name. The Template setter rejects null, and the constructor assigns
 * through both setters so their checks apply.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System;

internal class PdfPrintPage
{
	private PdfTemplate template;

	/// <summary>
	/// The name starts out as an empty string, not null.
	/// </summary>
	private string name = string.Empty;

	public PdfTemplate Template
	{
		get
		{
			return template;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("pt");
			}
			template = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			if (name == null)
			{
				throw new ArgumentNullException("p");
			}
			name = value;
		}
	}

	public PdfPrintPage()
	{
	}

	public PdfPrintPage(PdfTemplate template, string name)
	{
		Template = template;
		Name = name;
	}
}
