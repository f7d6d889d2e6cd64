// The kinds of step in an encoded file path of a linked book or hyperlink (written from Hyperlink3.EncodeAddress/KindToChar).
/// <summary>
/// Each value is the character that stands for the step in the file format's virtual path (MS-XLS VirtualPath):
/// KindToChar writes the value itself. None and AnyValue are no path characters: None leaves a path without
/// directories as it is, AnyValue always encodes the path (the record/formula files name it Default).
/// </summary>
internal enum ValidationType : int
{
    AnyValue = -1,
    Default = AnyValue,
    None = 0,
    Volume = 0x01,
    SameVolume = 0x02,
    DownDirectory = 0x03,
    UpDirectory = 0x04,
    StartupDirectory = 0x06,
    AltStartupDirectory = 0x07,
    LibraryDirectory = 0x08
}
