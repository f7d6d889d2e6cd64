// The .msg property parsers of another rendering (IWriteContext, StreamHelper in no copy): named by nothing compiled.
#if RENVONEX_UNREFERENCED
internal abstract class PropertyParserBase
    {
        public OutlookProperty ParseValue(StreamStorage root, StreamStorage storage, IWriteContext context, byte[] data)
        {
            return ResolveNamedProperty(this.ParseValueCore(root, context, data), storage);
        }

        protected virtual OutlookProperty ParseValueCore(StreamStorage root, IWriteContext context, byte[] data)
        {
            if (root == null)
            {
                throw new System.ArgumentNullException("root");
            }
            // Every property record is exactly 16 bytes; derived parsers read the tag, flags and
            // value from it at fixed offsets.
            if (data == null || data.Length != 16)
            {
                throw new System.ArgumentException("Array length is invalid", "data");
            }
            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }
            // The base only validates its arguments; overrides call it first and then build the
            // property themselves.
            return null;
        }

        private static OutlookProperty ResolveNamedProperty(OutlookProperty property, StreamStorage storage)
        {
            if (!property.IsNamedId())
            {
                return property;
            }
            StreamStorage nameIdStorage = storage.GetStorage(StreamNames.NameIdStreamName);
            if (nameIdStorage == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            System.IO.MemoryStream entryStream = nameIdStorage.GetStream(StreamNames.BinaryStreamName);
            if (entryStream == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            // Named property ids start at 0x8000 (32768); the entry index is the id minus that
            // base, and each entry in the entry stream is 8 bytes. For example, id 0x8003 reads
            // bytes 24 to 31.
            int index = property.Id - 32768;
            // The check uses long arithmetic so that a large index cannot overflow before it is
            // compared with the stream length.
            if (index < 0 || 8L * index + 8L > entryStream.Length)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            byte[] entry = new byte[8];
            entryStream.Position = (long)(8 * index);
            entryStream.Read(entry, 0, 8);
            // The position is reset so that other readers of this shared stream start from the
            // beginning.
            entryStream.Position = 0L;
            uint nameOrId = System.BitConverter.ToUInt32(entry, 0);
            int flags = System.BitConverter.ToUInt16(entry, 4);
            // Bit 0 of the flags marks a string name, and the remaining bits hold the property-set
            // index. Indexes 1 and 2 map to fixed sets, and 3 or more select a 16-byte entry in
            // the GUID stream.
            int guidIndex = flags >> 1;
            if (guidIndex == 1)
            {
                property.Guid = PropertySetIds.MessagePropertySetId;
            }
            else if (guidIndex == 2)
            {
                property.Guid = PropertySetIds.AttachmentPropertySetId;
            }
            else
            {
                System.IO.MemoryStream guidStream = nameIdStorage.GetStream(StreamNames.StringStreamName);
                if (guidStream == null)
                {
                    throw new System.IO.InvalidDataException("Invalid named properties");
                }
                if (guidIndex < 3)
                {
                    throw new System.IO.InvalidDataException("Invalid named properties");
                }
                byte[] guidBytes = new byte[16];
                // Stored GUIDs start at index 3, so index 3 reads offset 0 and index 5 reads
                // offset 32.
                guidStream.Position = (long)(16 * (guidIndex - 3));
                guidStream.Read(guidBytes, 0, 16);
                guidStream.Position = 0L;
                property.Guid = new System.Guid(guidBytes);
            }
            // When the string-name bit is clear, the first field is a numeric id and is stored in
            // Size instead of a name.
            if ((flags & 1) <= 0)
            {
                property.Size = nameOrId;
                return property;
            }
            System.IO.MemoryStream nameStream = nameIdStorage.GetStream(StreamNames.UnicodeStreamName);
            if (nameStream == null)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            // When the bit is set, the first field is an offset into the name stream, which holds
            // a 4-byte length followed by UTF-16 text.
            int length = StreamHelper.ReadLength(nameStream, nameOrId);
            // The range check is done in long so that an offset near uint.MaxValue plus the length
            // cannot wrap past the stream end.
            if (length < 0 || (long)nameOrId + 4L + (long)length > nameStream.Length)
            {
                throw new System.IO.InvalidDataException("Invalid named properties");
            }
            byte[] nameBytes = new byte[length];
            nameStream.Position = (long)(nameOrId + 4u);
            nameStream.Read(nameBytes, 0, length);
            nameStream.Position = 0L;
            property.Name = System.Text.Encoding.Unicode.GetString(nameBytes);
            property.NamedType = RenvoNex.Implementation.Parsing.Outlook.Message.NamedPropertyDataType.String;
            return property;
        }

        protected static int GetRecordCount(byte[] data)
        {
            return System.BitConverter.ToUInt16(data, 2);
        }

        protected static RenvoNex.Implementation.Parsing.Outlook.Message.OutlookPropertyFlags GetPropertyFlags(byte[] data)
        {
            return (RenvoNex.Implementation.Parsing.Outlook.Message.OutlookPropertyFlags)data[4];
        }

        protected static long ReadPropertyTag(byte[] data)
        {
            return System.BitConverter.ToUInt32(data, 0);
        }

        /// <summary>
        /// Decodes one value starting at offset for the given type. Any type not listed throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected static object DecodeValue(byte[] data, int offset, RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType propertyType, IWriteContext context)
        {
            object result = null;
            switch (propertyType)
            {
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_SYSTIME:
                {
                    long fileTimeUtc = System.BitConverter.ToInt64(data, offset);
                    result = System.DateTime.FromFileTimeUtc(fileTimeUtc);
                    break;
                }
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_CLSID:
                    // The whole array is used here, so data must be exactly 16 bytes and offset is
                    // ignored.
                    result = new System.Guid(data);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_BINARY:
                {
                    // Binary values take every byte from offset to the end of the array.
                    int length = data.Length - offset;
                    byte[] array = new byte[length];
                    System.Array.Copy(data, offset, array, 0, length);
                    result = array;
                    break;
                }
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_SHORT:
                    result = System.BitConverter.ToInt16(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_LONG:
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_ERROR:
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_OBJECT:
                    result = System.BitConverter.ToInt32(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_FLOAT:
                    result = System.BitConverter.ToSingle(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_DOUBLE:
                    result = System.BitConverter.ToDouble(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_CURRENCY:
                    result = System.BitConverter.ToInt64(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_APPTIME:
                {
                    double days = System.BitConverter.ToDouble(data, offset);
                    // Application time counts days, including a fraction, from 1899-12-30. For
                    // example, 1.5 gives 1899-12-31 12:00.
                    System.DateTime dateTime = new System.DateTime(1899, 12, 30);
                    dateTime = dateTime.AddDays(days);
                    result = dateTime;
                    break;
                }
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_BOOLEAN:
                    result = System.Convert.ToBoolean(data[offset]);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_LONGLONG:
                    result = System.BitConverter.ToInt64(data, offset);
                    break;
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_STRING8:
                {
                    System.Text.Encoding encoding = context.GetEncoding();
                    if (encoding == null)
                    {
                        encoding = System.Text.Encoding.Default;
                    }
                    // A missing context encoding falls back to the system default ANSI code page.
                    string str = encoding.GetString(data, offset, data.Length - offset);
                    // A one-element char array holds '\0', so trailing null terminators are
                    // stripped.
                    char[] trimChars = new char[1];
                    result = str.TrimEnd(trimChars);
                    break;
                }
                case RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_UNICODE:
                {
                    string str2 = System.Text.Encoding.Unicode.GetString(data, offset, data.Length - offset);
                    char[] trimChars2 = new char[1];
                    result = str2.TrimEnd(trimChars2);
                    break;
                }
                default:
                    throw new System.ArgumentOutOfRangeException("propertyType");
            }
            return result;
        }

        protected PropertyParserBase()
        {
        }
}

internal class StreamPropertyParser : PropertyParserBase
    {
        protected override OutlookProperty ParseValueCore(StreamStorage root, IWriteContext context, byte[] data)
        {
            base.ParseValueCore(root, context, data);
            // The high 16 bits of the tag are the property id and the low 16 bits are the type;
            // the tag also names the substream that holds the value.
            long tag = PropertyParserBase.ReadPropertyTag(data);
            string tagPropertyName = StreamNames.PropertyStreamName(tag);
            byte[] value = null;
            System.IO.MemoryStream binaryPropertyStream = root.GetStream(tagPropertyName);
            if (binaryPropertyStream != null)
            {
                // If the substream is absent, the value stays null and a property is still
                // returned.
                value = new byte[binaryPropertyStream.Length];
                binaryPropertyStream.Read(value, 0, (int)binaryPropertyStream.Length);
                binaryPropertyStream.Position = 0L;
            }
            return new OutlookProperty((int)(tag >> 16), RenvoNex.Implementation.Parsing.Outlook.Message.OutlookType.PT_BINARY, PropertyParserBase.GetPropertyFlags(data), value);
        }

        public StreamPropertyParser()
        {
        }
}
#endif

internal sealed class TimeZoneCollection : System.Collections.ObjectModel.Collection<OutlookTimeZone2>
{
    public TimeZoneCollection()
    {
    }
}

internal sealed class OutlookTimeZone2
    {
        private int bias;
        private int standardBias;
        private int daylightBias;
        private ushort year;
        private SystemTimeRule standardDate;
        private SystemTimeRule daylightDate;
        private RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarTimeZoneFlags flags;

        public RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarTimeZoneFlags GetFlags()
        {
            return flags;
        }

        public void SetFlags(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarTimeZoneFlags value)
        {
            flags = value;
        }

        public ushort GetYear()
        {
            return year;
        }

        public void SetYear(ushort value)
        {
            year = value;
        }

        public int GetBias()
        {
            return bias;
        }

        public void SetBias(int value)
        {
            bias = value;
        }

        public int GetStandardBias()
        {
            return standardBias;
        }

        public void SetStandardBias(int value)
        {
            standardBias = value;
        }

        public int GetDaylightBias()
        {
            return daylightBias;
        }

        public void SetDaylightBias(int value)
        {
            daylightBias = value;
        }

        public SystemTimeRule GetStandardDate()
        {
            return standardDate;
        }

        public void SetStandardDate(SystemTimeRule value)
        {
            standardDate = value;
        }

        public SystemTimeRule GetDaylightDate()
        {
            return daylightDate;
        }

        public void SetDaylightDate(SystemTimeRule value)
        {
            daylightDate = value;
        }

        /// <summary>
        /// Reads the 48-byte layout: three 32-bit biases, then a 2-byte field before each 16-byte
        /// rule. Both 2-byte fields are skipped.
        /// </summary>
        internal static OutlookTimeZone2 FromBytes(byte[] timeZoneStruct)
        {
            if (timeZoneStruct == null)
            {
                throw new System.ArgumentNullException("timeZoneStruct");
            }
            if (timeZoneStruct.Length < 48)
            {
                throw new System.ArgumentException("Time zone struct should contain 48 bytes", "timeZoneStruct");
            }
            OutlookTimeZone2 result = new OutlookTimeZone2();
            using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(new System.IO.MemoryStream(timeZoneStruct)))
            {
                result.bias = binaryReader.ReadInt32();
                result.standardBias = binaryReader.ReadInt32();
                result.daylightBias = binaryReader.ReadInt32();
                binaryReader.ReadUInt16();
                result.standardDate = SystemTimeRule.ReadFrom(binaryReader);
                binaryReader.ReadUInt16();
                result.daylightDate = SystemTimeRule.ReadFrom(binaryReader);
            }
            return result;
        }

        /// <summary>
        /// Reads a 66-byte rule: 4 bytes skipped, flags, year, 14 bytes skipped, three biases, then
        /// two 16-byte rules. The length check leaves the reader's position unchanged if it fails.
        /// </summary>
        internal static OutlookTimeZone2 FromReader(System.IO.BinaryReader reader)
        {
            if (reader == null)
            {
                throw new System.ArgumentNullException("reader");
            }
            if (reader.BaseStream.Length - reader.BaseStream.Position < 66)
            {
                throw new System.ArgumentException("TZRule should contain 66 bytes", "reader");
            }
            OutlookTimeZone2 result = new OutlookTimeZone2();
            reader.ReadBytes(4);
            result.flags = (RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarTimeZoneFlags)reader.ReadUInt16();
            result.year = reader.ReadUInt16();
            reader.ReadBytes(14);
            result.bias = reader.ReadInt32();
            result.standardBias = reader.ReadInt32();
            result.daylightBias = reader.ReadInt32();
            result.standardDate = SystemTimeRule.ReadFrom(reader);
            result.daylightDate = SystemTimeRule.ReadFrom(reader);
            return result;
        }

        internal TimeZoneComponent ToVTimeZone()
        {
            AttendeeCollection standardProperties = new AttendeeCollection();
            standardProperties.Add(new DtStartProperty(this.standardDate.TransitionDate.ToString("yyyyMMddTHHmmss")));
            standardProperties.Add(new TimeZoneNameProperty("Standard Time"));
            // Biases are in minutes and are added to local time to get UTC, so the offset is the
            // negated sum in milliseconds. For example, bias 300 and standardBias 0 give
            // -18,000,000 ms, which is UTC-5.
            standardProperties.Add(new UtcOffsetFromProperty(new UtcOffset(((-60000) * (this.bias + this.daylightBias)))));
            // Standard time is entered from daylight time, so the "from" offset uses daylightBias
            // and the "to" offset uses standardBias.
            standardProperties.Add(new TimeZoneOffsetToProperty(new UtcOffset(((-60000) * (this.bias + this.standardBias)))));
            standardProperties.Add(this.standardDate.ToRecurrenceRule());
            StandardComponent standardComponent = new StandardComponent(standardProperties);
            AttendeeCollection daylightProperties = new AttendeeCollection();
            daylightProperties.Add(new DtStartProperty(this.daylightDate.TransitionDate.ToString("yyyyMMddTHHmmss")));
            daylightProperties.Add(new TimeZoneNameProperty("Daylight Saving Time"));
            // The daylight offsets mirror the standard ones: from standard to daylight.
            daylightProperties.Add(new UtcOffsetFromProperty(new UtcOffset(((-60000) * (this.bias + this.standardBias)))));
            daylightProperties.Add(new TimeZoneOffsetToProperty(new UtcOffset(((-60000) * (this.bias + this.daylightBias)))));
            daylightProperties.Add(this.daylightDate.ToRecurrenceRule());
            DaylightComponent daylightComponent = new DaylightComponent(daylightProperties);
            CalendarComponentList components = new CalendarComponentList();
            components.Add(daylightComponent);
            components.Add(standardComponent);
            return new TimeZoneComponent(components);
        }

        /// <summary>
        /// Both transitions are computed for the date's own year. Boundaries are exclusive, so a
        /// date exactly at a transition counts as before it.
        /// </summary>
        internal bool IsInDaylightTime(System.DateTime date)
        {
            System.DateTime standardStart = this.GetStandardDate().GetDateForYear(date.Year);
            System.DateTime daylightStart = this.GetDaylightDate().GetDateForYear(date.Year);
            // When standard time starts later in the year than daylight time (northern
            // hemisphere), daylight time is the span between the two transitions. Otherwise
            // daylight time wraps across the new year.
            bool standardAfterDaylight = standardStart > daylightStart;
            bool afterDaylightStart = date > daylightStart;
            bool afterStandardStart = date > standardStart;
            if (afterDaylightStart)
            {
                if (afterStandardStart)
                {
                    // If the date is past both transitions, it is in daylight only when daylight
                    // time wraps the year end.
                    return !standardAfterDaylight;
                }
                // Past the daylight start but not yet at standard time is daylight in the northern
                // pattern.
                return standardAfterDaylight;
            }
            if (afterStandardStart)
            {
                return standardAfterDaylight;
            }
            // Before both transitions, the date is in daylight only when daylight time wraps the
            // year end.
            return !standardAfterDaylight;
        }
}

// The METHOD property: CalendarMethod is MethodProperty (MethodProperty.cs) member for member (the eight methods, three ctors,
// SetValue/GetValue); MethodProperty is kept (CalendarFile), this copy stays out (alias CalendarMethod = MethodProperty).
#if RENVONEX_METHOD_COPY
internal class CalendarMethod : CalendarProperty2
    {
        public static readonly CalendarMethod Publish;
        public static readonly CalendarMethod Request;
        public static readonly CalendarMethod Reply;
        public static readonly CalendarMethod Add;
        public static readonly CalendarMethod Cancel;
        public static readonly CalendarMethod Refresh;
        public static readonly CalendarMethod Counter;
        public static readonly CalendarMethod DeclineCounter;
        private string value;

        public CalendarMethod()
            : base("METHOD")
        {
        }

        public CalendarMethod(string value)
            : base("METHOD")
        {
            this.value = value;
        }

        public CalendarMethod(OptionList options, string value)
            : base("METHOD", options)
        {
            this.value = value;
        }

        protected internal override void SetValue(string value)
        {
            this.value = value;
        }

        protected internal override string GetValue()
        {
            return value;
        }

        /// <summary>
        /// These are shared instances. SetValue on any of them changes the value for every user of
        /// that instance.
        /// </summary>
        static CalendarMethod()
        {
            Publish = new CalendarMethod("PUBLISH");
            Request = new CalendarMethod("REQUEST");
            Reply = new CalendarMethod("REPLY");
            Add = new CalendarMethod("ADD");
            Cancel = new CalendarMethod("CANCEL");
            Refresh = new CalendarMethod("REFRESH");
            Counter = new CalendarMethod("COUNTER");
            DeclineCounter = new CalendarMethod("DECLINE-COUNTER");
        }
    }
#endif

internal class VenueProperty : ParameterBase
    {
        private string value;

        public VenueProperty(string value)
            : base("VVENUE")
        {
            // Quotes are removed once at construction, so GetValue returns the unquoted text.
            this.value = ValueEscaper.Unquote(value);
        }

        protected internal override string GetValue()
        {
            return value;
        }
}

internal class TypeProperty : ParameterBase
    {
        private string value;

        public TypeProperty(string value)
            : base("TYPE")
        {
            this.value = ValueEscaper.Unquote(value);
        }

        protected internal override string GetValue()
        {
            return value;
        }
}

internal class RsvpProperty : ParameterBase
    {
        public static readonly RsvpProperty True;
        public static readonly RsvpProperty False;
        private bool value;

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case and throws on any other text, including
        /// null.
        /// </summary>
        public RsvpProperty(string value)
            : this(bool.Parse(value))
        {
        }

        public RsvpProperty(bool value)
            : base("RSVP")
        {
            this.value = value;
        }

        private bool IsRsvp()
        {
            return value;
        }

        protected internal override string GetValue()
        {
            // Serialized in upper case as TRUE or FALSE.
            return IsRsvp().ToString().ToUpper();
        }

        static RsvpProperty()
        {
            True = new RsvpProperty("TRUE");
            False = new RsvpProperty("FALSE");
        }
    }
