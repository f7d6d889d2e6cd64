/*
 * Writes an action source to a content stream. The source is first turned into text, by
 * ActionSerializer or by NameBuilder depending on serialize. The method then writes pen-style
 * values, an optional matrix, the text and a secondary value. Last come nested groups for the
 * brush and then the pen. It returns false, having written nothing, when the text fails
 * StreamUtil.aawx and the source's ihr() is not a DestinationAction.
 */
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class ActionWriter
{
	internal static bool WriteAction(ContentStream3 stream, DocumentContext context, ActionSource source, bool serialize)
	{
		int num = 2;
		string text;
		// The same flag also picks the converter for the secondary value further down, so both
		// texts are produced the same way.
		if (serialize)
		{
			ActionSerializer serializer = new ActionSerializer();
			text = serializer.liy(source, false);
		}
		else
		{
			NameBuilder nameBuilder = new NameBuilder();
			text = nameBuilder.amqg(source);
		}
		if (!StreamUtil.aawx(text))
		{
			// A null ihr() is also not a DestinationAction under the is operator, so that case
			// returns false as well.
			if (!(source.ihr() is DestinationAction))
			{
				return false;
			}
			text = PdfNamedAction.b(string.Empty, num);
		}
		stream.alas(PdfNamedAction.b(string.Empty, num));
		if (source.ihq() != null)
		{
			stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(source.ihq().ygu()));
			// When CmykConverter.myx accepts the text, a fixed string is written in place of the
			// ygz() value.
			if (CmykConverter.myx(text))
			{
				stream.alaz(PdfNamedAction.b(string.Empty, num), PdfNamedAction.b(string.Empty, num));
			}
			else
			{
				stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(source.ihq().ygz()));
			}
			// The extra yhc() value is written only for the two miter join kinds.
			if (source.ihq().ygz() == LineJoin.Miter || source.ihq().ygz() == LineJoin.MiterClipped)
			{
				stream.asgh(PdfNamedAction.b(string.Empty, num), source.ihq().yhc());
			}
			stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(source.ihq().ygx()));
			stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(source.ihq().ygy()));
			// A nonzero yhe() adds three more values: ygw(), yhd(), and the yhf() array formatted
			// by FormatArray.
			if (source.ihq().yhe() != 0)
			{
				stream.asgh(PdfNamedAction.b(string.Empty, num), source.ihq().ygw());
				stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(source.ihq().yhd()));
				stream.alaz(PdfNamedAction.b(string.Empty, num), FormatArray(source.ihq().yhf()));
			}
		}
		if (TransformMatrix.akov(source.__nd4735e3a265e16eee03f5971(), null))
		{
			stream.asgh(PdfNamedAction.b(string.Empty, num), source.__nd4735e3a265e16eee03f5971());
		}
		stream.alaz(PdfNamedAction.b(string.Empty, num), text);
		if (source.__n4e07408562bedb8b60ce05c1() != null)
		{
			if (serialize)
			{
				ActionSerializer serializer = new ActionSerializer();
				stream.alaz(PdfNamedAction.b(string.Empty, num), serializer.liy(source.__n4e07408562bedb8b60ce05c1(), false));
			}
			else
			{
				NameBuilder nameBuilder = new NameBuilder();
				stream.alaz(PdfNamedAction.b(string.Empty, num), nameBuilder.amqg(source.__n4e07408562bedb8b60ce05c1()));
			}
		}
		// The nested groups come after all values above, brush before pen.
		if (source.ihr() != null)
		{
			WriteLinkAction(stream, context, source.ihr());
		}
		if (source.ihq() != null)
		{
			WriteNestedAction(stream, context, source.ihq());
		}
		return true;
	}

	internal static void FinishWriting(ContentSink2 sink)
	{
		sink.alat();
	}

	/// <summary>
	/// Puts a string from PdfNamedAction.b(string.Empty, 17) between each pair of values and adds
	/// it once more at the end when the count is odd. Three values give v0 s v1 s v2 s, two give v0
	/// s v1, and an empty array gives an empty string.
	/// </summary>
	private static string FormatArray(float[] values)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int num = 17;
		for (int i = 0; i < values.Length; i++)
		{
			stringBuilder.Append(NumberFormatter.asna(values[i]));
			if (i < values.Length - 1)
			{
				stringBuilder.Append(PdfNamedAction.b(string.Empty, num));
			}
		}
		if (values.Length % 2 == 1)
		{
			stringBuilder.Append(PdfNamedAction.b(string.Empty, num));
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// With no yhb() value, opens two nested levels, writes the yha() value inside and closes both.
	/// Otherwise it opens one level, lets ActionHelper.aedn write yhb() inside it, and closes it.
	/// </summary>
	internal static void WriteNestedAction(ContentStream3 stream, DocumentContext context, Pen2 pen)
	{
		int num = 12;
		if (pen.yhb() == null)
		{
			stream.alas(PdfNamedAction.b(string.Empty, num));
			stream.alas(PdfNamedAction.b(string.Empty, num));
			stream.alaz(PdfNamedAction.b(string.Empty, num), MathUtil.agkw(pen.yha()));
			stream.alat();
			stream.alat();
			return;
		}
		stream.alas(PdfNamedAction.b(string.Empty, num));
		ActionHelper.aedn(stream, context, pen.yhb());
		stream.alat();
	}

	/// <summary>
	/// Encloses what ActionHelper.aedn writes for the brush in a single opened and closed level.
	/// </summary>
	internal static void WriteLinkAction(ContentStream3 stream, DocumentContext context, Brush2 brush)
	{
		int num = 16;
		stream.alas(PdfNamedAction.b(string.Empty, num));
		ActionHelper.aedn(stream, context, brush);
		stream.alat();
	}
}
