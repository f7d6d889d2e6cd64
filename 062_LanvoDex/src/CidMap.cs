using System;

using System.Collections;

using System.Collections.Generic;

using System.Reflection;

using System.Globalization;

using System.Text;

using System.IO;


/// <summary>
/// Character maps as used by CMaps (Adobe Tech Note #5014)
/// </summary>
/// <remarks>
/// CMaps are character maps that describe how the bytes of a string are mapped to character identifiers (CIDs) or unicode values.
/// The file format is described in Adobe Tech Note #5014.
/// </remarks>
internal class CidMap {
/// <summary>
/// The CMap name.
/// </summary>
private string _sName;

/// <summary>
/// Writing mode flag, true for /WMode 0.
/// </summary>
private bool _bHorizontal;
/// <summary>
/// The registry.
/// </summary>
private readonly string _sRegisty;
/// <summary>
/// The ordering.
/// </summary>
private readonly string _sOrdering;
/// <summary>
/// The supplement.
/// </summary>
private readonly int _nSupplement;
/// <summary>
/// Stores the mappings from character code to unicode.
/// </summary>
/// <remarks>The Dictionary uses an arraylist of results, so that several alternative unicode equivalents for a given cidMap entry are possible.</remarks>
internal readonly Dictionary < int, ArrayList > CodeMappings = new Dictionary < int, ArrayList > ( );
/// <summary>
/// Stores the mappings from unicode character code to cid. (only capital letters).
/// </summary>
/// <remarks>The Dictionary uses an arraylist of results, so that several alternative unicode equivalents for a given cidMap entry are possible.</remarks>
private readonly Dictionary < string, ArrayList > _decodingMapping = new Dictionary < string, ArrayList > ( );
/// <summary>
/// 'usecmap' is being processed.
/// </summary>
private bool _bUseCMap;
/// <summary>
/// The length of a CID in bytes.
/// </summary>
private int _cidByteLength;
/// <summary>
/// The characters treated as whitespace.
/// </summary>
private static string s_whitespace;
/// <summary>
/// The stream that receives the generated CMap data.
/// </summary>
private ContentStream _destination;
/// <summary>
/// 'begincidrange'
/// </summary>
private const string _beginCidRange = "begincidrange";
/// <summary>
/// 'begincodespacerange'
/// </summary>
private const string _beginCodeSpaceRange = "begincodespacerange";
/// <summary>
/// 'endcidrange'
/// </summary>
private const string _endCidRange = "endcidrange";
/// <summary>
/// 'begincidchar'
/// </summary>
private const string _beginCidChar = "begincidchar";
/// <summary>
/// 'endcidchar'
/// </summary>
private const string _endCidChar = "endcidchar";
/// <summary>
/// 'beginbfchar'
/// </summary>
private const string _beginBfChar = "beginbfchar";
/// <summary>
/// 'beginbfrange'
/// </summary>
private const string _beginBfRange = "beginbfrange";
/// <summary>
/// 'vertical'
/// </summary>
private const string _vertical = "/WMode";
/// <summary>
/// 'endbfchar'.
/// </summary>
private const string _endBfChar = "endbfchar";
/// <summary>
/// 'endbfrange'.
/// </summary>
private const string _endBfRange = "endbfrange";
/// <summary>
/// 'endcodespacerange'.
/// </summary>
private const string _endcodespacerange = "endcodespacerange";
/// <summary>
/// 'usecmap'.
/// </summary>
private const string _usecmap = "usecmap";
/// <summary>
/// '%%BeginResource:'
/// </summary>
private const string _beginResource = "%%BeginResource:";
/// <summary>
/// If true, the code space length grows with the longest value mapped.
/// </summary>
private bool _bBinary = true;
/// <summary>
/// Initializes a new instance of the <see cref="CidMap"/> class.
/// </summary>
public CidMap ( ) {
_sName = LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x1f4e3d92" , 2 );
_bHorizontal = true;
_sRegisty = LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x2eabad01" , 2 );
_sOrdering = LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x79f9b75" , 2 );
_nSupplement = 0;
}

/// <summary>
/// Initializes a new instance of the <see cref="CidMap"/> class.
/// </summary>
/// <param name="name">The CMap name.</param>
/// <param name="horizontal">The writing mode flag.</param>
/// <param name="Registry">The registry.</param>
/// <param name="Ordering">The ordering.</param>
/// <param name="supplement">The supplement.</param>
public CidMap ( string name , bool horizontal , string Registry , string Ordering , int supplement ) {
_sName = name;
_bHorizontal = horizontal;
_sRegisty = Registry;
_sOrdering = Ordering;
_nSupplement = supplement;
}

#region Constructors

public CidMap ( Stream input ) {
try {
Load ( input );
} catch ( EndOfStreamException ) {
}
}

/// <summary>
/// Loads a CMap with a fixed code space length.
/// </summary>
/// <param name="input">The CMap data.</param>
/// <param name="codeSpaceLength">The code space length.</param>
public CidMap ( Stream input , int codeSpaceLength ) : this ( input ) {
_cidByteLength = codeSpaceLength;
_bBinary = false;
}

public CidMap ( string filename ) {
Load ( filename );
}

public CidMap ( Stream input , string filename )
: this ( filename ) {
Load ( input );
}
#endregion

#region Public Properties

public ContentStream GetDestination ( ) {
return _destination;
}

public void SetDestination ( ContentStream destination ) {
_destination = destination;
}

public int GetCodeSpaceLength ( ) {
return _cidByteLength;
}

/// <summary>
/// Gets the CMap name.
/// </summary>
public string GetCMapName ( ) {
return _sName;
}

public bool IsVertical ( ) {
return _bHorizontal;
}

public string GetRegistry ( ) {
return _sRegisty;
}

public string GetOrdering ( ) {
return _sOrdering;
}

public int GetSupplement ( ) {
return _nSupplement;
}

/// <summary>
/// Gets all mapped character codes.
/// </summary>
public int [] GetCharacterCodes ( ) {
return ( int [] ) new ArrayList ( CodeMappings . Keys ) . ToArray ( typeof ( int ) );
}
#endregion

#region Public Method
/// <summary>
/// Adds a mapping between a character code and a value.
/// </summary>
/// <param name="code">The character code.</param>
/// <param name="value">The mapped value in hex.</param>
/// <param name="insertFirst">If true, the value is put before existing alternatives.</param>
public void AddMapping ( int code , string value , bool insertFirst ) {
var length = value . Length / 2;
if ( _bBinary && length > _cidByteLength ) {
_cidByteLength = length;
}

value = value . ToUpper ( );

if ( !CodeMappings . ContainsKey ( code ) ) {
CodeMappings [code] = new ArrayList ( );
}
if ( insertFirst ) {
CodeMappings [code] . Insert ( 0 , value );
} else {
CodeMappings [code] . Add ( value );
}

if ( !_decodingMapping . ContainsKey ( value ) ) {
_decodingMapping [value] = new ArrayList ( );
}
if ( insertFirst ) {
_decodingMapping [value] . Insert ( 0 , code );
} else {
_decodingMapping [value] . Add ( code );
}

if ( GetDestination ( ) != null ) {
var data = GetBytes ( );
GetDestination ( ) . SetBytes ( data );
}
}

/// <summary>
/// Clears the code mappings and loads the given CMap data.
/// </summary>
public void ParseStream ( Stream input ) {
CodeMappings . Clear ( );
Load ( input );
}

/// <summary>
/// Gets the first value mapped to the specified character code.
/// </summary>
/// <param name="charCode">The value embedded in PDF in original encoding.</param>
public string GetMappedValue ( int charCode ) {
ArrayList resultList = null;
if ( CodeMappings . TryGetValue ( charCode , out resultList ) ) {
if ( resultList != null && resultList . Count > 0 )
return ( string ) resultList [0];
}
return string . Empty;
}

/// <summary>
/// Determines whether the specified char code is mapped.
/// </summary>
/// <param name="charCode">The char code.</param>
public bool ContainsCode ( int charCode ) {
return CodeMappings . ContainsKey ( charCode );
}

public string [] GetMappedValues ( int Code ) {
ArrayList resultList;
if ( CodeMappings . TryGetValue ( Code , out resultList ) ) {
if ( resultList != null && resultList . Count > 0 ) {
return ( string [] ) resultList . ToArray ( typeof ( string ) );
}
} else {
return new [] { string . Empty };
}
return new [] { string . Empty };
}

/// <summary>
/// Parse a hexadecimal sequence and return the associated value.
/// </summary>
/// <param name="hexChar">The hex code for a character, e.g. 'a0e0'.</param>
public string GetMappedValueByHex ( string hexChar ) {
return GetMappedValue ( int . Parse ( hexChar , NumberStyles . HexNumber ) );
}

/// <summary>
/// Gets the character codes mapped to the specified value.
/// </summary>
/// <param name="hexChar">The value in hex.</param>
public int [] GetCodesByValue ( string hexChar ) {
// always make it uppercase
hexChar = hexChar . ToUpper ( );
ArrayList cid;
if ( _decodingMapping . TryGetValue ( hexChar , out cid ) ) {
return ( int [] ) cid . ToArray ( typeof ( int ) );
}
//	return blank
var retvals = new int [1];
return retvals;
}

/// <summary>
/// Gets the character codes mapped to the specified value.
/// </summary>
/// <param name="characterCode">The value.</param>
public int [] GetCodesByIntValue ( int characterCode ) {
var hexString = Convert . ToString ( characterCode , 16 ) . ToUpper ( );
return GetCodesByValue ( hexString );
}

/// <summary>
/// Generates the CMap data of this map.
/// </summary>
public byte [] GetBytes ( ) {
return BuildCMapData ( GetCMapName ( ) , IsVertical ( ) , GetRegistry ( ) , GetOrdering ( ) , GetSupplement ( ) );
}

public byte [] BuildCMapData ( string name , bool horizontal , string registry , string ordering , int supplement ) {
using ( var mem = new MemoryStream ( ) ) {
using ( var writer = new StreamWriter ( mem ) ) {
var noOfChars = 0;
var ranges = Generate ( out noOfChars );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x5d50d4a0" , 9 ) );
writer . WriteLine ( string . Empty );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x5d50d4a0" , 9 ) );
writer . WriteLine ( string . Empty );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x5d50d4a0" , 9 ) );
writer . WriteLine ( string . Empty );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x5d50d4a0" , 9 ) );
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x4245582f" , 9 ), registry ) );
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x563ae' , 0x9 )" , 9 ) , ordering ) );
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x74c7308a" , 9 ), supplement ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x5d50d4a0" , 9 ) );
writer . WriteLine ( string . Empty );
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x246c2463" , 9 ), name ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x246c2463" , 9 ) );
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x6ce7246c" , 9 ), horizontal ? 0 : 1 ) );

