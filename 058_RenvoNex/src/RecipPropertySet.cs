/// <summary>
/// Property block of a recipient.
/// </summary>
internal class RecipPropertySet : PropertySet
{
	#region Methods

	/// <inheritdoc />
	public override void ReadHeader(IActionContext context, byte[] data, ref int offset)
	{
		int length = data.Length;
		// Recipient blocks have only a 7-byte header and set no ids, so the first record starts at
		// byte 8. A block of 7 bytes or fewer throws EndOfDataException.
		PropertySet.Advance(ref offset, 7, length);
	}

	/// <inheritdoc />
	public override IPropertyValue CreateNew()
	{
		return new RecipPropertySet();
	}

	/// <inheritdoc />
	public override string GetSetName2()
	{
		return "RecipPropertySet";
	}

	/// <inheritdoc />
	public override long GetSetIdentifier()
	{
		return 9223372036854774804L;
	}

	#endregion

	public RecipPropertySet()
	{
	}
}
