/*
 * Exposes an IMAP mail client API by forwarding every call to one ImapFolderImpl, which is created
 * in the constructor and held in impl. Each operation comes in up to three shapes: a blocking
 * method, and a Begin/End pair. The Begin method hands impl the caller's callback with this client
 * as the state object, and the End method gives the same IAsyncResult back to impl. The
 * secure-connection choice is not stored here. It lives in impl as a use-SSL flag plus a ReadMode,
 * which the constructors and the ConnectionProtocols property write and the property's getter
 * reads back. Full-message results are wrapped in MailMessage; header, folder and search results
 * come back as impl returns them.
 */
using System;
using System.ComponentModel;
using System.Net.Security;

namespace RenvoNex.IMap
{
	/// <summary>
	/// Provides methods for accessing messages. 
	/// </summary>
	public class ImapClient
	{
		/// <summary>
		/// The only state this client owns; every method, property and constructor reads or writes
		/// through it, so the client cannot work until a constructor has assigned it.
		/// </summary>
		private ImapFolderImpl impl; 
		/// <summary>
		/// Standard IMAP name of the inbox mailbox, used only by SelectInbox.
		/// </summary>
		private static readonly string InboxFolderName = "INBOX";

		public ImapClient()
		{
			this.impl = new ImapFolderImpl();
		}

		public ImapClient(string host)
		{
			this.impl = new ImapFolderImpl(host);
		}

		public ImapClient(string host, int port)
		{
			this.impl = new ImapFolderImpl(host, port);
		}

