/*
 * Holds mail merge settings: a delimiter, a quoting flag, name, prefix and suffix strings, a merge
 * mode, and two collections of options and recipient data. The string and collection setters
 * reject null, so those getters never return null for an instance built by the constructor. Clone
 * gives the copy its own collections, holding clones of each item.
 */
using System;

using WelriTec;

	internal class MailMergeOptions
	{
		private char delimiter;

		private bool isQuoted;

		/// <summary>
		/// The strings start empty rather than null, matching the null checks in their setters.
		/// </summary>
		private string name = string.Empty;

		private string prefix = string.Empty;

		private MergeMode mergeMode = global::MergeMode.uniDataFile;

		private string suffix = string.Empty;

		private ElementCollection items = new ElementCollection();

		private OdsoRecipientDataCollection recipients = new OdsoRecipientDataCollection();

		public MailMergeOptions()
		{

		}

		public MailMergeOptions Clone()
		{
			// MemberwiseClone copies the collection references as they are, so both must be
			// replaced below. Otherwise the original and the copy would share the same lists.
			MailMergeOptions clone = (MailMergeOptions)MemberwiseClone();
			clone.items = new ElementCollection();
			foreach (DocumentOptions2 options in items)
			{
				// Adding through Add runs the same StringHelper.nnn check on each cloned entry.
				clone.items.Add(options.Clone());
			}
			clone.recipients = new OdsoRecipientDataCollection();
			foreach (OdsoRecipientData item in recipients)
			{
				clone.recipients.Add(item.Clone());
			}
			return clone;
		}

		public char Delimiter()
		{
			return this.delimiter;
		}

		public void Delimiter(char A_0)
		{
			this.delimiter = A_0;
		}

		public bool IsQuoted()
		{
			return this.isQuoted;
		}

		public void IsQuoted(bool A_0)
		{
			this.isQuoted = A_0;
		}

		public string Name()
		{
			return this.name;
		}

		public void Name(string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 17));
			}
			this.name = A_0;
		}

		public string Prefix()
		{
			return this.prefix;
		}

		public void Prefix(string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 19));
			}
			this.prefix = A_0;
		}

		public MergeMode MergeMode()
		{
			return this.mergeMode;
		}

		public void MergeMode(MergeMode A_0)
		{
			this.mergeMode = A_0;
		}

		public string Suffix()
		{
			return this.suffix;
		}

		public void Suffix(string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 18));
			}
			this.suffix = A_0;
		}

		/// <summary>
		/// The live collection is returned, so changes made through it alter these options and no
		/// copy is made.
		/// </summary>
		public ElementCollection Items()
		{
			return this.items;
		}

		public void Items(ElementCollection A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 8));
			}
			// The given collection is stored by reference, so later changes by the caller show up
			// here.
			this.items = A_0;
		}

		public OdsoRecipientDataCollection Recipients()
		{
			return this.recipients;
		}

		public void Recipients(OdsoRecipientDataCollection A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", 8));
			}
			this.recipients = A_0;
		}
	}
