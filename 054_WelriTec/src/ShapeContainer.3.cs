/*
 * Reads and writes the child records of one drawing shape container: FindShapeByType locates the
 * shape record, the property table and the placement anchor, and the getters turn property-table
 * entries into background, fill and gradient settings, falling back to defaults when an entry is
 * missing. The Write and Create methods append a fixed run of child records (shape, properties,
 * anchors, client data) for backgrounds, text and picture watermarks, pictures and text boxes.
 * Property entries are changed only through SetProperty and SetPropertyBits, which add a missing
 * entry and otherwise overwrite it in place. The picture blip is held in imageBlip rather than in
 * Shapes(); WriteToStream2 writes it straight after the container, and ReadFromStream takes it
 * back from the second chunk.
 */
using System;
using System.IO;
using System.Text;

using BinaryHelper = Spire.CompoundFile.Doc.BinaryHelper;


    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Collections.Generic;

    using WelriTec;
    using WelriTec.Documents;
    using WelriTec.Core.DataStreamParser.Escher;

    using ShapeGroup2 = Spire.CompoundFile.Doc.ShapeGroup2;
    using BlipRecordBase = Spire.CompoundFile.Doc.BlipRecordBase;
    using PictureShape2 = Spire.CompoundFile.Doc.PictureShape2;
    using PictureBlipRecord = Spire.CompoundFile.Doc.PictureBlipRecord;
    using RecordHeader2 = Spire.CompoundFile.Doc.RecordHeader2;
    using ChunkIndex = Spire.CompoundFile.Doc.ChunkIndex;
    using ItemFlags = Spire.CompoundFile.Doc.ItemFlags;
    using ChunkList = Spire.CompoundFile.Doc.ChunkList;
    using ImageData  = Spire.CompoundFile.Doc.ImageData;
    using DrawingDataRecord = Spire.CompoundFile.Doc.DrawingDataRecord;
    using ShapeAnchorRecord = Spire.CompoundFile.Doc.ShapeAnchorRecord;
    using BitmapBlipRecord = Spire.CompoundFile.Doc.BitmapBlipRecord;
    using ImageData2 = Spire.CompoundFile.Doc.ImageData2;
    using IndexedColor = Spire.CompoundFile.Doc.IndexedColor;
    using ShapeRecord = Spire.CompoundFile.Doc.ShapeRecord;
    using ClientAnchorRecord  = Spire.CompoundFile.Doc.ClientAnchorRecord ;
    using ClientDataPayload = Spire.CompoundFile.Doc.ClientDataPayload;
    using DrawingGroupRecord2 = Spire.CompoundFile.Doc.DrawingGroupRecord2;
    using WatermarkSettings = Spire.CompoundFile.Doc.WatermarkSettings;
    using DocumentDrawings = Spire.CompoundFile.Doc.DocumentDrawings;
    using CompressibleRecord = Spire.CompoundFile.Doc.CompressibleRecord;
    using ByteBlobEntry = Spire.CompoundFile.Doc.ByteBlobEntry;
    using PropertyShape  = Spire.CompoundFile.Doc.PropertyShape ;

/// <summary>
/// Drawing shape container class.
/// </summary>
internal partial class ShapeContainer:ShapeGroup2
{

     /// <summary>
     /// Returns the picture blip held beside the child list; null until a write method,
     /// SetImageBlip, ReadFromStream or Clone has set it.
     /// </summary>
     internal	PictureBlipRecord  GetImageBlip()
	{

	    return imageBlip;
	}
    internal	void    SetImageBlip(PictureBlipRecord A_0)
	{

	    imageBlip = A_0;
	    
	}	
    /// <summary>
    /// Returns -1 when the property table has no primary property. Otherwise it returns the stored
    /// unsigned value cast to int.
    /// </summary>
    internal	int     GetPrimaryPropertyValue()
	{
	    if(GetOptionsRecord().GetPrimaryProperty() != null)
		return (int)GetOptionsRecord().GetPrimaryProperty().GetValue();
	    else
		return -1;
	}
    internal	void    SetPrimaryPropertyValue(int A_0)
	{
	     GetOptionsRecord().GetPrimaryProperty().SetValue((uint)A_0);
	}

    /// <summary>
    /// Returns null when the container holds no ShapeRecord child. WritePicture and
    /// WriteTextBoxShape call this only after they have added one.
    /// </summary>
    internal	ShapeRecord   GetShapeRecord()
	{

	    return this.FindShapeByType(typeof(ShapeRecord)) as ShapeRecord;
	}
    internal	void    SetShapeRecord(ShapeRecord A_0)
	{
		ShapeRecord _oEscher=(ShapeRecord)this.FindShapeByType(typeof(ShapeRecord));
	    
	}

    /// <summary>
    /// Every property read and write in this class goes through this lookup. A null result makes
    /// the getters return their defaults, while most write paths expect a table to exist.
    /// </summary>
    internal	PropertyShape  GetOptionsRecord()
	{
	    return this.FindShapeByType(typeof(PropertyShape)) as PropertyShape;
	}
    internal	int     GetSecondaryPropertyValue()
	{
	    if(GetOptionsRecord().GetSecondaryProperty() != null)
		return (int)GetOptionsRecord().GetSecondaryProperty().GetValue();
	    else
		return -1;
	}
    /// <summary>
    /// Overwrites the existing entry 128 and never creates it. It throws ArgumentNullException when
    /// there is no property table, and ArgumentException when the lookup gives no ItemFlags entry.
    /// </summary>
    internal	void    SetBlipFillIndex(int A_0)
	{
	    if(GetOptionsRecord() == null)
		throw new ArgumentNullException("OPT property is null");
	    ItemFlags sp=GetOptionsRecord().GetProperties()[128] as ItemFlags;
	    if(sp == null)
		throw new ArgumentException("OPT doesnt contain this property");
	    sp.SetValue((uint)A_0);

	}

    internal	ShapeAnchorRecord   GetPlacementRecord()
	{
	    return this.FindShapeByType(typeof(ShapeAnchorRecord)) as ShapeAnchorRecord;
	}

    internal	bool    GetIsBackgroundFilled()
	{
	    
	    return backgroundFilled;
	}
    internal	void    SetIsBackgroundFilled(bool A_0)
	{
	    backgroundFilled = A_0;
	}

    /// <summary>
    /// Creates an empty container tagged with the msofbtSpContainer record type. Children are added
    /// later by the Write and Create methods.
    /// </summary>
    internal		ShapeContainer(WelriTec.Document A_0):base(WelriTec.Core.Escher.MSOFBT.msofbtSpContainer,A_0)
    {
    }
    /// <summary>
    /// uint.MaxValue is the "not present" sentinel that every caller below tests for. It is
    /// returned directly when there is no property table.
    /// </summary>
    public	uint GetPropertyRawValue(int A_0)
    {
        PropertyShape sa=GetOptionsRecord();
        if(sa != null)
		return sa.GetPropertyValue(A_0);
        else
		return uint.MaxValue;
    }

    /// <summary>
    /// Returns null when there is no property table; otherwise returns whatever complex data the
    /// table holds for id A_0.
    /// </summary>
    public	byte[] GetPropertyBytes(int A_0)
    {
        PropertyShape sa = GetOptionsRecord();
	if(sa != null)
		return sa.GetComplexData(A_0);
	else
		return null;
    }

