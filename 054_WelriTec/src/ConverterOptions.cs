// Written from its callers (FileInformationBlock: kept by its reading constructor): the options of a .doc load, which
// the reading classes keep (named by FileInformationBlock and, out of the build, hh, SignatureVerifier.2, SprmParagraphReader,
// TableRowWriter.3, RecordList2.3, ConversionContext2 ...). No built file calls a member of it.

/// <summary>
/// The options a binary document is read with.
/// </summary>
internal class ConverterOptions
{
}
