using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

internal enum UnsignedAccessFlags : uint
{
    None = 0u,
    ReadWrite = 3221225472u,
    All = 3221225472u,
    Read = 2147483648u,
    Write = 1073741824u,
}

internal enum SignedResultCode : int
{
    One = 1,
    Zero = 0,
    Two = 2,
    Three = 3,
    MinusOne = -1,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum SeverityLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
}

internal enum ThreeStateOption : int
{
    First = 0,
    Second = 1,
    Third = 2,
}

[Serializable]
[GeneratedCode("wsdl", "2.0.50727.42")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum SevenStepMode : int
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
}

internal enum ThresholdCode : int
{
    None = 0,
    Threshold983 = 983,
    Threshold215 = 215,
    Threshold87 = 87,
    Threshold175 = 175,
    Threshold47 = 47,
    Threshold15 = 15,
    Threshold3 = 3,
    Threshold5 = 5,
    Threshold1073741824 = 1073741824,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum QuadChoice : int
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
    Choice3 = 3,
}

internal enum SevenStateKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Normal = Kind0,
    CarriageReturn = Kind1,
    Space = Kind2,
    SpaceCarriageReturn = Kind3,
    Tab = Kind4,
    TabCarriageReturn = Kind5,
    SoftBreak = Kind6,
}

internal enum ExtendedCodeKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    Kind9 = 9,
    Kind10 = 10,
    Kind11 = 11,
    Kind12 = 12,
    Kind13 = 13,
    Kind14 = 14,
    Kind15 = 15,
    Kind16 = 16,
    Kind17 = 17,
    Kind18 = 18,
    Kind19 = 19,
    Kind31 = 31,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum TripleMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
}

internal enum BinaryState : int
{
    State0 = 0,
    State1 = 1,
}

internal enum ErrorCode : int
{
    None = 0,
    Error1 = -1,
    Error2 = -2,
    Error3 = -3,
}

internal enum OffsetMode : int
{
    Unset = -1,
    Mode0 = 0,
    Mode2 = 2,
    Mode3 = 3,
    Mode1 = 1,
    Mode4 = 4,
}

internal enum ByteCategory : byte
{
    Category23 = 23,
    Category25 = 25,
    Category6 = 6,
    Category3 = 3,
    Category4 = 4,
    Category26 = 26,
    Category2 = 2,
    Category22 = 22,
    Category19 = 19,
    Category20 = 20,
    Category18 = 18,
    Category15 = 15,
    Category16 = 16,
    Category24 = 24,
    Category0 = 0,
    Category28 = 28,
    Category31 = 31,
    Category1 = 1,
    Category27 = 27,
    Category32 = 32,
    Category7 = 7,
    Category8 = 8,
    Category14 = 14,
    Category10 = 10,
    Category9 = 9,
    Category13 = 13,
    Category30 = 30,
}

internal enum PriorityLevel : byte
{
    Level0 = 0,
    Level9 = 9,
    Level1 = 1,
    Level10 = 10,
}

internal enum DisplayStyle : int
{
    Style0 = 0,
    Style1 = 1,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ActionKind : int
{
    Action0 = 0,
    Action1 = 1,
    Action2 = 2,
    Action3 = 3,
    Action4 = 4,
    Action5 = 5,
}

[Flags]
internal enum Permissions2 : int
{
    Read = 1,
    Write = 2,
    Execute = 4,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum TenLevelCode : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
    Level8 = 8,
    Level9 = 9,
}

internal enum ModeChoice : byte
{
    Mode2 = 2,
    Mode3 = 3,
    Mode1 = 1,
    Mode0 = 0,
}

internal enum FieldKind : int
{
    Unspecified = 0,
    Null = 1,
    Int16 = 2,
    MultiInt16 = 4098,
    Int32 = 3,
    MultiInt32 = 4099,
    Float = 4,
    MultiFloat = 4100,
    Double = 5,
    MultiDouble = 4101,
    Currency = 6,
    MultiCurrency = 4102,
    AppTime = 7,
    MultiAppTime = 4103,
    Error = 10,
    Boolean = 11,
    Object = 13,
    Int64 = 20,
    MultiInt64 = 4116,
    String8 = 30,
    MultiString8 = 4126,
    Unicode = 31,
    MultiUnicode = 4127,
    SystemTime = 64,
    MultiSystemTime = 4160,
    Guid = 72,
    MultiGuid = 4168,
    Binary = 258,
    MultiBinary = 4354,
}

internal enum Direction : int
{
    LockBytes = 3,
    Property = 4,
    Storage = 1,
    Stream = 2,
}

internal enum ThreeChoice : int
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
}

internal enum FourChoice : int
{
    Choice0 = 0,
    Choice1 = 1,
    Choice2 = 2,
    Choice3 = 3,
}

internal enum BooleanToggle : int
{
    False = 0,
    True = 1,
}

internal enum TripleState : int
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
}

[Flags]
internal enum FeatureFlags2 : int
{
    Feature1 = 1,
    Feature2 = 2,
    Feature3 = 4,
    Feature4 = 8,
    Feature5 = 16,
    Feature6 = 32,
    Feature7 = 64,
}