Generate ( writer );

writer . Flush ( );
mem . Write ( ranges , 0 , ranges . Length );

writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x746c24ab" , 9 ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x24ab24ce" , 9 ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x24abcidinit" , 9 ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x24ab24ce" , 9 ) );
writer . Flush ( );
mem . Seek ( 0 , SeekOrigin . Begin );
return mem . ToArray ( );
}
}
}
#endregion

#region Generate cmap

private CidRange [] GenerateRanges ( ) {
var min = int . MaxValue;
var max = int . MinValue;

foreach ( int i in CodeMappings . Keys ) {
min = Math . Min ( i , min );
max = Math . Max ( i , max );
}

var ranges = new ArrayList ( );
var range = new CidRange ( min , min , GetMappedValue ( min ) );
for ( var i = min + 1; i <= max; i++ ) {
if ( !CodeMappings . ContainsKey ( i ) )
continue;

var value = GetMappedValue ( i );
if ( range . IsString ( ) ) {
ranges . Add ( range );
range = new CidRange ( i , i , value );
continue;
}

var target = int . Parse ( value , NumberStyles . HexNumber );
if ( range . end + 1 != i || range . GetOffset ( ) + i != target || range . end - range . start == 255 ) {
ranges . Add ( range );
range = new CidRange ( i , i , value );
} else {
++range . end;
}
}

ranges . Add ( range );

return ( CidRange [] ) ranges . ToArray ( typeof ( CidRange ) );
}

