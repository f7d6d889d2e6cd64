/*
 * Models the table tagged OS/2. It reads each field in a fixed order from a big-endian reader and,
 * when subsetting, writes the same fields back in that order. The version read first decides which
 * trailing groups exist: code-page ranges from version 1, the x-height group from version 2, and
 * optical point sizes from version 5. Reading and writing apply the same gates, so a written table
 * keeps the layout that was read. WriteSubset replaces most metrics with fixed values before
 * writing, and those values remain in the fields afterwards.
 */
using System;
using System.IO; 
#pragma warning disable 1591
class Os2Table : sprᤊ
{
public const String TableTag = "OS/2" ;
public const String TableTagLower = "os/2" ;
private ushort version ;
private short avgCharWidth ;
private ushort weightClass ;
private ushort widthClass ;
private ushort fsType ;
private short subscriptXSize ;
private short subscriptYSize ;
private short subscriptXOffset ;
private short subscriptYOffset ;
private short superscriptXSize ;
private short superscriptYSize ;
private short superscriptXOffset ;
private short superscriptYOffset ;
private short strikeoutSize ;
private short strikeoutPosition ;
private short familyClass ;
/// <summary>
/// These arrays are allocated up front so that reading fills them in place. Their lengths set how
/// much is read: 10 bytes for panose, four 32-bit values for unicodeRange and 4 bytes for vendorId.
/// </summary>
private byte [ ] panose = new byte [ 10 ] ;
private uint [ ] unicodeRange = new uint [ 4 ] ;
private byte [ ] vendorId = new byte [ 4 ] ;
private ushort fsSelection ;
private ushort firstCharIndex ;
private ushort lastCharIndex ;
private short typoAscender ;
private short typoDescender ;
private short typoLineGap ;
private ushort winAscent ;
private ushort winDescent ;
/// <summary>
/// Holds two 32-bit values, which are cleared on read when the version is 0.
/// </summary>
private uint [ ] codePageRange = new uint [ 2 ] ;
private short xHeight ;
private short capHeight ;
private ushort defaultChar ;
private ushort breakChar ;
private ushort maxContext ;
/// <summary>
/// These two are read and written only for version 5 and above; otherwise they stay zero.
/// </summary>
private ushort lowerOpticalPointSize ;
private ushort upperOpticalPointSize ;
/// <summary>
/// A table created from sprᴊ starts at version 3, so a later subset write includes the code-page
/// and x-height groups but not the optical sizes.
/// </summary>
public Os2Table ( sprᴊ font ) : base ( font )
{
version = 3 ;
}
/// <summary>
/// Passes the four values to the base unchanged; every field stays at its default until
/// ᜀ(BigEndianReader) fills it.
/// </summary>
public Os2Table ( sprᧃ font , uint checkSum , uint offset , uint length ) : base ( font , checkSum , offset , length )
{
}
public ushort Version ( )
{
return version ;
}
/// <summary>
/// Returns a new one-element array of zero on each call; nothing in it comes from the font.
/// </summary>
public int [ ] Reserved ( )
{
int [ ] values = new int [ 1 ] ;
return values ;
}
public short AvgCharWidth ( )
{
return avgCharWidth ;
}
public ushort WeightClass ( )
{
return weightClass ;
}
public ushort WidthClass ( )
{
return widthClass ;
}
public ushort FsType ( )
{
return fsType ;
}
public short SubscriptXSize ( )
{
return subscriptXSize ;
}
public short SubscriptYSize ( )
{
return subscriptYSize ;
}
public short SubscriptXOffset ( )
{
return subscriptXOffset ;
}
public short SubscriptYOffset ( )
{
return subscriptYOffset ;
}
public short SuperscriptXSize ( )
{
return superscriptXSize ;
}
public short SuperscriptYSize ( )
{
return superscriptYSize ;
}
public short SuperscriptXOffset ( )
{
return superscriptXOffset ;
}
public short SuperscriptYOffset ( )
{
return superscriptYOffset ;
}
public short StrikeoutSize ( )
{
return strikeoutSize ;
}
public short StrikeoutPosition ( )
{
return strikeoutPosition ;
}
public short FamilyClass ( )
{
return familyClass ;
}
/// <summary>
/// Panose, UnicodeRange, VendorId and CodePageRange return the live arrays, so a caller's changes
/// alter what WriteSubset writes.
/// </summary>
public byte [ ] Panose ( )
{
return panose ;
}
public uint [ ] UnicodeRange ( )
{
return unicodeRange ;
}
public byte [ ] VendorId ( )
{
return vendorId ;
}
public ushort FsSelection ( )
{
return fsSelection ;
}
public ushort FirstCharIndex ( )
{
return firstCharIndex ;
}
public ushort LastCharIndex ( )
{
return lastCharIndex ;
}
public short TypoAscender ( )
{
return typoAscender ;
}
public short TypoDescender ( )
{
return typoDescender ;
}
public short TypoLineGap ( )
{
return typoLineGap ;
}
public ushort WinAscent ( )
{
return winAscent ;
}
public ushort WinDescent ( )
{
return winDescent ;
}
public uint [ ] CodePageRange ( )
{
return codePageRange ;
}
public short XHeight ( )
{
return xHeight ;
}
public short CapHeight ( )
{
return capHeight ;
}
public ushort DefaultChar ( )
{
return defaultChar ;
}
public ushort BreakChar ( )
{
return breakChar ;
}
public ushort MaxContext ( )
{
return maxContext ;
}
/// <summary>
/// Seeks to ᜨ() and reads the fields in declaration order. This order must match WriteSubset, since
/// field positions are never recorded.
/// </summary>
internal override void ᜀ ( BigEndianReader reader )
{
reader . Seek ( ᜨ ( ) ) ;
version = reader . ᜄ ( ) ;
avgCharWidth = reader . ᜎ ( ) ;
weightClass = reader . ᜄ ( ) ;
widthClass = reader . ᜄ ( ) ;
fsType = reader . ᜄ ( ) ;
subscriptXSize = reader . ᜎ ( ) ;
subscriptYSize = reader . ᜎ ( ) ;
subscriptXOffset = reader . ᜎ ( ) ;
subscriptYOffset = reader . ᜎ ( ) ;
superscriptXSize = reader . ᜎ ( ) ;
superscriptYSize = reader . ᜎ ( ) ;
superscriptXOffset = reader . ᜎ ( ) ;
superscriptYOffset = reader . ᜎ ( ) ;
strikeoutSize = reader . ᜎ ( ) ;
strikeoutPosition = reader . ᜎ ( ) ;
familyClass = reader . ᜎ ( ) ;
reader . ReadBytesInto ( 10 , panose , 0 ) ;
unicodeRange [ 0 ] = reader . ᜑ ( ) ;
unicodeRange [ 1 ] = reader . ᜑ ( ) ;
unicodeRange [ 2 ] = reader . ᜑ ( ) ;
unicodeRange [ 3 ] = reader . ᜑ ( ) ;
reader . ReadBytesInto ( 4 , vendorId , 0 ) ;
fsSelection = reader . ᜄ ( ) ;
firstCharIndex = reader . ᜄ ( ) ;
lastCharIndex = reader . ᜄ ( ) ;
typoAscender = reader . ᜎ ( ) ;
typoDescender = reader . ᜎ ( ) ;
typoLineGap = reader . ᜎ ( ) ;
winAscent = reader . ᜄ ( ) ;
winDescent = reader . ᜄ ( ) ;
// A version-0 table ends after winDescent, so the code-page ranges are cleared rather than kept
// from an earlier read.
if ( version >= 1 ) {
codePageRange [ 0 ] = reader . ᜑ ( ) ;
codePageRange [ 1 ] = reader . ᜑ ( ) ;
}
else {
codePageRange [ 0 ] = 0 ;
codePageRange [ 1 ] = 0 ;
}
// Unlike the code-page ranges, these five fields keep their previous values when the version is
// below 2.
if ( version >= 2 ) {
xHeight = reader . ᜎ ( ) ;
capHeight = reader . ᜎ ( ) ;
defaultChar = reader . ᜄ ( ) ;
breakChar = reader . ᜄ ( ) ;
maxContext = reader . ᜄ ( ) ;
}
if ( version >= 5 ) {
lowerOpticalPointSize = reader . ᜄ ( ) ;
upperOpticalPointSize = reader . ᜄ ( ) ;
}
// The base's reading step runs only after every field here has been consumed.
base . ᜀ ( reader ) ;
}
internal override void WriteSubset ( out byte [ ] data , out uint length , out uint checkSum )
{
// When ᜣ() is false the base writes the table instead, and no field is changed.
if ( ! ᜣ ( ) ) {
base . WriteSubset ( out data , out length , out checkSum ) ;
return ;
}
MemoryStream stream = new MemoryStream ( ) ;
BigEndianWriter2 writer = new BigEndianWriter2 ( stream , true ) ;
try
{
// These assignments change the object itself, so getters return the fixed values after a subset
// write. Version is left as read and still decides which trailing groups are written.
fsSelection = 64 ;
fsType = 8 ;
capHeight = 1434 ;
familyClass = 0 ;
typoAscender = 1434 ;
typoDescender = - 410 ;
typoLineGap = 205 ;
xHeight = 1024 ;
breakChar = 32 ;
defaultChar = 0 ;
firstCharIndex = 32 ;
lastCharIndex = 64258 ;
maxContext = 0 ;
weightClass = 400 ;
widthClass = 5 ;
winAscent = 1716 ;
winDescent = 418 ;
avgCharWidth = 1072 ;
strikeoutPosition = 530 ;
strikeoutSize = 102 ;
subscriptXOffset = 0 ;
subscriptXSize = 1434 ;
subscriptYOffset = 283 ;
subscriptYSize = 1331 ;
superscriptXOffset = 0 ;
superscriptXSize = 1434 ;
superscriptYOffset = 977 ;
superscriptYSize = 1331 ;
codePageRange [ 0 ] = 536871185 ;
codePageRange [ 1 ] = 1090519040 ;
// Only the first two unicode ranges and panose bytes 0 and 2 are replaced. unicodeRange[2] and
// [3], the other panose bytes and vendorId keep their read values.
unicodeRange [ 0 ] = 2147483815 ;
unicodeRange [ 1 ] = 1342177354 ;
panose [ 0 ] = 2 ;
panose [ 2 ] = 5 ;
// Writing mirrors ᜀ field for field, with the same version gates. For example, version 3 writes
// the code-page and x-height groups and skips the optical sizes.
writer . WriteUInt16 ( version ) ;
writer . WriteInt16 ( avgCharWidth ) ;
writer . WriteUInt16 ( weightClass ) ;
writer . WriteUInt16 ( widthClass ) ;
writer . WriteUInt16 ( fsType ) ;
writer . WriteInt16 ( subscriptXSize ) ;
writer . WriteInt16 ( subscriptYSize ) ;
writer . WriteInt16 ( subscriptXOffset ) ;
writer . WriteInt16 ( subscriptYOffset ) ;
writer . WriteInt16 ( superscriptXSize ) ;
writer . WriteInt16 ( superscriptYSize ) ;
writer . WriteInt16 ( superscriptXOffset ) ;
writer . WriteInt16 ( superscriptYOffset ) ;
writer . WriteInt16 ( strikeoutSize ) ;
writer . WriteInt16 ( strikeoutPosition ) ;
writer . WriteInt16 ( familyClass ) ;
writer . Write ( panose ) ;
writer . WriteUInt32 ( unicodeRange [ 0 ] ) ;
writer . WriteUInt32 ( unicodeRange [ 1 ] ) ;
writer . WriteUInt32 ( unicodeRange [ 2 ] ) ;
writer . WriteUInt32 ( unicodeRange [ 3 ] ) ;
writer . Write ( vendorId ) ;
writer . WriteUInt16 ( fsSelection ) ;
writer . WriteUInt16 ( firstCharIndex ) ;
writer . WriteUInt16 ( lastCharIndex ) ;
writer . WriteInt16 ( typoAscender ) ;
writer . WriteInt16 ( typoDescender ) ;
writer . WriteInt16 ( typoLineGap ) ;
writer . WriteUInt16 ( winAscent ) ;
writer . WriteUInt16 ( winDescent ) ;
if ( version >= 1 ) {
writer . WriteUInt32 ( codePageRange [ 0 ] ) ;
writer . WriteUInt32 ( codePageRange [ 1 ] ) ;
}
if ( version >= 2 ) {
writer . WriteInt16 ( xHeight ) ;
writer . WriteInt16 ( capHeight ) ;
writer . WriteUInt16 ( defaultChar ) ;
writer . WriteUInt16 ( breakChar ) ;
writer . WriteUInt16 ( maxContext ) ;
}
if ( version >= 5 ) {
writer . WriteUInt16 ( lowerOpticalPointSize ) ;
writer . WriteUInt16 ( upperOpticalPointSize ) ;
}
// ᜀ turns the finished stream into data, length and checksum before the writer is disposed.
ᜀ ( writer , stream , out data , out length , out checkSum ) ;
}
finally
{
if ( writer != null ) ( ( IDisposable ) writer ) . Dispose ( ) ;
}
}
}
