/*
 * A closed set of four message formats, each built once in the static constructor around a fixed
 * Guid; the private constructor allows no others.
 */
using System;
using System.Web.Services;

internal sealed class MessageFormat {
  static MessageFormat() {
    emlFormat = new MessageFormat(new Guid("{7829393E-1E00-4894-A904-D15EC1290AE0}"));
    mhtFormat = new MessageFormat(new Guid("{7829393E-1E00-4894-A904-D15EC1290AE1}"));
    msgFormat = new MessageFormat(new Guid("{7829393E-1E00-4894-A904-D15EC1290AE2}"));
    emlxFormat = new MessageFormat(Guid.Empty);
  }

  private MessageFormat(Guid formatId) {id = formatId;}

  public static MessageFormat GetMht()
  {return emlFormat;}

  public static MessageFormat GetEmpty()
  {return emlxFormat;}

  public static MessageFormat GetEmlx()
  {return mhtFormat;}

  public static MessageFormat GetEml()
  {return msgFormat;}

  /// <summary>
  /// Equality compares the Guid, while ToString and ToMessageKind use ==, which on this class is
  /// reference equality against the four static instances.
  /// </summary>
  public override bool Equals(object obj) {
    MessageFormat other;

    other = obj as MessageFormat;
    if (other == null) {return false;}
    return id == other.id;
  }

  public override int GetHashCode()
  {return id.GetHashCode();}

  public override string ToString() {
    if (this == mhtFormat) {return "Mht";}
    if (this == emlFormat) {return "Eml";}
    if (this == emlxFormat) {return "Emlx";}
    if (this == msgFormat) {return "Msg";}
    return "[MessageFormat: " + id + "]";
  }

  /// <summary>
  /// Maps each static instance to a MailMessageSaveType; an instance matching none of the four gets
  /// an ArgumentException.
  /// </summary>
  internal MailMessageSaveType ToMessageKind() {
    if (this == mhtFormat) {return MailMessageSaveType.Mht();} else
    if (this == emlFormat) {return MailMessageSaveType.Eml();} else
    if (this == emlxFormat) {return MailMessageSaveType.Emlx();} else
    if (this == msgFormat) {return MailMessageSaveType.Msg();}

    throw new ArgumentException("Can not convert message");
  }

  /// <summary>
  /// These fields are declared after the code that reads them, but the static constructor sets them
  /// before any getter can run.
  /// </summary>
  private Guid id;
  private static MessageFormat mhtFormat;
  private static MessageFormat emlFormat;
  private static MessageFormat msgFormat;
  private static MessageFormat emlxFormat;
}
