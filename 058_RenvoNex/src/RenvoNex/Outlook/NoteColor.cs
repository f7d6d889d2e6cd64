/*
 * Lists five note colours, valued zero through four in order.
 */
namespace RenvoNex.Outlook
{
	public enum NoteColor
	{
		Blue,
		Green,
		Pink,
		Yellow,
		White
	}
}
