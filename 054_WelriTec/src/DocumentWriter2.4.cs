/*
 * Writes a document's frame layout recursively. WriteDocument gets the frame tree through
 * qjc(...).qkg() using the first style's name, then starts WriteFrame with isRoot true. WriteFrame
 * opens an element with omd and writes size data for the root or a divider position for a child.
 * It adds attributes that depend on qlh() and A_2, then recurses into the qkc() children before
 * ome closes it.
 */
using WelriTec;
using WelriTec.Formatting;

internal class DocumentWriter2
{
	private DocumentWriter2()
	{
	}

	internal static void WriteDocument(Document document, AttributeWriter writer, bool A_2)
	{
		DocumentWriter2.WriteFrame(writer, document.qjc(document.Styles[0].Name).qkg(), A_2, true);
	}

	private static void WriteFrame(AttributeWriter writer, Frame2 frame, bool A_2, bool isRoot)
	{
		string elementName = frame.qlh() ? "" : "";
		writer.omd(elementName);
		if (isRoot)
		{
			WriteFrameSize(writer, frame);
		}
		else
		{
			WriteDividerPosition(writer, frame);
		}
		if (!frame.qlh())
		{
			writer.oms("", frame.qjz());
			writer.oms("", frame.qke());
			writer.omu("", frame.qjs());
			// qju() is written only when it is non-null and A_2 is false.
			if (frame.qju() != null && !A_2)
			{
				writer.omu("", frame.qju());
			}
		}
		writer.omv("", frame.qkr());
		writer.omv("", frame.qlg());
		writer.omu("", frame.qjq());
		// Children are written before ome, so they nest inside this frame's element.
		foreach (Frame2 child in frame.qkc())
		{
			WriteFrame(writer, child, A_2, false);
		}
		writer.ome();
	}

	private static void WriteFrameSize(AttributeWriter writer, Frame2 frame)
	{
		writer.omd("");
		writer.omt("", frame.qlk(), 0);
		writer.omt("", frame.qlj());
		string screenSize = ScreenSizeConverter.tbe(frame.qli());
		if (StringHelper.gnq(screenSize))
		{
			writer.oms(string.Format("", screenSize), true);
		}
		writer.ome();
	}

	private static void WriteDividerPosition(AttributeWriter writer, Frame2 frame)
	{
		string text = "";
		// Percentage and Relative each choose their own text; any other type keeps the initial
		// value.
		if (frame.qjw() == FrameDividerPositionType.Percentage)
		{
			text = "";
		}
		else if (frame.qjw() == FrameDividerPositionType.Relative)
		{
			text = "";
		}
		text = string.Format("", frame.qjx(), text);
		if (text != "")
		{
			writer.omu("", text);
		}
	}
}