internal enum FlagBits : uint
{
    None = 0u,
    Flag24 = 16777216u,
}

[Flags]
internal enum OptionFlags : int
{
    None = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 4,
    Option27 = 134217728,
}

[Flags]
internal enum AccessOptions : int
{
    Option1 = 1,
    Option2 = 2,
    Option3 = 4,
}

internal enum MaskCode : byte
{
    Mask2 = 2,
    Mask1 = 1,
    Mask0 = 0,
    MaskAll = 255,
}

internal enum CommandCode : byte
{
    Command1 = 1,
    Command2 = 2,
    Command3 = 3,
    Command4 = 4,
    Command5 = 5,
    Command6 = 6,
    Command7 = 7,
    Command8 = 8,
    Command9 = 9,
    Command10 = 10,
    Command11 = 11,
    Command12 = 12,
    Command13 = 13,
    Command14 = 14,
    Command15 = 15,
    Command16 = 16,
    Command17 = 17,
    Command18 = 18,
    Command19 = 19,
    Command20 = 20,
    Command21 = 21,
    Command22 = 22,
    Command23 = 23,
    Command24 = 24,
    Command25 = 25,
    Command26 = 26,
    Command27 = 27,
    Command28 = 28,
    Command29 = 29,
    Command30 = 30,
    Command31 = 31,
    Command32 = 32,
    Command33 = 33,
    Command34 = 34,
    Command35 = 35,
    Command36 = 36,
    Command37 = 37,
    Command38 = 38,
    Command39 = 39,
    Command40 = 40,
    Command41 = 41,
    Command42 = 42,
    Command43 = 43,
    Command44 = 44,
    Command45 = 45,
    Command46 = 46,
    Command47 = 47,
    Command48 = 48,
    Command49 = 49,
    Command50 = 50,
    Command51 = 51,
    Command52 = 52,
    Command53 = 53,
    Command54 = 54,
    Command55 = 55,
    Command56 = 56,
    Command57 = 57,
    Command58 = 58,
    Command59 = 59,
    Command60 = 60,
    Command61 = 61,
    Command62 = 62,
    Command63 = 63,
    Command64 = 64,
    Command65 = 65,
    Command66 = 66,
    Command67 = 67,
    Command68 = 68,
    Command69 = 69,
    Command70 = 70,
    Command71 = 71,
    Command72 = 72,
    Command73 = 73,
    Command74 = 74,
    Command75 = 75,
    Command76 = 76,
    Command77 = 77,
    Command78 = 78,
    Command79 = 79,
    Command80 = 80,
    Command81 = 81,
    Command82 = 82,
    Command83 = 83,
    Command84 = 84,
    Command85 = 85,
    Command86 = 86,
    Command87 = 87,
    Command88 = 88,
    Command89 = 89,
    Command90 = 90,
    Command91 = 91,
    Command92 = 92,
    Command93 = 93,
    Command94 = 94,
    Command95 = 95,
    Command96 = 96,
    Command97 = 97,
    None = 0,
    Command98 = 98,
    Command99 = 99,
    Command100 = 100,
    Command101 = 101,
    Command102 = 102,
    Command103 = 103,
    Command104 = 104,
    Command105 = 105,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ViewKind : int
{
    View0 = 0,
    View1 = 1,
    View2 = 2,
    View3 = 3,
    View4 = 4,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum ColumnType : int
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    Type7 = 7,
}

internal enum RoundingMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode3 = 3,
}

internal enum SizeUnit : byte
{
    Unit4 = 4,
    Unit3 = 3,
    Unit2 = 2,
    Unit0 = 0,
    Unit5 = 5,
    Undefined = 255,
    Unit1 = 1,
}

[Flags]
internal enum ExtendedFlags : int
{
    None = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 4,
    Option4 = 8,
    Option5 = 16,
    Option6 = 32,
    Option7 = 64,
    Option8 = 128,
    Option9 = 256,
    Option10 = 512,
    Option11 = 1024,
    Option12 = 2048,
    Option13 = 4096,
    Option14 = 8192,
}

internal enum BitSet : int
{
    None = 0,
    Bit1 = 1,
    Bit2 = 2,
    Bit3 = 4,
}

internal enum ShapeKind : byte
{
    Shape0 = 0,
    Shape1 = 1,
    Shape2 = 2,
    Shape3 = 3,
    // Where a vCard line's value is (ContentLine, VCardPhoto): names and order of the named twin
    // RenvoNex.Implementation.Parsing.vCard.VCardValueLocation { INLINE, URL, CID, URI } (byte, as here).
    Inline = Shape0,
    Url = Shape1,
    ContentId = Shape2,
    Uri = Shape3,
}

internal enum SlotIndex : int
{
    Slot0 = 0,
    Slot1 = 1,
    Slot2 = 2,
    Slot3 = 3,
    Slot4 = 4,
    Slot5 = 5,
    Slot6 = 6,
    Slot7 = 7,
    Slot8 = 8,
    Slot9 = 9,
    Slot10 = 10,
    Slot11 = 11,
    Slot12 = 12,
    Slot13 = 13,
    Slot14 = 14,
    Slot15 = 15,
    Slot16 = 16,
    Slot17 = 17,
    Slot18 = 18,
    Slot19 = 19,
    Slot20 = 20,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IncludeInSchema = false)]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum RecordKind2 : int
{
    Record0 = 0,
    Record1 = 1,
    Record2 = 2,
    Record3 = 3,
    Record4 = 4,
}

