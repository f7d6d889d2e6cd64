/// <summary>
/// Loads a compressed RTF property. The raw bytes are always added under EntrySize(). When they are
/// non-empty and decompress successfully, the decompressed RTF is also added under
/// ConstantHolder.RtfBodyTag.
/// </summary>
internal class CompressedRtfProperty : StreamBackedEntry
{
	protected override void Load(byte[] sig, IActionContext eventArgs)
	{
		byte[] data = null;

		eventArgs.AddProperty(new MapiProperty(EntrySize(), MapiProperty.DefaultKind, sig), MapiProperty.DefaultKind, EntrySize());

		if (sig != null && sig.Length > 0 && RtfCompression.DecompressRtf(sig, out data))
		{
			eventArgs.AddProperty(new MapiProperty(ConstantHolder.RtfBodyTag, MapiProperty.DefaultKind, data), MapiProperty.DefaultKind, ConstantHolder.RtfBodyTag);
		}
	}

	public override IPropertyValue Clone()
	{
		return new CompressedRtfProperty();
	}

	public override string Name
	{
		get { return CompressedRtfProperty.GetName(); }
	}

	public override long Size
	{
		// Size reports the kind constant from GetKind, not the length of any data.
		get { return GetKind(); }
	}
	public static new string GetName()
	{
		return "RtfCompressed";
	}

	public static new long GetKind()
	{
		return ConstantHolder.CompressedRtfKind;
	}
}
