/*
 * Save options limited to Odt or Ott output, defaulting to Odt, with a font-embedding flag.
 */
using WelriTec;
using System;

internal class OdtSaveOptions : SaveOptionsBase
{
	private FileFormat outputFormat;

	private bool embedFonts;

	public OdtSaveOptions()
		: this(FileFormat.Odt)
	{
	}

	public OdtSaveOptions(FileFormat format)
	{
		this.SetOutputFormat(format);
	}

	public override FileFormat OutputFormat
	{
		get
		{
			return outputFormat;
		}
		set
		{
			this.SetOutputFormat(value);
		}
	}

	private void SetOutputFormat(FileFormat format)
	{
		// The constructor and the setter both pass through here, so any other format throws and is
		// never stored.
		switch (format)
		{
		case FileFormat.Odt:
		case FileFormat.Ott:
			outputFormat = format;
			return;
		}
		throw new ArgumentException("");
	}

	public bool EmbedFonts
	{
		get
		{
			return embedFonts;
		}
		set
		{
			embedFonts = value;
		}
	}
}
