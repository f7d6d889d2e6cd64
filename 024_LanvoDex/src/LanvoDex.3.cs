/// <summary>
/// Passes a page source, two flags and a color space straight to its base type, and decodes a
/// generic region segment. DecodeRegion reads a flags word, reads adaptive offsets when not in MMR
/// mode, and finds the data length, scanning for an end marker when the length is -1. It then
/// decodes into a BufferFrame that is either combined into the page bitmap or handed to hwr.
/// </summary>
internal class ColorSpaceImageSource : sprḀ
{
public ColorSpaceImageSource(PageSource source, bool firstFlag, bool secondFlag, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace ) :base ( source ,  firstFlag  , secondFlag , colorSpace )
{
}
}

internal class GenericRegionDecoder : JbigDecoderBase
{
private const int FlagNameKey = 14;

private bool immediate;

private bool unknownLength;

private LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();

public GenericRegionDecoder(sprᩱ decoder , bool isImmediate ) :base ( decoder )
{
immediate = isImmediate;
}

public  override void DecodeRegion ()
{
base.DecodeRegion();
ReadFlags();

bool mmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", FlagNameKey)) != 0;
int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", FlagNameKey));
short[] adaptiveX = new short[4];
short[] adaptiveY = new short[4];

if ( !mmr )
{
// A nonzero template reads one offset pair and template zero reads four, so the number of values
// read depends on this branch.
if ( template != 0 )
{
adaptiveX[0] = ᜅ();
adaptiveY[0] = ᜅ();
}
else
{
adaptiveX [ 0] = ᜅ();
adaptiveY [ 0] = ᜅ();
adaptiveX [ 1] = ᜅ();
adaptiveY [ 1] = ᜅ();
adaptiveX [ 2] = ᜅ();
adaptiveY [ 2] = ᜅ();
adaptiveX [ 3] = ᜅ();
adaptiveY [ 3] = ᜅ();
}
hwp.ᜀ(template, (DecodeCallback)null);
hwp.ᜅ();
}

bool typicalPrediction = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", FlagNameKey)) != 0;
int dataLength = hwn.ᜄ();

// The scan uses the marker pair 0,0 for MMR and 255,172 otherwise. For bytes 10, 255, 172 it reads
// 3 bytes, sets dataLength to 1 and rewinds 3 bytes so decoding starts at the data.
if ( dataLength == -1 )
{
unknownLength = true;

short firstMarker;
short secondMarker;
if ( mmr )
{
firstMarker = 0;
secondMarker = 0;
}
else
{
firstMarker = 255;
secondMarker = 172;
}

int bytesRead = 0;
while ( true )
{
short first = hwr.ᜉ();
bytesRead++;
if ( first != firstMarker )
{
continue;
}
short second = hwr.ᜉ();
bytesRead++;
if ( second == secondMarker )
{
break;
}
}

dataLength = bytesRead - 2;
hwr.ᜂ(-bytesRead);
}

BufferFrame bitmap = new BufferFrame(kbn, base.ᜁ, hwp, hwo, hwq);
bitmap.ᜀ(0);
bitmap.ᜀ(mmr, template, typicalPrediction, false, (BufferFrame)null, adaptiveX, adaptiveY, mmr ? 0 : dataLength - 18);

if ( immediate )
{
PageSegment page = hwr.ᜅ(hwn.ᜀ());
BufferFrame pageBitmap = page.ᜂ();
int combination = ᜄ.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", FlagNameKey));

// If the page reports -1 and ᜃ plus base.ᜁ exceeds pageBitmap.ᜀ(), the page bitmap is updated with
// that sum before the region is combined into it.
if ( page.ᜃ() == -1 && ᜃ + base.ᜁ > pageBitmap.ᜀ() )
{
pageBitmap.ᜁ(ᜃ + base.ᜁ, page.ᜁ().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", FlagNameKey)));
}

pageBitmap.ᜀ(bitmap, base.ᜂ, ᜃ, combination);
}
else
{
bitmap.ᜈ = hwn.ᜃ();
hwr.ᜀ(bitmap);
}

if ( unknownLength )
{
// Only after an unknown-length scan does the stream move 4 bytes further.
hwr.ᜂ(4);
}
}
/// <summary>
/// Must run before any GetFlagValue call, since regionFlags only holds the short read here.
/// </summary>
private void ReadFlags ()
{
short flags = hwr.ᜉ() ;
regionFlags.setFlags(flags);
}
}
