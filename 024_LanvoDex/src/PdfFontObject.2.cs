/*
 * Builds a graphics-state dictionary holding a fill alpha, a stroke alpha and a blend mode, and
 * reads those values back through typed properties. It also compares two instances by those
 * values. The dictionary is created once and filled only in the constructor.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

class PdfFontObject : DestinationObject
{
	private PdfDictionary alpha = new PdfDictionary();
	public PdfFontObject( float alphaFill, float alphaStroke, PdfBlendMode blendMode )
	{
		int v = 3;
		if ( alphaFill < 0 )
			throw new ArgumentOutOfRangeException( PdfNamedAction.b( "䫋붤ﲨﻜ蹮肰裲쭴ﱶ鉸", v ), PdfNamedAction.b( "䫋붤ﲨﻜ蹮肰裲쭴ﱶ鉸()._", v ) );
		if ( alphaStroke < 0 )
			throw new ArgumentOutOfRangeException( PdfNamedAction.b( "", v ), PdfNamedAction.b( "", v ) );
		float alpha_fill = alphaFill;
		float alpha_stroke = alphaStroke;
		// Reads the global conformance setting at construction time. Under PDF/A-1b, an alpha of
		// exactly 0 becomes 1 and any blend mode other than the zero value becomes Normal. Other
		// alphas, such as 0.5, are kept.
		if ( PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B )
		{
			if ( alpha_fill == 0 )
				alpha_fill = 1;
			if ( alpha_stroke == 0 )
				alpha_stroke = 1;
			if ( blendMode != 0 )
				blendMode = PdfBlendMode.Normal;
		}
		this.alpha.SetReal( PdfNamedAction.b( "𨧩𤫫𤯭𤳯𤷱", v ), alpha_fill );
		this.alpha.SetReal( PdfNamedAction.b( "𤷷𤻹𤿻𥃽𥇿", v ), alpha_stroke );
		this.alpha.SetName( PdfNamedAction.b( "𥈁𥌃𥐅𥔇𥘉", v ), blendMode.ToString() );
	}
	public float fill
	{
		get
		{
			return this.GetFloat( PdfNamedAction.b( "봶폸", 7 ) );
		}
	}
	public float stroke
	{
		get
		{
			return this.GetFloat( PdfNamedAction.b( "𥼗𦀙𦄛", 12 ) );
		}
	}
	public PdfBlendMode blend
	{
		get
		{
			string stringMode = this.GetName( PdfNamedAction.b( "𦨟𦬡𦰣𦴥", 8 ) );
			// Parses the stored name case-insensitively. Enum.Parse throws if the name is missing
			// (null) or is not a PdfBlendMode member.
			PdfBlendMode mode = (PdfBlendMode)Enum.Parse( typeof( PdfBlendMode ), stringMode, true );
			return mode;
		}
	}
	/// <summary>
	/// Returns false for null or for any other type. Otherwise it compares the fill, stroke and
	/// blend values read back from each dictionary.
	/// </summary>
	public override bool Equals( object b )
	{
		bool v = false;
		if ( b == null )
			return v;
		PdfFontObject c = b as PdfFontObject;
		if ( c == null )
			return v;
		v = true;
		v &= c.fill == this.fill;
		v &= c.stroke == this.stroke;
		v &= c.blend == this.blend;
		return v;
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	private float GetFloat( string key )
	{
		// Returns 0 when the key is absent or holds something other than a PdfNumber.
		float value = 0f;
		PdfNumber number = this.alpha.GetValue( key ) as PdfNumber;
		if ( number != null )
			value = number.FloatValue;
		return value;
	}
	private string GetName( string key )
	{
		string value = null;
		PdfName2 name = this.alpha.GetValue( key ) as PdfName2;
		if ( name != null )
			value = name.Value;
		return value;
	}
	/// <summary>
	/// Hands out the dictionary object itself, so a caller that changes it also changes this
	/// instance.
	/// </summary>
	PdfObject2 DestinationObject.State
	{
		get
		{
			return this.alpha;
		}
	}
}
