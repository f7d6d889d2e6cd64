/*
 * Combinable status bits, with None meaning no bits are set.
 */
using System;

namespace RenvoNex.Outlook
{
	[Flags]
	public enum OutlookDocumentStatus
	{
		None = 0,
		Printed = 1,
		Saved = 2,
		Routed = 4,
		Posted = 8
	}
}