private byte [] Generate ( out int blockCount ) {
using ( var mem = new MemoryStream ( ) ) {
using ( var writer = new StreamWriter ( mem ) ) {
var ranges = GenerateRanges ( );
blockCount = ranges . Length / 100 + 1;
var rest = ranges . Length % 100;

var cnt = 0;
for ( var blockNo = 0; blockNo < blockCount; blockNo++ ) {
var size = blockNo == blockCount - 1 ? rest : 100;
writer . Write ( size );
writer . Write ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) );
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) );
for ( var i = 0; i < size; i++ ) {
var range = ranges [cnt++];
writer . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) , range . start . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) ) , range . end . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) ) , range . value ) );
}
writer . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 9 ) );
}

writer . Flush ( );
mem . Seek ( 0 , SeekOrigin . Begin );
return mem . ToArray ( );
}
}
}

/// <summary>
/// Writes the code space range.
/// </summary>
/// <param name="Output">The Output stream.</param>
private void Generate ( StreamWriter Output ) {
var min = int . MaxValue;
var max = int . MinValue;

foreach ( var i in CodeMappings . Keys ) {
if ( GetMappedValue ( i ) . Length > 4 )
continue;
min = Math . Min ( i , min );
max = Math . Max ( i , max );
}

Output . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x636f6e64" , 6 ) );
Output . WriteLine ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x2a2f6800" , 6 ), min . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x636f6e64" , 6 ) ), max . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x636f6e64" , 6 ) ) ) );

