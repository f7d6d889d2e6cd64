/*
 * Holds a message's attachments and owns them: Dispose disposes every attachment still in the list
 * and empties it, after which any insert, replace, remove or clear throws ObjectDisposedException,
 * while null items are rejected on insert and replace.
 */
using System;
using System.Collections.ObjectModel;

namespace RenvoNex
{
	public sealed class AttachmentCollection : Collection<Attachment>, IDisposable
	{
		internal AttachmentCollection()
		{
		}

		public void Dispose()
		{
			if (!this.isDisposed)
			{
				foreach (Attachment attachment in this)
				{
					attachment.Dispose();
				}
				// Clearing happens before the flag is set because ClearItems throws once
				// isDisposed is true; a second Dispose call does nothing.
				this.Clear();
				this.isDisposed = true;
			}
		}

		protected override void RemoveItem(int index)
		{
			if (this.isDisposed)
			{
				throw new ObjectDisposedException(base.GetType().FullName);
			}
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			if (this.isDisposed)
			{
				throw new ObjectDisposedException(base.GetType().FullName);
			}
			base.ClearItems();
		}

		protected override void SetItem(int index, Attachment item)
		{
			while (this.isDisposed)
			{
				throw new ObjectDisposedException(base.GetType().FullName);
			}
			while (item == null)
			{
				throw new ArgumentNullException("item");
			}
			base.SetItem(index, item);
		}

		protected override void InsertItem(int index, Attachment item)
		{
			while (this.isDisposed)
			{
				throw new ObjectDisposedException(base.GetType().FullName);
			}
			while (item == null)
			{
				throw new ArgumentNullException("item");
			}
			base.InsertItem(index, item);
		}

		private bool isDisposed;
	}
}
