/*
 * An ordered, index-addressable list of AttachmentEntry items with no behavior of its own.
 */
using System.Collections.ObjectModel;
using RenvoNex.Tools;

namespace RenvoNex
{
	internal sealed class AllocationTable : Collection<AttachmentEntry>
	{
	}
}
