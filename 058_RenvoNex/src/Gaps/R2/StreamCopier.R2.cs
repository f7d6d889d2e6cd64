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
