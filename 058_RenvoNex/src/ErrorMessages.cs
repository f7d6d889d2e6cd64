/// <summary>
/// Holds the component's message texts as compile-time string constants. Entries containing {0},
/// {1} or {2} are composite format strings for string.Format-style filling, and the rest are used
/// as they stand. Several names hold identical text, so a message string alone does not show which
/// constant produced it.
/// </summary>
internal sealed class ErrorMessages
{
    internal const string ComponentTag = "RenvoNex";
    internal const string RankMustBeOne = "Rank should be 1.";
    internal const string ReadOnlyCollectionNotice = "Readonly collection .";
    /// <summary>
    /// One placeholder: string.Format(IndexOutOfRangeFormat, 7) yields "Index out of range 7", with
    /// nothing added after the number.
    /// </summary>
    internal const string IndexOutOfRangeFormat = "Index out of range {0}";
    internal const string SizeExceedsCount = "Size can not greater than count";
    internal const string EnumerationFailed = "Failed to enum";
    /// <summary>
    /// Same text as EnumerationFailed, so code that matches on message text cannot tell the two
    /// apart.
    /// </summary>
    internal const string EnumerationFailedAgain = "Failed to enum";
    internal const string InvalidContentDisposition = "Invalid content disposition.";
    internal const string InvalidContentType = "Invalid content type.";
    internal const string InvalidHeaderNameCharacter = "Invalid character in header name.";
    internal const string InvalidHeaderValueCharacter = "Invalid character in header value.";
    /// <summary>
    /// {0} receives the offending character, which stays inside the single quotes: an argument of g
    /// produces "Invalid hex digit 'g'."
    /// </summary>
    internal const string InvalidHexDigit = "Invalid hex digit '{0}'.";
    internal const string InvalidPortNumber = "Invalid port number.";
    internal const string InvalidCharacter = "Invalid character.";
    internal const string InvalidEmailAddress = "Invalid email address.";
    internal const string UnsupportedEmailAddress = "The e-mail address can not be supported.";
    /// <summary>
    /// Identical text to InvalidCharacter.
    /// </summary>
    internal const string InvalidCharacterAlt = "Invalid character.";
    /// <summary>
    /// Differs from ReadOnlyCollectionNotice only by the space before the period, so the two
    /// strings do not compare equal.
    /// </summary>
    internal const string ReadOnlyCollection = "Readonly collection.";
    internal const string InvalidDateFormat = "Invalid date format.";
    internal const string InvalidMailHeaderCharacter = "Invalid character in the mail header.";
    internal const string MalformedMailHeader = "The mail header is malformed.";
    internal const string HeaderNamePropertyMismatch = "The header name and property not match.";
    internal const string IndexOutOfBound = "Index out of bound.";
    /// <summary>
    /// The brackets are stored as the literal entity text &amp;lt; and &amp;gt;, and nothing in the
    /// string turns them into angle bracket characters.
    /// </summary>
    internal const string InvalidAngleBracketCharacter = "Invalid '&lt;' or '&gt;' character.";
    internal const string InvalidProperty = "Invalid property.";
    internal const string OutOfDate = "Out of date.";
    internal const string ArrayTooSmall = "The array is too small.";
    internal const string SmtpHostNotFound = "The SMTP host was not found.";
    internal const string SecureConnectionUnsupported = "The secure connections can not be supported for this server.";
    /// <summary>
    /// {0} takes the server's reply text, placed after the colon and space.
    /// </summary>
    internal const string ServerResponseFormat = "Server response : {0}";
    internal const string InvalidSubjectFormat = "The string is not in the form required for a subject.";
    internal const string OperationNotPerformable = "This operation cannot be performed.";
    internal const string MaximumLineLengthTooSmall = "Maximum line length too small.";
    internal const string InvalidMediaType = "Invalid media type.";
    internal const string StreamNotResettable = "The stream can not be reset.";
    /// <summary>
    /// {0} is filled with the transfer encoding name and appears inside single quotes.
    /// </summary>
    internal const string UnsupportedTransferEncoding = "The transfer encoding '{0}' can not be supported.";
    internal const string CompletedAsyncOperation = "Invalid operation on a completed asynchronous.";
    /// <summary>
    /// {0} sits inside single quotes: an argument of subject gives "'subject' can not be an empty
    /// string."
    /// </summary>
    internal const string EmptyStringNotAllowed = "'{0}' can not be an empty string.";
    internal const string EmptyPropertyNotAllowed = "This property can not be an empty string.";
    internal const string AsyncCallInProgress = "An asynchronous call is already in progress.";
    internal const string ConnectionClosed = "The connection was closed.";
    internal const string InvalidAsyncResult = "The IAsyncResult object was not returned from the corresponding asynchronous method on this class.";
    /// <summary>
    /// {0} opens the sentence: an argument of X gives "X can only be called once for each
    /// asynchronous operation."
    /// </summary>
    internal const string CallableOnlyOnce = "{0} can only be called once for each asynchronous operation.";
    /// <summary>
    /// The period follows {0} directly, so a supplied text that already ends in a period produces
    /// two.
    /// </summary>
    internal const string TransportReadFailed = "Unable to read data from the transport connection: {0}.";
    internal const string TransportConnectFailed = "Unable to create a transport connection.";
    internal const string CallbackExceptionFormat = "Callback exception: {0}.";
    internal const string NonClsCompliantException = "A non-CLS Compliant Exception.";
    internal const string OperationTimedOut = "The operation has timed out.";
    internal const string ProtocolViolation = "The server committed a protocol violation.";
    internal const string StreamNotReadable = "Can not read this tream.";
    internal const string StreamNotSeekable = "Can not seek this stream.";
    internal const string CapaResponseInvalid = "The server returned an invalid response for the CAPA command.";
    internal const string ListResponseInvalid = "The server returned an invalid response for the LIST command.";
    internal const string RetrResponseInvalid = "The server returned an invalid response for the RETR command.";
    internal const string UidlResponseInvalid = "The server returned an invalid response for the UIDL command.";
    internal const string TopResponseInvalid = "The server returned an invalid response for the TOP command.";
    internal const string SendToAllRecipientsFailed = "Unable to send to all recipients.";
    internal const string AlreadyConnected = "Already connected.";
    internal const string CredentialsMissing = "Failed due to lack of credentials.";
    /// <summary>
    /// Same text as CredentialsMissing.
    /// </summary>
    internal const string CredentialsMissingAgain = "Failed due to lack of credentials.";
    internal const string HandshakeResponseInvalid = "The server returned an invalid response in the handshake.";
    internal const string BadCommandSequence = "Bad sequence of commands.";
    internal const string ClientNotPermitted = "Client does not have permission to send mail to this server.";
    internal const string CommandNotImplemented = "Command not implemented.";
    internal const string CommandParameterNotImplemented = "Command parameter not implemented.";
    internal const string CommandUnrecognized = "Command unrecognized.";
    internal const string DataStreamNotClosed = "Data stream is not close.";
    internal const string MultipartMimeMessage = "The multi-part MIME message.";
    internal const string EhloResponseInvalid = "The server returned an invalid response for the EHLO command.";
    internal const string StorageAllocationExceeded = "Exceeded storage allocation.";
    internal const string FromAddressNotFound = "Not found from address.";
    internal const string IisPickupDirectoryFailed = "Failed to get IIS pickup directory.";
    internal const string HelpMessage = "Help message.";
    internal const string InsufficientStorage = "Insufficient system storage.";
    internal const string InvalidOperationWhileSending = "Invalid operation while a message is being sent.";
    internal const string InvalidServerResponse = "An invalid response returned from server.";
    internal const string LocalProcessingError = "Local error in processing.";
    internal const string MailboxUnavailable = "Unavailable Mailbox.";
    internal const string MailboxNameNotAllowed = "Not allowed mailbox name .";
    internal const string MailboxUnavailableAgain = "Mailbox unavailable.";
    internal const string SecureConnectionRequired = "Requires a secure connection or not authenticated.";
    internal const string AbsolutePickupDirectoryRequired = "Need absolute directories for pickup directory.";
    internal const string NotConnected = "Not connected.";
    internal const string Completed = "Completed.";
    internal const string PreviousOperationInProgress = "Previous operation is still in progress.";
    internal const string SenderNotPermitted = "No permission to send as this sender.";
    internal const string SslMustNotBeEnabled = "SSL must not be enabled.";
    internal const string RecipientSendFailed = "Unable to send to a recipient.";
    internal const string RecipientNotFound = "Not found recipient.";
    internal const string MailSendFailed = "Failed to send mail.";
    internal const string ServiceUnavailable = "Service not available, closing transmission channel.";
    /// <summary>
    /// Same text as ServiceUnavailable.
    /// </summary>
    internal const string ServiceUnavailableAgain = "Service not available, closing transmission channel.";
    internal const string ServiceReady = "Service ready.";
    /// <summary>
    /// Like InvalidAngleBracketCharacter, this holds &amp;lt; and &amp;gt; as literal entity text
    /// around CRLF, followed by a final period.
    /// </summary>
    internal const string DataTerminatorNotice = "End with &lt;CRLF&gt;.&lt;CRLF&gt;.";
    internal const string SyntaxErrorInArguments = "Syntax error in parameters or arguments.";
    internal const string SystemStatusReply = "System status, or system help reply.";
    internal const string TransactionFailed = "Transaction failed.";
    internal const string UserNotLocal = "User not local path.";
    internal const string ForwardToPath = "Forward to specified path.";
    internal const string NoSmtpHost = "No SMTP host.";
    internal const string StreamNotWritable = "The stream can not write.";
    /// <summary>
    /// {0} is the header name: an argument of From gives "From header is empty."
    /// </summary>
    internal const string HeaderEmptyFormat = "{0} header is empty.";
    internal const string BoundaryParameterNotAllowed = "Boundary parameter can not in multipart content type.";
    /// <summary>
    /// The boundary line passed as {0} is wrapped in escaped double quotes, and no trailing period
    /// is added.
    /// </summary>
    internal const string MissingClosingBoundary = "Missing closing boundary line \"{0}\"";
    internal const string InvalidUnencodedNonAsciiCharacter = "Invalid unencoded non-ASCII character.";
    /// <summary>
    /// Two placeholders in index order: {0} is the header name and {1} is the group text, shown in
    /// quotes.
    /// </summary>
    internal const string HeaderContainsGroupFormat = "{0} header contains group \"{1}\".";
    internal const string SingleAddressListWarning = "\"{0}\" header email list contains only a single email address.";
    /// <summary>
    /// Three arguments in order: the header name, the quoted address, and a reason appended after
    /// the colon.
    /// </summary>
    internal const string InvalidHeaderAddressFormat = "{0} header contains invalid address \"{1}\": {2}";
    internal const string PhraseAfterGlobalAddress = "phrase can not be placed after global address.";
    internal const string InvalidAddressPhraseFormat = "{0} address contains invalid phrase \"{1}\".";
    /// <summary>
    /// The escapes place a literal backslash between double quotes, so the output ends with "\".
    /// after the quoted {0}.
    /// </summary>
    internal const string UnescapedAddressCharacter = "\"{0}\" address contains unescaped character \"\\\".";
    internal const string UnescapedUnpairedCharacter = "{0} header contains unescaped unpaired character '{1}'.";
    internal const string InvalidBracketCharacter = "Invlaid \"{0}\" header , character '['.";
    internal const string NoMatchingBracket = "\"{0}\" address is invalid: no match bracket ('>').";
    /// <summary>
    /// {0} comes before the word address and {1} names what can not contain a CR character; they
    /// are separate arguments.
    /// </summary>
    internal const string AddressCannotContainCr = "Invalid {0} address , {1} can not contain CR char.";
    internal const string RouteDomainRequired = "At least 1 domain must be in the route before ':'.";
    internal const string InvalidRouteFormat = "Invalid route in \"{0}\" address.";
    internal const string GlobalAddressExpected = "Invalid {0} address is invalid, a global address is expected after ':' character in {1}.";
    /// <summary>
    /// The placeholders appear out of order: {1}, shown as the route, comes first in the text and
    /// {0} second. Arguments are still passed in index order, not reading order.
    /// </summary>
    internal const string InvalidRouteDomainStart = "Invalid route \"{1}\"  in {0} address , domain start with '@' character.";
    internal const string EmptyGlobalAddress = "Invalid \"{0}\" address , empty global address.";
    /// <summary>
    /// As in MissingDomain and MissingAtSign, {0} is the header and {1} the quoted address,
    /// although {1} is printed first.
    /// </summary>
    internal const string MissingLocalPart = "Invalid address \"{1}\" in {0} header , No local-part";
    internal const string MissingDomain = "Invalid address \"{1}\" in {0} header : No domain";
    internal const string MissingAtSign = "Invalid address \"{1}\" in {0} header : No '@'.";
    internal const string NoSubdomain = "No subdomain.";
    internal const string InvalidLocalPart = "Invalid local-part.";
    /// <summary>
    /// {0} opens the sentence: an argument of '@' gives "'@' character in unexpected position."
    /// </summary>
    internal const string UnexpectedCharacterPosition = "{0} character in unexpected position.";
}
