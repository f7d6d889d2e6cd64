/*
 * Keeps an ascending list of position keys that map, through a parallel index list, to a
 * deduplicated list of RecordEntry items. It reads and writes that mapping as 512-byte pages
 * listed in a SectorTable. Load clears the lists, walks each page's OffsetList, reads the entry at
 * each stored offset, and then appends the final closing key. Save does the reverse, packing
 * entries into pages and flushing a page when the next slot would not fit. Lookups binary-search
 * the keys, so the keys must stay ascending. ShearTransform builds a shear matrix from two angles
 * in degrees.
 */
#define TRACE
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics.Layout;
using LanvoDex.Lists;
using LanvoDex.Graphics.Widget;
using LanvoDex.HtmlConverter;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Tables;
using LanvoDex.Security;
using LanvoDex.Barcode;
using LanvoDex.Widget;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.Xml;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.Local;
using LanvoDex.Xml.Paper.Word.Doc.Structures;
using LanvoDex.Xml.Schema;
internal class RecordIndex:StoreBase
{
/// <summary>
/// Ascending positions. After Load, this list holds one more element than indexList, because the
/// last element is the closing key.
/// </summary>
readonly System.Collections.ArrayList keys;
/// <summary>
/// For each key slot, this holds an index into items, and several slots can point at one item.
/// </summary>
readonly System.Collections.ArrayList indexList;
/// <summary>
/// Distinct entries, deduplicated with Equals when they are added.
/// </summary>
readonly System.Collections.ArrayList items;
readonly Document2 document;
internal MetricsReader metrics ;
internal bool isFirstAdd = true;
public RecordIndex ( Document2 owner ) : base ( )
{
metrics = new MetricsReader ( );
ajgz = new ObjectReader ( );
keys = new System . Collections . ArrayList ( );
indexList = new System . Collections . ArrayList ( );
items = new System . Collections . ArrayList ( );
document = owner ;
// Registers this index in the owner's aeef() list.
owner . aeef ( ) . Add ( this ) ;
}


[System.Runtime.CompilerServices.SpecialName]
internal System.Collections.ArrayList Keys ( )
{
return keys ;
}


[System.Runtime.CompilerServices.SpecialName]
internal System.Collections.ArrayList IndexList ( )
{
return indexList ;
}


[System.Runtime.CompilerServices.SpecialName]
internal System.Collections.ArrayList Items ( )
{
return items ;
}


internal RecordEntry GetItem ( int position )
{
// When position is not a key, BinarySearch returns the complement of the insertion point, and
// ~index - 1 picks the key below it. For example, with keys 0, 100 and 250, position 150 gives -3,
// and ~(-3) - 1 = 1, which is the run starting at 100.
int index = Keys () . BinarySearch ( position );
if ( ( index < 0 ) ) 
index = ~ index - 1;

return ( RecordEntry ) items [ ( int ) indexList [ index ] ];
}


internal RecordEntry [] GetItemsInRange ( long start , long end )
{
// first is the key at or below start. last is the exact match for end or, if there is none, the
// next key above end, and the loop stops before last.
long first = Keys () . BinarySearch ( start );
if ( ( first < 0 ) ) 
first = ~ first - 1;

long last = Keys () . BinarySearch ( end );
if ( ( last < 0 ) ) 
last = ~ last;

System.Collections.ArrayList result = new System.Collections.ArrayList ( );
for ( long i = first ; ( i < last ) ; i ++ )
{
result . Add ( items [ ( int ) indexList [ ( int ) i ] ] );
}

return ( RecordEntry [] ) result . ToArray ( typeof ( RecordEntry ) );
}


internal long [] GetIndexesInRange ( long start , long end )
{
long first = Keys () . BinarySearch ( start );
if ( ( first < 0 ) ) 
first = ~ first - 1;

long last = Keys () . BinarySearch ( end );
if ( ( last < 0 ) ) 
last = ~ last;

System.Collections.ArrayList result = new System.Collections.ArrayList ( );
// This loop includes last, so the returned keys cover both ends.
for ( long i = first ; ( i <= last ) ; i ++ )
{
result . Add ( Keys () [ ( int ) i ] );
}

return ( long [] ) result . ToArray ( typeof ( long ) );
}


private void Clear ( )
{
Keys () . Clear ( );
IndexList () . Clear ( );
this . Items () . Clear ( );
}


public System.Collections.ArrayList GetKeyList ( )
{
return Keys ( );
}


public override bool Equals2 ( object obj )
{
// Compares keys, items and index lists element by element, using this instance's counts. An object
// of any other type yields false.
RecordIndex other = obj as RecordIndex;
if ( ( other != null ) ) 
{
for ( int k = 0 ; ( k < Keys () . Count ) ; k ++ )
{
long key = ( long ) Keys () [ k ];
if ( ( ! key . Equals ( other . Keys () [ k ] ) ) ) 
return false;

}

for ( int c = 0 ; ( c < this . Items () . Count ) ; c ++ )
{
if ( ( ! this . Items () [ c ] . Equals ( other . Items () [ c ] ) ) ) 
return false;

}

for ( int d = 0 ; ( d < IndexList () . Count ) ; d ++ )
{
int index = ( int ) IndexList () [ d ];
if ( ( ! index . Equals ( other . IndexList () [ d ] ) ) ) 
return false;

}

return true;
}

return false;
}


public static short GetRecordSize ( SprmOperation operation )
{
return ( short ) ( operation . Payload () . Length + 2 );
}


public static short GetTotalSize ( RecordEntry entry )
{
// Starts at one byte and adds payload length + 2 for each operation. For example, payloads of 3
// and 1 bytes give 1 + 5 + 3 = 9.
short size = 1;
foreach ( SprmOperation operation in entry . aazj ( ) )
{
size += GetRecordSize ( operation );
}

return size;
}


internal RecordEntry GetLast ( )
{
return ( RecordEntry ) this . Items () [ this . Items () . Count - 1 ];
}


private int IndexOfOrAdd ( RecordEntry entry )
{
int index = - 1;
for ( int i = 0 ; ( i < this . Items () . Count ) ; i ++ )
{
if ( entry . Equals ( this . Items () [ i ] ) ) 
{
index = i;
break;
}

}

if ( ( index == - 1 ) ) 
index = this . Items () . Add ( entry );

return index;
}


public void SetItem ( long position , RecordEntry entry )
{
// A new position is inserted at its sorted place in both keys and indexList, which keeps the two
// lists aligned. An existing position only has its item index replaced.
int index = Keys () . BinarySearch ( position );
if ( ( index < 0 ) ) 
{
index = ~ index;
Keys () . Insert ( index , position );
IndexList () . Insert ( index , this . IndexOfOrAdd ( entry ) );
}
else 
IndexList () [ index ] = this . IndexOfOrAdd ( entry );

}


internal void SetLastKey ( long position )
{
Keys () [ Keys () . Count - 1 ] = position ;
}


public short MeasureText ( string text , string fontName )
{
// The measurement is cast to short, so a value outside that range wraps.
return ( short ) metrics . amby ( text , fontName );
}


public short MeasureFont ( FontObject font )
{
return ( short ) metrics . amby ( font );
}


public void Add2 ( RecordEntry entry , long position )
{
if ( isFirstAdd ) 
{
// The first call overwrites existing slots instead of appending. Later calls reuse an equal item
// and add a new key slot.
this . Items () [ 0 ] = entry;
Keys () [ 1 ] = position;
isFirstAdd = false;
}
else 
{
int index = this . FindItem ( entry );
if ( ( index == - 1 ) ) 
index = this . Items () . Add ( entry );

IndexList () . Add ( index );
Keys () . Add ( position );
}
}


public void Save ( StreamContext context )
{
context . wws ( ajgz );
SectorTable pageTable = new SectorTable ( 0 );
// offsets maps an item index to its byte offset within the current page's data, so an item used
// twice in one page is written once. pageIndexes records the item index for each slot.
System.Collections.Hashtable offsets = new System.Collections.Hashtable ( );
System.Collections.ArrayList pageIndexes = new System.Collections.ArrayList ( );
System.Int16 size = 0;
System.IO.MemoryStream data = new System.IO.MemoryStream ( );
OffsetList offsetList = new OffsetList ( );
for ( int g = 0 ; ( g < IndexList () . Count ) ; g ++ )
{
short itemSize = 0;
if ( ! offsets . Contains ( IndexList () [ g ] ) ) 
itemSize = GetTotalSize ( ( RecordEntry ) this . Items () [ ( int ) IndexList () [ g ] ] );

// Each slot costs 17 bytes, plus the item's size when its data is not yet in this page.
short required = 17;
if ( itemSize != 0 ) 
required += itemSize;

if ( ( ( size + required ) + 5 ) <= 511 ) 
{
if ( itemSize != 0 ) 
{
System.IO.BinaryWriter writer = new System.IO.BinaryWriter ( data );
if ( ( ( data . Position % 2 ) != 0 ) ) 
{
//insert 16-bit alignment
BinaryHelper . imm ( writer , ( short ) 0 );
}

// Data starts at an even offset because WritePage stores offsets in two-byte units.
long position = data . Position;
( ( RecordEntry ) this . Items () [ ( int ) IndexList () [ g ] ] ) . __n353767b239099863e13ca954 ( writer );
offsets [ IndexList () [ g ] ] = position;
}

offsetList . uuf () . Add ( document . aeei ( ( long ) Keys () [ g ] ) );
pageIndexes . Add ( IndexList () [ g ] );
// size is recomputed from the slot count, the data length and one byte.
size = ( short ) ( pageIndexes . Count * 17 + data . Length + 1 );
}
else 
{
//add properties to page table and save
offsetList . uuf () . Add ( document . aeei ( ( long ) Keys () [ g ] ) );
// The current key is added first as the page's closing boundary. The page is then written and all
// per-page state is reset.
WritePage ( context . wwr ( ) , pageTable , offsets , pageIndexes , data , offsetList );
pageIndexes . Clear ( );
offsets . Clear ( );
size = 0;
data = new System.IO.MemoryStream ( );
offsetList = new OffsetList ( );
// Stepping g back retries the same slot on the new page.
g -- ;
}
}

if ( size < 511 ) 
{
// The final key closes the last page.
offsetList . uuf () . Add ( document . aeei ( ( long ) Keys () [ Keys () . Count - 1 ] ) );
WritePage ( context . wwr ( ) , pageTable , offsets , pageIndexes , data , offsetList );
}

context . wws ( pageTable );
}


private static void WritePage ( System.IO.BinaryWriter writer , SectorTable pageTable , System.Collections.Hashtable offsets , System.Collections.ArrayList pageIndexes , System.IO.MemoryStream data , OffsetList offsetList )
{
long start = writer . BaseStream . Position;
offsetList . uug ( ( short ) pageIndexes . Count );
// The header is rounded up to an even size. For example, 3 slots give 55, which is padded to 56,
// and data at offset 10 is stored as (10 + 56) / 2 = 33.
int headerSize = ( pageIndexes . Count * 17 + 4 );
if ( ( headerSize % 2 != 0 ) ) 
{
headerSize ++;
}

for ( int c = 0 ; ( c < pageIndexes . Count ) ; c ++ )
{
offsetList . uue () . Add ( ( short ) ( ( ( long ) ( offsets [ pageIndexes [ c ] ] ) + headerSize ) / 2 ) );
}

offsetList . __n353767b239099863e13ca954 ( writer );
// Data follows the header, and the stream then jumps 512 bytes past the start, so each page fills
// one whole sector.
writer . BaseStream . Position = start + headerSize;
writer . Write ( data . ToArray ( ) );
writer . BaseStream . Position = start + 512;
SectorRef sector = new SectorRef ( );
// The sector number is the start offset divided by 512.
sector . aebv ( ( int ) ( start >> 9 ) );
pageTable . ilc () . Add ( sector );
// The first page adds its first key to the table, and later pages add their last key.
if ( ( pageTable . ilb () . Count != 0 ) ) 
{
pageTable . ilb () . Add ( offsetList . uuf () [ offsetList . uuf () . Count - 1 ] );
}
else 
pageTable . ilb () . Add ( offsetList . uuf () [ 0 ] );

}


internal static void TraceRecord ( SprmOperation operation )
{
int i = 8;
System.Diagnostics.Trace.WriteLine ( LanvoDex.Actions.PdfNamedAction.b ( "" , i ) + ( LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum ) operation . Sprm () . ygz ( ) );
System.Diagnostics.Trace.WriteLine ( LanvoDex.Actions.PdfNamedAction.b ( "" , i ) + BitConverter . ToString ( operation . Payload ( ) ) );
}


private int FindItem ( RecordEntry entry )
{
for ( int i = 0 ; ( i < this . Items () . Count ) ; i ++ )
{
if ( this . Items () [ i ] . Equals ( ( object ) entry ) ) 
{
return i;
}

}

return - 1;
}


internal void LoadHeader ( StreamContext context )
{
context . wwo () . BaseStream . Seek ( context . wwt () . aamx , System.IO.SeekOrigin . Begin );
RecordLoader loader = new RecordLoader ( );
loader . __n5feceb66ffc86f38d952786c ( context . wwo () );
}


public void Load ( StreamContext context )
{
// ajgz and metrics are read before the lists are cleared and rebuilt.
context . wwo () . BaseStream . Position = context . wwt () . aaof;
ajgz . __n5feceb66ffc86f38d952786c ( context . wwo ( ) );
metrics . ambx ( context );
this . Clear ( );//Clear collections

//PlexOfCps loading --> collections loading
context . wwo () . BaseStream . Seek ( context . wwt () . aamr , System.IO.SeekOrigin . Begin );
SectorTable table = new SectorTable ( context . wwt () . aams );
table . __n5feceb66ffc86f38d952786c ( context . wwo ( ) );
long lastKey = 0;
foreach ( SectorRef sector in table . ilc ( ) )
{
// The sector number times 512 gives the page's byte offset in the wwp() stream.
long pageOffset = sector . aebv () * 512;
context . wwp () . BaseStream . Position = pageOffset;
OffsetList offsetList = new OffsetList ( );
offsetList . __n5feceb66ffc86f38d952786c ( context . wwp () );
System.Collections.Hashtable loaded = new System.Collections.Hashtable ( );
// The last offset in a page is its closing key, so it has no entry.
for ( int f = 0 ; ( f < ( offsetList . uuf () . Count - 1 ) ) ; f ++ )
{
try
{
Keys () . Add ( document . aeej ( ( long ) offsetList . uuf () [ f ] ) );
}
catch ( System.ArgumentException )
{
// If aeej throws ArgumentException, the slot is skipped and neither a key nor an index is added.
continue;
}
// Offsets are stored in two-byte units, so the value is doubled and added to the page offset.
long position = pageOffset + ( ( short ) offsetList . uue () [ f ] * 2 );
//Property index
if ( loaded . ContainsKey ( position ) ) 
{
// An entry that was already read at this position in this page reuses its item index.
IndexList () . Add ( loaded [ position ] );
}
else 
{
context . wwp () . BaseStream . Position = position;
RecordEntry entry = new RecordEntry ( );
entry . __n5feceb66ffc86f38d952786c ( context . wwp () );
// Entries that equal ones from earlier pages share a single item.
int index = this . FindItem ( entry );
if ( ( index == - 1 ) ) 
index = this . Items () . Add ( entry );

loaded . Add ( position , index );
IndexList () . Add ( index );
}
}

// Only the last page's closing key survives the loop, and it is appended once after it.
lastKey = ( long ) offsetList . uuf () [ offsetList . uuf () . Count - 1 ];
}

Keys () . Add ( document . aeej ( lastKey ) );
}
}
internal class ShearTransform:Transform2
{
float shearX;
float shearY;
public ShearTransform ( float xAngle , float yAngle ) : base ( )
{
ShearXAngle ( xAngle );
ShearYAngle ( yAngle );
}


[System.Runtime.CompilerServices.SpecialName]
internal override System.Drawing.Drawing2D.Matrix CreateMatrix ( )
{
System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix ( );
// Degrees are converted to radians, and the tangent of each angle becomes the shear factor. For
// example, 45 degrees gives a factor of 1, so x shifts by the full y value.
matrix . Shear ( ( float ) System.Math . Tan ( ShearXAngle ( ) / 180 * 3.1415926535897931 ) , ( float ) System.Math . Tan ( ShearYAngle ( ) / 180 * 3.1415926535897931 ) );
return matrix;
}


[System.Runtime.CompilerServices.SpecialName]
public float ShearXAngle ( )
{
return shearX ;
}


[System.Runtime.CompilerServices.SpecialName]
public void ShearXAngle ( float value )
{
shearX = value ;
}


[System.Runtime.CompilerServices.SpecialName]
public float ShearYAngle ( )
{
return shearY ;
}


[System.Runtime.CompilerServices.SpecialName]
public void ShearYAngle ( float value )
{
shearY = value ;
}

}
