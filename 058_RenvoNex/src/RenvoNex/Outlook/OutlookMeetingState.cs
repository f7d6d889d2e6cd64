/*
 * Meeting state bits that can be combined, valued one, two and four.
 */
using System;

namespace RenvoNex.Outlook
{
	[Flags]
	public enum OutlookMeetingState
	{
		Meeting = 1,
		Received = 2,
		Canceled = 4
	}
}
