/*
 * Describes a listed message by its size, sequence number and unique id.
 */
namespace RenvoNex.Pop3
{
	public interface IPop3MessageInfo
	{
		long Size { get; }

		int SequenceNumber { get; }

		string UniqueId { get; }
	}
}
