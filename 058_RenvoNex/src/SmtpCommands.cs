/*
 * Holds shared state for sending commands: one static instance of each helper, created when the
 * type is first used, and byte arrays that senders write to the stream as raw bytes. The arrays
 * that end with the two CrLf values (the six-byte ones and EndOfDataMarker) can be written alone.
 * Those ending in 32 or 58 expect an argument after them, as SmtpSession does with the domain.
 */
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

internal class SmtpCommands
{
  /// <summary>
  /// Every caller shares these single instances. SmtpSession, for example, reaches
  /// ConnectionFactory here instead of creating its own.
  /// </summary>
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
  /// The arrays are handed out by reference, so their contents must stay unchanged: altering an
  /// element would change the bytes every later command writes.
  /// </summary>
  internal static byte[] AuthCommand = new byte[5]
  {
    65,
    85,
    84,
    72,
    32
  };

  /// <summary>
  /// Written after variable text to end the line, as WriteEhloCommand does after the domain.
  /// </summary>
  internal static byte[] CrLf = new byte[2]
  {
    13,
    10
  };

  internal static byte[] DataCommand = new byte[6]
  {
    68,
    65,
    84,
    65,
    13,
    10
  };

  internal static byte[] EndOfDataMarker = new byte[5]
  {
    13,
    10,
    46,
    13,
    10
  };

  internal static byte[] EhloCommand = new byte[5]
  {
    69,
    72,
    76,
    79,
    32
  };

  internal static byte[] ExpnCommand = new byte[5]
  {
    69,
    88,
    80,
    78,
    32
  };

  internal static byte[] HeloCommand = new byte[5]
  {
    72,
    69,
    76,
    79,
    32
  };

  /// <summary>
  /// Has neither a trailing CrLf nor a final 32, so a caller sending it must add any argument and
  /// the line ending itself.
  /// </summary>
  internal static byte[] HelpCommand = new byte[4]
  {
    72,
    69,
    76,
    80
  };

  internal static byte[] MailFromCommand = new byte[10]
  {
    77,
    65,
    73,
    76,
    32,
    70,
    82,
    79,
    77,
    58
  };

  internal static byte[] NoopCommand = new byte[6]
  {
    78,
    79,
    79,
    80,
    13,
    10
  };

  internal static byte[] QuitCommand = new byte[6]
  {
    81,
    85,
    73,
    84,
    13,
    10
  };

  internal static byte[] RcptToCommand = new byte[8]
  {
    82,
    67,
    80,
    84,
    32,
    84,
    79,
    58
  };

  internal static byte[] RsetCommand = new byte[6]
  {
    82,
    83,
    69,
    84,
    13,
    10
  };

  internal static byte[] SendFromCommand = new byte[10]
  {
    83,
    69,
    78,
    68,
    32,
    70,
    82,
    79,
    77,
    58
  };

  internal static byte[] SamlFromCommand = new byte[10]
  {
    83,
    65,
    77,
    76,
    32,
    70,
    82,
    79,
    77,
    58
  };

  internal static byte[] SomlFromCommand = new byte[10]
  {
    83,
    79,
    77,
    76,
    32,
    70,
    82,
    79,
    77,
    58
  };

  internal static byte[] TurnCommand = new byte[6]
  {
    84,
    85,
    82,
    78,
    13,
    10
  };

  internal static byte[] VrfyCommand = new byte[5]
  {
    86,
    82,
    70,
    89,
    32
  };

  /// <summary>
  /// Like HelpCommand, this array carries no line ending of its own.
  /// </summary>
  internal static byte[] StartTlsCommand = new byte[8]
  {
    83,
    84,
    65,
    82,
    84,
    84,
    76,
    83
  };
}
