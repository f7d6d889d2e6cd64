/// <summary>
/// Message texts for mail, address-parsing, stream and server-protocol errors, kept as compile-time
/// string constants. Some are complete sentences and others are composite format strings with
/// numbered placeholders, meant to be filled by string.Format. The placeholder order does not
/// always match the order of the words in the text. Several pairs hold identical text under
/// different names. The class has no fields, so an instance carries no state.
/// </summary>
internal sealed class EmailMessages {
    internal const string ProductName = "RenvoNex";
    internal const string RankMustBeOne = "Rank should be 1.";
    internal const string ReadonlyCollectionWithSpace = "Readonly collection .";
    /// <summary>
    /// Takes one argument that is appended after the text, for example the index that was rejected.
    /// </summary>
    internal const string IndexOutOfRange = "Index out of range {0}";
    internal const string SizeExceedsCount = "Size can not greater than count";
    internal const string EnumFailed = "Failed to enum";
    /// <summary>
    /// Same text as EnumFailed. Changing one of them does not change the other.
    /// </summary>
    internal const string EnumFailedAlt = "Failed to enum";
    internal const string InvalidContentDisposition = "Invalid content disposition.";
    internal const string InvalidContentType = "Invalid content type.";
    internal const string InvalidHeaderNameCharacter = "Invalid character in header name.";
    internal const string InvalidHeaderValueCharacter = "Invalid character in header value.";
    /// <summary>
    /// The argument is placed between single quotes, so a bad character x reads as Invalid hex
    /// digit 'x'.
    /// </summary>
    internal const string InvalidHexDigit = "Invalid hex digit '{0}'.";
    internal const string InvalidPortNumber = "Invalid port number.";
    internal const string InvalidCharacter = "Invalid character.";
    internal const string InvalidEmailAddress = "Invalid email address.";
    internal const string EmailAddressNotSupported = "The e-mail address can not be supported.";
    /// <summary>
    /// Same text as InvalidCharacter.
    /// </summary>
    internal const string InvalidCharacterAlt = "Invalid character.";
    internal const string ReadonlyCollection = "Readonly collection.";
    internal const string InvalidDateFormat = "Invalid date format.";
    internal const string InvalidMailHeaderCharacter = "Invalid character in the mail header.";
    internal const string MailHeaderMalformed = "The mail header is malformed.";
    internal const string HeaderNamePropertyMismatch = "The header name and property not match.";
    internal const string IndexOutOfBound = "Index out of bound.";
    /// <summary>
    /// The string contains the entity text &amp;lt; and &amp;gt; as written, not the angle bracket
    /// characters, so plain-text output shows the entities literally.
    /// </summary>
    internal const string InvalidAngleBrackets = "Invalid '&lt;' or '&gt;' character.";
    internal const string InvalidProperty = "Invalid property.";
    internal const string OutOfDate = "Out of date.";
    internal const string ArrayTooSmall = "The array is too small.";
    internal const string SmtpHostNotFound = "The SMTP host was not found.";
    internal const string SecureConnectionUnsupported = "The secure connections can not be supported for this server.";
    /// <summary>
    /// Appends the server's reply text after the colon.
    /// </summary>
    internal const string ServerResponseFormat = "Server response : {0}";
    internal const string InvalidSubjectForm = "The string is not in the form required for a subject.";
    internal const string OperationNotPermitted = "This operation cannot be performed.";
    internal const string MaxLineLengthTooSmall = "Maximum line length too small.";
    internal const string InvalidMediaType = "Invalid media type.";
    internal const string StreamCannotReset = "The stream can not be reset.";
    internal const string TransferEncodingUnsupported = "The transfer encoding '{0}' can not be supported.";
    internal const string InvalidCompletedAsyncOperation = "Invalid operation on a completed asynchronous.";
    /// <summary>
    /// The argument names the value that was empty, and it appears inside quotes.
    /// </summary>
    internal const string EmptyStringNotAllowed = "'{0}' can not be an empty string.";
    internal const string PropertyEmptyString = "This property can not be an empty string.";
    internal const string AsyncCallInProgress = "An asynchronous call is already in progress.";
    internal const string ConnectionClosed = "The connection was closed.";
    internal const string AsyncResultMismatch = "The IAsyncResult object was not returned from the corresponding asynchronous method on this class.";
    /// <summary>
    /// The argument is the name of the method that was called twice.
    /// </summary>
    internal const string CallableOnceOnly = "{0} can only be called once for each asynchronous operation.";
    internal const string TransportReadFailed = "Unable to read data from the transport connection: {0}.";
    internal const string TransportCreateFailed = "Unable to create a transport connection.";
    internal const string CallbackException = "Callback exception: {0}.";
    internal const string NonClsException = "A non-CLS Compliant Exception.";
    internal const string OperationTimedOut = "The operation has timed out.";
    internal const string ProtocolViolation = "The server committed a protocol violation.";
    internal const string StreamCannotRead = "Can not read this tream.";
    internal const string StreamCannotSeek = "Can not seek this stream.";
    internal const string InvalidCapaResponse = "The server returned an invalid response for the CAPA command.";
    internal const string InvalidListResponse = "The server returned an invalid response for the LIST command.";
    internal const string InvalidRetrResponse = "The server returned an invalid response for the RETR command.";
    internal const string InvalidUidlResponse = "The server returned an invalid response for the UIDL command.";
    internal const string InvalidTopResponse = "The server returned an invalid response for the TOP command.";
    internal const string SendToAllRecipientsFailed = "Unable to send to all recipients.";
    internal const string AlreadyConnected = "Already connected.";
    internal const string LackOfCredentials = "Failed due to lack of credentials.";
    /// <summary>
    /// Same text as LackOfCredentials.
    /// </summary>
    internal const string LackOfCredentialsAlt = "Failed due to lack of credentials.";
    internal const string InvalidHandshakeResponse = "The server returned an invalid response in the handshake.";
    internal const string BadCommandSequence = "Bad sequence of commands.";
    internal const string ClientNotPermitted = "Client does not have permission to send mail to this server.";
    internal const string CommandNotImplemented = "Command not implemented.";
    internal const string CommandParameterNotImplemented = "Command parameter not implemented.";
    internal const string CommandUnrecognized = "Command unrecognized.";
    internal const string DataStreamNotClosed = "Data stream is not close.";
    internal const string MultipartMessage = "The multi-part MIME message.";
    internal const string InvalidEhloResponse = "The server returned an invalid response for the EHLO command.";
    internal const string StorageExceeded = "Exceeded storage allocation.";
    internal const string FromAddressNotFound = "Not found from address.";
    internal const string IisPickupDirectoryFailed = "Failed to get IIS pickup directory.";
    internal const string HelpMessage = "Help message.";
    internal const string InsufficientStorage = "Insufficient system storage.";
    internal const string SendInProgress = "Invalid operation while a message is being sent.";
    internal const string InvalidServerResponse = "An invalid response returned from server.";
    internal const string LocalProcessingError = "Local error in processing.";
    internal const string MailboxUnavailableLong = "Unavailable Mailbox.";
    internal const string MailboxNameNotAllowed = "Not allowed mailbox name .";
    internal const string MailboxUnavailable = "Mailbox unavailable.";
    internal const string SecureConnectionRequired = "Requires a secure connection or not authenticated.";
    internal const string PickupDirectoryNotAbsolute = "Need absolute directories for pickup directory.";
    internal const string NotConnected = "Not connected.";
    internal const string Completed = "Completed.";
    internal const string PreviousOperationInProgress = "Previous operation is still in progress.";
    internal const string SenderNotPermitted = "No permission to send as this sender.";
    internal const string SslMustBeDisabled = "SSL must not be enabled.";
    internal const string RecipientSendFailed = "Unable to send to a recipient.";
    internal const string RecipientNotFound = "Not found recipient.";
    internal const string MailSendFailed = "Failed to send mail.";
    internal const string ServiceNotAvailable = "Service not available, closing transmission channel.";
    /// <summary>
    /// Same text as ServiceNotAvailable.
    /// </summary>
    internal const string ServiceNotAvailableAlt = "Service not available, closing transmission channel.";
    internal const string ServiceReady = "Service ready.";
    /// <summary>
    /// Like InvalidAngleBrackets, this uses entity text in place of the bracket characters.
    /// </summary>
    internal const string DataTerminator = "End with &lt;CRLF&gt;.&lt;CRLF&gt;.";
    internal const string SyntaxError = "Syntax error in parameters or arguments.";
    internal const string SystemStatusReply = "System status, or system help reply.";
    internal const string TransactionFailed = "Transaction failed.";
    internal const string UserNotLocal = "User not local path.";
    internal const string ForwardToSpecifiedPath = "Forward to specified path.";
    internal const string NoSmtpHost = "No SMTP host.";
    internal const string StreamCannotWrite = "The stream can not write.";
    internal const string HeaderEmpty = "{0} header is empty.";
    internal const string BoundaryInContentType = "Boundary parameter can not in multipart content type.";
    /// <summary>
    /// The argument is the boundary text, and it appears inside double quotes.
    /// </summary>
    internal const string MissingClosingBoundary = "Missing closing boundary line \"{0}\"";
    internal const string UnencodedNonAscii = "Invalid unencoded non-ASCII character.";
    internal const string HeaderContainsGroup = "{0} header contains group \"{1}\".";
    internal const string SingleAddressInList = "\"{0}\" header email list contains only a single email address.";
    /// <summary>
    /// Takes three arguments: the header name, the address in quotes, and a reason appended after
    /// the colon.
    /// </summary>
    internal const string HeaderInvalidAddress = "{0} header contains invalid address \"{1}\": {2}";
    internal const string PhraseAfterGlobalAddress = "phrase can not be placed after global address.";
    internal const string AddressInvalidPhrase = "{0} address contains invalid phrase \"{1}\".";
    /// <summary>
    /// The escape \\ gives one backslash, so the text ends with a backslash inside double quotes.
    /// For example, with x as the argument it reads "x" address contains unescaped character "\".
    /// </summary>
    internal const string UnescapedCharacter = "\"{0}\" address contains unescaped character \"\\\".";
    internal const string UnpairedCharacter = "{0} header contains unescaped unpaired character '{1}'.";
    internal const string InvalidBracketHeader = "Invlaid \"{0}\" header , character '['.";
    internal const string NoMatchingBracket = "\"{0}\" address is invalid: no match bracket ('>').";
    internal const string ContainsCarriageReturn = "Invalid {0} address , {1} can not contain CR char.";
    internal const string RouteNeedsDomain = "At least 1 domain must be in the route before ':'.";
    internal const string InvalidRoute = "Invalid route in \"{0}\" address.";
    internal const string RouteMissingGlobalAddress = "Invalid {0} address is invalid, a global address is expected after ':' character in {1}.";
    /// <summary>
    /// The placeholders appear in reverse order: argument 0 is the address kind and argument 1 is
    /// the route. For example, Format(text, "To", "r") places r in quotes first and To after it.
    /// </summary>
    internal const string RouteDomainStartsWithAt = "Invalid route \"{1}\"  in {0} address , domain start with '@' character.";
    internal const string EmptyGlobalAddress = "Invalid \"{0}\" address , empty global address.";
    /// <summary>
    /// As with NoDomain and NoAtSign, argument 0 is the header and argument 1 is the address, even
    /// though the address appears first. Format(NoAtSign, "To", "x") gives Invalid address "x" in
    /// To header : No '@'.
    /// </summary>
    internal const string NoLocalPart = "Invalid address \"{1}\" in {0} header , No local-part";
    internal const string NoDomain = "Invalid address \"{1}\" in {0} header : No domain";
    internal const string NoAtSign = "Invalid address \"{1}\" in {0} header : No '@'.";
    internal const string NoSubdomain = "No subdomain.";
    internal const string InvalidLocalPart = "Invalid local-part.";
    /// <summary>
    /// The argument comes first, as the character or its description.
    /// </summary>
    internal const string UnexpectedPosition = "{0} character in unexpected position.";
    public EmailMessages() :
        base() {
    }
}
