// Written from its callers (SprmWriter's paragraph writer, ParagraphFormat.ParaProps): the justification sprms of a paragraph format's
// sprm list, as ParagraphProperties2 reads them ([MS-DOC] sprmPJc80 0x2403 = 9219, sprmPJc 0x2461 = 9313; Left when absent).
internal class ParagraphSprmView
{
	private readonly WelriTec.Formatting.ParagraphFormat format;

	internal ParagraphSprmView(WelriTec.Formatting.ParagraphFormat format)
	{
		this.format = format;
	}

	/// <summary>
	/// The format's sprm list; an empty one when the format came from no binary document.
	/// </summary>
	internal PropertyCollection Sprms()
	{
		return format.Sprms ?? new PropertyCollection();
	}

	internal WelriTec.Core.Biff_Records.ParagraphJustify Alignment()
	{
		return (WelriTec.Core.Biff_Records.ParagraphJustify)Sprms().GetByteOrDefault(9219, 0);
	}

	internal void Alignment(WelriTec.Core.Biff_Records.ParagraphJustify value)
	{
		if (format.Sprms == null)
		{
			format.Sprms = new PropertyCollection();
		}
		format.Sprms.SetValue(9219, (byte)value);
	}

	internal WelriTec.Core.Biff_Records.ParagraphJustify RowAlignment()
	{
		return (WelriTec.Core.Biff_Records.ParagraphJustify)Sprms().GetByteOrDefault(9313, 0);
	}
}
