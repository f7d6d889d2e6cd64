/*
 * Wraps one IMAP session behind methods that each build an IMAP command argument string and pass
 * it, with the session, to a shared command object in ImapCommandBytes, returning that object's
 * parsed result. Connect must run first: it checks host and port and creates the session, which
 * every command method then uses and which is null until then. Folder names go through
 * EncodeMailboxName before they are sent, which turns non-ASCII text into IMAP's modified UTF-7;
 * DecodeMailboxName reverses it. The hierarchy delimiter used to build LIST patterns starts as "/"
 * and is replaced by DetectDelimiter, which Disconnect calls.
 */
using System;
using System.Text;

using System.Collections.Generic;
using RenvoNex;
using RenvoNex.IMap;

internal class ImapClient : ISmtpTransport
{
	/// <summary>
	/// Filled by the static constructor and passed by the one-argument constructor, so every client
	/// built that way shares this one array instance.
	/// </summary>
	private static AuthMechanism2[] defaultMechanisms;
	private ImapServerSettings settings;
	private MailAuthSession session;
	private ResponseHandler handler;
	/// <summary>
	/// Separator placed between a parent name and the % wildcard in ListFolders; it stays "/" until
	/// DetectDelimiter finds a server value.
	/// </summary>
	private string delimiter;

