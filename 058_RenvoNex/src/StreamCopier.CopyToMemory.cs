// Member of StreamCopier that its callers use and no copy declares (MimeBodyPart.Clone2): the whole content of a
// stream copied into a new memory stream, so the copy does not share the original's stream.
using System.IO;

internal abstract partial class StreamCopier
{
	internal static MemoryStream ReadAllToMemory(Stream source)
	{
		if (source == null)
			return null;
		MemoryStream copy = new MemoryStream();
		long position = source.CanSeek ? source.Position : 0;
		if (source.CanSeek)
			source.Position = 0;
		source.CopyTo(copy);
		if (source.CanSeek)
			source.Position = position;
		copy.Position = 0;
		return copy;
	}
}

// The builders hand themselves to EncodingStreamWriter.2 as its IMessageOwner, the twin of IWriter (DecodingTextReader takes
// IMessageOwner where its twin StreamTextReader takes IWriter): the setting goes to OnProgress like IWriter.Write
// (ParameterNames and ExportFormat hold the same four values in the same order, see Enums.cs).
internal abstract partial class StreamCopier : IMessageOwner
{
	void IMessageOwner.SetParameter(RenvoNex.Implementation.IO.ParameterNames name, object value)
	{
		this.OnProgress((ExportFormat)name, value);
	}
}