		/// <summary>
		/// Maps the protocol choice onto impl's settings: StartTls and Ssl both turn the SSL flag
		/// on and differ only in the ReadMode they store. None only builds impl and leaves the flag
		/// at whatever impl starts with. A ConnectionProtocols value outside these three cases
		/// matches no branch and leaves impl null.
		/// </summary>
		public ImapClient(string host, string userName, string password,
			ConnectionProtocols connectionProtocols)
		{
			switch (connectionProtocols)
			{
				case ConnectionProtocols.StartTls:
					this.impl = new ImapFolderImpl(host, userName, password);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.StartTls);
					break;
				case ConnectionProtocols.Ssl:
					this.impl = new ImapFolderImpl(host, userName, password);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.Ssl);
					break;
				case ConnectionProtocols.None:
					this.impl = new ImapFolderImpl(host, userName, password);
					break;
			}
		}

		/// <summary>
		/// Same mapping as the host-only overload, with an explicit port passed to impl instead of
		/// its default.
		/// </summary>
		public ImapClient(string host, int port, string userName, string password,
			ConnectionProtocols connectionProtocols)
		{
			switch (connectionProtocols)
			{
				case ConnectionProtocols.StartTls:
					this.impl = new ImapFolderImpl(host, port, userName, password);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.StartTls);
					break;
				case ConnectionProtocols.Ssl:
					this.impl = new ImapFolderImpl(host, port, userName, password);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.Ssl);
					break;
				case ConnectionProtocols.None:
					this.impl = new ImapFolderImpl(host, port, userName, password);
					break;
			}
		}

		/// <summary>
		/// Same protocol mapping as the other constructors; useAuth2 is passed to impl unchanged
		/// and not read here.
		/// </summary>
		public ImapClient(string host, string userName, string password, bool useAuth2,
			ConnectionProtocols connectionProtocols)
		{
			switch (connectionProtocols)
			{
				case ConnectionProtocols.StartTls:
					this.impl = new ImapFolderImpl(host, userName, password, useAuth2);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.StartTls);					
					break;
				case ConnectionProtocols.Ssl:
					this.impl = new ImapFolderImpl(host, userName, password, useAuth2);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.Ssl);
					break;
				case ConnectionProtocols.None:
					this.impl = new ImapFolderImpl(host, userName, password, useAuth2);
					break;
			}
		}

		/// <summary>
		/// Combines the explicit port with the useAuth2 flag; the protocol mapping matches the
		/// other constructors.
		/// </summary>
		public ImapClient(string host, int port, string userName, string password, bool useAuth2,
			ConnectionProtocols connectionProtocols)
		{
			switch (connectionProtocols)
			{
				case ConnectionProtocols.StartTls:
					this.impl = new ImapFolderImpl(host, port, userName, password, useAuth2);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.StartTls);
					break;
				case ConnectionProtocols.Ssl:
					this.impl = new ImapFolderImpl(host, port, userName, password, useAuth2);
					this.impl.SetUseSsl(true);
					this.impl.SetAuthenticationType(ReadMode.Ssl);
					break;
				case ConnectionProtocols.None:
					this.impl = new ImapFolderImpl(host, port, userName, password, useAuth2);
					break;
			}
		}

		/// <summary>
		/// Hands the certificate validation callback to impl and sets no SSL flag or ReadMode here,
		/// so ConnectionProtocols reports whatever impl starts with.
		/// </summary>
		public ImapClient(string host, int port, string userName, string password, RemoteCertificateValidationCallback certificateValidationCallback)
		{
			this.impl = new ImapFolderImpl(host, port, userName, password, certificateValidationCallback);
		}
        
		/// <summary>
		/// Passing this as the async state means the IAsyncResult's AsyncState is this client,
		/// which a shared callback can use to call the matching End method; every Begin method
		/// below follows the same pattern.
		/// </summary>
		public virtual IAsyncResult BeginCopy(int sequenceNo, string folderName, AsyncCallback callback)
		{
			return this.impl.BeginMoveMessage(sequenceNo, folderName, callback, this);
		}

		public virtual IAsyncResult BeginCreateFolder(string folderName, AsyncCallback callback)
		{
			return this.impl.BeginCreateFolder(folderName, callback, this);
		}

		public virtual IAsyncResult BeginDeleteFolder(string folderName, AsyncCallback callback)
		{
			return this.impl.BeginDeleteFolder(folderName, callback, this);
		}

		public virtual IAsyncResult BeginDeleteMarkedMessages(AsyncCallback callback)
		{
			return this.impl.BeginExpunge(callback, this);
		}

		public virtual IAsyncResult BeginGetAllMessageHeaders(AsyncCallback callback)
		{
			return this.impl.BeginListMessages(callback, this);
		}

		public virtual IAsyncResult BeginGetFullMessage(int sequenceNo, AsyncCallback callback)
		{
			return this.impl.BeginFetchMessage(sequenceNo, callback, this);
		}

        public virtual IAsyncResult BeginGetFolderCollection(AsyncCallback callback)
		{
			return this.impl.BeginListFolders(callback, this);
		}

		public virtual IAsyncResult BeginGetMessageCount(string folderName, AsyncCallback callback)
		{
			return this.impl.BeginGetMessageCount(folderName, callback, this);
		}

		public virtual IAsyncResult BeginLogin(AsyncCallback callback)
		{
			return this.impl.BeginLogin(callback, this);
		}

		public virtual IAsyncResult BeginConnect(AsyncCallback callback)
		{
			return this.impl.BeginConnect(callback, this);
		}

		public virtual IAsyncResult BeginDisconnect(AsyncCallback callback)
		{
			return this.impl.BeginDisconnect(callback, this);
		}

		public virtual IAsyncResult BeginMarkAsDeleted(int sequenceNo, AsyncCallback callback)
		{
			return this.impl.BeginMarkAsDeleted(sequenceNo, callback, this);
		}

		public virtual IAsyncResult BeginMarkAsSeen(int sequenceNo, AsyncCallback callback)
		{
			return this.impl.BeginMarkAsSeen(sequenceNo, callback, this);
		}

		public virtual IAsyncResult BeginMarkAsUndeleted(int sequenceNo, AsyncCallback callback)
		{
			return this.impl.BeginUnmarkDeleted(sequenceNo, callback, this);
		}

		public virtual IAsyncResult BeginMarkAsUnseen(int sequenceNo, AsyncCallback callback)
		{
			return this.impl.BeginMarkAsUnseen(sequenceNo, callback, this);
		}

		public virtual IAsyncResult BeginRenameFolder(string oldName, string newName, AsyncCallback callback)
		{
			return this.impl.BeginRenameFolder(oldName, newName, callback, this);
		}

		/// <summary>
		/// Null is rejected here, before impl is called, so the failure is raised on the caller's
		/// thread rather than surfacing later through EndSearch; the blocking Search does not
		/// check.
		/// </summary>
		public virtual IAsyncResult BeginSearch(string query, AsyncCallback callback)
		{
			if (query == null)
			{
				throw new ArgumentNullException("query");
			}
			return this.impl.BeginSearchMessages(query, callback, this);
		}

		public virtual IAsyncResult BeginSubscribe(string folderName, AsyncCallback callback)
		{
			return this.impl.BeginSubscribeFolder(folderName, callback, this);
		}

		public virtual IAsyncResult BeginUnsubscribe(string folderName, AsyncCallback callback)
		{
			return this.impl.BeginExpungeFolder(folderName, callback, this);
		}

		public virtual void Copy(int sequenceNo, string destFolderName)
		{
			this.impl.MoveMessage(sequenceNo, destFolderName);
		}

		public virtual void Copy(string uid, string destFolderName)
		{
			this.impl.MoveMessageByUniqueId(uid, destFolderName);
		}

		public virtual void CreateFolder(string folderName)
		{
			this.impl.CreateFolder(folderName);
		}        

		public virtual void DeleteFolder(string folderName)
		{
			this.impl.DeleteFolder(folderName);
		}

		public virtual void DeleteMarkedMessages()
		{
			this.impl.Expunge();
		}
        
		public virtual void EndCopy(IAsyncResult result)
		{
			this.impl.EndMoveMessage(result);
		}

		public virtual void EndCreateFolder(IAsyncResult result)
		{
			this.impl.EndCreateFolder(result);
		}

		public virtual void EndDeleteFolder(IAsyncResult result)
		{
			this.impl.EndDeleteFolder(result);
		}

		public virtual void EndDeleteMarkedMessages(IAsyncResult result)
		{
			this.impl.EndExpunge(result);
		}

		/// <summary>
		/// Ends a BeginGetAllMessageHeaders operation by passing the result to EndListMessages.
		/// </summary>
		public virtual ImapMessageCollection EndGetAllMessageHeaders(IAsyncResult result)
		{
			return this.impl.EndListMessages(result);
		}

		/// <summary>
		/// The End call must receive the IAsyncResult from BeginGetFullMessage; its raw result is
		/// wrapped in a new MailMessage for the caller.
		/// </summary>
		public virtual MailMessage EndGetFullMessage(IAsyncResult result)
		{
			return new MailMessage(this.impl.EndFetchMessage(result));
		}

		public virtual ImapFolderCollection EndGetFolderCollection(IAsyncResult result)
		{
			return this.impl.EndListFolders(result);
		}

		public virtual int EndGetMessageCount(IAsyncResult result)
		{
			return this.impl.EndGetMessageCount(result);
		}

        /// <summary>
        /// Calls the same EndListMessages as EndGetAllMessageHeaders, so either End method accepts
        /// the result of BeginGetAllMessageHeaders.
        /// </summary>
        public virtual ImapMessageCollection EndGetMessagesHeader(IAsyncResult result)
        {
            return this.impl.EndListMessages(result);
        }

		public virtual void EndLogin(IAsyncResult result)
		{
			this.impl.EndLogin(result);
		}

		public virtual void EndConnect(IAsyncResult result)
		{
			this.impl.EndConnect(result);
		}

		/// <summary>
		/// This completes the asynchronous disconnect started by BeginDisconnect.
		/// </summary>
		public virtual void EndDisconnect(IAsyncResult result)
		{
			this.impl.EndDisconnect(result);
		}

		public virtual void EndMarkAsDeleted(IAsyncResult result)
		{
			this.impl.EndMarkAsDeleted(result);
		}

		public virtual void EndMarkAsSeen(IAsyncResult result)
		{
			this.impl.EndMarkAsSeen(result);
		}

		public virtual void EndMarkAsUndeleted(IAsyncResult result)
		{

			this.impl.EndUnmarkDeleted(result);
		}

		public virtual void EndMarkAsUnseen(IAsyncResult result)
		{
			this.impl.EndMarkAsUnseen(result);
		}

		public virtual void EndRenameFolder(IAsyncResult result)
		{
			this.impl.EndRenameFolder(result);
		}

		public virtual ImapMessageCollection EndSearch(IAsyncResult result)
		{
			return this.impl.EndSearchMessages(result);
		}

		public virtual void EndSubscribe(IAsyncResult result)
		{
			this.impl.EndSubscribeFolder(result);
		}

		public virtual void EndUnsubscribe(IAsyncResult result)
		{
			this.impl.EndExpungeFolder(result);
		}

		public virtual ImapMessageCollection GetAllMessageHeaders()
		{
			return this.impl.ListMessages();
		}

		public virtual Attachment GetAttachment(int sequenceNo, string attachmentName)
		{
			return this.impl.GetAttachment(sequenceNo, attachmentName);
		}

		/// <summary>
		/// Looks the message up by its unique id string rather than by sequence number, then wraps
		/// what impl returns in a MailMessage.
		/// </summary>
		public virtual MailMessage GetFullMessage(string uid)
		{
			return new MailMessage(this.impl.FetchMessageByUniqueId(uid));
		}

		/// <summary>
		/// Sequence-number counterpart of the uid overload; the number is passed to impl unchanged.
		/// </summary>
		public virtual MailMessage GetFullMessage(int sequenceNo)
		{
			return new MailMessage(this.impl.FetchMessage(sequenceNo));
		}

        public virtual ImapFolderCollection GetFolderCollection()
		{			
			return this.impl.ListFolders();
		}

		public virtual int GetMessageCount(string folderName)
		{
			return this.impl.GetMessageCount(folderName);
		}

		/// <summary>
		/// Uses FetchMessageBySequence with true, a different impl path from GetFullMessage, and
		/// wraps the result in a MailMessage the same way.
		/// </summary>
		public virtual MailMessage GetMessageText(int sequenceNo)
		{
			return new MailMessage(this.impl.FetchMessageBySequence(sequenceNo, true));
		}

		/// <summary>
		/// Authenticates through impl using the host, credentials and OAuth settings already set on
		/// this client.
		/// </summary>
		public virtual void Login()
		{
			this.impl.Authenticate();
		}

		public virtual void Connect()
		{
			this.impl.Connect();
		}

		public virtual void Disconnect()
		{
			this.impl.Disconnect();
		}

		public virtual void MarkAsDeleted(string sequqnceNo)
		{
			this.impl.MarkAsDeletedByUniqueId(sequqnceNo);
		}

		public virtual void MarkAsSeen(int sequenceNo)
		{
			this.impl.MarkAsSeen(sequenceNo);
		}

		public virtual void MarkAsUndeleted(int sequenceNo)
		{
			this.impl.UnmarkDeleted(sequenceNo);
		}

		public virtual void MarkAsUnseen(int sequenceNo)
		{
			this.impl.MarkAsUnseen(sequenceNo);
		}

		public virtual void RenameFolder(string folderName, string newName)
		{
			this.impl.RenameFolder(folderName, newName);
		}

		public virtual ImapMessageCollection Search(string query)
		{
			return this.impl.SearchMessages(query);
		}

		public virtual void Select(string folderName)
		{
			this.impl.SelectFolder(folderName);
		}

		/// <summary>
		/// Lets subclasses select the inbox by its fixed name without repeating the literal.
		/// </summary>
		protected virtual void SelectInbox()
		{
			this.impl.SelectFolder(ImapClient.InboxFolderName);
		}

		internal virtual void SetMessageFlags(int sequenceNo, MessageFlags2 flags)
		{
			this.impl.RemoveFlagsBySequence(sequenceNo, flags);
		}

		public virtual void Subscribe(string folderName)
		{
			this.impl.SubscribeFolder(folderName);
		}

		public virtual void Unsubscribe(string folderName)
		{
			this.impl.ExpungeFolder(folderName);
		}

		/// <summary>
		/// Rebuilds the protocol enum from the two settings stored in impl rather than from a field
		/// of its own.
		/// </summary>
		public virtual ConnectionProtocols ConnectionProtocols
		{
			get
			{
				// The flag is checked first, so a false flag yields None whatever ReadMode is
				// still stored.
				if (!this.impl.GetUseSsl())
				{
					return ConnectionProtocols.None;
				}
				// Any ReadMode other than StartTls, including one never set, reports as Ssl once
				// the flag is on.
				if (ReadMode.StartTls != this.impl.GetAuthenticationType())
				{
					return ConnectionProtocols.Ssl;
				}
				return ConnectionProtocols.StartTls;
			}
			// Unlike the constructors, None here turns the SSL flag off explicitly. Example: set
			// StartTls and the getter returns StartTls; then set None and the flag becomes false
			// while ReadMode stays StartTls. The getter now returns None because it checks the
			// flag first.
			set
			{
				switch (value)
				{
					case ConnectionProtocols.StartTls:
						this.impl.SetUseSsl(true);
						this.impl.SetAuthenticationType(ReadMode.StartTls);
						return;
					case ConnectionProtocols.Ssl:
						this.impl.SetUseSsl(true);
						this.impl.SetAuthenticationType(ReadMode.Ssl);
						return;
					// ReadMode is left untouched, so a later switch back to a secure mode
					// overwrites it anyway.
					case ConnectionProtocols.None:
						this.impl.SetUseSsl(false);
						return;
				}
			}
		}

		/// <summary>
		/// Switches impl between password and OAuth login; it is read during Login, so set it
		/// together with AccessToken before calling Login.
		/// </summary>
		public virtual bool UseOAuth 
		{ 
			get 
			{ 
				return this.impl.GetUseOAuth(); 
			} 

			set 
			{
				this.impl.SetUseOAuth(value); 
			}
		}

		/// <summary>
		/// Stored in impl as given and not checked here.
		/// </summary>
		public virtual string AccessToken 
		{ 
			get 
			{ 
				return this.impl.AccessToken; 
			} 
			set 
			{ 
				this.impl.AccessToken = value; 
			}
		}

		
		/// <summary>
		/// An address of the server
		/// </summary>
		[CategoryAttribute("Server"), DescriptionAttribute("An address of the server")]
		public virtual string Host
		{
			// Reads and writes impl's host directly, so changing it after construction affects the
			// next connection that impl opens.
			get
			{
				return this.impl.Host;
			}
			set
			{
				this.impl.Host = value;
			}
		}

		/// <summary>
		/// A password to authenticate on the server
		/// </summary>
		[CategoryAttribute("Server"), DescriptionAttribute("A password to authenticate on the server"),
        DefaultValueAttribute("")]
		public virtual string Password
		{
			get
			{
				return this.impl.Password;
			}
			set
			{
				this.impl.Password = value;
			}
		}

		///	<summary>
		///	A number of the TCP server port
		///	</summary>
		[CategoryAttribute("Server"), DescriptionAttribute("A number of the TCP server port")]
		public virtual int Port
		{
			get
			{
				return this.impl.Port;
			}
			set
			{
				this.impl.Port = value;
			}
		}

		/// <summary>
		/// Passed through to impl's timeout setting; its unit and range are whatever impl applies.
		/// </summary>
		public virtual int Timeout
		{
			get
			{
				return this.impl.GetTimeout();
			}
			set
			{
				this.impl.SetTimeout(value);
			}
		}

		/// <summary>
		/// Read-only view of the folder impl currently has selected, which Select and SelectInbox
		/// change.
		/// </summary>
		public ImapFolder ActiveFolder
		{
			get
			{
				return this.impl.GetCurrentFolder();
			}
		}

		///	<summary>
		///	A username to authenticate on the server
		///	</summary>
		[CategoryAttribute("Server"), DescriptionAttribute("A username to authenticate on the server"),
        DefaultValueAttribute("")]
		public virtual string Username
		{
			// Kept in impl through its get/set methods, the same value the constructors supply as
			// userName.
			get
			{
				return this.impl.GetUserName();
			}
			set
			{				
				this.impl.SetUserName(value);
			}
		}
	}
} 
