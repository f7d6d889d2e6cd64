/*
 * Message state bits on a long base; no member uses the value four.
 */
using System;

namespace RenvoNex.Outlook
{
	[Flags]
	public enum OutlookMessageFlags : long
	{
		Read = 1L,
		Unmodified = 2L,
		Unsent = 8L,
		FromMe = 32L,
		HasAttachment = 16L,
		Associated = 64L,
		Resend = 128L,
		NotifyRead = 256L,
		NotifyUnread = 512L,
		EverRead = 1024L
	}
}
