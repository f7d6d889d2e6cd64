/*
 * Builds record 158 with a 29-byte payload: seven four-byte values from the book model and the
 * workbook, then one flag byte.
 */
using System;
using System.Drawing.Text;
using System.Text;

internal class StatusRecord : BiffRecord
{
	internal StatusRecord()
	{
		recordId = 158;
	}

	internal void WriteRecord(Workbook3 book)
	{
		Workbook2 spr = book.acym();
		ArrayOperation spr2 = book.BookModel();
		payload = new byte[29];
		Array.Copy(BitConverter.GetBytes(spr2.xia()), 0, payload, 0, 4);
		Array.Copy(BitConverter.GetBytes(spr2.xid()), 0, payload, 4, 4);
		Array.Copy(BitConverter.GetBytes(spr2.xig()), 0, payload, 8, 4);
		Array.Copy(BitConverter.GetBytes(spr2.xhu()), 0, payload, 12, 4);
		Array.Copy(BitConverter.GetBytes(spr2.xgw()), 0, payload, 16, 4);
		Array.Copy(BitConverter.GetBytes(spr.rfg()), 0, payload, 20, 4);
		Array.Copy(BitConverter.GetBytes(spr.reb()), 0, payload, 24, 4);
		// The flag byte starts at 64 and adds 1, 4, 8, 16 or 32 for each true test; if only xhs
		// and xgz are true, it is 73.
		int num = 64;
		if (spr2.xhs())
		{
			num |= 1;
		}
		if (spr2.xhq())
		{
			num |= 4;
		}
		if (spr2.xgz())
		{
			num |= 8;
		}
		if (spr2.xhb())
		{
			num |= 16;
		}
		if (spr2.xgx())
		{
			num |= 32;
		}
		payload[28] = (byte)num;
	}
}
