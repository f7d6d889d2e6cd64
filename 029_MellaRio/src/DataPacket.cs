/*
 * Builds the tag-249 record payload from either a formula cell's compiled formula or a sheet
 * record's token array. Both constructors set Size first and allocate data from it, so the two
 * must agree. The layout is a 16-bit token length, a 16-bit area count, then the token bytes.
 */
using System;


class DataPacket : PacketBase
{
	internal DataPacket(FormulaCell4 A_0)
	{
		Tag(249);
		if (A_0.CompiledFormula != null)
		{
			// Size covers the 4 count bytes plus the tokens, so 10 token bytes give 14.
			Size((short)(A_0.CompiledFormula.Length + 4));
			data = new byte[Size()];
			if (A_0.CompiledFormula != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.CompiledFormula.Length), 0, data, 0, 2);
			}
			if (A_0.Areas != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Areas.Count), 0, data, 2, 2);
			}
			if (A_0.CompiledFormula != null)
			{
				Array.Copy(A_0.CompiledFormula, 0, data, 4, A_0.CompiledFormula.Length);
				return;
			}
		}
		else
		{
			// With no tokens the payload is just the two counts, and the length field stays zero
			// because the inner check fails; the area count is still written when Areas is set.
			Size(4);
			data = new byte[Size()];
			if (A_0.CompiledFormula != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.CompiledFormula.Length), 0, data, 0, 2);
			}
			if (A_0.Areas != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Areas.Count), 0, data, 2, 2);
			}
		}
	}

	/// <summary>
	/// Uses the same layout as the constructor above, with the sheet record's Tokens in place of
	/// the compiled formula.
	/// </summary>
	internal DataPacket(SheetRecord A_0)
	{
		Tag(249);
		if (A_0.Tokens != null)
		{
			Size((short)(A_0.Tokens.Length + 4));
			data = new byte[Size()];
			if (A_0.Tokens != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Tokens.Length), 0, data, 0, 2);
			}
			if (A_0.Areas != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Areas.Count), 0, data, 2, 2);
			}
			if (A_0.Tokens != null)
			{
				Array.Copy(A_0.Tokens, 0, data, 4, A_0.Tokens.Length);
				return;
			}
		}
		else
		{
			Size(4);
			data = new byte[Size()];
			if (A_0.Tokens != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Tokens.Length), 0, data, 0, 2);
			}
			if (A_0.Areas != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)A_0.Areas.Count), 0, data, 2, 2);
			}
		}
	}
}
