// Type name joins of slice R2: one class that callers name in two ways.
// IMAP message flags: ImapSession and ImapHostInfo name MessageFlags2 (static Seen()/Deleted()/Flagged()) HeaderToken.
global using HeaderToken = MessageFlags2;
// Types declared in a namespace that global-namespace files of this slice name without a using.
global using AmountValue = RenvoNex.Outlook.AmountValue;
global using EntryDescriptor = RenvoNex.EntryDescriptor;
global using DayPosition = RenvoNex.Implementation.Parsing.Calendar.DayPosition;
global using ContactSourceType = RenvoNex.Implementation.Webservice.Reference.ContactSourceType;
global using RecurrenceType = RenvoNex.Implementation.Parsing.Calendar.model.component.RecurrenceType;
global using ItemCollection5 = RenvoNex.ItemCollection5;
global using ContainmentModeType = RenvoNex.Implementation.Webservice.Reference.ContainmentModeType;
global using SignatureWriter = RenvoNex.SignatureWriter;
global using BinaryPayload = RenvoNex.BinaryPayload;
global using IndexedRecord = RenvoNex.Outlook.IndexedRecord;
// The connect state passed through the transports: SecureTransport, ServerConnection and MailConnection name NetworkRequest.ConnectState without its owner.
global using ConnectState = NetworkRequest.ConnectState;
// POP3 listing options: Pop3ClientAdapter and ClientSettings name MessageFetchOptions ConnectionOptions.
global using ConnectionOptions = MessageFetchOptions;
// Message sensitivity: MailMessage2 and MessageHeaders name MailSensitivity ExpandMode.
global using ExpandMode = RenvoNex.Implementation.Messages.MailSensitivity;
// The unsupported-format error: MailMessage2, MimeConverter and MailTemplate name UnsupportedFormatException2 without the 2.
global using UnsupportedFormatException = UnsupportedFormatException2;
// The content stream that reports its Close: LineWrapWriter names CloseNotifyStream EventedStream.
global using EventedStream = CloseNotifyStream;
// IMAP reply kinds: ServerResponse names LoadStage (Untagged/Tagged/Continuation) ResponseKind.
global using ResponseKind = LoadStage;
// SMTP authentication modules: SmtpTransport names the ICredentialProvider2 mechanisms (OAuth2Mechanism, ...) AuthMethod.
global using AuthMethod = ICredentialProvider2;
// IMAP login mechanisms: ImapClient2 hands its IImapExtension[] (LoginAuthenticator, PlainAuthenticator2, ...) to SecureTransport
// as ICredentialProvider2[]; both name the SASL mechanism interface (name, response step, release).
global using IImapExtension = ICredentialProvider2;
