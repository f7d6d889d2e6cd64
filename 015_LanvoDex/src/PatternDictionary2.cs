/// <summary>
/// Decodes a halftone region: after its flags, grid size, grid origin and step vector, it takes a
/// pattern collection from a referenced segment, decodes gray-scale bit planes into one pattern
/// index per grid cell, and draws each chosen pattern into a region bitmap. Depending on the
/// constructor flag, the region is then either combined into the page image or stored as a new
/// segment.
/// </summary>
internal class PatternDictionary2 : RegionSegmentBase {private spr3376 flags;
private ChecksumCalculator checksum;
private bool immediate;
internal PatternDictionary2(Jbig2Decoder pathTree, bool nonZeroWinding):base(pathTree)
{flags=new spr3376();
checksum=new ChecksumCalculator();
immediate=nonZeroWinding;
}
/// <summary>
/// Values are read in stream order; moving a read shifts every later value.
/// </summary>
public override void __n5feceb66ffc86f38d952786c()
{base.__n5feceb66ffc86f38d952786c();
ReadFlags();
short[] rasterParams = new short[4];
Source.ReadShorts(rasterParams);
int width = checksum.oxe(rasterParams);
rasterParams = new short[4];
Source.ReadShorts(rasterParams);
int height = checksum.oxe(rasterParams);
rasterParams = new short[4];
Source.ReadShorts(rasterParams);
int xx2p4 = checksum.oxe(rasterParams);
rasterParams = new short[4];
Source.ReadShorts(rasterParams);
int yy2p4 = checksum.oxe(rasterParams);
rasterParams = new short[2];
Source.ReadShorts(rasterParams);
int vectorX = checksum.oxf(rasterParams);
rasterParams = new short[2];
Source.ReadShorts(rasterParams);
int vectorY = checksum.oxf(rasterParams);
// Rejects sizes whose cell count overflows int, such as 50000 by 50000, since the gray array holds
// one entry per cell.
if(width<0 || height<0 || (long)width*height>int.MaxValue)throw new System.InvalidOperationException("Invalid halftone grid size.");
int[] processors = Primary.mkp();
ReaderBase pointsTree = Source.GetRegionSegment(processors[0]);
SegmentBuilder points = (SegmentBuilder)pointsTree;
int bitFlagsSize = 0;
// Counts the bit planes needed to index every pattern: 5 patterns give 3.
int vert = 1;
while(vert < points.SegmentCount())
{bitFlagsSize++;
vert <<= 1;
}
ByteImage bitPlane = points.GetSegments()[0];
int patternWidth = bitPlane.ajkm();
int patternHeight = bitPlane.ajkn();
bool mmr = flags.GetFlagValue("UniformPattern")!=0;
int templateId = flags.GetFlagValue("UniformPattern");
if(!mmr)
{Buffer.zcq(templateId, (LockInfo)null);
Buffer.zcr();
}
int defaultPixel = flags.GetFlagValue("");
ByteImage region = new ByteImage(owt, owu, Buffer, Cursor, Table);
region.ajkn(defaultPixel);
bool enableSkip = flags.GetFlagValue("")!=0;
ByteImage skip = null;
// Marks cells whose pattern would fall wholly outside the region; grid coordinates carry 8
// fractional bits, hence the shifts.
if(enableSkip)
{skip = new ByteImage(width, height, Buffer, Cursor, Table);
skip.ajkn(0);
for(int row=0; row<height; row++)
{for(int col=0; col<width; col++)
{int x = xx2p4+row*vectorY+col*vectorX;
int y = yy2p4+row*vectorX-col*vectorY;
if(((x+patternWidth)>>8)<=0 || (x>>8)>=owt || ((y+patternHeight)>>8)<=0 || (y>>8)>=owu)skip.ajkn(row, col, 1);
}
}
}
int[] grayValues = new int[width*height];
short[] atX = new short[4];
short[] atY = new short[4];
if(templateId<=1)atX[0]=3;
else atX[0]=2;
atY[0]=-1;
atX[1]=-3;
atY[1]=-1;
atX[2]=2;
atY[2]=-2;
atX[3]=-2;
atY[3]=-2;
// Planes come most significant first; XOR with the previous low bit turns Gray code into binary,
// so bits 1 then 1 give 2.
for(int plane=bitFlagsSize-1; plane>=0; plane--)
{ByteImage planeImage = new ByteImage(width, height, Buffer, Cursor, Table);
planeImage.ajkn(mmr, templateId, false, enableSkip, skip, atX, atY, -1);
int idx = 0;
for(int row=0; row<height; row++)
{for(int col=0; col<width; col++)
{int bit = planeImage.ajko(col, row) ^ (grayValues[idx] & 1);
grayValues[idx] = (grayValues[idx]<<1) | bit;
idx++;
}
}
}
int combinationOperator = flags.GetFlagValue("");
int cell = 0;
for(int row=0; row<height; row++)
{int x = xx2p4+row*vectorY;
int y = yy2p4+row*vectorX;
for(int col=0; col<width; col++)
{if(!(enableSkip && skip.ajko(row, col)==1))
{int patternIndex = grayValues[cell];
int patternCount = points.SegmentCount();
// Out-of-range indices are clamped to the first or last pattern.
if(patternIndex>=patternCount)patternIndex = patternCount-1;
if(patternIndex<0)patternIndex = 0;
ByteImage pattern = points.GetSegments()[patternIndex];
region.ajkn(pattern, x>>8, y>>8, combinationOperator);
}
// Each column steps x by vectorX and y by minus vectorY, matching the skip test above.
x += vectorX;
y -= vectorY;
cell++;
}
}
if(immediate)
{StreamHeader2 header = Source.GetPageSegment(Primary.mkq());
ByteImage pageImage = header.Segment();
int pageOperator = owx.GetFlagValue("");
pageImage.ajkn(region, owv, oww, pageOperator);
}
else
{region.ajkl = Primary.mkk();
Source.AddSegment(region);
}
}
private void ReadFlags()
{short flagBits = Source.ReadShort();
flags.setFlags(flagBits);
}
}
