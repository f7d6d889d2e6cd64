/*
 * Provides stream-copying helpers, a POP3 client facade and an IMAP folder model. The abstract
 * StreamCopier2 holds static routines that move bytes between streams and arrays in fixed-size
 * chunks. Pop3Client keeps no protocol logic of its own: each public method and property forwards
 * to a single ClientSettings instance created in the constructor, which holds the connection
 * parameters and carries out the operations. Pop3MessageInfoCollection holds message info entries
 * and can turn them into a Pop3Message array. ImapFolder stores counts, flags and UID values for
 * one folder and reaches the server through an attached ImapFolderImpl.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

/// <summary>
/// Derives from Stream but is abstract and adds only static helpers, so its methods are called on
/// the type and not on an instance.
/// </summary>
internal abstract class StreamCopier2 : System.IO.Stream
{
    public StreamCopier2() { }

    /// <summary>
    /// Copies the whole source into a new MemoryStream. It returns null for a null source and needs
    /// a seekable source. Example: a 3000-byte source at position 500 is rewound and read in chunks
    /// of 1024, 1024 and 952 bytes, and the loop ends when Read returns 0; the result holds 3000
    /// bytes at position 0, and the source is back at 500.
    /// </summary>
    internal static System.IO.MemoryStream ReadAllToMemory(Stream source)
    {
        if (source == null)
        {
            return null;
        }
        // The caller's position is saved here and restored at the end, so the caller finds the
        // source where it was.
        long position = source.Position;
        source.Seek(0L, SeekOrigin.Begin);
        System.IO.MemoryStream result = new System.IO.MemoryStream();
        byte[] buffer = new byte[1024];
        int read;
        while ((read = source.Read(buffer, 0, 1024)) > 0)
        {
            result.Write(buffer, 0, read);
        }
        // Rewinds the result so the caller can read it from the first byte without seeking.
        result.Seek(0L, SeekOrigin.Begin);
        source.Seek(position, SeekOrigin.Begin);
        return result;
    }

    /// <summary>
    /// Writes the array in 1024-byte blocks. The strict less-than sends a full last block to the
    /// tail write: 2048 bytes give one loop write, then a 1024-byte tail; 2500 bytes give two loop
    /// writes, then a 452-byte tail. An empty array writes nothing.
    /// </summary>
    internal static void WriteBytesChunked(byte[] data, System.IO.Stream target)
    {
        int offset = 0;
        while (offset + 1024 < data.Length)
        {
            target.Write(data, offset, 1024);
            offset += 1024;
        }
        if (offset < data.Length)
        {
            target.Write(data, offset, data.Length - offset);
        }
    }

    /// <summary>
    /// Copies from the source's current position until Read returns 0. Neither stream is rewound or
    /// flushed, so both are left at their end positions.
    /// </summary>
    internal static void CopyStream(Stream source, Stream target)
    {
        byte[] buffer = new byte[1024];
        int read;
        while ((read = source.Read(buffer, 0, 1024)) > 0)
        {
            target.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// Uses chunkSize both as the buffer size and as the read count. A chunkSize of zero asks Read
    /// for zero bytes, gets 0 back and copies nothing; a negative chunkSize throws when the buffer
    /// is allocated.
    /// </summary>
    internal static void CopyStreamChunked(Stream source, Stream target, int chunkSize)
    {
        byte[] buffer = new byte[chunkSize];
        int read;
        while ((read = source.Read(buffer, 0, chunkSize)) > 0)
        {
            target.Write(buffer, 0, read);
        }
    }
}

namespace RenvoNex.Pop3
{
    /// <remarks>
	/// The Pop3Client class represents POP3 Client (RFC 1939).
	/// </remarks>
	public class Pop3Client : IDisposable
	{
		private long state;
		/// <summary>
		/// Assigned in every constructor and readonly afterwards. All state and server I/O of the
		/// client live here.
		/// </summary>
		private readonly ClientSettings settings;
		/// <summary>
		/// Constructs an instance of Pop3Client class.
		/// </summary>
		public Pop3Client()
		{
			this.settings = new ClientSettings();
		}
		
		/// <summary>
		/// Constructs an instance of Pop3Client class.
		/// </summary>
		/// <param name="host">A string that represents an address of POP3 server.</param>
        /// <param name="username">A string that represents a username.</param>
        /// <param name="password">A string that represents a password.</param>
		public Pop3Client(string host, string username, string password)
		{
			this.settings = new ClientSettings(host, username, password);
		}
		
		/// <summary>
		/// Constructs an instance of Pop3Client class.
		/// </summary>
		/// <param name="host">A string that represents an address of POP3 server.</param>
		/// <param name="port">A number of POP3 server port.</param>
        /// <param name="username">A string that represents a username.</param>
        /// <param name="password">A string that represents a password.</param>
		public Pop3Client(string host, int port, string username, string password)
		{
			this.settings = new ClientSettings(host, port, username, password);
		}

		/// <summary>
		/// Follows the Begin/End asynchronous pattern. The callback and state are passed through
		/// unchanged, and the returned IAsyncResult must be handed to EndRecv.
		/// </summary>
		public virtual IAsyncResult BeginRecv(int serialNumber, AsyncCallback callback, object state)
		{
			return this.settings.BeginRetrieveMessage(serialNumber, callback, state);
		}

		public void Connect()
		{
			this.settings.Disconnect(this.settings.UseSsl);
		}

		public void Disconnect()
		{
			this.settings.CloseSession();
		}

		public virtual void DeleteMessage(int serialNumber)
		{
			this.settings.DeleteMessage(serialNumber);
		}

		public virtual void DeleteAllMessages()
		{
			this.settings.DeleteAllMessages();
		}

		public virtual void EndRecv(IAsyncResult asyncResult)
		{
			this.settings.EndRetrieveMessage(asyncResult);
		}

		public virtual Pop3MessageInfoCollection GetAllMessages()
		{
			return this.settings.ListMessages();
		}

		public virtual string GetMessagesUid(int serialNumber)
		{
			return this.settings.GetMessageUid(serialNumber);
		}

		/// <summary>
		/// Each call retrieves the message again and wraps the result in a new MailMessage; nothing
		/// is cached between calls.
		/// </summary>
		public virtual MailMessage GetMessage(int serialNumber)
		{
			return new MailMessage(this.settings.RetrieveMessage(serialNumber));
		}

		public int GetMessageCount()
		{
			return this.settings.GetMessageCount();
		}

		public long GetSize()
		{
			return this.settings.GetMailboxSize();
		}

		public virtual void Login()
		{
			this.settings.Connect();
		}

		/// <summary>
		/// None goes to the parameterless Login and returns before SendCommand. Every other value
		/// selects a ConnectOptions preset, and values outside the listed cases fall back to the
		/// same Default preset as Auto.
		/// </summary>
		public virtual void Login(AuthenticationType authenticationType)
		{
			ConnectOptions options;
			switch (authenticationType)
			{
				case AuthenticationType.None:
				Login();
				return;
				case AuthenticationType.Auto:
				options = ConnectOptions.Default();
				break;
				case AuthenticationType.Plain:
				options = ConnectOptions.Plain();
				break;
				case AuthenticationType.CramMD5:
				options = ConnectOptions.CramMd5();
				break;
				case AuthenticationType.DigestMD5:
				options = ConnectOptions.DigestMd5();
				break;
				case AuthenticationType.Login:
				options = ConnectOptions.Login();
				break;
				default:
				options = ConnectOptions.Default();
				break;
			}
			this.settings.SendCommand(options);
		}

		public virtual void Logout()
		{
			this.settings.Quit();
		}

		public void Noop()
		{
			this.settings.Synchronize();
		}

		public virtual void Reset()
		{
			this.settings.ResetSession();
		}

        internal void StoreMessageUid(int serialNumber, string uid)
		{
			this.settings.SaveMessageToFile(serialNumber, uid);
		}

        internal void StoreMessageStream(int serialNumber, Stream stream)
		{
			this.settings.SaveMessage(serialNumber, stream);
		}
		
		public virtual bool EnableSsl
		{
			get
			{
				return this.settings.UseSsl;
			}
			set
			{
				this.settings.UseSsl = value;
			}
		}

		[System.ComponentModel.Description("An address of the server")]
		[System.ComponentModel.Category("Server")]
		public virtual string Host
		{
			get
			{
				return this.settings.Host;
			}
			set
			{
				this.settings.Host = value;
			}
		}
		
		[System.ComponentModel.Category("Server")]
		[System.ComponentModel.Description("A password to authenticate on the server")]
		public virtual string Password
		{
			get
			{
				return this.settings.Password;
			}
			set
			{
				this.settings.Password = value;
			}
		}
		
		[System.ComponentModel.Category("Server")]
		[System.ComponentModel.Description("A number of the TCP server port")]
		public virtual int Port
		{
			get
			{
				return this.settings.Port;
			}
			set
			{
				this.settings.Port = value;
			}
		}
		
		/// <summary>
		/// The value is stored as the receive timeout, in milliseconds as the Description states.
		/// </summary>
		[System.ComponentModel.Category("Server")]
		[System.ComponentModel.Description("Specifies time in milliseconds to wait a response while receiving packets from the server")]
		public virtual int Timeout
        {
			get
			{
				return this.settings.ReceiveTimeout;
			}
			set
			{
				this.settings.ReceiveTimeout = value;
			}
		}

		[System.ComponentModel.Category("Server")]
		[System.ComponentModel.Description("A username to authenticate on the server")]
		public virtual string Username
		{
			get
			{
				return this.settings.UserName;
			}
			set
			{
				this.settings.UserName = value;
			}
		}
		
		/// <summary>
		/// Disposing the client disposes the shared settings object. The client has no finalizer,
		/// so callers need using or an explicit Dispose.
		/// </summary>
		public void Dispose()
		{
			if (this.settings != null)
			{
				this.settings.Dispose();
			}
		}
	}

	public sealed class Pop3MessageInfoCollection : System.Collections.ObjectModel.Collection<IPop3MessageInfo>
	{
		public Pop3MessageInfoCollection() { }
		
		private void AddInfo(IPop3MessageInfo info)
		{
			this.Add(info);
		}

		private void RemoveInfo(IPop3MessageInfo info)
		{
			this.Remove(info);
		}
		
		private void RemoveInfoAt(int index)
		{
			this.RemoveAt(index);
		}
		
		/// <summary>
		/// Copies the items in index order and casts each one to Pop3Message. An item that
		/// implements IPop3MessageInfo but is not a Pop3Message makes the cast throw
		/// InvalidCastException. An empty collection yields a zero-length array.
		/// </summary>
		internal Pop3Message[] ToArray()
		{
			if (this.Count <= 0)
			{
				return new Pop3Message[0];
			}
			Pop3Message[] result = new Pop3Message[this.Count];
			for (int index = 0; index < this.Count; index++)
			{
				result[index] = (Pop3Message)base[index];
			}
			return result;
		}
	}
}
namespace RenvoNex.IMap
{
    /// <remarks>
	/// The ImapFolder class
	/// </remarks>
	public sealed class ImapFolder
	{
		private static readonly string inboxName;
		/// <summary>
		/// The server link used by SubFolders and Messages. When it is null, both properties return
		/// null.
		/// </summary>
		private ImapFolderImpl mapImpl;
		private string alias;
		/// <summary>
		/// Defaults to true, and both constructors set it again.
		/// </summary>
		internal bool selectable=true;
		internal bool marked;
		/// <summary>
		/// These counts are internal so code in the assembly can set them; the public properties
		/// only read them.
		/// </summary>
		internal int messageCount;
		internal int recentCount;
		internal string delimiter;
		internal int rawStatus;
		private StringCollection flags=new StringCollection();
		private StringCollection permanentFlags=new StringCollection();
		internal string name;
		internal uint uidNext;
		internal uint uidValidity;
		internal int unseenCount;
		private bool secondOption;
		private bool firstOption;
		private bool extraFlag;
		private bool noInferiors;
		private ImapFolderCollection subFolders;
		private ImapMessageCollection messages;
	
		internal ImapFolder(string folderName)
		{
			this.name=folderName;
			selectable=true;
		}

		internal ImapFolder(string folderName, bool first, bool second)
		{
			this.name=folderName;
			firstOption=first;
			secondOption=second;
			selectable=true;
		}

		/// <summary>
		/// Name of the folder
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

        /// <summary>
		/// Messages count in the folder
		/// </summary>
		public int MessageCount
		{
			get
			{
				return this.messageCount;
			}
		}

		/// <summary>
		/// Recent messages count in the folder
		/// </summary>
		public int RecentCount
		{
			get
			{
				// Clamped so the recent count never exceeds the total count: a recentCount of 7
				// with a messageCount of 5 reports 5.
				return Math.Min(this.recentCount, this.messageCount);
			}
		}

		/// <summary>
		/// Unseen messages count in the folder
		/// </summary>
		public int UnseenCount
		{
			get
			{
				return this.unseenCount;
			}
		}
		
		public ImapFolderCollection SubFolders
		{
			get
			{
				if (this.subFolders != null)
				{
					return null;
				}
				if (this.MapImpl != null)
				{
					return this.MapImpl.ListSubFolders((this.Name));
				}
				return null;
			}
		}

		public ImapMessageCollection Messages
		{
			get
			{
				if (this.messages != null)
				{
					return null;
				}
				if (this.MapImpl != null)
				{
					// Selecting first makes the following ListMessages call apply to this folder,
					// since IMAP message commands act on the currently selected mailbox.
					this.MapImpl.SelectFolder((this.Name));
					return this.MapImpl.ListMessages();
				}
				return null;
			}
		}
		
		public bool Selectable
		{
			get
			{
				return this.selectable;
			}
		}
		
		public bool Marked
		{
			get
			{
				return this.marked;
			}
		}

		/// <summary>
		/// The uint is widened to long, so the full 32-bit range stays non-negative: 4294967295 is
		/// returned as is.
		/// </summary>
		public long UidValidity
		{
			get
			{
				return this.uidValidity;
			}
		}
		
		public long UidNext
		{
			get
			{
				return this.uidNext;
			}
		}
		
		internal string Delimiter
		{
			get
			{
				return this.delimiter;
			}
		}
		
		/// <summary>
		/// The setter rejects null and the field starts as an empty collection, so the getter never
		/// returns null.
		/// </summary>
		internal StringCollection Flags
		{
			get
			{
				return this.flags;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.flags = value;
			}
		}
		
		/// <summary>
		/// Follows the same rule as Flags: it starts empty and never holds null.
		/// </summary>
		internal StringCollection PermanentFlags
		{
			get
			{
				return this.permanentFlags;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.permanentFlags = value;
			}
		}
		
		internal bool NoInferiors
		{
			get
			{
				return this.noInferiors;
			}
			set
			{
				this.noInferiors = value;
			}
		}

		internal ImapFolderImpl MapImpl
		{
			get
			{
				return this.mapImpl;
			}
			set
			{
				this.mapImpl = value;
			}
		}
		static ImapFolder()
		{
			inboxName="inbox";
		}
	}
}
