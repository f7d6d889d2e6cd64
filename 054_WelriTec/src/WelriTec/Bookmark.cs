// Written from its callers (055 Bookmarks, FieldInserter2, IFieldState.GetBookmark): a document bookmark by name. Its reference names are the other names that lead to it (Bookmarks files them in its sort table); adding a bookmark under a name already held merges them in.
using System.Collections.Generic;

namespace WelriTec
{
	internal class Bookmark : OwnerHolder
	{
		private readonly string name;

		private readonly List<string> referenceNames = new List<string>();

		internal Bookmark(Document document, string name)
			: base(document)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		internal List<string> ReferenceNames
		{
			get { return referenceNames; }
		}

		internal Bookmark Clone()
		{
			Bookmark copy = new Bookmark(Document, name);
			copy.referenceNames.AddRange(referenceNames);
			return copy;
		}

		internal void Merge(Bookmark other)
		{
			foreach (string referenceName in other.referenceNames)
			{
				if (!referenceNames.Contains(referenceName))
				{
					referenceNames.Add(referenceName);
				}
			}
		}
	}
}
