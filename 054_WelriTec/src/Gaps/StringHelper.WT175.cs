// Written from its callers for WT175 (session 26): gnp, the empty byte array MetafileBlip's lazy reader returns when the
// Deflate-compressed metafile fails to inflate (and ShapeWriter2.3 writes for a shape without blip).
internal partial class StringHelper
{
	internal static byte[] gnp() { return new byte[0]; }
}
