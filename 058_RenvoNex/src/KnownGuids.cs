/*
 * Holds two fixed Guid values, one for messages and one for attachments, set once by the static
 * constructor.
 */
using System;

internal static class KnownGuids
{
	public static readonly Guid MessageGuid;

	public static readonly Guid AttachmentGuid;

	static KnownGuids()
	{
		MessageGuid = new Guid("00020328-0000-0000-C000-000000000046");
		AttachmentGuid = new Guid("00020329-0000-0000-C000-000000000046");
	}
}
