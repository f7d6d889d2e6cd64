/*
 * Holds process-wide singletons of the protocol helpers and fixed byte arrays for command words.
 * All of them are static and are built once, when the type is first used; the public constructor
 * adds no state.
 */
using System;
using System.Web.Services;

internal sealed class ProtocolRegistry {
  public ProtocolRegistry() {}

  /// <summary>
  /// Each field is created by a static initializer and shared by every caller, so any state these
  /// objects keep is common to all users in the process.
  /// </summary>
  internal static SenderService Sender = new SenderService();
  internal static CapabilityCommand Receiver = new CapabilityCommand();
  internal static ParserService Parser = new ParserService();
  internal static PasswordCommand Serializer = new PasswordCommand();
  internal static ReaderService Reader = new ReaderService();
  internal static NoOpCommandHandler Writer = new NoOpCommandHandler();
  internal static QuitCommand Validator = new QuitCommand();
  internal static DispatcherService Dispatcher = new DispatcherService();
  internal static FormatterService Formatter = new FormatterService();
  internal static TopResponseReader Resolver = new TopResponseReader();
  internal static Pop3UidlReader Converter = new Pop3UidlReader();
  internal static Pop3ListClient Tokenizer = new Pop3ListClient();
  internal static DeleteCommand Encoder = new DeleteCommand();
  internal static StartTlsCommand Decoder = new StartTlsCommand();
  internal static MapperService Mapper = new MapperService();

  /// <summary>
  /// These arrays are static and writable. A caller that changes an element changes it for every
  /// later user, so callers should only read or copy them.
  /// </summary>
  internal static byte[] QuitCommand = new byte[] {
    (byte)0x51, (byte)0x55, (byte)0x49, (byte)0x54
  };
  internal static byte[] AuthCommand = new byte[] {
    (byte)0x41, (byte)0x55, (byte)0x54, (byte)0x48
  };
  internal static byte[] UserCommand = new byte[] {
    (byte)0x55, (byte)0x53, (byte)0x45, (byte)0x52
  };
  internal static byte[] PassCommand = new byte[] {
    (byte)0x50, (byte)0x41, (byte)0x53, (byte)0x53
  };
  internal static byte[] ApopCommand = new byte[] {
    (byte)0x41, (byte)0x50, (byte)0x4f, (byte)0x50
  };
  internal static byte[] NoopCommand = new byte[] {
    (byte)0x4e, (byte)0x4f, (byte)0x4f, (byte)0x50
  };
  internal static byte[] RsetCommand = new byte[] {
    (byte)0x52, (byte)0x53, (byte)0x45, (byte)0x54
  };
  internal static byte[] DeleCommand = new byte[] {
    (byte)0x44, (byte)0x45, (byte)0x4c, (byte)0x45
  };
  internal static byte[] StatCommand = new byte[] {
    (byte)0x53, (byte)0x54, (byte)0x41, (byte)0x54
  };
  internal static byte[] ListCommand = new byte[] {
    (byte)0x4c, (byte)0x49, (byte)0x53, (byte)0x54
  };
  internal static byte[] UidlCommand = new byte[] {
    (byte)0x55, (byte)0x49, (byte)0x44, (byte)0x4c
  };
  internal static byte[] RetrCommand = new byte[] {
    (byte)0x52, (byte)0x45, (byte)0x54, (byte)0x52
  };
  /// <summary>
  /// Unlike its neighbours this array holds three bytes, so code that sends it must use its Length
  /// rather than assume four.
  /// </summary>
  internal static byte[] TopCommand = new byte[] {
    (byte)0x54, (byte)0x4f, (byte)0x50
  };
  internal static byte[] CapaCommand = new byte[] {
    (byte)0x43, (byte)0x41, (byte)0x50, (byte)0x41
  };
  /// <summary>
  /// Two bytes rather than four; like the command arrays it is shared and writable.
  /// </summary>
  internal static byte[] CrLfBytes = new byte[] {(byte)0x0d, (byte)0x0a};

  internal static byte[] StlsCommand = new byte[] {
    (byte)0x53, (byte)0x54, (byte)0x4c, (byte)0x53
  };
}