    /// <summary>
    /// A missing entry 447 counts as filled. When the entry is present, only the bit with value 16
    /// decides the result: 0x100010 gives true, while 0x100000 (the value CreateBackgroundShape
    /// writes) gives false.
    /// </summary>
    internal    bool HasBackgroundFill()
    {
	if(GetOptionsRecord() == null)
	    return false;
	if(GetOptionsRecord().GetProperties().ContainsKey(447))
	{
	    uint sa=GetPropertyRawValue(447);
	    if(sa == uint.MaxValue)
		return false;
	    if((sa & 16) == 16)
		return true;
	    else
		return false;
	}
	else
	    return true;
    }
    /// <summary>
    /// Property 384 is cast straight to the enum, and solid fill is assumed when it is absent.
    /// </summary>
    internal BackgroundFillType  GetBackgroundFillType()
    {
	uint sa=GetPropertyRawValue(384);
	if(sa != uint.MaxValue)
	    return (BackgroundFillType)sa;
	else
	    return BackgroundFillType.msofillSolid;
    }

    /// <summary>
    /// Unlike GetBackgroundFillType, a missing 384 means NoBackground here, not solid.
    /// </summary>
    internal BackgroundType GetBackgroundType()
    {
	BackgroundFillType fillType;
	
	uint sa=GetPropertyRawValue(384);
	if(sa != uint.MaxValue)
	    fillType=(BackgroundFillType)sa;
	else
	    return BackgroundType.NoBackground;
	// Only pattern, texture and picture have their own cases, so every other fill value, solid
	// included, reports Gradient.
	switch(fillType)
	{
	    case BackgroundFillType.msofillPattern: return BackgroundType.NoBackground;
	    case BackgroundFillType.msofillTexture: return BackgroundType.Texture;
	    case BackgroundFillType.msofillPicture: return BackgroundType.Picture;
	    default: return BackgroundType.Gradient;
	}	
    }

    /// <summary>
    /// Property 390 is a 1-based index into the blip store, as written by WriteBackground. An index
    /// of 3 with two stored blips gives 2 &gt;= 2 and returns null, and an index of 0 wraps to
    /// uint.MaxValue under sa-1 and also fails the check.
    /// </summary>
    internal ImageData2 LoadBackgroundImage(DocumentDrawings A_0)
    {
	uint sa=GetPropertyRawValue(390);
	if(sa == uint.MaxValue)
	    return null;
	if((sa-1) >= A_0.DrawingGroup.GetBlipStore().Shapes().Count)
	    return null;
	PictureBlipRecord s=(PictureBlipRecord)A_0.DrawingGroup.GetBlipStore().Shapes()[(int)sa-1];
	if(s.GetBlip() == null)
	    return null;
	// Any exception while decoding the blip data is swallowed and reported as no image.
	try
	{
	    return s.GetBlip().GetFormatData();
	}
	catch
	{
	    return null;
	}
    }

    /// <summary>
    /// Uses the same 1-based lookup through property 390 as LoadBackgroundImage but returns the raw
    /// blob bytes. Every failure path returns null.
    /// </summary>
    internal byte[] LoadBackgroundImageBytes(DocumentDrawings A_0)
    {
	uint sa=GetPropertyRawValue(390);
	byte[] sa1=null;
	if(sa == uint.MaxValue)
	    return sa1;
	if((sa-1) >= A_0.DrawingGroup.GetBlipStore().Shapes().Count)
	    return sa1;
	PictureBlipRecord s=(PictureBlipRecord)A_0.DrawingGroup.GetBlipStore().Shapes()[(int)sa-1];
	if(s.GetBlip() == null)
	    return sa1;
	try
	{
	    sa1=s.GetBlip().GetBlobData();
	}
	catch
	{
	    return sa1;
	}
	return sa1;
    }

    /// <summary>
    /// true reads the second colour (387), false the first (385). A missing entry gives White,
    /// matching WriteGradientFill, which leaves white colours unwritten.
    /// </summary>
    internal Color	GetBackgroundColor(bool A_0)
    {
	uint sa=GetPropertyRawValue((A_0)?387:385);
	if(sa==uint.MaxValue)
	    return Color.White;
	Color s=IndexedColor.FromUint(sa);
	return s;
    }

    /// <summary>
    /// The two shade fill types decide the style on their own. Otherwise property 395 is compared
    /// against the three values WriteShadeAngle writes, and anything else, absence included, reads
    /// as Horizontal, the style WriteShadeAngle does not store.
    /// </summary>
    internal	GradientShadingStyle ConvertToGradientStyle(BackgroundFillType A_0)
    {
	uint sa=GetPropertyRawValue(395);
	switch(A_0)
	{
	    case BackgroundFillType.msofillShadeCenter: return GradientShadingStyle.FromCorner;
	    case BackgroundFillType.msofillShadeShape: return GradientShadingStyle.FromCenter;
	}
	if(sa == 4289069056)
	    return GradientShadingStyle.Vertical;
	if(sa == 4286119936)
	    return GradientShadingStyle.DiagonalUp;
	if(sa == 4292018176)
	    return GradientShadingStyle.DiagonalDown;
	return GradientShadingStyle.Horizontal;
    }
    /// <summary>
    /// Corner styles read the variant from 397 and 400 in GetCornerVariant. Other styles test 396
    /// against what WriteFillFocus writes: 50 gives Middle, 4294967246 gives Out and 100 falls to
    /// Up. ShadingDown is never stored, so a missing entry (uint.MaxValue) reads back as Down.
    /// </summary>
    internal	GradientShadingVariant GetGradientVariant(GradientShadingStyle A_0)
    {
	uint    sa=GetPropertyRawValue(396);
	if(A_0 == GradientShadingStyle.FromCorner)
	    return GetCornerVariant();
	if(sa == 50)
	    return GradientShadingVariant.ShadingMiddle;
	if(sa == 4294967246)
	    return GradientShadingVariant.ShadingOut;
	if(sa == uint.MaxValue)
	    return GradientShadingVariant.ShadingDown;
	return GradientShadingVariant.ShadingUp;	
    }

    /// <summary>
    /// Appends a rectangle shape marked as the background with shape id 0x401, a five-entry
    /// property table, an anchor and a client-data record, in that order. Calling it again appends
    /// another set instead of replacing the first. It returns this so the call can be chained.
    /// </summary>
    internal ShapeContainer CreateBackgroundShape()
    {
	ShapeRecord    iso=new ShapeRecord(OwnerDocument);
	iso.SetShapeType(EscherShapeType.msosptRectangle);
	iso.SetHasAnchor(true);
	iso.SetHasShapeType(true);
	iso.SetIsBackground(true);
	iso.SetShapeId(0x401);
	
	PropertyShape  oopt=new PropertyShape(OwnerDocument);	    
	oopt.GetProperties().AddChunk(new ItemFlags(447,false,(uint)1048576));
	oopt.GetProperties().AddChunk(new ItemFlags(459,false,(uint)0));
	oopt.GetProperties().AddChunk(new ItemFlags(511,false,(uint)524288));
    
	    
	oopt.GetProperties().AddChunk(new ItemFlags(772,false,(uint)9));
	oopt.GetProperties().AddChunk(new ItemFlags(831,false,(uint)65537));
	// The table's header instance is set to its entry count, 5 here. Every builder in this class
	// does this after its last AddChunk.
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	
	ClientDataPayload   oso=new ClientDataPayload(OwnerDocument);
	oso.Payload(new byte[]{1,0,0,0});
	
	ShapeAnchorRecord   oca=new ShapeAnchorRecord(OwnerDocument);
	oca.SetPrimaryFlags((uint)(0x600040));   
	
	Shapes().Add(iso);
	Shapes().Add(oopt);
	Shapes().Add(oca);
	Shapes().Add(oso);
	return this;
    }

