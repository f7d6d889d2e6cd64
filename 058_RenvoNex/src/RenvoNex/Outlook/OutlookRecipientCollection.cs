using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Represents a collection of <see cref="OutlookRecipient"/>.
	/// </summary>
	public partial class OutlookRecipientCollection : Collection<IOutlookRecipient>
	{
		/// <summary>
		/// Initializes a new instance of <see cref="OutlookRecipientCollection"/>.
		/// </summary>
		public OutlookRecipientCollection()
		{
		}

		/// <summary>
		/// A collection built with a message mirrors every added recipient into it; the public
		/// constructor keeps recipients only in memory.
		/// </summary>
		internal OutlookRecipientCollection(OutlookMessage2 header)
		{
			this.header = header;
		}

		/// <summary>
		/// Adds a <see cref="OutlookRecipient"/> to the end of the <see cref="OutlookRecipientCollection"/>.
		/// </summary>
		/// <param name="address">The email address of recipient.</param>
		/// <param name="displayName">The display name of recipient.</param>
		/// <param name="recipientType">The recipient type.</param>
		/// <returns>The recipient added.</returns>
		public IOutlookRecipient Add(string address, string displayName, OutlookRecipientType recipientType)
		{
			if (string.IsNullOrEmpty(address))
				throw new ArgumentNullException("address", "The address of recipient can't be null or empty.");
			if (!RtfCompression.IsEmailAddress(address))
				throw new ArgumentException("The address is not in a recognized format.");
			// With no owning message, recipients default to code page 1252 and Unicode strings.
			int codePage = 1252;
			ResultOrder stringFormat = ResultOrder.Unicode;
			if (header != null)
			{
				codePage = header.CodePage;
				// The string format follows the message: without its Unicode flag, names are
				// stored as ANSI in the message's code page.
				if (!header.HasUnicodeFlag())
					stringFormat = ResultOrder.Ansi;
			}
			// The current count is the new recipient's row index, so it must be read before the
			// recipient is added.
			OutlookRecipient recipient = new OutlookRecipient(address, displayName, recipientType, this.Count, stringFormat, codePage);
			Add(recipient);
			if (header != null)
				header.BuildRecipientNames(recipientType);
			return recipient;
		}

		/// <summary>
		/// Adds a <see cref="OutlookRecipient"/> to the end of the <see cref="OutlookRecipientCollection"/>.
		/// </summary>
		/// <param name="address">The email address of recipient.</param>
		/// <param name="displayName">The display name of recipient.</param>
		/// <param name="recipientType">The recipient type.</param>
		/// <param name="codePage">The code page of recipient's display name to be set.</param>
		/// <returns>The recipient added.</returns>
		public IOutlookRecipient Add(string address, string displayName, OutlookRecipientType recipientType, int codePage)
		{
			if (string.IsNullOrEmpty(address))
				throw new ArgumentNullException("address", "The address of recipient can't be null or empty.");
			if (!RtfCompression.IsEmailAddress(address))
				throw new ArgumentException("The address is not in a recognized format.");
			ResultOrder stringFormat = ResultOrder.Unicode;
			if (header != null)
			{
				// When the collection belongs to a message, the message's code page replaces the
				// one passed in.
				codePage = header.CodePage;
				if (!header.HasUnicodeFlag())
					stringFormat = ResultOrder.Ansi;
			}
			OutlookRecipient recipient = new OutlookRecipient(address, displayName, recipientType, this.Count, stringFormat, codePage);
			Add(recipient);
			if (header != null)
				header.BuildRecipientNames(recipientType);
			return recipient;
		}

		/// <summary>
		/// Adds an item to the end of the <see cref="OutlookRecipientCollection"/>.
		/// </summary>
		/// <param name="item">The recipient to be added.</param>
		public new void Add(IOutlookRecipient item)
		{
			// With an owning message, the item must be an OutlookRecipient so it can be tied to
			// that message.
			if (header != null)
			{
				OutlookRecipient recipient = item as OutlookRecipient;
				recipient.SetMessage(header);
			}
			base.Add(item);
		}

		/// <summary>
		/// Inserts an item at a specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which item should be inserted.</param>
		/// <param name="item">The object to insert.</param>
		public new void Insert(int index, IOutlookRecipient item)
		{
			if (header != null)
			{
				// Inserted items are tied to the message the same way as added ones; the insert
				// itself writes nothing to the message.
				OutlookRecipient recipient = item as OutlookRecipient;
				recipient.SetMessage(header);
			}
			base.Insert(index, item);
		}
	}
}
