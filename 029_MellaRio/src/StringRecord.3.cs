/// <summary>
/// Writes the text from ahgx().fhj() as ASCII after a 7-byte header, falling back to CellsColor.b
/// when that text is null. Byte 0 is 1 when acau holds, bytes 2–3 take acav, and byte 4 takes the
/// byte length.
/// </summary>
internal class StringRecord : PacketBase
{
	internal StringRecord(EvaluationContext context)
	{
		Tag((short)91);
		string text = context.ahgx().fhj();
		if (text == null)
		{
			text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
		}
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
		Size((short)(7 + bytes.Length));
		data = new byte[Size()];
		if (context.ahgo().acau())
		{
			data[0] = 1;
		}
		System.Array.Copy(System.BitConverter.GetBytes(context.ahgo().acav()), 0, data, 2, 2);
		data[4] = (byte)bytes.Length;
		System.Array.Copy(bytes, 0, data, 7, bytes.Length);
	}
}
