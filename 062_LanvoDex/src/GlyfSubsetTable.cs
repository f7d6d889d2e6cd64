/*
 * Builds a glyph table that keeps only the glyphs the attached source accepts, copying each kept
 * glyph's bytes from the original table into a new big-endian stream. SetSource must be called
 * first, because every member below it dereferences the source and a null source throws
 * NullReferenceException. ContainsGlyph and GetGlyph test the source's encoding before delegating
 * to the underlying table, so a rejected index reports false or null. WriteSubset walks every
 * index in order and passes the filled stream to ᜀ, which produces the final data, length and
 * checksum.
 */
using System;
using System.IO;
class GlyfSubsetTable : sprᰫ
{
private SyncedProxy source ;
/// <summary>
/// The base gets the source table's ᜥ() and zeros for its other three arguments.
/// </summary>
public GlyfSubsetTable ( sprᰫ sourceTable ) : base ( sourceTable . ᜥ ( ) , 0 , 0 , 0 )
{
}
internal void SetSource ( SyncedProxy value )
{
source = value ;
}
public override bool ContainsGlyph ( int glyphIndex )
{
if ( source . Encoding ( ) . ᜀ ( glyphIndex ) ) return ᜥ ( ) . ᜁ ( ) . ᜊ ( ) . ᜀ ( glyphIndex ) ;
return false ;
}
public override sprᴤ GetGlyph ( int glyphIndex )
{
if ( source . Encoding ( ) . ᜀ ( glyphIndex ) ) return ᜥ ( ) . ᜁ ( ) . ᜊ ( ) . ᜁ ( glyphIndex ) ;
return null ;
}
internal override void WriteSubset ( out byte [ ] data , out uint length , out uint checkSum )
{
MemoryStream stream = null ;
BigEndianReader reader ;
uint start , end ;
BigEndianWriter2 writer = null ;
byte [ ] buffer ;
int index ;
uint offset , nextOffset ;
reader = new BigEndianReader ( ᜥ ( ) . ᜀ ( ) . ᜁ ( ) ) ;
try
{
length = 0 ;
foreach ( int glyph in source . Encoding ( ) ) {
start = ᜤ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( glyph ) ;
end = ᜤ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( glyph + 1 ) ;
length += ( uint ) Math . Abs ( end - start ) ;
}
stream = new MemoryStream ( ) ;
try
{
writer = new BigEndianWriter2 ( stream , true ) ;
try
{
// The buffer is reused across glyphs and is replaced only by a larger glyph. For example, a
// 300-byte glyph allocates a 300-byte buffer that later glyphs then share.
buffer = new byte [ 256 ];
index = 0 ;
while ( true ) {
// This is the loop's only exit: once index reaches the count, the stream is turned into the
// outputs. If the count is zero, nothing is written before that.
if ( index >= ᜤ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( ) ) {
ᜀ ( writer , stream , out data , out length , out checkSum ) ;
break ;
}
// Indices that the source's encoding rejects are skipped, so their bytes are left out of the
// output.
if ( source . Encoding ( ) . ᜀ ( index ) ) {
offset = ᜤ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( index ) ;
nextOffset = ᜤ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( index + 1 ) ;
// A glyph's bytes run from its own offset to the next index's offset, read relative to
// ᜤ().ᜊ().ᜨ(). For example, offsets 100 and 160 give a 60-byte copy.
reader . Seek ( ᜤ ( ) . ᜊ ( ) . ᜨ ( ) + offset ) ;
int size = ( int ) Math . Abs ( nextOffset - offset ) ;
( ( sprᩨ ) source ) . ᜍ ( ) . ᜏ ( ) . ᜀ ( ) . ᜀ ( index ) ;
if ( buffer . Length < size ) buffer = new byte [ size ] ;
reader . ReadBytesInto ( size , buffer , 0 ) ;
writer . Write ( buffer , size ) ;
}
index ++ ;
}
}
finally
{
// Disposal runs innermost first (writer, then stream, then reader), and each finally runs even
// when an earlier step throws. ᜀ must therefore take the bytes out before the stream is disposed.
if ( writer != null ) ( ( IDisposable ) writer ) . Dispose ( ) ;
}
}
finally
{
if ( stream != null ) ( ( IDisposable ) stream ) . Dispose ( ) ;
}
}
finally
{
if ( reader != null ) ( ( IDisposable ) reader ) . Dispose ( ) ;
}
}
}