internal enum SingleOption : int
{
    Default = 0,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("xsd", "2.0.50727.42")]
internal enum StepKind : int
{
    Step0 = 0,
    Step1 = 1,
    Step2 = 2,
    Step3 = 3,
    Step4 = 4,
    Step5 = 5,
    Step6 = 6,
    Step7 = 7,
    Step8 = 8,
    Step9 = 9,
    Step10 = 10,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum MonthOfYear : int
{
    January = 0,
    February = 1,
    March = 2,
    April = 3,
    May = 4,
    June = 5,
    July = 6,
    August = 7,
    September = 8,
    October = 9,
    November = 10,
    December = 11,
}

internal enum AlertKind : int
{
    Int16 = 2,
    Int32 = 3,
    Error = 10,
    Boolean = 11,
    Object = 13,
    Int64 = 20,
    String8 = 30,
    Unicode = 31,
    SystemTime = 64,
    Guid = 72,
    Restriction = 253,
    RuleAction = 254,
    Binary = 258,
    MultiValue = 4096,
    MultiString8 = 4126,
    MultiUnicode = 4127,
    MultiBinary = 4354,
    Double = 5,
    // The names DataTypeResolver gives the web-service data types; numbers from the named twins (FieldKind Float/Currency,
    // MapiPropertyMapper PT_FLOAT/PT_SYSTIME/PT_CURRENCY/PT_STRING8 for the same type names).
    Single = 4,
    Currency = 6,
    FileTime = SystemTime,
    String = String8,
}

internal enum LevelCode2 : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
    Level3 = 3,
    Level4 = 4,
    Level5 = 5,
    Level6 = 6,
    Level7 = 7,
}

[Flags]
internal enum SearchFlags : int
{
    Flag16 = 16,
    None = 0,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag1 = 1,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
// The web-service DayOfWeekType (types.xsd: Sunday ... Saturday, Day, Weekday, WeekendDay, in that order); the member names are
// the XML values. CalendarDayBuilder's switch lists the cases in this order.
internal enum TierKind : int
{
    Sunday = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6,
    Day = 7,
    Weekday = 8,
    WeekendDay = 9,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum PairMode : int
{
    Mode0 = 0,
    Mode1 = 1,
}

internal enum InverseFlag : int
{
    Set = 1,
    Cleared = 0,
}

[Flags]
internal enum ScopeFlags : int
{
    None = 0,
    Scope1 = 1,
    Scope2 = 2,
}

internal enum RangeIndex : int
{
    Range0 = 0,
    Range1 = 1,
    Range2 = 2,
    Range3 = 3,
    Range4 = 4,
    Range5 = 5,
    Range6 = 6,
    Range7 = 7,
    Range8 = 8,
    Range9 = 9,
    Range10 = 10,
    Range11 = 11,
    Range12 = 12,
    Range13 = 13,
    Range14 = 14,
    Range15 = 15,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum GroupCode : int
{
    Group0 = 0,
    Group1 = 1,
    Group2 = 2,
    Group3 = 3,
    Group4 = 4,
    Group5 = 5,
    Group6 = 6,
    Group7 = 7,
    Group8 = 8,
    Group9 = 9,
    Group10 = 10,
    Group11 = 11,
    Group12 = 12,
    Group13 = 13,
    Group14 = 14,
    Group15 = 15,
    Group16 = 16,
    Group17 = 17,
    Group18 = 18,
    Group19 = 19,
    Group20 = 20,
    Group21 = 21,
    Group22 = 22,
    Group23 = 23,
    Group24 = 24,
    Group25 = 25,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[Flags]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal enum LayoutFlags : int
{
    Layout1 = 1,
    Layout2 = 2,
    Layout3 = 4,
    Layout4 = 8,
    Layout5 = 16,
    Layout6 = 32,
}

internal enum LevelChoice : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum PhaseKind : int
{
    Phase0 = 0,
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3,
    Phase4 = 4,
    Phase5 = 5,
}

internal enum ToggleState : int
{
    State0 = 0,
    State1 = 1,
}

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("wsdl", "2.0.50727.42")]
internal enum ThreeLevel : int
{
    Level0 = 0,
    Level1 = 1,
    Level2 = 2,
}

internal enum OnOff : int
{
    Off = 0,
    On = 1,
}

internal enum RetryPolicy : int
{
    Policy0 = 0,
    Policy1 = 1,
    Policy2 = 2,
    Policy3 = 3,
    // Severity of a header-check record (MimePartParser, IndexedRecord), ascending.
    Warning = Policy1,
    Error = Policy2,
    Critical = Policy3,
}

internal enum ProgressStage : int
{
    Stage0 = 0,
    Stage1 = 1,
    Stage2 = 2,
    Stage3 = 3,
    Stage4 = 4,
    Stage5 = 5,
}
