/*
 * Meeting-response and modification markers as single bits that can be combined.
 */
using System;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Each member is a distinct power of two, from 1 up to 4096, so any set of them can be OR-ed
	/// together.
	/// </summary>
	[Flags]
	public enum OutlookClientIntent
	{
		Manager = 1,
		Delegate = 2,
		DeletedWithNoResponse = 4,
		DeletedExceptionWithNoResponse = 8,
		RespondedTentative = 16,
		RespondedAccept = 32,
		RespondedDecline = 64,
		ModifiedStartTime = 128,
		ModifiedEndTime = 256,
		ModifiedLocation = 512,
		RespondedExceptionDecline = 1024,
		Canceled = 2048,
		ExceptionCanceled = 4096
	}
}
