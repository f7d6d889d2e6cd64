/*
 * Keeps one process-wide table from message class strings to converter prototypes. The static
 * constructor builds it with a signed-message converter and a meeting-request converter. Lookups
 * hand back a fresh copy via CreateNew and fall back to a default converter when the class is null
 * or unregistered.
 */
using System;
using System.Collections;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Maps message class names to converters, ignoring case without regard to culture.
	/// </summary>
	internal sealed class MessageClassRegistry
	{
		private MessageClassRegistry()
		{
			Hashtable hashtable = this.handlers;
			string key = "IPM.Note.SMIME.MultipartSigned";
			SignedMessageConverter value = new SignedMessageConverter();
			hashtable.Add(key, value);
			this.handlers.Add("IPM.Schedule.Meeting.Request", new MeetingRequestConverter());
			// No "IPM.Note" entry exists at this point, so the indexer yields null, and
			// GetDefaultHandler later substitutes a BlankCalendarComponent.
			this.defaultHandler = (MessageConverter)this.handlers["IPM.Note"];
		}

		public MessageConverter GetDefaultHandler()
		{
			if (this.defaultHandler == null)
			{
				this.defaultHandler = new BlankCalendarComponent();
			}
			return this.defaultHandler.CreateNew();
		}

		public void SetDefaultHandler(MessageConverter handler)
		{
			this.defaultHandler = handler;
		}

		public static MessageClassRegistry GetInstance()
		{
			return MessageClassRegistry.instance;
		}

		public void RegisterHandler(MessageConverter exchanger, string messageClass)
		{
			if (exchanger == null)
			{
				throw new ArgumentNullException("exchanger");
			}
			if (messageClass == null)
			{
				throw new ArgumentNullException("messageClass");
			}
			if (messageClass.Length == 0)
			{
				throw new ArgumentException("messageClass should not be empty.");
			}
			// Hashtable.Add throws on an existing key, so a second registration for the same
			// class, in any letter case, replaces the first.
			try
			{
				this.handlers.Add(messageClass, exchanger);
			}
			catch
			{
				this.handlers[messageClass] = exchanger;
			}
		}

		public MessageConverter FindHandler(string messageClass)
		{
			if (messageClass == null)
			{
				return this.GetDefaultHandler();
			}
			// A missing key makes the Hashtable indexer return null rather than throw.
			MessageConverter converter = (MessageConverter)this.handlers[messageClass];
			if (converter == null)
			{
				converter = this.GetDefaultHandler();
			}
			return converter.CreateNew();
		}

		static MessageClassRegistry()
		{
			MessageClassRegistry.instance = new MessageClassRegistry();
		}

		private MessageConverter defaultHandler;

		private static MessageClassRegistry instance;

		private Hashtable handlers = new Hashtable(StringComparer.OrdinalIgnoreCase);
	}
}
