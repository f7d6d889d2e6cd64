/*
 * Applies a page format to the target A_0. Width and Height are required and passed to A_0.ᜀ, with
 * ᜇ() added when TopMargin is present. Each child block is then applied in order before A_0.ᜅ()
 * runs. GetPageSize returns the same width and height as a SizeF.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageFormatWriter : Block
{
	internal PageFormatWriter(FormatAttributes A_0) : base(A_0)
	{
	}

	internal override void ApplyFormat(sprᤴ A_0)
	{
		// A missing Width or Height throws before A_0 receives any call.
		if (!ᜇ().HasAttribute(FormatAttributeEnum.Width) || !ᜇ().HasAttribute(FormatAttributeEnum.Height))
		{
			throw new ArgumentException(string.Concat(PdfNamedAction.b("", 12), ToString()));
		}
		if (ᜇ().HasAttribute(FormatAttributeEnum.TopMargin))
		{
			A_0.ᜀ((float)ᜇ().ᜂ(FormatAttributeEnum.Width), (float)ᜇ().ᜂ(FormatAttributeEnum.Height), ᜇ());
		}
		else
		{
			A_0.ᜀ((float)ᜇ().ᜂ(FormatAttributeEnum.Width), (float)ᜇ().ᜂ(FormatAttributeEnum.Height));
		}
		// Every child must be a Block or the cast throws; children run after the size call and
		// before A_0.ᜅ().
		System.Collections.IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				((Block)enumerator.Current).ApplyFormat(A_0);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		A_0.ᜅ();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal SizeF GetPageSize()
	{
		if (ᜇ().HasAttribute(FormatAttributeEnum.Width))
		{
			if (ᜇ().HasAttribute(FormatAttributeEnum.Height))
			{
				return new SizeF((float)ᜇ().ᜂ(FormatAttributeEnum.Width), (float)ᜇ().ᜂ(FormatAttributeEnum.Height));
			}
			// A missing Height and a missing Width throw the same exception.
			throw new ArgumentException(PdfNamedAction.b("", 7));
		}
		throw new ArgumentException(PdfNamedAction.b("", 7));
	}
}
