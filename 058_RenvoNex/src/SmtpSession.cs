/*
 * Writes EhloCommand, the given domain and CrLf to the stream, then turns the reply records into
 * an array of the lines that follow the first. SendCommand does both steps synchronously through
 * ConnectionFactory.mva. BeginSendCommand writes the command and starts an asynchronous read whose
 * result must be passed to EndReadResponse, which applies the same parsing.
 */
using System;
using System.Web;
using System.Net.Cache;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;

using System.Security.AccessControl;
using System.IO.Compression;

using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal class SmtpSession
{
  internal IAsyncResult BeginSendCommand(DataStream stream, string domain, AsyncCallback callback, object state)
  {
    SmtpSession.WriteEhloCommand(stream, domain);
    return SmtpCommands.ConnectionFactory.mva(stream, callback, state);
  }

  /// <summary>
  /// Null or empty input throws. If the first record is ReplyCode.Ok, the text of each later record
  /// is returned: four records give three strings, and one record gives an empty array. A first
  /// code of 400 or more throws with that code, and any other code is reported as a protocol
  /// violation.
  /// </summary>
  private static string[] ParseEhloResponse(Record[] records)
  {
    if (records == null || records.Length <= 0)
      throw new ProtocolError("The server returned an invalid response for the EHLO command.");
    if (records[0].yfq() == ReplyCode.Ok)
    {
      string[] extensions = new string[records.Length - 1];
      for (int index = 1; index < records.Length; ++index)
        extensions[index - 1] = records[index].yfp();
      return extensions;
    }
    if ((int) records[0].yfq() >= 400)
      throw new ProtocolError(records[0].yfq(), records[0].yfp(), true);
    throw new ProtocolError("The server committed a protocol violation.", records[0].yfp());
  }

  internal string[] EndReadResponse(IAsyncResult result)
  {
    return SmtpSession.ParseEhloResponse(SmtpCommands.ConnectionFactory.mvb(result));
  }

  private static void WriteEhloCommand(DataStream stream, string domain)
  {
    // Nothing is written while stream.gym() returns true.
    if (stream.gym())
      throw new InvalidOperationException("Data stream is not close.");
    stream.gyk().xiz(SmtpCommands.EhloCommand);
    stream.gyk().xiz(domain);
    stream.gyk().xiz(SmtpCommands.CrLf);
  }

  internal string[] SendCommand(DataStream stream, string domain)
  {
    SmtpSession.WriteEhloCommand(stream, domain);
    return SmtpSession.ParseEhloResponse(SmtpCommands.ConnectionFactory.mva(stream));
  }
}
