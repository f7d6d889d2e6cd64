/*
 * Wraps an IMAP session over a secure transport: each method turns its arguments into one
 * command's argument text and hands it, with the connection in qwh and the shared timeout, to a
 * command object in ReservedWordTables. Mailbox names pass through EncodeMailboxName on the way
 * out, and DecodeMailboxName reverses it. Connect must run first, since it creates qwh; every
 * other command reads it. Initialize then restores the session and learns the hierarchy delimiter
 * into qwj, which ListFoldersMatching appends after the reference name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using RenvoNex.IMap;
using System.IO;
using RenvoNex;
partial class ImapClient2 : SecureTransport
{
	#region Imap
	/// <summary>
	/// Uses the default extension list that the static constructor builds in qwg.
	/// </summary>
	internal ImapClient2(ImapFolderImpl host) : this(host, ImapClient2.qwg)
	{
	}

	internal ImapClient2(ImapFolderImpl host, IImapExtension[] authenticators) : base(authenticators)
	{
		// "/" is the delimiter until DetectDelimiter finds the server's own.
		qwj = "/";
		qwf = host;
	}

	internal ReadMode GetCallback()
	{
		return qwi;
	}

	internal void SetCallback(ReadMode value)
	{
		qwi = value;
	}

	internal override ServerConnection GetStream()
	{
		return qwh;
	}

	/// <summary>
	/// With no connection yet this is false; after Connect it reflects the connection's
	/// authenticated state rather than the socket alone.
	/// </summary>
	internal bool IsConnected()
	{
		if (qwh != null)
		{
			return qwh.GetIsAuthenticated();
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Produces modified UTF-7 for mailbox names: printable ASCII stays as is, "&amp;" becomes
    /// "&amp;-", and each run of other characters becomes "&amp;" followed by base64 text with "/"
    /// swapped for ",". Null or empty input is returned unchanged.
    /// </summary>
    internal static string EncodeMailboxName(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        // Escaping "&" before the scan matters because "&" is printable, so the loop below copies
        // it as is.
        text = text.Replace("&", "&-");
        StringBuilder ret = new StringBuilder();
        int start = 0;
        int i = 0;
        byte[] data;
        while (i < text.Length)
        {
            // A character below space or above "~" starts an encoded run; the text since the last
            // run is flushed first.
            if (text[i] < ' ' || text[i] > '~')
            {
                if (i > 0)
                {
                    ret.Append(text, start, i - start);
                }
                start = i;
                i++;
                // The run only extends over characters above 127, so a control character is
                // encoded on its own.
                while (i < text.Length && text[i] > 127)
                {
                    i++;
                }
                data = Encoding.UTF7.GetBytes(text.Substring(start, i - start));
                // Encoding.UTF7 output starts with "+"; dropping it and prefixing "&", with "/"
                // changed to ",", gives the mailbox form.
                ret.AppendFormat("&{0}", Encoding.ASCII.GetString(data).Replace('/', ',').Substring(1));
                start = i;
                // After a run, i already points past it, and that character is tested on the next
                // pass like any other.
                continue;
            }
            i++;
        }
        // Copies the plain tail after the last encoded run, or the whole string if nothing needed
        // encoding.
        if (start < text.Length)
        {
            ret.Append(text.Substring(start, text.Length - start));
        }
        return ret.ToString();
    }

    /// <summary>
    /// Reverses EncodeMailboxName. Text with no "&amp;" is returned as the same string without
    /// building anything.
    /// </summary>
    internal static string DecodeMailboxName(string text)
    {
        StringBuilder ret = null;
        int start = 0;
        int i;
        int end;
        byte[] data;
        if (string.IsNullOrEmpty(text))
            return text;
        if (text.Contains("&"))
        {
            ret = new StringBuilder();
            start = 0;
            while (start < text.Length)
            {
                // Each pass copies the plain text before the next "&", then handles the segment up
                // to the following "-".
                i = text.IndexOf('&', start);
                if (i < 0)
                {
                    break;
                }
                ret.Append(text, start, i - start);
                start = i + 1;
                // A trailing "&" has nothing after it, so end falls back to its own index, which
                // makes it a literal "&" below.
                end = start < text.Length ? text.IndexOf('-', start) : i;
                // A non-empty segment such as "&AOk-" is rebuilt as "+AOk-" with "," back to "/"
                // and decoded as UTF-7; an empty one ("&-") stands for a literal "&".
                if (end > start)
                {
                    data = Encoding.ASCII.GetBytes("+" + text.Substring(start, end - start + 1).Replace(',', '/'));
                    ret.Append(Encoding.UTF7.GetString(data));
                }
                else
                {
                    ret.Append('&');
                }
                // When no "-" follows, end is -1 and start stays just past the "&", so scanning
                // resumes from there.
                if (end > 0)
                {
                    start = end + 1;
                }
            }
            if (start < text.Length)
            {
                ret.Append(text, start, text.Length - start);
            }
        }
        if (ret == null)
        {
            return text;
        }
        return ret.ToString();
    }

	/// <summary>
	/// Must follow Connect, since both steps use the connection in qwh.
	/// </summary>
	internal void Initialize()
	{
		qwh.RestoreSession();
		this.DetectDelimiter();
	}

    /// <summary>
    /// Validates host and the 0 to 65535 port range before building a new connection, which
    /// replaces any earlier one in qwh.
    /// </summary>
    internal override void Connect(string host, int port)
    {
        if (host == null)
            throw new ArgumentNullException("host");

        if (port < 0 || port > 65535)
            throw new ArgumentOutOfRangeException("port");

        qwh = new MailConnection(this, qwf, Transport, Sources);
        qwh.SetTimeout(timeoutMilliseconds);
        // Only when renegotiation is allowed is the connection marked secure and given the client
        // certificates, all before it connects.
        if (GetAllowRenegotiation())
        {
            qwh.SetIsSecure(true);
            qwh.SetClientCertificates(GetClientCertificates());
        }
        qwh.Connect(host, port);
    }

	internal ImapResponse SelectFolder(string name)
	{
		return ReservedWordTables.coe.SendCommand(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	internal ImapResponse ExamineFolder(string name)
	{
		return ReservedWordTables.cnq.SendCommand(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	internal ImapResponse CreateFolder(string name)
	{
		return ReservedWordTables.SharedInstance07.SendCommand(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	internal ImapResponse Check()
	{
		return ReservedWordTables.SharedInstance09.ExecuteCommand(qwh, timeoutMilliseconds);
	}

    /// <summary>
    /// For mailbox "Sent", options "\Seen" and size 1024 the argument is "\"Sent\" (\Seen) {1024}";
    /// the size is the literal length the server expects before the message stream follows.
    /// </summary>
    internal AppendUidResponse AppendMessage(Stream message, string mailbox, string options, long size)
    {
		string cmd = String.Format("\"{0}\" ({1}) {2}",
			ImapClient2.EncodeMailboxName(mailbox),
			options,
			"{" + size + "}");
		var send = ReservedWordTables.SharedInstance01.Append(qwh, message, cmd, timeoutMilliseconds);
		// Unlike most commands here, a status other than Ok is turned into an ImapException
		// instead of being returned.
		if (send.Status() != ServiceOperation.Ok)
		{
			throw new ImapException(send.Status(), send.Text());
		}
		return send;
    }

	internal ImapResponse CloseMailbox()
	{
		return ReservedWordTables.SharedInstance04.SendCommand(qwh, null, timeoutMilliseconds);
	}

	internal ImapResponse Logout()
	{
		return ReservedWordTables.SharedInstance13.SendCommand(qwh, null, timeoutMilliseconds);
	}

	internal ImapResponse RenameFolder(string refname, string mailbox)
	{
		return ReservedWordTables.SharedInstance15.SendCommand(qwh, String.Format("\"{0}\" \"{1}\"", ImapClient2.EncodeMailboxName(refname), ImapClient2.EncodeMailboxName(mailbox)), timeoutMilliseconds);
	}

	internal ImapResponse SendIdCommand(int uid, string uidSet)
	{
		return ReservedWordTables.SharedInstance06.SendCommand(qwh,  String.Format("{0} \"{1}\"", uid, ImapClient2.EncodeMailboxName(uidSet)), timeoutMilliseconds);
	}

	internal ImapResponse SendNamedCommand(string uidSet, string flags)
	{
		return ReservedWordTables.SharedInstance06.SendCommand(qwh, true, String.Format("{0} \"{1}\"", uidSet, ImapClient2.EncodeMailboxName(flags)), timeoutMilliseconds);
	}

	internal ImapFolderCollection ListFolders()
	{
		return ReservedWordTables.SharedInstance11.ExecuteList(qwh, "\"\" %", timeoutMilliseconds);
	}

	/// <summary>
	/// For refname "Work" and delimiter "/" the pattern is "\"\" \"Work/%\"", listing one level of
	/// children.
	/// </summary>
	internal ImapFolderCollection ListFoldersMatching(string refname)
	{
		return ReservedWordTables.SharedInstance11.ExecuteList(qwh, String.Format("\"\" \"{0}{1}%\"", ImapClient2.EncodeMailboxName(refname), qwj), timeoutMilliseconds);
	}

	internal ImapFolder GetFolder(string mailbox)
	{
		return ReservedWordTables.SharedInstance16.SelectFolder(qwh, mailbox, ImapClient2.EncodeMailboxName(mailbox), timeoutMilliseconds);
	}

	internal ImapFolder FindFolder(string mailbox)
	{
		return ReservedWordTables.SharedInstance08.SelectFolder(qwh, mailbox, ImapClient2.EncodeMailboxName(mailbox), timeoutMilliseconds);
	}

	internal ImapFolder GetFolderInfo(string name)
	{
		return ReservedWordTables.SharedInstance17.GetFolderStatus(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	internal ImapResponse Subscribe(string name)
	{
		return ReservedWordTables.cod.SendCommand(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	internal ImapResponse DeleteFolder(string name)
	{
		return ReservedWordTables.coe.SendCommand(qwh, ImapClient2.EncodeMailboxName(name), timeoutMilliseconds);
	}

	/// <summary>
	/// Passing -1 as the upper bound makes FetchEnvelopes use "*", so this fetches "1:*", every
	/// message.
	/// </summary>
	internal ImapMessageCollection FetchMessageHeaders()
	{
		return this.FetchEnvelopes(1, -1);
	}

	/// <summary>
	/// Runs the query for a list of numbers, then issues one header fetch per number and keeps the
	/// first message of each reply, so N matches cost N extra round trips.
	/// </summary>
	internal ImapMessageCollection SearchMessages(string uidSet)
	{
		var messages = new ImapMessageCollection();
		var uidList = ReservedWordTables.SharedInstance20.RunNumberQuery(qwh, uidSet, timeoutMilliseconds);
		foreach (var uid in uidList)
		{
			messages.Add(this.FetchHeaders(uid)[0]);
		}
		return messages;
	}

	internal ImapMessageCollection FetchHeaders(int uid)
	{
		// The false here and true in the ByUid variants is the only difference between each pair
		// of fetch and flag methods.
		return ReservedWordTables.SharedInstance10.FetchMessagesByCommand(qwh, false, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", uid), timeoutMilliseconds);
	}

	internal ImapMessageCollection FetchHeadersByUid(string uidSet)
	{
		return ReservedWordTables.SharedInstance10.FetchMessagesByCommand(qwh, true, string.Format("{0} (UID RFC822.SIZE FLAGS RFC822.HEADER)", uidSet), timeoutMilliseconds);
	}

	internal MailMessage2 FetchMessage(int uid)
	{
		return ReservedWordTables.SharedInstance10.FetchMessageWithTimeout(qwh, false, string.Format("{0} (RFC822)", uid), timeoutMilliseconds);
	}

	internal MailMessage2 FetchMessageByUid(string uidSet)
	{
		return this.FetchMessageDataByUid(uidSet, 0);
	}

	internal string FetchMessageText(int uid)
	{
		return ReservedWordTables.SharedInstance10.FetchRawResponse(qwh, false, string.Format("{0} (RFC822)", uid), timeoutMilliseconds);
	}

	internal string FetchMessageTextByUid(string uidSet)
	{
		return ReservedWordTables.SharedInstance10.FetchRawResponse(qwh, true, string.Format("{0} (RFC822)", uidSet), timeoutMilliseconds);
	}

	internal void SetFlags(int uid, MessageFlags2 flags)
	{
		// +FLAGS.SILENT adds flags, -FLAGS.SILENT removes them and FLAGS.SILENT replaces the set;
		// SILENT asks the server not to echo the new flags back.
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, false, string.Format("{0} +FLAGS.SILENT ({1})", uid, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void SetFlagsByUid(string uidSet, MessageFlags2 flags)
	{
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, true, string.Format("{0} +FLAGS.SILENT ({1})", uidSet, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void RemoveFlagsByUid(string uidSet, MessageFlags2 flags)
	{
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, true, String.Format("{0} -FLAGS.SILENT ({1})", uidSet, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void RemoveFlags(int uid, MessageFlags2 flags)
	{
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, false, string.Format("{0} -FLAGS.SILENT ({1})", uid, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void ReplaceFlags(int uid, MessageFlags2 flags)
	{
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, false, string.Format("{0} FLAGS.SILENT ({1})", uid, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void ReplaceFlagsByUid(string uidSet, MessageFlags2 flags)
	{
		ReservedWordTables.SharedInstance18.ExecuteCommand(qwh, true, string.Format("{0} FLAGS.SILENT ({1})", uidSet, flags.ToImapString()), timeoutMilliseconds);
	}

	internal void Expunge()
	{
		ReservedWordTables.SharedInstance05.ExecuteCommand(qwh, timeoutMilliseconds);
	}

	internal MailMessage2 FetchMessageData(int uid)
	{
		return ReservedWordTables.SharedInstance10.FetchMailMessage(qwh, uid, timeoutMilliseconds);
	}

	internal Attachment FetchAttachment(int uid, string part)
	{
		return ReservedWordTables.SharedInstance10.FetchAttachment(qwh, uid, part, timeoutMilliseconds);
	}

	/// <summary>
	/// Builds a range such as "5:9 \"Archive\"" from the two bounds and the encoded mailbox name.
	/// </summary>
	internal ImapResponse CopyRange(int fromUID, int toUID, string reqFlags)
	{
		string uidSet = String.Format("{0}:{1}", fromUID, toUID);
		return ReservedWordTables.SharedInstance06.SendCommand(qwh, uidSet + " \"" + ImapClient2.EncodeMailboxName(reqFlags) + "\"", timeoutMilliseconds);
	}

	internal ImapResponse CopyRangeByUid(string fromUID, string toUID, string reqFlags)
	{
		string uidSet = String.Format("{0}:{1}", fromUID, toUID);
		return ReservedWordTables.SharedInstance06.SendCommand(qwh, true, uidSet + " \"" + ImapClient2.EncodeMailboxName(reqFlags) + "\"", timeoutMilliseconds);
	}
    
	/// <summary>
	/// Returns only the first folder the LIST reply yields, or null when it yields none.
	/// </summary>
	internal ImapFolder GetFolderByPath(string refname, string mailbox)
	{
		var folders = ReservedWordTables.SharedInstance11.ExecuteList(qwh, String.Format("\"{0}\" \"{1}\"", ImapClient2.EncodeMailboxName(refname), ImapClient2.EncodeMailboxName(mailbox)), timeoutMilliseconds);
		if (folders.Count < 1)
		{
			return null;
		}
		return folders[0];
	}

	internal List<int> SearchUids(string uidSet)
	{
		return ReservedWordTables.SharedInstance20.RunNumberQuery(qwh, uidSet, timeoutMilliseconds);
	}

	internal MailMessage2 FetchMessageDataByUid(string uidSet, int offset)
	{
		return ReservedWordTables.SharedInstance10.FetchMessageWithTimeout(qwh, true, string.Format("{0} (RFC822)", uidSet), offset);
	}

	internal TaggedResponse GetAcl(string line)
	{
		return ReservedWordTables.SharedInstance21.WriteRequest(qwh, line, timeoutMilliseconds);
	}

	internal TaggedResponse SetAcl(string tag, string line)
	{
		return ReservedWordTables.SharedInstance21.WriteRequest(qwh, tag, line, timeoutMilliseconds);
	}

	internal ImapMessageCollection FetchEnvelopes(int fromUID, int toUID)
	{
		// Any bound below 1 is written as "*", the open upper end of the range.
		string to = toUID >= 1 ? toUID.ToString() : "*";
		return ReservedWordTables.SharedInstance10.FetchMessages(qwh, 
			string.Format("{0}:{1} (UID RFC822.SIZE FLAGS INTERNALDATE ENVELOPE)", 
			         fromUID, to), timeoutMilliseconds);
	}

	/// <summary>
	/// Lists with an empty reference and empty pattern and takes the first non-empty delimiter
	/// reported; if the listing throws, "/" is kept.
	/// </summary>
	void DetectDelimiter()
	{
		try
		{
			ImapFolderCollection folders = ReservedWordTables.SharedInstance11.ExecuteList(qwh, "\"\" \"\"", timeoutMilliseconds);
			foreach (ImapFolder folder in folders)
			{
				if (!string.IsNullOrEmpty(folder.Delimiter))
				{
					qwj = folder.Delimiter;
					break;
				}
			}
		}
		catch
		{
			qwj = "/";
		}
	}

	/// <summary>
	/// Builds the default extension array once, shared by every instance made with the one-argument
	/// constructor.
	/// </summary>
	static ImapClient2()
	{
		qwg = new IImapExtension[] { new LoginAuthenticator3(), new LoginAuthenticator(), new PlainAuthenticator2(), new ImapMoveExtension() };
	}
	#endregion
}
