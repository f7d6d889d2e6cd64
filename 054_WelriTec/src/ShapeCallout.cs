/*
 * Collects eight string settings and four flags by numeric key through SetValue, then Flush writes
 * them in one fixed sequence through the Utf8RtfWriter and ends the line. Flush writes nothing
 * unless SetValue was called at least once.
 */
using WelriTec;

class ShapeCallout
{
	private Utf8RtfWriter sink;

	private string value01;

	private bool flag02;

	private string value03;

	private string value05;

	private bool flag06;

	private string value07;

	private string value09;

	private string value10;

	private string value11;

	private string value12;

	private bool flag04;

	private bool flag08;

	private int setCount;

	internal ShapeCallout(Utf8RtfWriter A_0)
	{
		sink = A_0;
	}

	internal void SetValue(int A_0, object A_1)
	{
		// The count rises before the switch, so even a key matching no case makes Flush write.
		setCount++;
		// String cases cast A_1 directly, so a non-string value throws InvalidCastException.
		switch (A_0)
		{
		case 1921:
			value03 = (string)A_1;
			break;
		case 1922:
			value05 = (string)A_1;
			break;
		case 1923:
			value10 = (string)A_1;
			break;
		case 1924:
			value11 = (string)A_1;
			break;
		case 1925:
			value12 = (string)A_1;
			break;
		case 1926:
			value07 = (string)A_1;
			break;
		case 1927:
			value01 = (string)A_1;
			break;
		case 1928:
			value09 = (string)A_1;
			break;
		// Unboxing to bool throws on null or a non-bool value.
		case 1980:
			flag06 = (bool)A_1;
			break;
		case 1981:
			flag02 = (bool)A_1;
			break;
		case 1982:
			flag08 = (bool)A_1;
			break;
		case 1983:
			flag04 = (bool)A_1;
			break;
		}
	}

	internal void Flush()
	{
		// setCount is never reset, so a later Flush writes the stored values again.
		if (setCount != 0)
		{
			int aBMKStart = 1;
			sink.WriteText(BookmarkStart.b("", aBMKStart));
			// Fields go out by their numeric suffix, not in SetValue's key order.
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value01);
			sink.WriteBoolValue(BookmarkStart.b("", aBMKStart), flag02);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value03);
			sink.WriteBoolValue(BookmarkStart.b("", aBMKStart), flag04);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value05);
			sink.WriteBoolValue(BookmarkStart.b("", aBMKStart), flag06);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value07);
			sink.WriteBoolValue(BookmarkStart.b("", aBMKStart), flag08);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value09);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value10);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value11);
			sink.WriteNonEmptyText(BookmarkStart.b("", aBMKStart), value12);
			sink.EndLine();
		}
	}
}