    /// <summary>
    /// Needs an existing property table. NoBackground returns before the document's drawings are
    /// created or touched.
    /// </summary>
    internal void WriteBackground(WelriTec.Document A_0,WelriTec.Background A_1)
    {
	DocumentDrawings oes = null;
	WelriTec.Documents.BackgroundType bt=A_1.Type;
	if(bt == WelriTec.Documents.BackgroundType.NoBackground)
	    return;
	// EnsureDrawings may replace A_0.Escher, so the reference is read only after it runs.
	EnsureDrawings(A_0);
	oes=A_0.Escher;
	bt=A_1.Type;
	switch(bt)
	{
	    case WelriTec.Documents.BackgroundType.Gradient:	this.WriteGradientFill(A_1.Gradient);break;
	    case WelriTec.Documents.BackgroundType.Picture:
	    // A picture or texture background with neither bytes nor an image writes no blip, but
	    // still reaches the 447 update below.
	    case WelriTec.Documents.BackgroundType.Texture: if(A_1.ImageBytes == null && A_1.Picture == null)
							    {
								break;
							    }
							    imageBlip=new PictureBlipRecord(OwnerDocument);
							    imageBlip.SetBlip(A_1.ImageRecord);
							    // Entries 390 and 384 are removed so WriteBackgroundPicture adds
							    // them again with fresh values.
							    GetOptionsRecord().GetProperties().Remove(390);
							    GetOptionsRecord().GetProperties().Remove(384);
							    oes.DrawingGroup.GetBlipStore().Shapes().Add(imageBlip);
							    // Count is read after the Add, so it is the new blip's 1-based
							    // position; with two blips already stored it is 3, which
							    // LoadBackgroundImage turns back into list index 2.
							    int index=oes.DrawingGroup.GetBlipStore().Shapes().Count;
							    this.WriteBackgroundPicture(A_1,index);
							    break;
	    case WelriTec.Documents.BackgroundType.Color: this.WriteFillColor(A_1.Color);break;
	}
	// Every type except Color ends with entry 447 set to 1310740, whether or not its own branch
	// wrote anything. WriteFillColor sets 447 itself.
	if(A_1.Type != WelriTec.Documents.BackgroundType.Color)
	    this.SetProperty(GetOptionsRecord().GetProperties(),(uint)1310740,447,false);
	
    }
    /// <summary>
    /// Colours equal to White are skipped and read back as White by GetBackgroundColor. The four
    /// helpers then write angle 395, fill type 384, focus 397 to 400 and fill focus 396.
    /// </summary>
    internal	void WriteGradientFill(WelriTec.BackgroundGradient A_0)
    {
	
	if(A_0.Color1 != Color.White)
	{
	    uint ui1=IndexedColor.ToUint((A_0).Color1);
	    this.SetProperty(GetOptionsRecord().GetProperties(),ui1,385,false);
	}
	if(A_0.Color2 != Color.White)
	{
	    uint ui1=IndexedColor.ToUint((A_0).Color2);
	    this.SetProperty(GetOptionsRecord().GetProperties(),ui1,387,false);
	}
	this.WriteShadeAngle(A_0.ShadingStyle);
	this.WriteGradientFillType(A_0.ShadingStyle);
	this.WriteGradientFocus(A_0.ShadingStyle,A_0.ShadingVariant);
	this.WriteFillFocus(A_0.ShadingStyle,A_0.ShadingVariant);
	    
    }
    /// <summary>
    /// Fill type 384 becomes 3 for Picture and 2 for anything else. A_1 is stored in 390 as the
    /// 1-based blip index, the only entry here added with the flag argument true.
    /// </summary>
    internal void WriteBackgroundPicture(WelriTec.Background A_0,int A_1)
    {
	switch(A_0.Type)
	{
	    case WelriTec.Documents.BackgroundType.Picture: this.SetProperty(GetOptionsRecord().GetProperties(),3,384,false);break;
	    default	: this.SetProperty(GetOptionsRecord().GetProperties(),2,384,false);break;
	}
	// A white picture back colour leaves 387 unwritten.
	if(A_0.PictureBackColor != Color.White)
	{
	    uint ui1 = IndexedColor.ToUint((A_0.PictureBackColor));
	    this.SetProperty(GetOptionsRecord().GetProperties(),ui1,387,false);
	}
		
	this.SetProperty(GetOptionsRecord().GetProperties(),(uint)A_1,390,true);
	this.SetProperty(GetOptionsRecord().GetProperties(),(uint)2,392,false);
    }
    /// <summary>
    /// When the colour converts to 4278190080, only the bit with value 16 in 447 is cleared (or 447
    /// is added as 1048576) and nothing else is written. Otherwise that bit is set, colour 385 is
    /// written unless it equals the white-with-alpha value, and opacity 386 is written unless
    /// AlphaToOpacity gives its sentinel.
    /// </summary>
    internal	void WriteFillColor(Color A_0)
    {
	uint ui=IndexedColor.ToUint((A_0));
	if(ui == 4278190080)
	{
	    this.SetPropertyBits(GetOptionsRecord().GetProperties(),447,16,4,0,1048576);
	    return;
	}
	uint ui1=IndexedColor.ToUintWithAlpha(Color.White,true);
	this.SetPropertyBits(GetOptionsRecord().GetProperties(),447,16,4,1,1048592);
	if(ui != ui1)
	    this.SetProperty(GetOptionsRecord().GetProperties(),ui,385,false);
	uint opacity=this.AlphaToOpacity(A_0.A);
	if(opacity == uint.MaxValue)
	    return;
	this.SetProperty(GetOptionsRecord().GetProperties(),opacity,386,false);
    }
    /// <summary>
    /// Appends a plain-text shape for a text watermark. A null Text is replaced with an empty
    /// string on A_1 itself. Text and font name are stored as UTF-16 with one trailing NUL, which
    /// is added only when the string lacks one.
    /// </summary>
    internal    void    WriteTextWatermark(int A_0,WelriTec.TextWatermark A_1)
    {
	ShapeRecord     ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptTextPlainText);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);
	
	PropertyShape    oopt=new PropertyShape(OwnerDocument);
	if(A_1.Layout == WelriTec.Documents.WatermarkLayout.Diagonal)
	    oopt.GetProperties().AddChunk(new ItemFlags(4,false,(uint)0x13b0000));
	A_1.Text = A_1.Text == null?string.Empty : A_1.Text;

        byte[] text = Encoding.Unicode.GetBytes(A_1.Text.EndsWith("\0")?A_1.Text:A_1.Text + "\0");
        ByteBlobEntry gtextUniCode = new ByteBlobEntry(192, false, text.Length);
        gtextUniCode.SetData(text);
        oopt.GetProperties().AddChunk(gtextUniCode);


	// The font size is truncated to int and moved into the upper 16 bits, so 36 becomes 0x240000
	// (2359296).
	uint size=(uint)((int)A_1.FontSize << 16);
	oopt.GetProperties().AddChunk(new ItemFlags(195,false,size));

        byte[] font = Encoding.Unicode.GetBytes(A_1.FontName.EndsWith("\0")? A_1.FontName : A_1.FontName + "\0"); 
        ByteBlobEntry gtextFont = new ByteBlobEntry(197, false, font.Length);
        gtextFont.SetData(font);
        oopt.GetProperties().AddChunk(gtextFont);

        uint px = IndexedColor.ToUint(A_1.Color);
        oopt.GetProperties().AddChunk(new ItemFlags(385, false, px));

	if(A_1.Semitransparent)
	    oopt.GetProperties().AddChunk(new ItemFlags(386,false,32768));
	oopt.GetProperties().AddChunk(new ItemFlags(447,false,(uint)1048529));
	oopt.GetProperties().AddChunk(new ItemFlags(511,false,(uint)524288));	    
	oopt.GetProperties().AddChunk(new ItemFlags(959,false,(uint)2097184));
	// The name takes the last two hex digits of this container's header instance. Instance 0x1A
	// with A_0 = 2 gives "_x001A:2\0", and instance 5 pads to "05" through the X2 format.
	string name=(this.GetHeader().Instance).ToString("X2");
	name = "_x00" + name.Substring(name.Length-2,2)  + ":" + A_0.ToString() + "\0"; 
        byte[] text1 = Encoding.Unicode.GetBytes(name); 
	ByteBlobEntry gtextFont1 = new ByteBlobEntry(896, false, text1.Length);
        gtextFont1.SetData(text1);
        oopt.GetProperties().AddChunk(gtextFont1);
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	
	// Both alignments are set to 2 and both origins to 0. Overlap and layout-in-cell are turned
	// off.
	ShapeAnchorRecord ocas=new ShapeAnchorRecord(OwnerDocument);
	ocas.SetHorizontalAlignment((uint)2);
	ocas.SetVerticalAlignment((uint)2);
	ocas.SetHorizontalOrigin((uint)0);
	ocas.SetVerticalOrigin((uint)0);
	ocas.SetLayoutInCell(false);
	ocas.SetAllowOverlap(false);
	
	ClientAnchorRecord om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{2,0,0,0});

	ClientDataPayload oso=new ClientDataPayload(OwnerDocument);
	oso.Payload(new byte[]{1,0,0,0});
	
	// Child order here is shape, properties, shape anchor, client anchor, client data.
	// WritePictureWatermark adds the shape anchor last instead.
	Shapes().Add(ose);
	Shapes().Add(oopt);
	Shapes().Add(ocas);
	Shapes().Add(om0);
	Shapes().Add(oso);    
    }
    /// <summary>
    /// Builds a picture-frame watermark. Washout adds entries 264 and 265, and the name entry 896
    /// is built the same way as in WriteTextWatermark.
    /// </summary>
    internal    void    WritePictureWatermark(int A_0,WelriTec.PictureWatermark A_1)
    {
	BlipRecordBase  oes=null;
	ShapeRecord  ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptPictureFrame);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);
	
	PropertyShape    oopt=new PropertyShape(OwnerDocument);
	oopt.GetProperties().AddChunk(new ItemFlags(260,true,(uint)1));
	oopt.GetProperties().AddChunk(new ItemFlags(262,false,(uint)2));


	if(A_1.IsWashout)
	{
	    oopt.GetProperties().AddChunk(new ItemFlags(264,false,(uint)19661));
	    oopt.GetProperties().AddChunk(new ItemFlags(265,false,(uint)22938));
	}
	oopt.GetProperties().AddChunk(new ItemFlags(511,false,(uint)524288));
	oopt.GetProperties().AddChunk(new ItemFlags(959,false,(uint)2097184));

	string name=(this.GetHeader().Instance).ToString("X2");
	name = "_x00" + name.Substring(name.Length-2,2)  + ":" + A_0.ToString() + "\0"; 
        byte[] text1 = Encoding.Unicode.GetBytes(name); 
	ByteBlobEntry gtextFont1 = new ByteBlobEntry(896, false, text1.Length);
        gtextFont1.SetData(text1);
        oopt.GetProperties().AddChunk(gtextFont1);
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);

	// A new blip is built only when OriginalPib is -1. For any other value no image blip is set
	// here and imageBlip keeps its previous value.
	if(A_1.OriginalPib == -1)
	{
	    // Metafile pictures get a BitmapBlipRecord. Other formats get ImageData, flagged for
	    // lossless output when IsLosslessFormat accepts the image's raw format.
	    if (A_1.WordPicture.IsMetaFile)
		oes = new BitmapBlipRecord(A_1.WordPicture.ImageRecord,OwnerDocument);
	    else
	    {
		bool usePNG=this.IsLosslessFormat(A_1.Picture.RawFormat);
		oes=new ImageData(A_1.WordPicture.ImageRecord,usePNG,OwnerDocument);
	    }

	    // The blip header's kind and revision both take the blip type, and the identifier holds
	    // the bytes of the blip's primary GUID. WritePicture and WriteAlternativePicture fill the
	    // header the same way.
	    Guid os=oes.GetPrimaryGuid();
	    PictureBlipRecord oc=new PictureBlipRecord(OwnerDocument);
	    oc.GetHeader().SetInstance((int)oes.GetBlipType());
	    oc.BlipHeader().Kind=(int)oes.GetBlipType();
	    oc.BlipHeader().Revision=(int)oes.GetBlipType();
	    oc.BlipHeader().Identifier=os.ToByteArray();
	    oc.BlipHeader().ItemCount=255;
	    oc.BlipHeader().SecondValue=1;
	    oc.SetBlip(oes);
	    this.SetImageBlip(oc);
	}
	
	ShapeAnchorRecord       oca=new ShapeAnchorRecord(OwnerDocument);
	oca.SetHorizontalAlignment((uint)2);
	oca.SetVerticalAlignment((uint)2);
	oca.SetHorizontalOrigin((uint)0);
	oca.SetVerticalOrigin((uint)0);
	oca.SetLayoutInCell(false);
	oca.SetAllowOverlap(false);
	
	ClientAnchorRecord om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{2,0,0,0});

	ClientDataPayload oso=new ClientDataPayload(OwnerDocument);
	oso.Payload(new byte[]{1,0,0,0});

	Shapes().Add(ose);
	Shapes().Add(oopt);
	Shapes().Add(om0);
	Shapes().Add(oso);
	Shapes().Add(oca);
    }
    /// <summary>
    /// Builds a picture shape from A_0 and placement settings A_1. The blip class depends on
    /// IsBitmap, and the lossless flag comes from the image's raw format.
    /// </summary>
    public ShapeContainer WritePicture(WelriTec.Fields.DocPicture A_0,WatermarkSettings A_1)
    {
	BlipRecordBase oes = null;
	PropertyShape  oopt=null;
	if(A_0.ImageRecord.IsBitmap())
	{
	    oes = new BitmapBlipRecord(A_0.ImageRecord,OwnerDocument);
	}
	else
	{
	    bool    usePNG=this.IsLosslessFormat(A_0.Image.RawFormat);
	    oes=new ImageData(A_0.ImageRecord,usePNG,OwnerDocument);
	}

	ShapeRecord     ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptPictureFrame);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);
	Shapes().Add(ose);
	
	// When the source picture already has a property table, its clone replaces the empty table so
	// existing properties carry over. Otherwise the new table starts empty.
	oopt=new PropertyShape(OwnerDocument);
	if(A_0.PictureShape.GetShapeContainer() != null && A_0.PictureShape.GetShapeContainer().GetOptionsRecord() != null)
	    oopt=A_0.PictureShape.GetShapeContainer().GetOptionsRecord().Clone() as PropertyShape;

	// The table must be in Shapes() before WritePictureProperties runs, because that method
	// reaches it through GetOptionsRecord. The instance count is set only after it has added its
	// entries.
	Shapes().Add(oopt);
	this.WritePictureProperties(A_1);	
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	
	Guid os=oes.GetPrimaryGuid();
	PictureBlipRecord oc=new PictureBlipRecord(OwnerDocument);
	oc.GetHeader().SetInstance((int)oes.GetBlipType());
	oc.BlipHeader().Kind=(int)oes.GetBlipType();
	oc.BlipHeader().Revision=(int)oes.GetBlipType();
	oc.BlipHeader().Identifier=os.ToByteArray();
	oc.BlipHeader().ItemCount=255;
	oc.BlipHeader().SecondValue=1;
	oc.SetBlip(oes);
	
	this.SetImageBlip(oc);
	
	ClientAnchorRecord om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{0,0,0,0});

	ClientDataPayload oso=new ClientDataPayload(OwnerDocument);
	oso.Payload(new byte[]{1,0,0,0});
	    
	Shapes().Add(om0);
	Shapes().Add(oso);
	// GetShapeRecord finds the record added at the start of this method, so the shape id from A_1
	// lands on it.
	this.GetShapeRecord().SetShapeId(A_1.ShapeId());
	
	ShapeAnchorRecord       oca=new ShapeAnchorRecord(OwnerDocument);
	// The anchor is added before its fields are set, which works because the same object is then
	// changed in place.
	Shapes().Add(oca);
	oca.SetHorizontalAlignment((uint)A_1.HorizontalAlignment());
	oca.SetHorizontalOrigin((uint)A_1.HorizontalOrigin());
	oca.SetVerticalAlignment((uint)A_1.VerticalAlignment());
	oca.SetVerticalOrigin((uint)A_1.VerticalOrigin());
	oca.SetLayoutInCell(A_0.LayoutInCell);
	oca.SetAllowOverlap(A_0.AllowOverlap);
	return this;
    }
    /// <summary>
    /// Builds an embedded picture shape whose table holds entries 260 and 262 and, when alternative
    /// text exists, the NUL-terminated UTF-16 text as 897. Its client anchor payload ends in 0x80.
    /// </summary>
    public ShapeContainer WriteAlternativePicture(WelriTec.Fields.DocPicture A_0)
    {
	BlipRecordBase oes = null;
	ShapeRecord     ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptPictureFrame);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);
	    
	PropertyShape    oopt=new PropertyShape(OwnerDocument);
	oopt.GetProperties().AddChunk(new ItemFlags(260,true,(uint)1));
	oopt.GetProperties().AddChunk(new ItemFlags(262,false,(uint)2));
	if(!string.IsNullOrEmpty(A_0.AlternativeText))
	{
	    if(oopt.GetProperties().ContainsKey(897))
		oopt.GetProperties().Remove(897);
	    byte[] altText = Encoding.Unicode.GetBytes(A_0.AlternativeText + "\0");
	    ByteBlobEntry gtextFont1 = new ByteBlobEntry(897, false, altText.Length);
	    gtextFont1.SetData(altText);
	    oopt.GetProperties().AddChunk(gtextFont1);
	}
	// The instance count is taken here, before WritePictureProperties at the end of the method
	// adds more entries.
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);

	if(A_0.ImageRecord.IsBitmap())
	    oes = new BitmapBlipRecord(A_0.ImageRecord,OwnerDocument);
	else
	{
	    bool usePNG=this.IsLosslessFormat(A_0.ImageRecord.GetFormat());
	    oes = new ImageData(A_0.ImageRecord,usePNG,OwnerDocument);
	}
	    
	Guid os=oes.GetPrimaryGuid();
	PictureBlipRecord oc=new PictureBlipRecord(OwnerDocument);
	oc.GetHeader().SetInstance((int)oes.GetBlipType());
	oc.BlipHeader().Kind=(int)oes.GetBlipType();
	oc.BlipHeader().Revision=(int)oes.GetBlipType();
	oc.BlipHeader().Identifier=os.ToByteArray();
	oc.BlipHeader().ItemCount=255;
	oc.BlipHeader().SecondValue=1;
	oc.SetEmbedded(true);
	oc.SetBlip(oes);
	
	ClientAnchorRecord om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{0,0,0,0x80});

	Shapes().Add(ose);
	Shapes().Add(oopt);
	Shapes().Add(om0);
	// The source container's placement record is added when one exists. Without one, this
	// container has no shape anchor.
	if(A_0.PictureShape.GetShapeContainer() != null && A_0.PictureShape.GetShapeContainer().GetPlacementRecord() != null)
	    Shapes().Add(A_0.PictureShape.GetShapeContainer().GetPlacementRecord());
	this.SetImageBlip(oc);
	
	// The picture's values are routed through the settings object into properties. Alternative
	// text goes to 897, chromakey to tint 263, CropFromBottom to 257, CropFromLeft to 258,
	// CropFromRight to 259 and CropFromTop to 256.
	WatermarkSettings       pp=new WatermarkSettings();
	pp.SourcePath(A_0.AlternativeText);
	pp.Tint(A_0.Chromakey);
	pp.Opacity(A_0.CropFromBottom);
	pp.OffsetX(A_0.CropFromLeft);
	pp.OffsetY(A_0.CropFromRight);
	pp.Rotation(A_0.CropFromTop);
	
	this.WritePictureProperties(pp);
	return this;

    }
    /// <summary>
    /// The property table and the anchor are each added before the code that finds them through
    /// GetOptionsRecord or GetPlacementRecord. The text box id goes to a PictureShape2 child and to
    /// property 128.
    /// </summary>
    public	ShapeContainer WriteTextBoxShape(WelriTec.Formatting.TextBoxFormat A_0)
    {
	
	ShapeRecord     ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptTextBox);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);

	Shapes().Add(ose);	
	
	PropertyShape    oopt=new PropertyShape(OwnerDocument);
	Shapes().Add(oopt);
	WriteTextBoxProperties(A_0);
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	
	ClientAnchorRecord       om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{0,0,0,0});

	ClientDataPayload oso=new ClientDataPayload(OwnerDocument);
	oso.Payload(new byte[]{1,0,0,0});
	
	PictureShape2 ottib=new PictureShape2(OwnerDocument);
	ottib.SetTextBoxId((int)A_0.TextBoxIdentificator);
	
	Shapes().Add(om0);
	Shapes().Add(oso);
	Shapes().Add(ottib);
	
	ShapeAnchorRecord   oca=new ShapeAnchorRecord(OwnerDocument);
	Shapes().Add(oca);
	GetPlacementRecord().SetHorizontalAlignment((uint)A_0.HorizontalAlignment);
	GetPlacementRecord().SetVerticalAlignment((uint)A_0.VerticalAlignment);
	// Inline wrapping fixes both origins at 3 and sets the anchor's two flag words. Other wrapping
	// styles take the origins from A_0.
	if(A_0.TextWrappingStyle == TextWrappingStyle.Inline)
	{
	    GetPlacementRecord().SetHorizontalOrigin(3);
	    GetPlacementRecord().SetVerticalOrigin(3);
	    GetPlacementRecord().SetPrimaryFlags(6291456);
	    GetPlacementRecord().SetSecondaryFlags(65537);
	}
	else
	{
	    GetPlacementRecord().SetHorizontalOrigin((uint)A_0.HorizontalOrigin);
	    GetPlacementRecord().SetVerticalOrigin((uint)A_0.VerticalOrigin);
	}
	GetShapeRecord().SetShapeId(A_0.TextBoxShapeID);
	return this;
    }

    
    /// <summary>
    /// Only EMF and WMF count as metafiles.
    /// </summary>
    public	bool IsMetafileFormat(ImageFormat A_0)
    {
	if(A_0.Equals(ImageFormat.Emf) || A_0.Equals(ImageFormat.Wmf))
		return true;
	return false;
    }  
    /// <summary>
    /// PNG, BMP and in-memory bitmaps are treated as lossless and passed as the PNG flag when
    /// ImageData is built.
    /// </summary>
    private	bool    IsLosslessFormat(ImageFormat A_0)
    {
	if(A_0.Equals(ImageFormat.Png) || A_0.Equals(ImageFormat.Bmp) || A_0.Equals(ImageFormat.MemoryBmp))
	    return true;
	return false;
    }

    /// <summary>
    /// Writes the container first and then, when present, the picture blip. ReadFromStream depends
    /// on that order to find the blip as the second chunk.
    /// </summary>
    public void WriteToStream2(Stream A_0)
    {
        Serialize(A_0);
        if (GetImageBlip() != null)
        {
            GetImageBlip().Serialize(A_0); 
        }
    }
    /// <summary>
    /// Appends a picture-frame shape with one property entry, 127, an anchor with secondary flags
    /// 0x10001 and a client anchor. No client-data record is added.
    /// </summary>
    internal	ShapeContainer CreatePictureFrame()
    {
	ShapeRecord     ose=new ShapeRecord(OwnerDocument);
	ose.SetShapeType(EscherShapeType.msosptPictureFrame);
	ose.SetHasShapeType(true);
	ose.SetHasAnchor(true);
	
	PropertyShape    oopt=new PropertyShape(OwnerDocument);
	oopt.GetProperties().AddChunk(new ItemFlags(127,false,(uint)20971840));
	oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	
	ClientAnchorRecord       om0=new ClientAnchorRecord(OwnerDocument);
	om0.Payload(new byte[]{0,0,0,0x80});
	
	ShapeAnchorRecord   oca=new ShapeAnchorRecord(OwnerDocument);
	oca.SetSecondaryFlags(0x10001);
	
	Shapes().Add(ose);
	Shapes().Add(oopt);
	Shapes().Add(oca);
	Shapes().Add(om0);
	return this;
    }
    /// <summary>
    /// Adds a table with the same 260 and 262 defaults used elsewhere, and only when the container
    /// has none, so calling it again has no effect.
    /// </summary>
    internal	void    AddDefaultShapeProperties()
    {
	if(GetOptionsRecord() == null)
	{
	    PropertyShape   oopt=new PropertyShape(OwnerDocument);
	    oopt.GetProperties().AddChunk(new ItemFlags(260,true,(uint)1));
	    oopt.GetProperties().AddChunk(new ItemFlags(262,false,(uint)2));
	    oopt.GetHeader().SetInstance(oopt.GetProperties().Count);
	    Shapes().Add(oopt);
	}
    }
    /// <summary>
    /// A_0 is handed to ReadChunks along with the stream. The result is null when the first chunk
    /// is not a ShapeContainer, and the second chunk becomes the image blip only if it is a
    /// PictureBlipRecord.
    /// </summary>
    public static ShapeContainer ReadFromStream(int A_0, Stream A_1, WelriTec.Document A_2)
    {
        ChunkList ot= new ChunkList(A_2);
  	ot.ReadChunks(A_1, A_0);
      	ShapeContainer op=ot[0] as ShapeContainer;
 	if(op != null && ot.Count > 1)
	    op.SetImageBlip(ot[1] as PictureBlipRecord);
	return op;
    }

    /// <summary>
    /// Throws for a null argument or one that is not a ShapeContainer. The blip is returned only
    /// for picture-frame or not-primitive shapes that have an image blip with data; every other
    /// case returns null.
    /// </summary>
    public static BlipRecordBase ExtractImageFromShape(DrawingGroupRecord2 A_0)
    {
	if(A_0 == null) 
	    throw new NullReferenceException("OInlineShape should not be null");
	ShapeContainer op=A_0 as ShapeContainer;
	if(op == null)
	    throw new ArgumentException("No picture is in this container");
	ShapeRecord obs=op.GetShapeRecord();
	
	if(op.GetImageBlip() == null || op.GetImageBlip().GetBlip() == null)
	    return null;
	if(obs.GetShapeType() == EscherShapeType.msosptPictureFrame || obs.GetShapeType() == EscherShapeType.msosptNotPrimitive)
		return op.GetImageBlip().GetBlip();
	else
		return null;

    }
    /// <summary>
    /// The image blip is cloned separately and the owner document is set again on the copy.
    /// </summary>
    internal override DrawingGroupRecord2 Clone()
    {
	ShapeContainer op=(ShapeContainer)base.Clone();

	if(imageBlip != null)
	    op.SetImageBlip((PictureBlipRecord)imageBlip.Clone());
	op.OwnerDocument=OwnerDocument;
	return op;
    }

    /// <summary>
    /// Moves the container, each child and the blip chain to document A_0, stopping at the first
    /// missing blip level. A bitmap blip then has its image looked up in A_0's store by key, while
    /// other blips add their bytes to that store.
    /// </summary>
    internal override void Attach(WelriTec.Document A_0)
    {
	OwnerDocument = A_0;
	GetHeader().OwnerDocument = A_0;
	foreach(DrawingGroupRecord2 shape in Shapes())
	{
	    shape.OwnerDocument = A_0;
	    shape.GetHeader().OwnerDocument = A_0;
	}
	if(GetImageBlip() == null)
	    return;
	GetImageBlip().OwnerDocument = A_0;
	GetImageBlip().GetHeader().OwnerDocument = A_0;
	if(GetImageBlip().GetBlip() == null)
	    return;
	GetImageBlip().GetBlip().OwnerDocument = A_0;
	GetImageBlip().GetBlip().GetHeader().OwnerDocument = A_0;
	// Size and format are captured before SetImageData and written back onto the new image data
	// afterwards, so they stay the same across the move.
	Size size=GetImageBlip().GetBlip().GetFormatData().GetSize();
	ImageFormat format=GetImageBlip().GetBlip().GetFormatData().GetFormat();
	if(GetImageBlip().GetBlip() is BitmapBlipRecord)
	    (GetImageBlip().GetBlip() as BitmapBlipRecord).SetImageData(A_0.Images.FindImage(GetImageBlip().GetBlip().GetFormatData().Key,true));
	else
	    GetImageBlip().GetBlip().SetImageData(A_0.Images.AddImage(GetImageBlip().GetBlip().GetFormatData().GetImageBytes()));
	GetImageBlip().GetBlip().GetFormatData().SetSize(size);
	GetImageBlip().GetBlip().GetFormatData().SetFormat(format);
    }

    /// <summary>
    /// Clears the shape record's option flag, drops entry 267 and passes 1, 1 and 0 to SetBits on
    /// entry 319 when it exists.
    /// </summary>
    internal	void ResetShapeFlags()
    {
	GetShapeRecord().SetOptionFlag(false);
	if(GetOptionsRecord().GetProperties().ContainsKey(267))
	    GetOptionsRecord().GetProperties().Remove(267);
	ItemFlags op6=(ItemFlags)GetOptionsRecord().GetProperties()[319];
	if(op6 != null)
	    op6.SetValue((uint)BinaryHelper.SetBits((int)op6.GetValue(),1,1,0));
    }

    /// <summary>
    /// Writes text-box properties into the existing table, skipping values at their defaults. A
    /// rotation of 30 becomes 30×65536 = 1966080 in entry 4. Entry 128 is always replaced with the
    /// text box id, while 138 is rewritten only when it already exists.
    /// </summary>
    internal void WriteTextBoxProperties(WelriTec.Formatting.TextBoxFormat A_0)
    {
	ChunkIndex o068b = GetOptionsRecord().GetProperties();
	if(A_0.Rotation != 0)
	{
	    uint rot=(uint)(A_0.Rotation*65536f);
	    this.SetProperty(o068b,rot,4,false);
	}
	if(A_0.TextWrappingStyle == TextWrappingStyle.Inline)
	    this.SetPropertyBits(o068b,127,64,6,0,20971840);
	if(o068b.ContainsKey(128))
	    o068b.Remove(128);
	o068b.AddChunk(new ItemFlags(128,false,(uint)A_0.TextBoxIdentificator));
	if(o068b.ContainsKey(138))
	{
	    o068b.Remove(138);
	    o068b.AddChunk(new ItemFlags(138,false,(uint)A_0.TextBoxShapeID));
	}

	// Widths are scaled by 12700, so 1.5 becomes 19050. The 0.75 test is an exact float
	// comparison.
	float lineWidth = A_0.LineWidth*12700;
	if(A_0.LineWidth != 0.75f)
	    this.SetProperty(o068b,(uint)lineWidth,459,false);
	if(A_0.LineDashing != LineDashing.Solid)
	    this.SetProperty(o068b,(uint)A_0.LineDashing,462,false);
	if(A_0.LineStyle != TextBoxLineStyle.Simple)
	    this.SetProperty(o068b,(uint)A_0.LineStyle,461,false);

	// A line colour other than black is written with alpha as 448, and its opacity as 449 unless
	// AlphaToOpacity returns its sentinel.
	uint lineColor=IndexedColor.ToUint(A_0.LineColor);
	if(lineColor != IndexedColor.ToUint(Color.Black))
	{
	    lineColor=IndexedColor.ToUintWithAlpha(A_0.LineColor,true);
	    this.SetProperty(o068b,lineColor,448,false);
	    uint opacity=this.AlphaToOpacity(A_0.LineColor.A);
	    if(opacity != uint.MaxValue)
		this.SetProperty(o068b,opacity,449,false);
	}
	if(A_0.NoLine)
	    this.SetPropertyBits(o068b,511,8,3,0,524288);

	// Inline wrapping takes priority over IsBelowText, so below-text is applied only to non-inline
	// boxes.
	if(A_0.TextWrappingStyle == TextWrappingStyle.Inline)
	    this.SetPropertyBits(o068b,959,1,0,0,2097152);
	else if(A_0.IsBelowText)
	    this.SetPropertyBits(o068b,959,32,5,1,2097184);

	if(A_0.IsFitShapeToText)
	    this.SetPropertyBits(o068b,191,31,1,1,131072);

	// Margins equal to 7.2 (left and right) or 3.6 (top and bottom) are skipped. Others are scaled
	// by 12700 and rounded, so 5 becomes 63500.
	if(A_0.InternalMargin.Left != 7.2F)
	{
	    uint ou=(uint)Math.Round(A_0.InternalMargin.Left*12700);
	    this.SetProperty(o068b,ou,129,false);
	}
	if(A_0.InternalMargin.Right != 7.2F)
	{
	    uint ou=(uint)Math.Round(A_0.InternalMargin.Right*12700);
	    this.SetProperty(o068b,ou,131,false);
	}
	if(A_0.InternalMargin.Top != 3.6F)
	{
	    uint ou=(uint)Math.Round(A_0.InternalMargin.Top*12700);
	    this.SetProperty(o068b,ou,130,false);
	}
	if(A_0.InternalMargin.Bottom != 3.6F)
	{
	    uint ou=(uint)Math.Round(A_0.InternalMargin.Bottom*12700);
	    this.SetProperty(o068b,ou,132,false);
	}
	// Background fill is written only when the format knows its document, because WriteBackground
	// needs it for the drawing data.
	if(A_0.Document != null)
	    this.WriteBackground(A_0.Document,A_0.FillEfects);
    }

    /// <summary>
    /// Writes picture settings into the existing table, treating each value's default as "leave
    /// alone". Entries 260 and 262 are added only when missing, so values cloned from a source
    /// picture are kept.
    /// </summary>
    internal	void WritePictureProperties(WatermarkSettings A_0)
    {
	ChunkIndex o068b = GetOptionsRecord().GetProperties();
	if(!o068b.ContainsKey(260))
	    this.SetProperty(o068b,1,260,true);
	if(!o068b.ContainsKey(262))
	    this.SetProperty(o068b,2,262,false);
	if(!string.IsNullOrEmpty(A_0.SourcePath()))
	{
	    if(o068b.ContainsKey(897))
		o068b.Remove(897);
	    byte[] text = Encoding.Unicode.GetBytes(A_0.SourcePath() + "\0");
	    ByteBlobEntry entry = new ByteBlobEntry(897, false, text.Length);
	    entry.SetData(text);
	    o068b.AddChunk(entry);
	}
	if(A_0.IsBelowText())
	    this.SetPropertyBits(o068b,959,32,5,1,2097184);
	// The percentage is truncated to uint before the multiply. 25 gives 4294934528 + 16375 =
	// 4294950903, and 75 gives (75−50)×655 = 16375 in entry 265.
	if(A_0.WidthPercent() != 50f)
	{
	    uint brightness=0;
	    if(A_0.WidthPercent() < 50f)
		brightness=4294934528u + (uint)A_0.WidthPercent()*655u;
	    else
		brightness=(uint)(A_0.WidthPercent()-50f)*655u;
	    this.SetProperty(o068b,brightness,265,false);
	}
	// Below 50 the value is 1310 times the truncated percentage, so 40 gives 52400. At 50 or
	// above, 0 is written to 264.
	if(A_0.HeightPercent() != 50f)
	{
	    uint contrast=0;
	    if(A_0.HeightPercent() < 50f)
		contrast=1310u*(uint)A_0.HeightPercent();
	    this.SetProperty(o068b,contrast,264,false);
	}
	// Grayscale sets the bit with value 4 in 319, and black-and-white sets the bits with values 2
	// and 4. A missing 319 is added with the given default instead.
	if(A_0.ColorScheme() != PictureColor.Automatic)
	{
	    if(A_0.ColorScheme() == PictureColor.Grayscale)
		this.SetPropertyBits(o068b,319,4,2,1,393220);
	    if(A_0.ColorScheme() == PictureColor.BlackAndWhite)
	    {
		this.SetPropertyBits(o068b,319,2,1,1,393222);
		this.SetPropertyBits(o068b,319,4,2,1,393222);
	    }
	}
	Color tint=A_0.Tint();
	if(!tint.IsEmpty)
	    this.SetProperty(o068b,IndexedColor.ToUint(A_0.Tint()),263,false);
	// A negative value gets 65536 added before scaling by 65536, so −1 becomes 65535×65536 =
	// 4294901760 and 0.5 becomes 32768. Offsets Y, rotation and opacity below follow the same
	// rule.
	if(A_0.OffsetX() != 0f)
	{
	    float value=A_0.OffsetX() < 0f ? 65536f + A_0.OffsetX() : A_0.OffsetX();
	    this.SetProperty(o068b,(uint)(value*65536f),258,false);
	}
	if(A_0.OffsetY() != 0f)
	{
	    float value=A_0.OffsetY() < 0f ? 65536f + A_0.OffsetY() : A_0.OffsetY();
	    this.SetProperty(o068b,(uint)(value*65536f),259,false);
	}
	if(A_0.Rotation() != 0f)
	{
	    float value=A_0.Rotation() < 0f ? 65536f + A_0.Rotation() : A_0.Rotation();
	    this.SetProperty(o068b,(uint)(value*65536f),256,false);
	}
	if(A_0.Opacity() != 0f)
	{
	    float value=A_0.Opacity() < 0f ? 65536f + A_0.Opacity() : A_0.Opacity();
	    this.SetProperty(o068b,(uint)(value*65536f),257,false);
	}
	// Left and top default to 9 and bottom and right to 0. Other values are scaled by 12700 and
	// truncated.
	if(A_0.MarginLeft() != 9f)
	    this.SetProperty(o068b,(uint)(A_0.MarginLeft()*12700f),900,false);
	if(A_0.MarginTop() != 9f)
	    this.SetProperty(o068b,(uint)(A_0.MarginTop()*12700f),902,false);
	if(A_0.MarginBottom() != 0f)
	    this.SetProperty(o068b,(uint)(A_0.MarginBottom()*12700f),903,false);
	if(A_0.MarginRight() != 0f)
	    this.SetProperty(o068b,(uint)(A_0.MarginRight()*12700f),901,false);
    }

    /// <summary>
    /// Adds entry A_2 with flag A_3 when it is missing. For an existing entry it changes only the
    /// value and leaves the flag as it was.
    /// </summary>
    private	void SetProperty(ChunkIndex A_0,uint A_1,int A_2,bool A_3)
    {
	if(A_0.ContainsKey(A_2))
	{
	    ItemFlags op=(ItemFlags)A_0[A_2];
	    if(op.GetValue() != A_1)
		op.SetValue(A_1);
	}
	else
	    A_0.AddChunk(new ItemFlags(A_2,A_3,A_1));
    }

    /// <summary>
    /// A missing entry is added with the full default word A_5, not just the requested field. When
    /// the entry exists, the field A_2 and A_3 select is rewritten only if it differs from A_4.
    /// From WriteFillColor: a missing 447 becomes 1048592, and an existing 0x100000 gets the bit
    /// with value 16 set, which also gives 1048592.
    /// </summary>
    private	void SetPropertyBits(ChunkIndex A_0,int A_1,int A_2,int A_3,int A_4,uint A_5)
    {
	if(!A_0.ContainsKey(A_1))
	{
	    A_0.AddChunk(new ItemFlags(A_1,false,A_5));
	    return;
	}
	ItemFlags op=(ItemFlags)A_0[A_1];
	int current=(int)BinaryHelper.GetBits(op.GetValue(),A_2,A_3);
	if(current != A_4)
	    op.SetValue((uint)BinaryHelper.SetBits((int)op.GetValue(),A_2,A_3,A_4));
    }

    /// <summary>
    /// Converts a 0–255 alpha into the stored opacity. Alpha 0 gives a = 100 and a result of 0.
    /// Alpha 128 gives a ≈ 49.80 and round(50.196×655.35) = 32896. uint.MaxValue is returned only
    /// when a is exactly 0, and callers then write nothing.
    /// </summary>
    private	uint    AlphaToOpacity(byte A_0)
    {
	float a=(float)(100d - (float)A_0/2.55);
	if(a == 0)
	    return uint.MaxValue;
	else
	    return (uint)(Math.Round((100f-a)*655.35));
	    
    }

    /// <summary>
    /// Does nothing for a null document. Missing or empty drawings are replaced by a fresh
    /// initialized set; otherwise a DrawingDataRecord is added to the drawing group when it has no
    /// blip store.
    /// </summary>
    private		void	EnsureDrawings(WelriTec.Document A_0)
    {
	if(A_0 == null)
	    return;
	DocumentDrawings oes=A_0.Escher;
	if(oes == null || oes.Drawings.Count == 0)
	{
	    oes=new DocumentDrawings(A_0);
	    oes.Initialize();
	    A_0.Escher = oes;
	    return;
	}
	if(oes.DrawingGroup.GetBlipStore() == null)
	    oes.DrawingGroup.Shapes().Add(new DrawingDataRecord(OwnerDocument));   
    }
    /// <summary>
    /// Reverses WriteGradientFocus for corner styles. Nothing written gives Up, only 398 and 400
    /// give Out, only 397 and 399 give Down, and all four give Middle.
    /// </summary>
    private	GradientShadingVariant    GetCornerVariant()
    {
	uint 	a=this.GetPropertyRawValue(397);
	uint	b=this.GetPropertyRawValue(400);
	if(a==uint.MaxValue && b==uint.MaxValue)
	    return GradientShadingVariant.ShadingUp;
	if(a==uint.MaxValue)
	    return GradientShadingVariant.ShadingOut;
	if(b==uint.MaxValue)
	    return GradientShadingVariant.ShadingDown;
		
	return GradientShadingVariant.ShadingMiddle;
    }
    /// <summary>
    /// Horizontal writes nothing, which ConvertToGradientStyle reads back as Horizontal. The corner
    /// and center styles fall to the default value, but ConvertToGradientStyle decides those from
    /// the fill type first.
    /// </summary>
    private	void WriteShadeAngle(GradientShadingStyle A_0)
    {
	uint    i;
	switch(A_0)
	{
	
	    case GradientShadingStyle.Horizontal: i=0;break;
	    case GradientShadingStyle.Vertical: i=4289069056;break;
	    case GradientShadingStyle.DiagonalUp: i=4286119936;break;
	    default:	i=4292018176;break;
	}
	if(A_0 != GradientShadingStyle.Horizontal)
	    this.SetProperty(GetOptionsRecord().GetProperties(),i,395,false);	
    }
    /// <summary>
    /// Corner styles and ShadingUp store 100, Out stores 4294967246 and Middle stores 50. Down
    /// stores nothing, which GetGradientVariant reads back as Down.
    /// </summary>
    private	void	WriteFillFocus(GradientShadingStyle A_0,GradientShadingVariant A_1)
    {
	uint lo2=0;
	if(A_0 == GradientShadingStyle.FromCorner)
	    lo2=100;
	else
	{
	    switch(A_1)
	    {
		case GradientShadingVariant.ShadingUp: lo2=100;break;
		case GradientShadingVariant.ShadingOut: lo2=4294967246;break;
		case GradientShadingVariant.ShadingMiddle: lo2=50;break;
		default: lo2=0;break;
	    }
	}
	if(lo2 != 0)
	    this.SetProperty(GetOptionsRecord().GetProperties(),lo2,396,false);
	
    }
    /// <summary>
    /// Stores the fill type in 384: 5 for corner, 6 for center and 7 for every other style.
    /// </summary>
    private	void WriteGradientFillType(GradientShadingStyle A_0)
    {
	uint angle;
	switch(A_0)
	{
	
	    case GradientShadingStyle.FromCorner: angle=5;break;
	    case GradientShadingStyle.FromCenter: angle=6;break;
	    default:	angle=7;break;
	}
	this.SetProperty(GetOptionsRecord().GetProperties(),angle,384,false);
    }
    /// <summary>
    /// Non-corner styles write 0x8000 to all four focus entries. Corner styles write 0x10000 only
    /// to the entries their variant needs, and any zero is skipped, so ShadingUp writes none.
    /// </summary>
    private	void WriteGradientFocus(GradientShadingStyle A_0,GradientShadingVariant A_1)
    {
	uint fc=0,fe=0,fs=0,fo=0;
	if(A_0 != GradientShadingStyle.FromCorner)
	{
	    fc=fe=fs=fo=(uint)0x8000;
	}
	else
	{
	    if(A_1 == GradientShadingVariant.ShadingDown)
	    {
		fc = fe = 0x10000;
	    }
	    if(A_1 == GradientShadingVariant.ShadingOut)
	    {
		fs = fo = 0x10000;
	    }
	    if(A_1 == GradientShadingVariant.ShadingMiddle)
	    {
		fc = fe = 0x10000;
		fo = 0x10000;
		fs = 0x10000;
	    }
	}
	if(fc != 0)
	    this.SetProperty(GetOptionsRecord().GetProperties(),fc,397,false);
	if(fe != 0)
	    this.SetProperty(GetOptionsRecord().GetProperties(),fe,399,false);
	if(fs != 0)
	    this.SetProperty(GetOptionsRecord().GetProperties(),fs,398,false);
	if(fo != 0)
	    this.SetProperty(GetOptionsRecord().GetProperties(),fo,400,false);
    }

	
}
