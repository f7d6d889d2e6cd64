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

/// <summary>
/// Holds shared singleton helpers and the ASCII byte forms of the mail protocol's commands, so
/// callers write them straight to the stream without encoding at send time.
/// </summary>
internal class SmtpCommands
{
  internal static SettingsStore SettingsStore = new SettingsStore();

  internal static ReplyParser ReplyParser = new ReplyParser();

  internal static ProtocolSender CommandWriter = new ProtocolSender();

  internal static AuthHandler AuthHandler = new AuthHandler();

  internal static SmtpSession SmtpSession = new SmtpSession();

  internal static CommandSender TextBuffer = new CommandSender();

  internal static RequestSender MessageBuilder = new RequestSender();

  internal static ConnectionFactory ConnectionFactory = new ConnectionFactory();

  internal static StreamFactory StreamFactory = new StreamFactory();

  internal static ErrorMapper ErrorMapper = new ErrorMapper();

  /// <summary>
  /// Commands that take an argument end in a space; those sent alone end in CR LF, so the caller
  /// appends CR LF only after an argument.
  /// </summary>
  internal static byte[] AuthCommand = new byte[5]
  {
    (byte) 65,
    (byte) 85,
    (byte) 84,
    (byte) 72,
    (byte) 32
  };

  /// <summary>
  /// CR LF ends every command line; the protocol requires both bytes, not a bare LF.
  /// </summary>
  internal static byte[] CrLf = new byte[2]
  {
    (byte) 13,
    (byte) 10
  };

  internal static byte[] DataCommand = new byte[6]
  {
    (byte) 68,
    (byte) 65,
    (byte) 84,
    (byte) 65,
    (byte) 13,
    (byte) 10
  };

  /// <summary>
  /// CR LF, dot, CR LF ends the message body after DATA. A body line holding only a dot would end
  /// the message early unless dot-stuffed before sending.
  /// </summary>
  internal static byte[] EndOfDataMarker = new byte[5]
  {
    (byte) 13,
    (byte) 10,
    (byte) 46,
    (byte) 13,
    (byte) 10
  };

  internal static byte[] EhloCommand = new byte[5]
  {
    (byte) 69,
    (byte) 72,
    (byte) 76,
    (byte) 79,
    (byte) 32
  };

  internal static byte[] ExpnCommand = new byte[5]
  {
    (byte) 69,
    (byte) 88,
    (byte) 80,
    (byte) 78,
    (byte) 32
  };

  internal static byte[] HeloCommand = new byte[5]
  {
    (byte) 72,
    (byte) 69,
    (byte) 76,
    (byte) 79,
    (byte) 32
  };

  internal static byte[] HelpCommand = new byte[4]
  {
    (byte) 72,
    (byte) 69,
    (byte) 76,
    (byte) 80
  };

  /// <summary>
  /// Ends in a colon with no space, so the caller appends the address straight after it.
  /// </summary>
  internal static byte[] MailFromCommand = new byte[10]
  {
    (byte) 77,
    (byte) 65,
    (byte) 73,
    (byte) 76,
    (byte) 32,
    (byte) 70,
    (byte) 82,
    (byte) 79,
    (byte) 77,
    (byte) 58
  };

  internal static byte[] NoopCommand = new byte[6]
  {
    (byte) 78,
    (byte) 79,
    (byte) 79,
    (byte) 80,
    (byte) 13,
    (byte) 10
  };

  internal static byte[] QuitCommand = new byte[6]
  {
    (byte) 81,
    (byte) 85,
    (byte) 73,
    (byte) 84,
    (byte) 13,
    (byte) 10
  };

  internal static byte[] RcptToCommand = new byte[8]
  {
    (byte) 82,
    (byte) 67,
    (byte) 80,
    (byte) 84,
    (byte) 32,
    (byte) 84,
    (byte) 79,
    (byte) 58
  };

  internal static byte[] RsetCommand = new byte[6]
  {
    (byte) 82,
    (byte) 83,
    (byte) 69,
    (byte) 84,
    (byte) 13,
    (byte) 10
  };

  internal static byte[] SendFromCommand = new byte[10]
  {
    (byte) 83,
    (byte) 69,
    (byte) 78,
    (byte) 68,
    (byte) 32,
    (byte) 70,
    (byte) 82,
    (byte) 79,
    (byte) 77,
    (byte) 58
  };

  internal static byte[] SamlFromCommand = new byte[10]
  {
    (byte) 83,
    (byte) 65,
    (byte) 77,
    (byte) 76,
    (byte) 32,
    (byte) 70,
    (byte) 82,
    (byte) 79,
    (byte) 77,
    (byte) 58
  };

  internal static byte[] SomlFromCommand = new byte[10]
  {
    (byte) 83,
    (byte) 79,
    (byte) 77,
    (byte) 76,
    (byte) 32,
    (byte) 70,
    (byte) 82,
    (byte) 79,
    (byte) 77,
    (byte) 58
  };

  /// <summary>
  /// These arrays are shared and mutable; writing into one changes the command for every sender.
  /// </summary>
  internal static byte[] TurnCommand = new byte[6]
  {
    (byte) 84,
    (byte) 85,
    (byte) 82,
    (byte) 78,
    (byte) 13,
    (byte) 10
  };

  internal static byte[] VrfyCommand = new byte[5]
  {
    (byte) 86,
    (byte) 82,
    (byte) 70,
    (byte) 89,
    (byte) 32
  };

  /// <summary>
  /// Unlike the other bare commands this one carries no CR LF, so the caller must append it.
  /// </summary>
  internal static byte[] StartTlsCommand = new byte[8]
  {
    (byte) 83,
    (byte) 84,
    (byte) 65,
    (byte) 82,
    (byte) 84,
    (byte) 84,
    (byte) 76,
    (byte) 83
  };
}
