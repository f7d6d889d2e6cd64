/*
 * Document Summary Information property ids, from Category at 0x02 up to LinksDirty at 0x10.
 */
namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// enumerates the Document Summary Information properties
  /// </summary>
  internal enum PIDDSI:int {
    /// <summary>
    /// The values run 2 to 16 without gaps, and BuiltInProperty lists its 1000-series names in this
    /// same order.
    /// </summary>
    Category = 0x02,
    PresFormat = 0x03,
    ByteCount = 0x04,
    LineCount = 0x05,
    ParCount = 0x06,
    SlideCount = 0x07,
    NoteCount = 0x08,
    HiddenCount = 0x09,
    MmclipCount = 0x0A,
    Scale = 0x0B,
    HeadingPair = 0x0C,
    DocParts = 0x0D,
    Manager = 0x0E,
    Company = 0x0F,
    LinksDirty = 0x10
  }
}
