internal class StringRecord : PacketBase
{
	internal StringRecord(EvaluationContext context)
	{
		ftx((short)91);
		string text = context.ahgx().fhj();
		if (text == null)
		{
			text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13);
		}
		byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
		ftt((short)(7 + bytes.Length));
		ftp = new byte[fts()];
		if (context.ahgo().acau())
		{
			ftp[0] = 1;
		}
		System.Array.Copy(System.BitConverter.GetBytes(context.ahgo().acav()), 0, ftp, 2, 2);
		ftp[4] = (byte)bytes.Length;
		System.Array.Copy(bytes, 0, ftp, 7, bytes.Length);
	}
}