	internal ImapClient(ImapServerSettings settings) : this(settings, defaultMechanisms) { }
	internal ImapClient(ImapServerSettings settings, AuthMechanism2[] mechanisms) : base(mechanisms)
	{
		delimiter = "/";
		this.settings = settings;
	}
	internal ResponseHandler Handler
	{
		get
		{
			return handler;
		}
		set
		{
			handler = value;
		}
	}
	internal override ClientBase Channel
	{
		get
		{
			return session;
		}
	}
	/// <summary>
	/// True only when a session exists and reports being authenticated; before Connect it returns
	/// false instead of throwing.
	/// </summary>
	internal bool IsConnected
	{
		get
		{
			if (session != null)
			{
				return session.IsAuthenticated;
			}
			return false;
		}
	}
	/// <summary>
	/// Encodes a mailbox name in IMAP modified UTF-7: printable ASCII stays as it is, "&amp;"
	/// becomes "&amp;-", and each run of other characters becomes "&amp;" plus base64 text taken
	/// from the UTF-7 encoder. Null or empty input comes back unchanged.
	/// </summary>
	internal static string EncodeMailboxName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return name;
		}
		// Runs first so that the escaped "&-" then passes through the loop as printable ASCII; for
		// example "A&B" becomes "A&-B".
		name = name.Replace("&", "&-");
		StringBuilder builder = new StringBuilder();
		int start = 0;
		int index = 0;
		while (index < name.Length)
		{
			// Space through tilde are the characters that modified UTF-7 leaves literal.
			if ((name[index] >= ' ') && (name[index] <= '~'))
			{
				index++;
				continue;
			}
			if (index > 0)
			{
				// Flushes the literal text between the previous run and this character.
				builder.Append(name, start, index - start);
			}
			start = index;
			index++;
			// Extends the run only over following characters above 127; a control character starts
			// a run but is encoded on its own.
			while ((index < name.Length) && (name[index] > 127))
			{
				index++;
			}
			byte[] encoded = Encoding.UTF7.GetBytes(name.Substring(start, index - start));
			// The UTF-7 encoder output starts with "+", which Substring(1) drops in favour of the
			// leading "&", and modified UTF-7 uses "," where base64 has "/".
			builder.AppendFormat("&{0}", Encoding.ASCII.GetString(encoded).Replace('/', ',').Substring(1));
			start = index;
			// The character at index is tested on the next pass like any other.
		}
		// Appends the trailing literal text that the loop did not flush.
		if (start < name.Length)
		{
			builder.Append(name.Substring(start, name.Length - start));
		}
		return builder.ToString();
	}
	/// <summary>
	/// Reverses EncodeMailboxName, and names with no "&amp;" come back unchanged. For "A&amp;-B",
	/// "A" is copied, and the "-" right after "&amp;" makes end equal start, so a plain "&amp;" is
	/// appended. "B" is then copied after the loop, giving "A&amp;B".
	/// </summary>
	internal static string DecodeMailboxName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return name;
		}
		if (!name.Contains("&"))
		{
			return name;
		}
		StringBuilder builder = new StringBuilder();
		int start = 0;
		while (start < name.Length)
		{
			int end = name.IndexOf('&', start);
			if (end < 0)
			{
				break;
			}
			builder.Append(name, start, end - start);
			start = end + 1;
			if (start < name.Length)
			{
				// When "&" is the last character, end keeps its old value below start, and the
				// branch below emits a literal "&".
				end = name.IndexOf('-', start);
			}
			if (end <= start)
			{
				builder.Append('&');
			}
			else
			{
				// Rebuilds standard UTF-7 by restoring "+" and "/"; the length includes the
				// closing "-" so the decoder sees where the shifted text ends.
				byte[] encoded = Encoding.ASCII.GetBytes("+" + name.Substring(start, (end - start) + 1).Replace(',', '/'));
				builder.Append(Encoding.UTF7.GetString(encoded));
			}
			// When no "-" follows, end is -1 and start stays just past the "&", so scanning
			// resumes from there.
			if (end > 0)
			{
				start = end + 1;
			}
		}
		if (start < name.Length)
		{
			builder.Append(name, start, name.Length - start);
		}
		return builder.ToString();
	}
	/// <summary>
	/// Dereferences the session, so it can only follow Connect; it resumes the session's
	/// authentication and then refreshes the delimiter.
	/// </summary>
	internal void Disconnect()
	{
		session.ResumeAuthentication();
		this.DetectDelimiter();
	}
	internal override void Connect(string host, int port)
	{
		if (host == null)
		{
			throw new ArgumentNullException("host");
		}
		// Accepts ports 0 through 65535.
		if (port < 0 || 65535 < port)
		{
			throw new ArgumentOutOfRangeException("port");
		}
		// Replaces any earlier session; every command method reads this field.
		session = new MailAuthSession(this, settings, lxm, lxl);
		((ClientBase)session).__n5feceb66ffc86f38d952786c(lxn);
		if (this.__nb17ef6d19c7a5b1ee83b907c())
		{
			((ClientBase)session).__n5feceb66ffc86f38d952786c(true);
			((ClientBase)session).__n5feceb66ffc86f38d952786c(this.__ne629fa6598d732768f7c726b());
		}
		session.__n5feceb66ffc86f38d952786c(host, port);
	}
	/// <summary>
	/// Only the synchronous Connect is available; both asynchronous halves throw.
	/// </summary>
	internal override IAsyncResult BeginConnect(string host, int port, AsyncRequest request, AsyncCallback callback, object state)
	{
		throw new NotSupportedException();
	}
	internal override void EndConnect(IAsyncResult result)
	{
		throw new NotSupportedException();
	}
	internal ServerResponse CreateFolder(string folder)
	{
		return ImapCommandBytes.coy.crq(session, EncodeMailboxName(folder), lxn);
	}
	internal ServerResponse SelectFolder(string folder)
	{
		return ImapCommandBytes.cok.crq(session, EncodeMailboxName(folder), lxn);
	}
	internal ServerResponse SubscribeFolder(string folder)
	{
		return ImapCommandBytes.col.crq(session, EncodeMailboxName(folder), lxn);
	}
	internal ServerResponse Noop()
	{
		return ImapCommandBytes.SharedServiceNine.wta(session, lxn);
	}
	internal AppendUidResult AppendMessage(System.IO.Stream message, string folder, string flags, long size)
	{
		// Builds the quoted mailbox, the parenthesised flag list and an IMAP literal length. For
		// folder Sent, flags \Seen and size 120, the text is "Sent" (\Seen) {120}, and size is
		// sent as the literal's byte count.
		string arguments = string.Format("\"{0}\" ({1}) {2}", EncodeMailboxName(folder), flags, "{" + size + "}");
		AppendUidResult result = ImapCommandBytes.SharedServiceOne.eut(session, message, arguments, lxn);
		// Any status other than ResponseStatus.kgo becomes an exception carrying the server's kind
		// and text, so a result is returned only on that status.
		if (result.Kind != ResponseStatus.kgo)
		{
			throw new ServerResponseException(result.Kind, result.Text);
		}
		return result;
	}
	internal ServerResponse ListAllFolders()
	{
		return ImapCommandBytes.SharedServiceFour.crq(session, null, lxn);
	}
	internal ServerResponse ListSubscribedFolders()
	{
		return ImapCommandBytes.SharedServiceThirteen.crq(session, null, lxn);
	}
	internal ServerResponse RenameFolder(string oldName, string newName)
	{
		return ImapCommandBytes.SharedServiceFifteen.crq(session, string.Format("\"{0}\" \"{1}\"", EncodeMailboxName(oldName), EncodeMailboxName(newName)), lxn);
	}
	internal ServerResponse CopyMessage(int sequenceNumber, string folder)
	{
		return ImapCommandBytes.SharedServiceSix.crq(session, string.Format("{0} \"{1}\"", sequenceNumber, EncodeMailboxName(folder)), lxn);
	}
	internal ServerResponse CopyMessageByUid(string uid, string folder)
	{
		return ImapCommandBytes.SharedServiceSix.crq(session, true, string.Format("{0} \"{1}\"", uid, EncodeMailboxName(folder)), lxn);
	}
	internal ImapFolderCollection ListTopFolders()
	{
		// An empty reference with % lists only the top hierarchy level.
		return ImapCommandBytes.SharedServiceEleven.wtb(session, "\"\" %", lxn);
	}
	internal ImapFolderCollection ListFolders(string parent)
	{
		// For parent Inbox and delimiter "/", the pattern is "" "Inbox/%", which matches the
		// direct children of Inbox.
		return ImapCommandBytes.SharedServiceEleven.wtb(session, string.Format("\"\" \"{0}{1}%\"", EncodeMailboxName(parent), delimiter), lxn);
	}
	internal ImapFolder GetFolder(string folder)
	{
		return ImapCommandBytes.SharedServiceSixteen.lzn(session, folder, EncodeMailboxName(folder), lxn);
	}
	internal ImapFolder GetFolderByName(string folder)
	{
		return ImapCommandBytes.SharedServiceEight.lzn(session, folder, EncodeMailboxName(folder), lxn);
	}
	internal ImapFolder GetFolderInfo(string folder)
	{
		return ImapCommandBytes.SharedServiceSeventeen.uez(session, EncodeMailboxName(folder), lxn);
	}
	internal ServerResponse ExamineFolder(string folder)
	{
		return ImapCommandBytes.cox.crq(session, EncodeMailboxName(folder), lxn);
	}
	internal ServerResponse DeleteFolder(string folder)
	{
		return ImapCommandBytes.coy.crq(session, EncodeMailboxName(folder), lxn);
	}
	internal ImapMessageCollection FetchAllMessageSummaries()
	{
		// A last value below 1 becomes "*", so this fetches 1:*, which covers every message.
		return this.FetchMessageSummaries(1, -1);
	}
	/// <summary>
	/// Runs one search, then one header fetch per returned number, keeping the first item of each
	/// fetch; an empty search gives an empty collection.
	/// </summary>
	internal ImapMessageCollection SearchMessageSummaries(string query)
	{
		ImapMessageCollection messages = new ImapMessageCollection();
		List<int> ids = ImapCommandBytes.SharedServiceTwenty.ggn(session, query, lxn);
		foreach (int id in ids)
		{
			messages.Add(this.FetchMessageHeaders(id)[0]);
		}
		return messages;
	}
	internal ImapMessageCollection FetchMessageHeaders(int sequenceNumber)
	{
		// The boolean is false in the sequence-number methods and true in their uid counterparts
		// throughout this class.
		return ImapCommandBytes.SharedServiceTen.yoa(session, false, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", sequenceNumber), lxn);
	}
	internal ImapMessageCollection FetchMessageHeadersByUid(string uid)
	{
		return ImapCommandBytes.SharedServiceTen.yoa(session, true, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", uid), lxn);
	}
	internal MailMessage2 FetchMessageStream(int sequenceNumber)
	{
		return ImapCommandBytes.SharedServiceTen.yoc(session, false, string.Format("{0} (RFC822)", sequenceNumber), lxn);
	}
	internal MailMessage2 FetchMessageForUid(string uid)
	{
		return this.FetchMessageByUid(uid, 0);
	}
	internal string FetchMessageText(int sequenceNumber)
	{
		return ImapCommandBytes.SharedServiceTen.yob(session, false, string.Format("{0} (RFC822)", sequenceNumber), lxn);
	}
	internal string FetchMessageTextByUid(string uid)
	{
		return ImapCommandBytes.SharedServiceTen.yob(session, true, string.Format("{0} (RFC822)", uid), lxn);
	}
	internal void AddFlags(int sequenceNumber, MessageFlags flags)
	{
		// +FLAGS adds to the flag set, -FLAGS removes from it and plain FLAGS replaces it; .SILENT
		// asks the server not to echo the updated flags.
		ImapCommandBytes.SharedServiceEighteen.pcu(session, false, string.Format("{0} +FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapFlags()), lxn);
	}
	internal void AddFlags(string uid, MessageFlags flags)
	{
		ImapCommandBytes.SharedServiceEighteen.pcu(session, true, string.Format("{0} +FLAGS.SILENT ({1})", uid, flags.ToImapFlags()), lxn);
	}
	internal void RemoveFlags(string uid, MessageFlags flags)
	{
		ImapCommandBytes.SharedServiceEighteen.pcu(session, true, string.Format("{0} -FLAGS.SILENT ({1})", uid, flags.ToImapFlags()), lxn);
	}
	internal void RemoveFlags(int sequenceNumber, MessageFlags flags)
	{
		ImapCommandBytes.SharedServiceEighteen.pcu(session, false, string.Format("{0} -FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapFlags()), lxn);
	}
	internal void SetFlags(int sequenceNumber, MessageFlags flags)
	{
		ImapCommandBytes.SharedServiceEighteen.pcu(session, false, string.Format("{0} FLAGS.SILENT ({1})", sequenceNumber, flags.ToImapFlags()), lxn);
	}
	internal void SetFlags(string uid, MessageFlags flags)
	{
		ImapCommandBytes.SharedServiceEighteen.pcu(session, true, string.Format("{0} FLAGS.SILENT ({1})", uid, flags.ToImapFlags()), lxn);
	}
	internal void Expunge()
	{
		ImapCommandBytes.SharedServiceFive.qye(session, lxn);
	}
	internal MailMessage2 FetchMessage(int sequenceNumber)
	{
		return ImapCommandBytes.SharedServiceTen.yob(session, sequenceNumber, lxn);
	}
	internal Attachment FetchAttachment(int sequenceNumber, string attachmentName)
	{
		return ImapCommandBytes.SharedServiceTen.yoa(session, sequenceNumber, attachmentName, lxn);
	}
	internal ServerResponse CopyMessages(int first, int last, string folder)
	{
		// This folder name is quoted, as in CopyMessage, so a name with spaces is sent intact.
		return ImapCommandBytes.SharedServiceSix.crq(session, string.Format("{0}:{1} \"{2}\"", first, last, EncodeMailboxName(folder)), lxn);
	}
	internal ServerResponse CopyMessagesByUid(string firstUid, string lastUid, string folder)
	{
		return ImapCommandBytes.SharedServiceSix.crq(session, true, string.Format("{0}:{1} \"{2}\"", firstUid, lastUid, EncodeMailboxName(folder)), lxn);
	}
	/// <summary>
	/// Returns the first LIST match for the reference and name, or null when nothing matches; both
	/// parts are encoded and quoted.
	/// </summary>
	internal ImapFolder FindFolder(string reference, string folder)
	{
		ImapFolderCollection folders = ImapCommandBytes.SharedServiceEleven.wtb(session, string.Format("\"{0}\" \"{1}\"", EncodeMailboxName(reference), EncodeMailboxName(folder)), lxn);
		if (folders.Count < 1)
		{
			return null;
		}
		return folders[0];
	}
	internal List<int> SearchMessageIds(string query)
	{
		return ImapCommandBytes.SharedServiceTwenty.ggn(session, query, lxn);
	}
	internal MailMessage2 FetchMessageByUid(string uid, int value)
	{
		return ImapCommandBytes.SharedServiceTen.yoc(session, true, string.Format("{0} (RFC822)", uid), value);
	}
	internal AuthResult SearchMessages(string query)
	{
		return ImapCommandBytes.SharedServiceTwentyOne.qyf(session, query, lxn);
	}
	internal AuthResult SearchMessagesWithCharset(string query, string charset)
	{
		return ImapCommandBytes.SharedServiceTwentyOne.qyf(session, query, charset, lxn);
	}
	internal ImapMessageCollection FetchMessageSummaries(int first, int last)
	{
		// For (5, 0) the range is 5:*; for (1, 10) it is 1:10.
		string end = (last < 1) ? "*" : last.ToString();
		return ImapCommandBytes.SharedServiceTen.yoa(session, string.Format("{0}:{1} (UID RFC822.SIZE FLAGS INTERNALDATE ENVELOPE)", first, end), lxn);
	}
	/// <summary>
	/// Sends LIST with an empty reference and an empty name, which asks the server for its
	/// hierarchy delimiter, and keeps the first non-empty one. If no entry carries a delimiter, the
	/// current value stays; any exception resets it to "/".
	/// </summary>
	private void DetectDelimiter()
	{
		try
		{
			ImapFolderCollection folders = ImapCommandBytes.SharedServiceEleven.wtb(session, "\"\" \"\"", lxn);
			foreach (ImapFolder folder in folders)
			{
				if (string.IsNullOrEmpty(folder.Delimiter))
				{
					continue;
				}
				delimiter = folder.Delimiter;
				break;
			}
		}
		catch
		{
			delimiter = "/";
		}
	}
	static ImapClient()
	{
		// Built once when the type loads, then handed unchanged to the base constructor by the
		// one-argument constructor.
		defaultMechanisms = new AuthMechanism2[]
		{
			new LoginAuthenticator2(),
			new LoginAuthenticator(),
			new PlainAuthentication(),
			new NegotiateMechanism()
		};
	}
}
