/*
 * Reads from a stream through a zlib codec, compressing what is read when built with one argument
 * and decompressing with the given window bits when built with two. ReadBlock refills the shared
 * 512-byte buffer from the source whenever the codec has used up its input, then runs the codec
 * straight into the caller's array. Once the source reports end of input, endOfInput stays set,
 * and a call that then yields no bytes returns -1. flushMode is passed to every codec call and is
 * read and set through GetBufferOffset and SetBufferOffset.
 */
using System.IO;





internal class BufferedBinaryReader : BinaryReader

{



protected int  flushMode ;



protected  byte [ ] buffer ;



protected ZlibStream zlib = new ZlibStream(  ) ;



protected int BufferSize = 512;



protected  byte [ ] singleByte = new  byte [ 1 ] ;



protected  bool inflate ;



internal Stream sourceStream ;



internal  bool endOfInput ;



public BufferedBinaryReader( Stream stream ) : base( stream )

{

InitializeBuffer (  ) ;

sourceStream = stream;

zlib.InitDeflateDefault (  ) ;

inflate = false;

zlib.InputBuffer = buffer;

zlib.NextInIndex = 0;

// With AvailIn at zero, the first ReadBlock fills the buffer before it runs the codec.
zlib.AvailIn = 0;

}



public BufferedBinaryReader( Stream stream ,  int windowBits ) : base( stream )

{

InitializeBuffer (  ) ;

sourceStream = stream;

zlib.InitInflateDefault( windowBits ) ;

inflate = true;

zlib.InputBuffer = buffer;

zlib.NextInIndex = 0;

zlib.AvailIn = 0;

}





public override  int Read ( )

{



if (ReadBlock (  singleByte , 0 , 1  ) == -1)

{



return  -1;



}



return singleByte[ 0] & 0xff   ;



}





public  int ReadBlock (  byte [ ] data ,  int offset ,  int count  )

{

if ( count == 0 )

{



return 0;



}



zlib.OutputBuffer = data;

zlib.NextOutIndex = offset;

zlib.AvailOut = count;



int result ;

// Repeats until the codec writes at least one byte or returns a code other than 0.
do

{

if ( zlib.AvailIn == 0 && !endOfInput )

{

zlib.NextInIndex = 0;

zlib.AvailIn = StreamHelper.abdh(  sourceStream , buffer , 0 , BufferSize  ) ;



// A return of -1 from the source read means no more data, so AvailIn is reset to zero to leave the
// codec an empty input.
if( zlib.AvailIn == -1 )

{

zlib.AvailIn = 0;

endOfInput = true;

}

}



if ( inflate )

{

result = zlib.InflateWithFlush(   flushMode  ) ;

}

else {

result = zlib.DeflateWithFlush(   flushMode  ) ;

}



if ( endOfInput && result == -5 )

{

return -1 ;

}



if ( result != 0 && result != 1 )

{

string prefix = LanvoDex.Actions.PdfNamedAction.b( "", 6 ) ;

throw new PdfParseException( prefix + LanvoDex.Actions.PdfNamedAction.b( "", 6 )+zlib.message ) ;

}



if ( endOfInput && zlib.AvailOut == count )

{

return -1 ;

}

}

while ( zlib.AvailOut == count && result == 0 ) ;



// Bytes produced, e.g. count 100 with 40 still free gives 60.
return count - zlib.AvailOut;

}



public  long ReadChunk ( long count )

{

int size = 512 ;



if ( count < size )

{

size = ( int )( count ) ;

}



byte [ ] chunk = new  byte [ size ] ;



return StreamHelper.abdh(  BaseStream , chunk , 0 , chunk.Length  ) ;

}







public  void InitializeBuffer (   )

{

flushMode = 0;



buffer = new  byte [  BufferSize  ] ;

}









public override  void Close ( )

{

sourceStream.Close (   ) ;

}



public  virtual  int GetBufferOffset ( )

{

return flushMode;

}



public  virtual  void SetBufferOffset ( int value )

{

flushMode = value;

}



public  virtual  long GetLength ( )

{

return zlib.TotalIn;

}



public  virtual  long GetTotalOut ( )

{

return zlib.TotalOut;

}



}
