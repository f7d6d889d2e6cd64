/*
 * Wraps a System.Drawing HatchBrush as an 8×8 two-color pattern. A static constructor loads one
 * byte table shared by every instance. Construction then takes the 8 row bytes for the brush's
 * hatch style and its background and foreground colors. When either color is translucent it also
 * builds a per-pixel alpha mask.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;

internal  class  HatchPatternBrush  : BitmapDecoderBase 
{
	private readonly HatchBrush brush;

	private static readonly byte[] patternData;

	 private HatchPatternBrush  (){

	}

	 internal  HatchPatternBrush (HatchBrush hatchBrush ){

		brush =hatchBrush;
		InitializePattern ();

	}

    private void InitializePattern (){
		// Each hatch style takes 8 bytes (one per row) in patternData, so the style's value times
		// 8 is its offset; Array.Copy throws if the table is shorter than that offset plus 8.
		kkm = new byte[8];Array.Copy(patternData,(int )brush.HatchStyle * 8,kkm,0,8);kko = new Color[2];kko[0] = brush.BackgroundColor;kko[1] = brush.ForegroundColor;
		if(__n5feceb66ffc86f38d952786c()){
			kkn = new byte[8 * 8];
			for(int i = 0;i <8;i++){
				for(int j = 0;j <8;j++){
					// Bit (128>>j) is column j counted from the left; a set bit picks foreground,
					// a clear bit background. For example, row byte 0x80 gives foreground alpha at
					// j=0 and background alpha at j=1 to 7.
					int num = ((kkm[i] & (128>>j)) > 0)?1:0;
					kkn[j + i * 8] = kko[num].A ;
				}
			}
		}
		else{kkn = new byte[0];}
	}

    internal override Image GetImage (){
		return null;
	}

	internal override int GetPatternWidth (){
		return 8;
	}

	internal override int GetPatternHeight (){
		return 8;
	}

	internal override int __n4e07408562bedb8b60ce05c1 (){
		return 1;
	}

	internal override NamedToken __nef2d127de37b942baad06145 (){
		return NamedToken .Compact ();
	}

	internal override bool __n5feceb66ffc86f38d952786c (){
		return (brush .BackgroundColor .A <255 )|| (brush .ForegroundColor .A <255 );
	}

	internal override bool IsOpaque (){
		return !__n5feceb66ffc86f38d952786c ();
	}

	static HatchPatternBrush (){
		patternData = LoadPatternData ();
	}

	internal static byte[] LoadPatternData ()
	{
		Stream stream = EnvironmentHelper.OpenEmbeddedResource(PdfNamedAction.b("BXYNR\u0011\u0015H@ZFZG\u0011_RZ_", 15));

		try
		{
			return CommonHelpers.ReadStreamToBytes(stream);
		}
		finally
		{
			// The finally block disposes the resource stream even if reading it throws.
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}
}