Output . WriteLine ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "\x62656e64" , 6 ) );
}


#endregion

#region Load cmap

public static bool ResourceExists ( string ResourceName ) {
using ( var stream = OpenResource ( ResourceName ) )
return stream != null;
}

internal static Stream OpenResource ( string Name ) {
var resourceName = LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 11 );
var assembly = Assembly . GetExecutingAssembly ( );
Stream resourceStream = null;
ZipArchiveItem resourceInfo = null;
try {
resourceStream = assembly . GetManifestResourceStream ( resourceName );

// Load the manifest resource info
var manifestResourceReader = new ZipArchive ( );
manifestResourceReader . ReadFrom ( resourceStream , false );

// Find the resource
resourceInfo = manifestResourceReader . EntryMap ( ) [string . Concat ( resourceName , Name )];
} finally {
if ( resourceStream != null )
resourceStream . Dispose ( );
}

if ( resourceInfo == null )
return null;

return resourceInfo . OpenStream ( );
}

private void Load ( string Name ) {
using ( var resourceStream = OpenResource ( Name ) ) {
if ( resourceStream == null )
throw new ArgumentException ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 14 ) , Name ) );
Load ( resourceStream );
}
}

private void Load ( Stream input ) {
using ( var reader = new StreamReader ( input ) ) {
try {
var previous = string . Empty;

while ( !reader . EndOfStream ) {
var KeyOrTag = ReadToken ( reader );
int keyword;

if ( KeyOrTag != null ) {
if ( LookupTables . StringCodeTable65 == null ) {
var table = new Dictionary < string , int > ( 8 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 0 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 1 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 2 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 3 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 4 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 5 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 6 );
table . Add ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , 7 );
LookupTables . StringCodeTable65 = table;
}

if ( LookupTables . StringCodeTable65 . TryGetValue ( KeyOrTag , out keyword ) ) {
switch ( keyword ) {
case 0:
{
SkipSection ( reader );
break;
}
case 1:
{
var n = int . Parse ( previous );
LoadBfChar ( reader , n , LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) );
break;
}
case 2:
{
var n = int . Parse ( previous );
LoadBfRange ( reader , n , LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) );
break;
}
case 3:
{
var n = int . Parse ( previous );
LoadCidChar ( reader , n , LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) );
break;
}
case 4:
{
var n = int . Parse ( previous );
LoadCidRange ( reader , n , LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) );
break;
}
case 5:
{
_bUseCMap = true;
try {
Load ( previous . Trim ( ) . TrimStart ( new [] {'/'} ) );
} finally {
_bUseCMap = false;
}
break;
}
case 6:
{
var mode = ReadToken ( reader );
if ( !string . IsNullOrEmpty ( mode ) && !_bUseCMap ) {
_bHorizontal = int . Parse ( mode ) == 0;
}
break;
}
case 7:
{
var type = ReadToken ( reader );
if ( type == LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) ) {
var name = ReadToken ( reader );
_sName = name . Trim ( new [] {'(', ')'} );
}
break;
}
}
}
}

