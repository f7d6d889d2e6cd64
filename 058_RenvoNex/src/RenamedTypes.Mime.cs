// Type name joins of the MIME/SMTP/POP3/IMAP side: one class that callers name in two ways.
// IMAP message flags: ImapSession and ImapHostInfo name MessageFlags2 (static Seen()/Deleted()/Flagged()) HeaderToken.
global using HeaderToken = MessageFlags2;
// Types declared in a namespace that global-namespace files of this side name without a using.
global using AmountValue = RenvoNex.Outlook.AmountValue;
global using EntryDescriptor = RenvoNex.EntryDescriptor;
global using DayPosition = RenvoNex.Implementation.Parsing.Calendar.DayPosition;
global using ContactSourceType = RenvoNex.Implementation.Webservice.Reference.ContactSourceType;
global using RecurrenceType = RenvoNex.Implementation.Parsing.Calendar.model.component.RecurrenceType;
global using ItemCollection5 = RenvoNex.ItemCollection5;
global using ContainmentModeType = RenvoNex.Implementation.Webservice.Reference.ContainmentModeType;
global using BinaryPayload = RenvoNex.BinaryPayload;
global using IndexedRecord = RenvoNex.Outlook.IndexedRecord;
// The connect context passed through the transports' BeginConnect (SecureTransport, ServerConnection, MailConnection, SmtpTransport):
// NetworkRequest (ServerConnection's twin, out: RenvoNex.Mime.props) takes AuthContext at that place and keeps it in its connect result
// (SendResult = PendingRequest) where ServerConnection keeps its ConnectState. NetworkRequest's own nested ConnectState (owner,
// mechanism, credential) is ServerConnection.AuthenticationContext, not this.
global using ConnectState = AuthContext;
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
// POP3/IMAP login mechanisms: Pop3ClientAdapter, ImapSession and ConnectOptions name the SASL mechanism interface
// (LoginFilter, LoginAuthenticator2, PlainAuthenticator; handed on as ICredentialProvider2[]) Authenticator.
global using Authenticator = ICredentialProvider2;
// The pooled connection stream: TimedSession (the IMAP connection's pooled stream) is built on Channel2 with the same
// (entry, idle time, flag) constructor; MailConnection hands a TimedSession out as Channel2.
global using AbstractTask = Channel2;
// The IMAP STARTTLS command: ReservedWordTables.SharedInstance19 names CommandRunner (tag STARTTLS) AuxiliaryHandler4.
global using AuxiliaryHandler4 = CommandRunner;
// The decoding error UuDecoder and TextDecoding throw: the one class of that name, declared in the zip namespace.
global using DecodingException2 = ICSharpCode.SharpZipLib.Zip.DecodingException2;
// The MIME message writer: MailMessageHeaders, MailPart and MimeBodyPart write to IMimeSink (WriteHeaders,
// Begin/End/GetContentStream) under the name AsyncOperationBase.
global using AsyncOperationBase = IMimeSink;
// The converter base and its progress record under the other copy's names: QuotedPrintableDecoder, EncodedWordEncoder(.2)
// and the Mime QuotedPrintableEncoder derive from Base64Transform (Clone, the conversion step, the size and reset steps)
// and report through ValidationOptions (Depth/Limit/Strict), which are EncoderBase and WindowSettings (Width/Height/Visible).
global using Base64Transform = EncoderBase;
global using ValidationOptions = WindowSettings;
// What a header set asks of its message (GetEncoding): MailMessageHeaders, MailPart and EmailMessage name IMailMessage IMailItem.
global using IMailItem = IMailMessage;
// The static text-conversion helper in three renderings: TextTransforms and TextCodec are RtfTextConverter (same twelve
// members in the same order, each over its own copy of the converter pipelines); the FormattingSpire.Email.cs copy is the one
// MailMessage2/OutlookMessage2 call and its pipelines are kept (RtfTextConverter.OtherNames.cs gives the other names).
global using TextTransforms = RtfTextConverter;
global using TextCodec = RtfTextConverter;
// One step of a text conversion: the kept converter rendering names RtfConversionStep (IsComplete/Process, as PrettyPrinter
// and MsoHtmlReader of the left-out renderings override it) ParseResult; its TextFormatWriter (= PrettyPrinter),
// WordMarkupConverter (= MsoHtmlReader) and UrlRequestWriter override the same two members.
global using ParseResult = RtfConversionStep;
// The HTML element writer of the kept converter rendering: ReaderBuilder2, ExtractionOptions.cs, UrlRequestWriter,
// WordMarkupConverter, ChunkDecoder and StreamChannel name ElementWriter ConnectionOptions2 (same ten constructor arguments:
// writer, two flags, line widths 72/78, resolver, three flags, stream; ResourceBase.2 takes it in the slot where
// StreamChannel overrides with ConnectionOptions2).
global using ConnectionOptions2 = ElementWriter;
// The plain-text writer of the same rendering: StreamChannel overrides ResourceBase.2's (TextEncodingWriter) step as
// (EncodingStreamWriter2).
global using EncodingStreamWriter2 = TextEncodingWriter;
// The parsed Content-Disposition header: MimeBodyPart, HeaderParser.2 (header index 1, after Content-Type), MimePart.3,
// EmailMessage.3 and MimeStructureValidator name ContentDisposition (new(), new(string), the Attachment/inline type) CategoryItem.
global using CategoryItem = ContentDisposition;
// The iCalendar BYDAY value: RecurrenceBase is RecurrenceRuleBase (RenvoNex.cs) in another rendering, switch for switch,
// with ByDayValue where the other has RecurrenceDay (same (day, ordinal) and (code list, 0) constructors, day constants,
// day code for WKST); RecurrenceRuleProperty/WeekDayList/RecurrenceRuleCodec use it under that name.
global using ByDayValue = RecurrenceDay;
// (No alias MeetingResponse = WeekOfMonth, the week-of-month name of RecurrenceRuleBase/RecurrenceDayRule/SystemTime/OutlookRecurrenceCodec:
// all of those are out, and the name is the web-service MeetingResponse element's class in ItemBag.)
// The escaping text writer base: the kept converter rendering (ParserOptions, ReaderBuilder(2), TextFormatWriter,
// ExtractionOptions.cs) names HtmlEscapingWriter (base of the compiled EncodingStreamWriter.2 and CharStreamWriter)
// MarkupWriterBase; MarkupWriterBase.cs is the same class in the other rendering and stays out (RenvoNex.Mime.props).
global using MarkupWriterBase = HtmlEscapingWriter;
// The character sink HtmlEscapingWriter, CharBuffer2 and TextBufferBase implement: ContainerReference is ITextSink (CharSink):
// Write(int), Write(char[], int, int) and the full flag (MarkupWriterBase, the twin, implements CharSink with IsFull() false
// where HtmlEscapingWriter implements ContainerReference.IsActive false; TextFormatWriter casts the writer to CharSink).
global using ContainerReference = ITextSink;
// The symbol-font kind of a text run (Unicode = 0 is plain text; Symbol, Wingdings, OtherSymbol): the converter renderings name
// TextMapping (DocumentStyleApplier.GetMappingName) BodyFormat (ChunkDecoder, BlockDecoder, RtfTokenizer, NodeTable,
// WordMarkupConverter, ContentWriter2.3 GetSymbolFontName) and CharsetKind (ElementWriter, EscapeDecoder, BytecodeCompiler.3
// GetCharsetFontName): the same four-name switch in the same order; the byte-sized 0 default matches BlockDecoder's
// (byte)Tag == 0 test and its (BodyFormat)3 for a symbol-charset font of unknown name (OtherSymbol). The plain/default
// names of the other renderings (Default, None, LSP) are its Unicode.
global using BodyFormat = RenvoNex.Implementation.IO.Plain.TextMapping;
global using CharsetKind = RenvoNex.Implementation.IO.Plain.TextMapping;
// The iCalendar parameter list and parameter: NamedNodeList (with its TextProperty2 entries) is ParameterList (with
// ParameterBase entries) in another rendering: same constructors and members in the same order (IsEmpty, FindByName = Get,
// FilterByName, Add, AddTree = AddWithDescendants, GetEnumerator, Remove, TakeByName, ClearChildren = RemoveByName, Count,
// Parse); the property classes of both renderings take either under its name (NamedNodeList.cs stays out, RenvoNex.Mime.props).
global using NamedNodeList = ParameterList;
global using TextProperty2 = ParameterBase;
// The third rendering of the same list (OptionList.cs, left out: GetName() entries) and its property base: the property
// classes of that rendering (AttendeeProperty.2, StartDateProperty, TimeZoneNameProperty.2, ...) derive from
// CalendarProperty2 with (name) and (name, OptionList) constructors and the value override pair, which is CalendarProperty.
global using OptionList = ParameterList;
global using CalendarProperty2 = CalendarProperty;
global using RecurrenceRule2 = RecurrenceRule3;
// The iCalendar date base: DateValue.2 and DateTimeProperty2 (NetSpell.cs) derive from ComponentBase with the (DateTime, format)
// constructor, which is FormattedDateTime (DateValue.cs and TimeOfDayValue derive from it under that name); the callers'
// ComponentBase.NotEquals/AreEqual/GreaterThan/LessThan are its operators (mended to them).
global using ComponentBase = FormattedDateTime;
// The iCalendar time zone of a date-time value: DateTimeValue.2, DateTimeProperty2, DateTimeProperty.2, DtStartProperty and
// TimeZoneProperty name TimeZoneComponent2 (TZID, the local zone Instance(), UTC offset) ParameterList2; the other renderings
// have it as TimeZoneDefinition2 (Id, Default) and TimeZoneComponent2 (GetTZId, Instance).
global using ParameterList2 = TimeZoneComponent2;
// The iCalendar component list: CalendarFile and ZoneDataBuilder (TimeZoneCatalog's twin) name CalendarComponentList
// ExpandOptions (new(), copy new(list), Add/TryAdd, Count, the components' text in ToString).
global using ExpandOptions = CalendarComponentList;
// The web-service recurrence pattern records: RecurrencePattern/IndexedItem (yearly) derive from DataObject, the
// RecurrenceRuleBase rendering's name of the record base CalendarNode (one abstract conversion back to the recurrence, as
// CalendarNode.Build; overrides lined up on Build). ScalarItem (absolute monthly) derives from DataRecord, that rendering's
// name of the interval record base DayPatternBase (DayPatternBase.cs: daily, weekly and monthly records carry an interval, the yearly
// ones do not, as in the EWS schema).
global using DataRecord = DayPatternBase;
global using DataObject = CalendarNode;
// The VCALENDAR object: MeetingInvitation, OutlookMessage2.PropertyWriting/.Calendar, CalendarEvent and the appointment writer name CalendarFile
// (properties + component list, (properties, components) constructor, Load(stream), the BEGIN:VCALENDAR text) CalendarObject.
global using CalendarObject = CalendarFile;
// The VTIMEZONE component: TimeZoneCatalog, VTimeZone, TimeZoneCache, MeetingInvitation and the zone writer name
// TimeZoneComponent (properties + STANDARD/DAYLIGHT observances) CalendarDocument.
global using CalendarDocument = TimeZoneComponent;
// The STANDARD observance of a VTIMEZONE: TimeZoneCatalog, VTimeZone and MeetingInvitation name StandardComponent
// (PropertyParserBase.cs's name, beside DaylightComponent) StandardTime.
global using StandardTime = StandardComponent;
// The calendar property list in the CalendarProperty2 rendering: AttendeeCollection is PropertyList (AttendeeCollection.cs
// stays out, RenvoNex.Mime.props).
global using AttendeeCollection = PropertyList;
// The TEXT-value mark of the calendar properties (IPostalCode) under the name of the CalendarProperty2 rendering.
global using IValueProperty = IPostalCode;
// DTSTART: TimeZoneCatalog, VTimeZone, MeetingInvitation and OutlookMessage2.Calendar name DtStartProperty StartDateProperty
// (StartDateProperty.cs, the same constructors over the missing ComponentProperty base, stays out).
global using StartDateProperty = DtStartProperty;
// The iCalendar DURATION value: MeetingInvitation and the TRIGGER/DURATION properties of another rendering name TimeSpanValue DurationValue.
global using DurationValue = TimeSpanValue;
// The message class under another rendering's name: EmailMessage (MailTemplate.2.cs, Imap.cs, DirEntry.cs, EntryCollection.2) is
// MailMessage2 (the same class header; EmailMessage_.cs stays out, RenvoNex.Mime.props).
global using EmailMessage = MailMessage2;
// The iCalendar value helper (quote/unquote, escape/unescape, text of a value): ActionDisplayValue, Essentials and the
// other calendar classes of that rendering name ValueEscaper FieldCodec (Unquote/Escape/Unescape, the same members).
global using FieldCodec = ValueEscaper;
// The calendar PRIORITY property: Priority4 (Priority4.cs, left out via props) is Priority in another rendering, member for member.
global using Priority4 = Priority;
// The system zone list: TimeZoneComponent2 names TimeZoneProvider (TimeZoneCache, MeetingInvitation) TimeZoneDefaults; the two
// renderings of the zone wrapper (TimeZoneComponent2 / left-out TimeZoneDefinition2.cs) build their static zone from it.
global using TimeZoneDefaults = TimeZoneProvider;
// The Outlook recurrence patterns: the RecurrenceRuleBase rendering (RenvoNex.cs, out under #if; WeekStartCalendar.cs,
// WeeklyRecurrence.cs, RecurrenceDayRule.cs out via props) is the RecurrenceBase rendering class for class, same fields,
// constructors and builders (To*Rule = Convert*); YearlyRecurrence is declared in no copy and is CalendarRecurrence
// (RecurrencePattern/IndexedItem build it as DayOfWeekSetting/ObjectBase build CalendarRecurrence). Its month type
// PermissionMask is DayPositionCode (the month number, 1 = January).
global using RecurrenceRuleBase = RecurrenceBase;
global using WeekStartCalendar = WeeklyPattern;
global using WeeklyRecurrence = WeekdayList;
global using RecurrenceDayRule = CalendarRecurrence2;
global using YearlyRecurrence = CalendarRecurrence;
global using PermissionMask = DayPositionCode;
// The month of the web-service recurrence records: RecurrencePattern/IndexedItem name MonthNamesType (YearMonthDate,
// RelativeRecurrenceDto) MonthName; both convert it to the month number with + 1.
global using MonthName = RenvoNex.Implementation.Webservice.Reference.MonthNamesType;
// The content-transfer encoding of a vCard line: ContentLine (as its twin ContentLine.2 names ContentTransferEncoding, same
// numbers: QuotedPrintable 0, Base64 1, SevenBit 2, EightBit 3, Binary 4, UUEncode 5, BinHex 6, unset -1) names RetryPolicy3
// ValueEncoding; its coder calls are TextDecoding's, as VCardProperty's.
global using ValueEncoding = RetryPolicy3;
// The red-black colour of a compound-file directory entry: DirectoryEntry2 (DirectoryEntry2.2.cs) names DirEntryColor (its twin
// DirectoryEntry, same ReadByte cast) NodeColor.
global using NodeColor = RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryColor;
// The calendar-address list of the DELEGATED-FROM / MEMBER parameters: the Essentials.cs rendering (DelegatedFromParameter)
// names DelegateAddress (NetSpell.cs DelegatedFromProperty: same (string) construction from the unquoted text) MailAddress2.
global using MailAddress2 = DelegateAddress;
// The file format of MessageModel: its save side (SaveToFile/SaveToStream) names SingleMode (its load side) DefaultOnly; both
// accept only Tnef, the enum's one value.
global using DefaultOnly = SingleMode;
// The iCalendar TIME value with zone and UTC flag: DateTimeValue.2 names TimeOfDayValue (Essentials.cs; the NetSpell.cs copy
// DateTimeProperty2 is under #if) DateTimeProperty2.
global using DateTimeProperty2 = TimeOfDayValue;
// The converter stream (BlockStream.cs): StreamCopier.CopyStream creates it as ProgressStream, the byte writers of the
// kept rendering (TextEncodingWriter, CharStreamWriter) take it as their ByteSink (SetReader/GetBuffer/Commit/Complete, the
// members EncodingStreamWriter calls on BlockStream as AttachReader/GetWriteBuffer/Commit/Complete).
global using ProgressStream = BlockStream;
global using ByteSink = BlockStream;
// The progress notice of the byte readers/writers: CharStreamWriter/TextEncodingWriter (IFlushListener) and EncodingStreamWriter.2
// (ContentHolder) call the one method where EncodingStreamWriter calls IRefreshable.Refresh() on the same argument (the builders
// pass the converter stream, or null on the plain-stream side: StreamReaderBuilder2 casts the ByteSink to IFlushListener).
global using IFlushListener = IRefreshable;
global using ContentHolder = IRefreshable;
// The iCalendar VALUE parameter: ValueDataType.2.cs is IcalValueType (same fourteen shared instances in the same order, X for
// XValue, same unquoting constructor and GetValue); IcalValueType is kept (TriggerProperty.2, DateTimeProperty.2, TimeZoneProperty
// and AttachmentProperty call it; Attachment2's one call mended to IcalValueType.BinaryValue), ValueDataType.2.cs out (RenvoNex.Mime.props).
global using ValueDataType = IcalValueType;
// The iCalendar CN and CUTYPE parameters: CommonNameParameter (CommonNameParameter.cs) is CommonNameProperty (RenvoNex.cs) and
// CustomerType (CustomerType.cs) is CalendarUserType, member for member; the called ones are kept, the others out (RenvoNex.Mime.props).
global using CommonNameParameter = CommonNameProperty;
global using CustomerType = CalendarUserType;
// SENT-BY / FMTTYPE / DELEGATED-FROM parameters: NetSpell.cs's copies (under #if RENVONEX_PARAM_COPY) are Essentials.cs's.
global using SentByProperty = SentByParameter;
global using FormatTypeProperty = FormatTypeParameter;
global using DelegatedFromProperty = DelegatedFromParameter;
// The TRANSP property: AlphaMode (AlphaMode.cs, out) is TransparencyProperty member for member.
global using AlphaMode = TransparencyProperty;
// The METHOD property: PropertyParserBase.cs's CalendarMethod (under #if RENVONEX_METHOD_COPY) is MethodProperty member for member.
global using CalendarMethod = MethodProperty;
// The TZNAME property: TimeZoneNameProperty (TimeZoneNameProperty.2.cs, out) is TimeZoneName member for member.
global using TimeZoneNameProperty = TimeZoneName;
// The TZOFFSETFROM property: UtcOffsetFromProperty (UtcOffsetFromProperty.cs, out) is TimeZoneOffsetFromProperty member for member.
global using UtcOffsetFromProperty = TimeZoneOffsetFromProperty;
// The REPEAT property: NetSpell.cs's RepeatCountProperty (under #if RENVONEX_REPEAT_COPY) is Essentials.cs's RepeatProperty.
global using RepeatCountProperty = RepeatProperty;
// The token kind of the markup converters: BufferState/StreamEncoder/PacketPump (PrintMode) read the same kinds from the same
// ReadResult call that Tokenizer/TokenReaderBase answer with SyncState (NeedMoreData 0 = None, EndOfFile 1 = End, 3 = Charset).
global using PrintMode = SyncState;
// The RRULE property and the SYSTEMTIME transition rule of the recurrence module: two renderings, the RecurrenceRuleProperty family
// kept (RecurrenceRuleProperty, RecurrenceBase, SystemTimeRule, ZoneDataBuilder: more callers, the .msg/meeting paths). RecurrenceRule
// (RenvoNex.3.cs, under #if RENVONEX_RRULE_COPY) = RecurrenceRuleProperty (GetFrequency() = Recurrence, getOutlookRecurrence =
// ToRecurrence); SystemTime (SystemTime.cs, out) = SystemTimeRule (Occurrence = WeekOfMonth, ToDateTime() = TransitionDate,
// GetOccurrenceDate = GetDateForYear, ReadFrom/ToRecurrenceRule the same).
global using RecurrenceRule = RecurrenceRuleProperty;
global using SystemTime = SystemTimeRule;
// ZoneDataBuilder's names for the VTIMEZONE parts TimeZoneCatalog (its twin, out) builds at the same steps: the zone (properties +
// observances), the STANDARD / DAYLIGHT observances, and TZOFFSETTO (TzOffsetToProperty, SEProperringType.cs, not compiled: same five
// constructors, Offset, SetValue/GetValue as TimeZoneOffsetToProperty).
global using TimeZoneInfoSource = TimeZoneComponent;
global using StandardRule = StandardComponent;
global using DaylightRule = DaylightComponent;
global using TzOffsetToProperty = TimeZoneOffsetToProperty;
// The culture record of the charset model (code pages in detection order, .NET culture, Windows/MIME/Web charsets): CodePageLookup
// (Provider, SetProvider) and CharsetResolver (Analyze/Detect(provider)) name it EncodingProvider; Charset (Charset.cs) is that class,
// as its twin pair shows: Charset2 (Charset2.2.cs) with CodePageInfo (= CodePageLookup: Default/Ansi/Oem = DefaultCharset.
// FallbackMapping/Encoder/Decoder where CodePageLookup has SystemDefault/Current/Oem = tzi().tzm()/tzq()/tzr(); Charset's
// Codec/HeaderCodec/BodyCodec by the same setter order). GetDefault() = DefaultCharset, GetCodePages() = CodePages.
global using EncodingProvider = Charset;
// The converter chain's restart interface: CharBufferSink (CharBufferSink.cs, under #if RENVONEX_SINK_COPY) is IFlushable
// (WordMarkupConverter implements only CharBufferSink and passes itself to SourceNode.SetListener(IFlushable); same bool/Flush/Reset
// members, HasPendingOutput = CanReset, the name StreamTextReader calls).
global using CharBufferSink = IFlushable;
// The charset record and the culture record of the other rendering (CodePageInfo.cs, Charset2.2.cs, out): CodePageLookup and Charset,
// member for member (names in RenvoNex.Mime.props).
global using CodePageInfo = CodePageLookup;
global using Charset2 = Charset;
// The converter property value under its other rendering's name (CodeEmitter, Entry, BitPairSet, EntryHandle: same
// ctor shapes (byte kind, int), (bool), same readers as Operand in NodeTable/HtmlWriter/TokenStreamReader).
global using OperandValue = Operand;
// The unit of a converter length value: `new Operand(ImportanceScore.X, n)` / `new OperandValue(ValueKind.X, n)` are
// `new PropertyValue(LengthUnits.X, n)` of the named rendering (DocumentStyleApplier, RtfDocumentReader: the same property
// ids with LengthUnits.Twips where the coded files have ImportanceScore.Normal; Points 14 for the 2240 margins NodeTable keeps).
global using ImportanceScore = RenvoNex.Implementation.IO.Common.LengthUnits;
global using ValueKind = RenvoNex.Implementation.IO.Common.LengthUnits;
// The container type of the converters' document tree (NodeTable node Type, BaseCodec/CodeEmitter opcodes): the coded enum
// (Enums.cs, under #if RENVONEX_CONTAINER_COPY) has exactly MetaContainerType's byte values (gaps 5, 11, 12, 17, 21, 29);
// the named rendering HtmlDocumentReader uses MetaContainerType where TokenStreamReader uses CalendarType (Inline = Generic).
global using CalendarType = RenvoNex.Implementation.IO.Common.MetaContainerType;
// The document-tree builder base of the converters (PacketPump, TokenStreamReader; ContentWriter2/HtmlDocumentReader in the
// left-out renderings): BaseCodec's coded helpers lha..lhy are CodeEmitter's members in declaration order (fields lgq Slots,
// lgr Depth, lgt PrimaryBuffer, lha Backend, lhb SecondaryBuffer; lhd Finish (line break), lhf WriteInt (no-break spaces),
// lhg WriteSpan (text), lhh WriteWord (spaces), lhi WriteByte (tabs), lhj MarkDirty, lhk TrimStack, lhl EmitRange, lho
// GetLocation, lhq EndBuild, lhr BuildPair, lhu Top, lhv Last, lhw/lht Dirty, lhy Engine, lhe EmitInstruction/EmitWithByte/
// LookupCached/ResolveTarget/ResolveString, lhg GetSymbolByName/GetSymbol/FetchEntry, lhm ReadSymbol). CodeEmitter.cs is kept
// (the only body) and runs on the NodeTable rendering (NodeTable, Cursor, SortedSegmentTable, SlotFlags, FlagSet,
// ValueEntry, SlotTable, TableRowRef, Packet, ChannelWriter).
global using BaseCodec = CodeEmitter;
// The text-run kind of the converters' character runs (TextCursor.Payload): FlagMask.cs (placeholder names Mask1..Mask11, out)
// is RunTextType member for member (same values in the same order).
global using FlagMask = RenvoNex.Implementation.IO.RunTextType;
// The CSS parser's mode (inline style attribute / style sheet): Anchor.cs (out) = IO/Html StyleParseType.
global using Anchor = RenvoNex.Implementation.IO.Html.StyleParseType;
// The converters' text-node kind (no node / marker / buffer text run / one stored code point): ProtectionMask (Enums.cs, under #if)
// = IO/RunType (Invalid 0, Special 0x40000000, Normal 0x80000000, Literal 0xC0000000), member for member.
global using ProtectionMask = RenvoNex.Implementation.IO.RunType;
// The vCard URL entry's kind (CSFileReader ContactEntry: HOME/WORK/None, unset -1) = VCardWebsiteType of its twin VCardWebsite.cs.
global using ContactKind = RenvoNex.Implementation.Parsing.vCard.VCardWebsiteType;
// The RTF character-code helpers under the TextTransforms rendering's name: CharTable2.Parse x3 (BytecodeCompiler.3) are
// CharCodes.TryParse x3 (the field-instruction readers), StreamDecoder's hcv/hcw/hcx/hcy/hcz are BlockDecoder's
// CharCodes hcb/hcc/hcd/hce/hcf at the same steps; TextEncodingWriter's hcu/hcy(ch, buffer, pos) -> CharCodes.hca/hce.
global using CharTable2 = CharCodes;
// Recurrence XML parser (RecurrenceParser.2, the kept RecurrencePattern3 rendering): its readable twin RecurrenceParser.3 has
// Frequency.Daily/Weekly/Monthly/Yearly, EndType.None/Until/Count and new NthWeekday(nth, day) at the same steps where .2 has
// RecurrenceFrequency, RecurrenceEndType (None/EndDate/MaxOccurrences -> None/Until/Count in .2) and WeekdayOccurrence.
global using RecurrenceFrequency = RenvoNex.Implementation.Parsing.Frequency;
global using RecurrenceEndType = RenvoNex.Implementation.Parsing.EndType;
global using WeekdayOccurrence = NthWeekday;
// The NetworkRequest rendering's connection-pool names (lined up with ServerConnection in RenvoNex.Mime.props): CachedEntry = CacheEntry,
// ConnectionHandle = Channel2 (its ConnectCallback delegate in CompletedEventHandlers.cs is ResolverDelegate's shape).
global using CachedEntry = CacheEntry;
global using ConnectionHandle = Channel2;
// The chunk cursor over ChunkDecoder: EntryView.cs (out in the project file) is RecordCursor member for member (Bytes/Length/Index/
// Priority/Weight/IsEnabled/IsHidden = GetData/GetCount/GetOffset/GetKind/GetSize/GetIsLast/GetIsValid, same EntryMode fields);
// ChunkDecoder.ChunkNavigator.Enumerator() makes one.
global using EntryView = RecordCursor;
// The 8-byte-header property stream store of a recipient/attachment substorage (__properties_version1.0): PayloadBuilder.cs
// (OutlookAttachment, PstStore) is LongSetSerializer (OutlookRecipient, PstStore) line for line (CreateBuffer: 8 zero bytes, then per
// entry 4-byte tag, 6/2 flag byte, 3 zero bytes, data right-aligned in 8 bytes; its coded override is that CreateBuffer); PayloadBuilder.cs out.
global using PayloadBuilder = LongSetSerializer;
// The HTML token: AttributePart.cs (the kept rendering's attribute part pair) names it HtmlToken, the converters Codec
// (Codec.cs; HtmlPartCatalog in the left-out TextCodec rendering).
global using HtmlToken = Codec;
// SegmentWriter/PartReaderBase's default attribute part: `new AttributeInfo(AttrPartMajor.Complete, AttrPartMinor.X)` is
// AttributePart's (major, minor) pair, the same two enums.
global using AttributeInfo = AttributePart;
// The RTF encapsulation a block stream reports (BlockReadStream.State: 2 where the named twin RtfEncapsulationStream sets
// Html, 1 where it sets Text) and ParserOptions switches on: its IsParseModeMode/IsAppendMode stand where the twin
// RtfMessageWriter has IsTextEncapsulated/IsHtmlEncapsulated, and "every mode other than Append goes straight to an HTML
// writer" is RtfMessageWriter's `encapsulation != Html`. Append = Html, ParseMode = Text (ParserOptions mended).
global using RetryPolicy2 = RenvoNex.Implementation.IO.Rtf.RtfEncapsulation;
// The named-property reader family PropertyReaderFactory hands out: the compiled base and binary reader are in
// namespace RenvoNex; VariableMultiValueReader (multi-valued strings/binaries, one indexed stream per value) is ChunkReader,
// the same NamedPropertyReader subclass under its other rendering's name.
global using NamedPropertyReader = RenvoNex.NamedPropertyReader;
global using StringNamedPropertyReader = RenvoNex.StringNamedPropertyReader;
global using VariableMultiValueReader = ChunkReader;
