// Written from its callers (ImapListCommand, ImapSession, ImapFolderImpl, ImapFolder): the folders a LIST reply names.
using System.Collections.Generic;

namespace RenvoNex.IMap
{
	public class ImapFolderCollection : List<ImapFolder>
	{
		private readonly ImapFolderImpl owner;

		internal ImapFolderCollection(ImapFolderImpl owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Each folder added is tied to the client that listed it, so its SubFolders and Messages can be read.
		/// </summary>
		public new void Add(ImapFolder folder)
		{
			if (this.owner != null)
			{
				folder.MapImpl = this.owner;
			}
			base.Add(folder);
		}
	}
}
