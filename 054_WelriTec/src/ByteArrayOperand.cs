// Written from its callers (ParagraphProperties2's sprmPDyaLine property, SprmWriter's line spacing): the LSPD operand of [MS-DOC]
// sprmPDyaLine: dyaLine (twips; negative for an exact spacing) and fMultLinespace (1 when dyaLine is a multiple of 240 = single).
internal class ByteArrayOperand
{
	private byte[] data = new byte[4];

	/// <summary>
	/// The four operand bytes.
	/// </summary>
	internal byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>
	/// Sets dyaLine; the sign follows the rule set after it, as the binary writer does.
	/// </summary>
	internal void SetSpacing(short spacing)
	{
		data[0] = (byte)spacing;
		data[1] = (byte)(spacing >> 8);
	}

	/// <summary>
	/// Sets fMultLinespace for the rule, and makes dyaLine negative for an exact spacing, positive otherwise.
	/// </summary>
	internal void SetRule(WelriTec.LineSpacingRule rule)
	{
		short spacing = System.BitConverter.ToInt16(data, 0);
		if ((rule == WelriTec.LineSpacingRule.Exactly) != (spacing < 0))
		{
			SetSpacing((short)-spacing);
		}
		data[2] = (byte)(rule == WelriTec.LineSpacingRule.Multiple ? 1 : 0);
		data[3] = 0;
	}
}