previous = KeyOrTag;
}
} catch ( Exception ex ) {
if ( reader . EndOfStream )
throw new EndOfStreamException ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 7 ) , ex );
}
}
}

private void SkipSection ( StreamReader reader ) {
}

#endregion

#region Interpret lexerdata

private void LoadBfChar ( StreamReader reader , int count , string textEnd ) {
for ( var i = 0; i < count; ++i ) {
var low = ReadHexString ( reader , '<' , '>' );
SkipWhitespaces ( reader );
var high = string . Empty;
var code = int . Parse ( low , NumberStyles . HexNumber );

if ( reader . Peek ( ) == '<' ) {
high = ReadHexString ( reader , '<' , '>' );
var first = true;
for ( var j = 0; j < high . Length; j += 4 ) {
AddMapping ( code , high . Substring ( j , Math . Min ( 4 , high . Length - j ) ) , first );
first = false;
}
} else {
high = ReadToken ( reader );
var cid = int . Parse ( high );
AddMapping ( code , cid . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 10 ) ) , true );
}
}

while ( ReadToken ( reader ) != textEnd ) {
if ( IsAtEnd ( reader ) )
break;
}
}

private void LoadCidChar ( StreamReader reader , int count , string textEnd ) {
for ( var i = 0; i < count; ++i ) {
var low = ReadHexString ( reader , '<' , '>' );
SkipWhitespaces ( reader );
var high = string . Empty;
string value;

if ( reader . Peek ( ) == '<' ) {
high = ReadHexString ( reader , '<' , '>' );
value = high;
} else {
high = ReadToken ( reader );
var cid = int . Parse ( high );
value = cid . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 17 ) );
}

var code = int . Parse ( low , NumberStyles . HexNumber );
AddMapping ( code , value , true );
}

while ( ReadToken ( reader ) != textEnd ) {
if ( IsAtEnd ( reader ) )
break;
}
}

private void LoadBfRange ( StreamReader reader , int count , string textEnd ) {
for ( var i = 0; i < count; ++i ) {
var low = ReadHexString ( reader , '<' , '>' );
var high = ReadHexString ( reader , '<' , '>' );
var start = int . Parse ( low , NumberStyles . HexNumber );
var end = int . Parse ( high , NumberStyles . HexNumber );
SkipWhitespaces ( reader );

if ( reader . Peek ( ) == '[' ) {
reader . Read ( );
for ( var code = start; code <= end; code++ ) {
var value = ReadHexString ( reader , '<' , '>' );
var first = true;
for ( var j = 0; j < value . Length; j += 4 ) {
AddMapping ( code , value . Substring ( j , Math . Min ( 4 , value . Length - j ) ) , first );
first = false;
}
}
} else if ( reader . Peek ( ) != '<' ) {
var cid = int . Parse ( ReadToken ( reader ) );
for ( var code = start; code <= end; code++ ) {
var value = code - start + cid;
AddMapping ( code , value . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 17 ) ) , true );
}
} else {
var dest = ReadHexString ( reader , '<' , '>' );
var len = dest . Length;
if ( len > 8 ) {
if ( start != end )
throw new NotImplementedException ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 17 ) );
var first = true;
for ( var j = 0; j < dest . Length; j += 4 ) {
AddMapping ( start , dest . Substring ( j , Math . Min ( 4 , dest . Length - j ) ) , first );
first = false;
}
} else {
var destCode = int . Parse ( dest , NumberStyles . HexNumber );
for ( var code = start; code <= end; code++ ) {
var intval = destCode + ( code - start );
var val = intval . ToString ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 17 ) , len ) );
var first = true;
for ( var j = 0; j < dest . Length; j += 4 ) {
AddMapping ( code , val . Substring ( j , Math . Min ( 4 , dest . Length - j ) ) , first );
first = false;
}
}
}
}
}

while ( ReadToken ( reader ) != textEnd ) {
if ( IsAtEnd ( reader ) )
break;
}
}

