/*
 * Object kinds numbered one to twelve out of declaration order, with None at minus one.
 */
namespace RenvoNex.Outlook
{
	public enum OutlookObjectType
	{
		AddressBookContainer = 4,
		AddressBook = 2,
		Attachment = 7,
		DistributionList = 8,
		Folder = 3,
		Form = 12,
		MailUser = 6,
		Message = 5,
		ProfileSelection = 9,
		Session = 11,
		Status = 10,
		MessageStore = 1,
		None = -1
	}
}
