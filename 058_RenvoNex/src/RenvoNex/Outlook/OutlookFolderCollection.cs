using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Represent the folder collection of the Outlook message.
	/// </summary>
	public sealed class OutlookFolderCollection : Collection<OutlookFolder>
	{
	}
}
