// Written from its callers (ImapFetchParser, ImapFolderImpl): one message summary of an IMAP FETCH reply.
using System;

namespace RenvoNex.IMap
{
	public class ImapMessage
	{
		internal MailMessage2 message = new MailMessage2();
		internal string uid;
		internal int size;
		internal MessageFlags2 flags = MessageFlags2.None();
		private readonly int sequenceNumber;

		internal ImapMessage(int sequenceNumber)
		{
			this.sequenceNumber = sequenceNumber;
		}

		public int SequenceNumber
		{
			get { return this.sequenceNumber; }
		}

		public string Uid
		{
			get { return this.uid; }
		}

		// The name ImapFolderImpl uses.
		internal string UniqueId
		{
			get { return this.uid; }
		}

		public int Size
		{
			get { return this.size; }
		}

		public string Subject
		{
			get { return this.message.GetTasks(); }
		}

		public DateTime Date
		{
			get { return this.message.Date(); }
		}
	}
}
