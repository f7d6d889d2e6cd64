/// <summary>
/// Translates section formatting between sprm records and a SectionProperties attribute set, in
/// both directions. On reading, LoadSprmBytes stores the target set in the shared dlg field and
/// hands the bytes to a PropertyWriter constructed with this handler. The IPrlApplier method
/// decodes one sprm per call into dlg, and NormalizeColumns then evens out and trims the column
/// list. On writing, WriteSectionProperties emits sprms from dlg in a fixed order, with
/// WriteColumns and WritePageBorderOptions packing the composite values. Most lengths are held in
/// points and converted to or from twips (factor 20) at the record boundary, but column spacing
/// (key 2370) stays in raw twips.
/// </summary>
internal class SectionPropertyHandler:PropertyHandlerBase,IPrlApplier
{
internal SectionPropertyHandler(DocumentContext7 context)
:base(context)
{
mio=new PropertyWriter(this,null);
}internal void LoadSprmBytes(byte[]data,SectionProperties properties)
{
// dlg must point at the target set before the bytes are parsed, because every decoded sprm is
// stored into it.
dlg=properties;
mio.kuc(data);
// Runs after all sprms are applied, so it sees the final column count, spacing and page sizes
// together.
NormalizeColumns();
}private void NormalizeColumns()
{
WelriTec.Collections.ColumnCollection columns=(WelriTec.Collections.ColumnCollection)dlg.dcj(2380);

// Equal widths are computed only when key 2360 is absent or true and a column collection and
// spacing exist.
if(dlg.dcj(2360)==null||(bool)dlg.dcj(2360))
if(columns!=null)
{
object spacingValue=dlg.dcj(2370);
if(spacingValue!=null)
{
int spacing=(int)spacingValue;
// Page width and margins are stored in points, so they are scaled back to twips to match the
// spacing, which is stored unscaled.
float pageWidth=(float)dlg.dcj(2260)*20f;
float leftMargin=(float)dlg.dcj(2280)*20f;
float rightMargin=(float)dlg.dcj(2290)*20f;

// Example: a 612pt page with 72pt margins and 720-twip spacing over 2 columns gives
// (12240-1440-1440-720)/2 = 4320 twips, so each column gets 216pt width and 36pt space.
float columnWidth=(pageWidth-leftMargin-rightMargin-spacing*(columns.Count-1))/columns.Count;
for(int index=0;index<columns.Count;index++)
{
WelriTec.Column column=columns[index];
column.Space=spacing/20f;
column.Width=columnWidth/20f;
}
}
}
if(columns==null)
return;
int columnCount=1;
if(dlg.HasKey(2350))
columnCount=(int)dlg.dcj(2350);
// Surplus columns are removed from the end down to the count in key 2350; without that key only
// one column is kept.
for(int position=columns.Count-1;position>columnCount-1;position--)
{
columns.InnerList.RemoveAt(position);
}
}internal AttributeWrapper WrapAttributeSet(SectionProperties properties)
{
return new AttributeWrapper(this.dlr(properties));
}protected override void WriteSectionProperties()
{
WelriTec.Formatting.WordAttrCollection original=null;
// For changed formatting, the revision's attribute set is written in place of dlg, and the current
// set is kept in original for restoring afterwards.
if(dlg.IsChangedFormat&&!dmj())
{
original=dlg;
dlg=dlg.FormatRevision.abwg();
}
SectionProperties properties=(SectionProperties)(object)dlg;
if(properties.agwc()&&!properties.jdq(2200))
properties.agwq((int)properties.dck(2200));
this.dlx((SprmCode)12297,2030);
this.dlx((SprmCode)12302,2010);
this.dlx((SprmCode)12288,2020);
this.dlt((SprmCode)12298,2040);
this.dlt((SprmCode)12305,2050);
this.dlt((SprmCode)12313,2060);
this.dly((SprmCode)20487,2070);
this.dly((SprmCode)20488,2080);
this.dly((SprmCode)20518,2090);
this.dlw((SprmCode)12306,2100);
this.dlx((SprmCode)12307,2110);
this.dly((SprmCode)20501,2120);
dlt((SprmCode)28715,dlg.dcj(2130),8f);
dlt((SprmCode)28716,dlg.dcj(2140),8f);
dlt((SprmCode)28717,dlg.dcj(2150),8f);
dlt((SprmCode)28718,dlg.dcj(2160),8f);
this.dlr((SprmCode)36913,2170,20f);
if(dlg.jdq(2180))
dli.hxj((SprmCode)20507,(int)dlg.dck(2180)-1);
this.dlx((SprmCode)12289,2190);
this.dly((SprmCode)20508,2200);
this.dlx((SprmCode)12317,2210);
WritePageBorderOptions();
dmg((SprmCode)53812,2130);
dmg((SprmCode)53813,2140);
dmg((SprmCode)53814,2150);
dmg((SprmCode)53815,2160);
dmc((SprmCode)28730,2250);
// Width and height are swapped only for landscape pages that are taller than wide, so 612x792 in
// landscape is written as 792 by 612.
bool landscape=properties.agwu()==WelriTec.Documents.PageOrientation.Landscape;
float width=properties.agwz();
float height=properties.agxb();
float pageWidth=width;
float pageHeight=height;
if(landscape&&width<height)
{
pageWidth=height;
pageHeight=width;
}
this.dlr((SprmCode)45087,(object)pageWidth,20f);
this.dlr((SprmCode)45088,(object)pageHeight,20f);
this.dlr((SprmCode)45089,properties.dck(2280),20f);
this.dlr((SprmCode)45090,properties.dck(2290),20f);
this.dlr((SprmCode)36899,properties.dck(2300),20f);
this.dlr((SprmCode)36900,properties.dck(2310),20f);
this.dlr((SprmCode)45093,2312,20f);
dlu((SprmCode)45079,2320,20f);
dlu((SprmCode)45080,2330,20f);
this.dlx((SprmCode)12314,2340);
WriteColumns();
this.dlt((SprmCode)12294,2390);
dlu((SprmCode)36886,2400,20f);
this.dlt((SprmCode)12842,2410);
this.dmc((SprmCode)28720,2420);
dly((SprmCode)20530,2430);
this.dlz((SprmCode)20531,2440);
this.dlt((SprmCode)12840,2450);
object positionValue=dlg.dcj(2500);
if(positionValue!=null)
{
WelriTec.FootnotePosition footnotePosition=(WelriTec.FootnotePosition)positionValue;
// Any position other than the two supported values is written as bottom of page.
if(footnotePosition!=WelriTec.FootnotePosition.PrintAtBottomOfPage&&footnotePosition!=WelriTec.FootnotePosition.PrintImmediatelyBeneathText)
footnotePosition=WelriTec.FootnotePosition.PrintAtBottomOfPage;
dly((SprmCode)12347,(object)footnotePosition);
}
this.dlx((SprmCode)12348,2510);
this.dlx((SprmCode)12350,2610);
this.dly((SprmCode)20543,2520);
this.dly((SprmCode)20544,2530);
this.dly((SprmCode)20545,2620);
this.dly((SprmCode)20546,2630);
// The current set is put back into dlg only after the revision's values have been emitted.
if(original!=null)
{
dlg=original;
this.dlr((SprmCode)53827,(SprmCode)12857);
}
}bool IPrlApplier.__n5feceb66ffc86f38d952786c(SprmCode sprm,RecordKind3 kind,int length,System.IO.BinaryReader reader)
{
// Records of other kinds are reported as handled without reading any bytes.
if(kind!=(RecordKind3)4)
return true;
dlh=reader;
switch((int)sprm)
{
case 12288:dlg.SetAttr(2020,(SectionFlag)dlh.ReadByte());break;
case 12289:dlg.SetAttr(2190,(int)dlh.ReadByte());break;
case 12293:dlg.SetAttr(2360,dlh.ReadByte()==1);break;
case 12294:dlg.SetAttr(2390,dlh.ReadByte()==1);break;
case 12297:dlg.SetAttr(2030,(WelriTec.Documents.SectionBreakType)dlh.ReadByte());break;
case 12298:dlg.SetAttr(2040,dlh.ReadByte()!=0);break;
case 12302:dlg.SetAttr(2010,(WelriTec.Documents.PageNumberStyle)dlh.ReadByte());break;
// A restart also resets key 2200 to 0, but a later 20508 or 28740 sprm in the same run overwrites
// that value.
case 12305:
bool restart=dlh.ReadByte()==1;
dlg.SetAttr(2050,restart);
if(restart)
dlg.SetAttr(2200,0);
break;
// The stored flag is the inverse of the byte: 1 becomes false.
case 12306:dlg.SetAttr(2100,!(dlh.ReadByte()==1));break;
case 12307:dlg.SetAttr(2110,(WelriTec.LineNumberingRestartMode)dlh.ReadByte());break;
case 12308:break;
case 12313:dlg.SetAttr(2060,dlh.ReadByte()==1);break;
case 12314:dlg.SetAttr(2340,(WelriTec.Documents.PageAlignment)dlh.ReadByte());break;
case 12317:dlg.SetAttr(2210,(WelriTec.Documents.PageOrientation)dlh.ReadByte());break;
case 12347:dlg.SetAttr(2500,(WelriTec.FootnotePosition)dlh.ReadByte());break;
case 12348:dlg.SetAttr(2510,(WelriTec.FootnoteRestartRule)dlh.ReadByte());break;
case 12350:dlg.SetAttr(2610,(WelriTec.FootnoteRestartRule)dlh.ReadByte());break;
case 12840:dlg.SetAttr(2450,dlh.ReadByte()==1);break;
case 12842:dlg.SetAttr(2410,(dlh.ReadByte()==1));break;
case 12857:dlh.ReadByte();break;
case 20487:dlg.SetAttr(2070,(int)dlh.ReadInt16());break;
case 20488:dlg.SetAttr(2080,(int)dlh.ReadInt16());break;
case 20491:
// The count is stored off by one, so a raw 0 means one column; the column list is created only for
// more than one column.
int columnCount=dlh.ReadInt16()+1;
dlg.SetAttr(2350,columnCount);
if(columnCount>1)
{
WelriTec.Collections.ColumnCollection columns=new WelriTec.Collections.ColumnCollection(dll);
for(int i=0;i<columnCount;i++)
{
columns.Add(new WelriTec.Column(dll));
}
dlg.SetAttr(2380,columns);
}
break;
case 20501:dlg.SetAttr(2120,(int)dlh.ReadInt16());break;
// Stored plus one; WriteSectionProperties subtracts one again on the way out.
case 20507:dlg.SetAttr(2180,dlh.ReadInt16()+1);break;
case 20508:dlg.SetAttr(2200,(int)dlh.ReadInt16());break;
case 20518:dlg.SetAttr(2090,(int)dlh.ReadInt16());break;
case 20530:dlg.SetAttr(2430,(WelriTec.Documents.GridPitchType)dlh.ReadInt16());break;
case 20531:
int direction=dlh.ReadInt16();
// Only 1 and 4 have their own directions; every other value falls back to top to bottom.
if(direction==1)
dlg.SetAttr(2440,WelriTec.Documents.TextDirection.RightToLeft);
else if(direction==4)
dlg.SetAttr(2440,WelriTec.Documents.TextDirection.TopToBottomRotated);
else
dlg.SetAttr(2440,WelriTec.Documents.TextDirection.TopToBottom);
break;
case 20543:dlg.SetAttr(2520,(int)dlh.ReadInt16());break;
case 20544:dlg.SetAttr(2530,(WelriTec.FootnoteNumberFormat)dlh.ReadInt16());break;
case 20545:dlg.SetAttr(2620,(int)dlh.ReadInt16());break;
case 20546:dlg.SetAttr(2630,(WelriTec.FootnoteNumberFormat)dlh.ReadInt16());break;
case 21039:
// Bits 0-2 give the apply type, bits 3-4 a flag that is true only when zero, and bits 5-7 the
// offset origin; for example 41 gives apply type 1, flag false and offset 1.
int borderOptions=dlh.ReadUInt16();
dlg.SetAttr(2220,(WelriTec.PageBordersApplyType)(borderOptions&7));
dlg.SetAttr(2230,((borderOptions&24)>>3)==0);
dlg.SetAttr(2240,(WelriTec.PageBorderOffsetFrom)((borderOptions&224)>>5));
break;
case 28715:dmd(2130);break;
case 28716:dmd(2140);break;
case 28717:dmd(2150);break;
case 28718:dmd(2160);break;
case 28720:dlg.SetAttr(2420,dlh.ReadInt32());break;
case 28730:dlg.SetAttr(2250,dlh.ReadInt32());break;
case 28740:dlg.SetAttr(2200,dlh.ReadInt32());break;
case 36876:dlg.SetAttr(2370,(int)dlh.ReadInt16());break;
// Lengths arrive in twips and are stored in points; this sprm and 45079/45080 read unsigned
// values, the others signed.
case 36886:dlg.SetAttr(2400,dlh.ReadUInt16()/20f);break;
case 36899:dlg.SetAttr(2300,dlh.ReadInt16()/20f);break;
case 36900:dlg.SetAttr(2310,dlh.ReadInt16()/20f);break;
case 36913:dlg.SetAttr(2170,(dlh.ReadInt16()/20f));break;
case 45079:dlg.SetAttr(2320,(dlh.ReadUInt16()/20f));break;
case 45080:dlg.SetAttr(2330,(dlh.ReadUInt16()/20f));break;
case 45087:dlg.SetAttr(2260,dlh.ReadInt16()/20f);break;
case 45088:dlg.SetAttr(2270,dlh.ReadInt16()/20f);break;
case 45089:dlg.SetAttr(2280,dlh.ReadInt16()/20f);break;
case 45090:dlg.SetAttr(2290,dlh.ReadInt16()/20f);break;
case 45093:dlg.SetAttr(2312,dlh.ReadInt16()/20f);break;
case 53812:dmc(2130);break;
case 53813:dmc(2140);break;
case 53814:dmc(2150);break;
case 53815:dmc(2160);break;
// The revision marker gets a fresh SectionProperties passed to dlu.
case 53827:dlu((WelriTec.Formatting.WordAttrCollection)new SectionProperties(dll));break;
case 61955:
// A column index byte precedes the twips value; GetColumn pads the list, so index 3 on a
// one-column list adds three new columns first.
int widthColumn=dlh.ReadByte();
GetColumn(widthColumn).Width=dlh.ReadInt16()/20f;break;
case 61956:
int spaceColumn=dlh.ReadByte();
GetColumn(spaceColumn).Space=dlh.ReadInt16()/20f;break;
// Unknown sprms return false, reporting them as not applied.
default:return false;
}
return true;
}private void WriteColumns()
{
// The count is written minus one, matching the plus one on reading; nothing is written for zero.
int columnCount=((SectionProperties)(object)dlg).agxn().Count;
if(columnCount!=0)
dli.hxj((SprmCode)20491,columnCount-1);
this.dlt((SprmCode)12293,2360);
dly((SprmCode)36876,2370);
WelriTec.Collections.ColumnCollection columns=(WelriTec.Collections.ColumnCollection)dlg.dcj(2380);
if(columns==null)
return;
// Each width is written as rounded twips, so 216pt becomes 4320.
for(int index=0;index<columns.Count;index++)
{
dli.hxi((SprmCode)61955,index);
dli.Write((short)System.Math.Round(columns[index].Width*20f));
// The last column gets no space record.
if(index<columns.Count-1)
{
dli.hxi((SprmCode)61956,index);
dli.Write((short)System.Math.Round(columns[index].Space*20f));
}
}
}private void WritePageBorderOptions()
{
// The packed word is written only when jdq holds for at least one of the three keys, and then all
// three values go into it.
if(dlg.jdq(2220)||dlg.jdq(2230)||dlg.jdq(2240))
{
int applyType=(int)dlg.dck(2220);
int borderFlag=1;
if((bool)dlg.dck(2230))
borderFlag=0;
int offsetFrom=(int)dlg.dck(2240);
// Uses the same bit layout that the 21039 case decodes, with the flag written as 0 when key 2230
// is true.
int options=applyType|(borderFlag<<3)|(offsetFrom<<5);
dli.hxj((SprmCode)21039,options);
}
}private WelriTec.Collections.ColumnCollection GetColumns()
{
// Creates and stores an empty collection on first use, so later calls share the same instance.
object columns=dlg.dcj(2380);
if(columns==null)
{
columns=new WelriTec.Collections.ColumnCollection(dll);
dlg.SetAttr(2380,columns);
}
return columns as WelriTec.Collections.ColumnCollection;
}private WelriTec.Column GetColumn(int index)
{
WelriTec.Collections.ColumnCollection columns;
columns=GetColumns();

// Appends new columns until the index is valid, so columns can arrive in any order.
while(columns.Count<=index)
{
columns.Add(new WelriTec.Column(dll));
}
return columns[index];
}
}