private void LoadCidRange ( StreamReader reader , int count , string textEnd ) {
for ( var i = 0; i < count; ++i ) {
var low = ReadHexString ( reader , '<' , '>' );
var high = ReadHexString ( reader , '<' , '>' );
var start = int . Parse ( low , NumberStyles . HexNumber );
var end = int . Parse ( high , NumberStyles . HexNumber );
SkipWhitespaces ( reader );

if ( reader . Peek ( ) == '[' ) {
reader . Read ( );
for ( var code = start; code <= end; code++ ) {
var value = ReadHexString ( reader , '<' , '>' );
AddMapping ( code , value , true );
}
} else if ( reader . Peek ( ) != '<' ) {
var cid = int . Parse ( ReadToken ( reader ) );
for ( var code = start; code <= end; code++ ) {
var value = code - start + cid;
AddMapping ( code , value . ToString ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 18 ) ) , true );
}
} else {
var dest = ReadHexString ( reader , '<' , '>' );
var len = dest . Length;
if ( len > 8 ) {
if ( start != end )
throw new NotImplementedException ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 18 ) );
AddMapping ( start , dest , true );
} else {
var destCode = int . Parse ( dest , NumberStyles . HexNumber );
for ( var code = start; code <= end; code++ ) {
var intval = destCode + ( code - start );
AddMapping ( code , intval . ToString ( string . Format ( LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 18 ) , len ) ) , true );
}
}
}
}

while ( ReadToken ( reader ) != textEnd ) {
if ( IsAtEnd ( reader ) )
break;
}
}
#endregion

#region lexer functionality

/// <summary>
/// Skip whitespaces.
/// </summary>
private void SkipWhitespaces ( StreamReader reader ) {
while ( !IsAtEnd ( reader ) ) {
if ( !IsWhitespace ( reader ) ) {
break;
}
reader . Read ( );
}
}

/// <summary>
/// Reads the text between the given delimiters.
/// </summary>
private string ReadHexString ( StreamReader reader , char start , char end ) {
while ( reader . Peek ( ) != start ) {
if ( IsAtEnd ( reader ) )
break;
reader . Read ( );
}

reader . Read ( );
SkipWhitespaces ( reader );

var hexresult = new StringBuilder ( );
while ( !IsAtEnd ( reader ) ) {
if ( IsWhitespace ( reader ) )
break;
if ( reader . Peek ( ) == end )
break;
hexresult . Append ( ( char ) reader . Read ( ) );
}

if ( !IsAtEnd ( reader ) ) {
SkipWhitespaces ( reader );
if ( !IsAtEnd ( reader ) )
reader . Read ( );
}

return hexresult . ToString ( );
}

/// <summary>
/// Reads the text up to the next whitespace, which is consumed.
/// </summary>
private string ReadToken ( StreamReader reader ) {
var result = new StringBuilder ( );

while ( !IsAtEnd ( reader ) ) {
if ( IsWhitespace ( reader ) ) {
reader . Read ( );
break;
}
result . Append ( ( char ) reader . Read ( ) );
}
return result . ToString ( );
}

public static bool IsAtEnd ( StreamReader reader ) {
return reader . EndOfStream;
}

private bool IsWhitespace ( StreamReader reader ) {
return ContainsOrdinal ( s_whitespace , new string ( ( char ) reader . Peek ( ) , 1 ) );
}

public static bool ContainsOrdinal ( string StackFrame , string IndexOf ) {
if ( string . IsNullOrEmpty ( IndexOf ) )
return false;
if ( string . IsNullOrEmpty ( StackFrame ) )
return false;
return StackFrame . IndexOf ( IndexOf , StringComparison . Ordinal ) >= 0;
}
#endregion

#region Resource handling

internal ZipArchive LoadEmbeddedCMap ( ) {
var resourceName = LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 14 );
ZipArchive manifestResourceReader = null;
var resourceStream = Assembly . GetExecutingAssembly ( ) . GetManifestResourceStream ( resourceName );

try {
// Load the manifest resource info
manifestResourceReader = new ZipArchive ( );
manifestResourceReader . ReadFrom ( resourceStream , false );
} finally {
if ( resourceStream != null ) {
resourceStream . Dispose ( );
}
}

return manifestResourceReader;
}
#endregion

static CidMap ( ) {
s_whitespace = LanvoDex.Actions.PdfNamedAction.DecryptString ( "" , 16 );
}
}
