using System;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

#if WELRITEC_UNREACHED_SPR2 // HeaderFooterEmitter (over DocumentContext2): named by no file
internal sealed class HeaderFooterEmitter
{
	private readonly DocumentContext2 context;

	internal HeaderFooterEmitter(DocumentContext2 context)
	{
		this.context = context;
	}

	internal VisitResult TryWriteHeaderFooter(WelriTec.HeaderFooter headerFooter)
	{
		if (context.zrf())
		{
			return VisitResult.SkipThisElement;
		}
		if (context.zri() != ContentKind3.wza)
		{
			return VisitResult.Continue;
		}
		context.zre().jha(GetHeaderFooterId(headerFooter));
		return VisitResult.Continue;
	}

	internal VisitResult RemoveHeaderFooter(WelriTec.HeaderFooter headerFooter)
	{
		if (context.zri() == ContentKind3.wza)
		{
			context.zre().jhc(GetHeaderFooterId(headerFooter));
		}
		return VisitResult.Continue;
	}

	/// Outputs a unique id for this header footer.
	private static string GetHeaderFooterId(WelriTec.HeaderFooter headerFooter)
	{
		string text = headerFooter.IsHeader ? BookmarkStart.b("\0\0\0\0\0\0", 8) : BookmarkStart.b("\0\0\0\0\0\0", 8);
		if (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.FooterEven)
		{
			text = string.Format(BookmarkStart.b("\0\0\0\0\0\0", 8), text);
		}
		return text;
	}
}
#endif

#if WELRITEC_UNREACHED_SPR2 // MarkupWriter2 (a text writer over the undeclared DocumentPart3 and jgy/jhh): constructed only by files not built (OleObjectImporter; FieldWriter.2 and TableWriter.3 take it from DocumentContext2); built files name it only as the parameter of BorderFormat.WriteBorders and BorderRenderer.WriteBorderValues, which nothing calls
internal class MarkupWriter2 : WelriTec.ContentWriter
{
	internal MarkupWriter2(DocumentPart3 part, bool flag)
		: base((Stream)part.dhc(), (Encoding)new UTF8Encoding(encoderShouldEmitUTF8Identifier: false), flag, false)
	{
	}

	internal void WriteHeaderBlock()
	{
		jgy(BookmarkStart.b("\0\0\0\0\0\0", 3));
		WriteStandardStyles();
	}

	internal void WriteFooterBlock()
	{
		jgy(BookmarkStart.b("\0\0\0\0\0\0", 1));
		WriteStandardStyles();
	}

	internal void WriteTableBlock()
	{
		jgy(BookmarkStart.b("\0\0\0\0\0\0", 15));
		WriteGraphicsStyles();
	}

	internal void WriteParagraphBlock()
	{
		jgy(BookmarkStart.b("\0\0\0\0\0\0", 12));
		WriteCommonStyles();
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 12), BookmarkStart.b("\0\0\0\0\0\0", 12));
	}

	internal void WriteStyleBlock()
	{
		jgy(BookmarkStart.b("\0\0\0\0\0\0", 1));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 1), BookmarkStart.b("\0\0\0\0\0\0", 1));
	}

	private void WriteStandardStyles()
	{
		WriteGraphicsStyles();
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 11), BookmarkStart.b("\0\0\0\0\0\0", 11));
	}

	private void WriteGraphicsStyles()
	{
		WriteCommonStyles();
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 0), BookmarkStart.b("\0\0\0\0\0\0", 0));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 0), BookmarkStart.b("\0\0\0\0\0\0", 0));
	}

	private void WriteCommonStyles()
	{
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 5), BookmarkStart.b("\0\0\0\0\0\0", 5));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 5), BookmarkStart.b("\0\0\0\0\0\0", 5));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 5), BookmarkStart.b("\0\0\0\0\0\0", 5));
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 5), BookmarkStart.b("\0\0\0\0\0\0", 5));
	}

	internal void WriteMessage(string message)
	{
		jhf(string.Format(BookmarkStart.b("\0\0\0\0\0\0", 15), message));
	}

	internal void WriteFormattedMessage(string message)
	{
		jhf(string.Format(BookmarkStart.b("\0\0\0\0\0\0", 15), message));
	}

	internal void WriteKeyValue(string key, string value)
	{
		if (value != null)
		{
			jhh(string.Format(BookmarkStart.b("\0\0\0\0\0\0", 16), key, value.Replace(BookmarkStart.b("\0\0\0\0\0\0", 16), "")));
		}
	}

	internal void WriteKeyValueLine(string key, string value)
	{
		WriteKeyValue(key, value);
		jhf(BookmarkStart.b("\0\0\0\0\0\0", 5));
	}

	internal void WriteSplitValue(string input)
	{
		string value = DocumentFormatHelper.EscapeSpecialChars(input);
		var text = DocumentFormatHelper.SanitizeIdentifier(input);
		WriteStringValue(BookmarkStart.b("\0\0\0\0\0\0", 1), value);
		if (text != value)
		{
			WriteStringValue(BookmarkStart.b("\0\0\0\0\0\0", 1), text);
		}
	}
}
#endif

internal class PageMetrics
{

	private double width;
	private double height;
	private bool isVisible;
	private bool isLocked;
	[System.Runtime.CompilerServices.SpecialName]
	internal double get_Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Width(double value)
	{
		width = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal double get_Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Height(double value)
	{
		height = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_IsVisible()
	{
		return isVisible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_IsVisible(bool value)
	{
		isVisible = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_IsLocked()
	{
		return isLocked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_IsLocked(bool value)
	{
		isLocked = value;
	}
}

#if WELRITEC_UNREACHED_SPR2 // BorderSet2 (a border set over the undeclared BorderFactory): named by no file
internal class BorderSet2
{
	private BorderFactory top;


	private BorderFactory bottom;


	private BorderFactory left;


	private BorderFactory right;
	[System.Runtime.CompilerServices.SpecialName]
	internal BorderFactory get_Top()
	{
		return top;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Top(BorderFactory value)
	{
		top = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderFactory get_Bottom()
	{
		return bottom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Bottom(BorderFactory value)
	{
		bottom = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderFactory get_Left()
	{
		return left;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Left(BorderFactory value)
	{
		left = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BorderFactory get_Right()
	{
		return right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Right(BorderFactory value)
	{
		right = value;
	}
}
#endif

#if WELRITEC_UNREACHED_SETTINGSUPDATER // called only by DocumentSettingsUpdater.UpdateDocumentSettings (#if above): named by no built file
internal class DocumentBackgroundCleaner
{

	private DocumentBackgroundCleaner()
	{
	}

	internal static void StripDocumentBackground(DocumentWriter writer)
	{
		int num = 0;
		StreamContentReader reader = writer.CurrentTokenizer();
		while (reader.jgl(BookmarkStart.b("\0\0\0\0\0\0", 4)))
		{
			if (DocumentOptions.TryWriteContent(writer, true))
			{
				continue;
			}
			string text = reader.jgd();
			if (text == BookmarkStart.b("\0\0\0\0\0\0", 4))
			{
				FieldUpdater.dgw(writer);
				num++;
			}
			else
			{
				reader.jgl();
			}
		}
		if (num > 1)
		{
			writer.TargetDocument().bjb((ShapeObject)null);
			writer.TargetDocument().ViewSetup.DisplayBackgroundShape = false;
		}
		writer.ApplyNumberingState(true, true);
	}
}
#endif
