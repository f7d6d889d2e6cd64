using System;
using System.Drawing;
using System.Linq;

/// <summary>
/// Color transformation methods.
/// </summary>
	internal class ColorAdjuster	{

		#region Id: ShadeChannelsGamma

		/// <summary>
		/// Lightens the channels of a color in linear RGB space by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The tint amount; 1.0 leaves the color unchanged.</param>
		/// <returns>Lightened color.</returns>
		/// <remarks>Each channel is clamped to the valid range when it is 
		/// converted back from linear RGB.</remarks>
		internal static Color ShadeChannelsGamma(Color color, double amount )	{

			// The loop works in linear light. Only R, G and B are carried, so the result from
			// FromArgb(r, g, b) always has alpha 255 and the input alpha is dropped.
			int [ ] nx = new int [ 3 ];
			nx [ 0 ] = color. R;
			nx [ 1 ] = color. G;
			nx [ 2 ] = color. B;
			for ( int i = 0; i < 3; i ++ )	{
				double t = ToLinearChannel( nx [ i ]);
				double y;
				// For a positive amount, y = t * amount + (1 - amount), which blends toward white.
				// For example, t = 0.2 and amount = 0.5 give 0.6. An amount of 1 leaves t
				// unchanged.
				if ( amount > 0 )	{
					y = t * ( 1- ( 1 - amount ));
					y += ( 1 - amount ); }
				else	y = t * ( 1 + amount );
				nx [ i ] = ToSrgbChannel( y );
			}
			return Color. FromArgb( nx [ 0 ], nx [ 1 ], nx [ 2 ] );
		}

		#endregion // ShadeChannelsGamma
		#region Id: TintChannelsGamma

		/// <summary>
		/// Scales the channels of a color in linear RGB space by a specified factor.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The factor applied to each linear channel.</param>
		/// <returns>Scaled color.</returns>
		/// <remarks>This method ensures that a color does not become 
		/// out-of-gamut during the transformation.</remarks>
		internal static Color TintChannelsGamma(Color color, double amount )	{

			int [ ] nx = new int [ 3 ];
			nx [ 0 ] = color. R;
			nx [ 1 ] = color. G;
			nx [ 2 ] = color. B;
			for ( int i = 0; i < 3; i ++ )	{
				// The factor is applied in linear light and clamped to 0..1 before encoding, so a
				// factor above 1 saturates at 255 and a negative factor gives 0.
				double t = ToLinearChannel( nx [ i ]); t *= amount ;
				if ( t > 1 )	t = 1;
				else	if ( t < 0 )	t = 0;
				nx [ i ] = ToSrgbChannel( t );
			}
			return Color. FromArgb( nx [ 0 ], nx [ 1 ], nx [ 2 ] );
		}

		#endregion // TintChannelsGamma
		#region Id: AdjustLightness

		/// <summary>
		/// Alters the lightness of a color by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">Negative values darken and positive values 
		/// lighten the color (-1.0 - 1.0).</param>
		/// <returns>Color with new lightness.</returns>
		internal static Color AdjustLightness(Color color, double amount )	{

			// A zero amount returns the input unchanged, alpha included. Every other path rebuilds
			// the color through FromHsl, which gives alpha 255.
			if ( amount == 0 )	return color;
			HsvColor2 hsl = ToHsl( color );
			if ( amount < 0 )	{
				// A negative amount scales lightness toward 0. Amount -1 gives black.
				hsl. Brightness( hsl. Brightness( )* ( 1 + amount )); }
			else if ( amount > 0 )	{
				// A positive amount moves lightness toward 1 by that fraction. For example, L =
				// 0.4 and amount 0.5 give 0.4 * 0.5 + 0.5 = 0.7.
				hsl. Brightness ( hsl. Brightness( )* ( 1 - amount ) + amount ); }
			return FromHsl ( hsl );
		}

		#endregion // AdjustLightness
		#region Id: FadeOut

		/// <summary>
		/// Sets the opacity of a color from a transparency amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The transparency of the result (0.0 - 1.0).</param>
		/// <returns>Transparent color.</returns>
		internal static Color FadeOpacity(Color color, double amount )	{

			int t;
			// Alpha is 255 * (1 - amount), rounded half away from zero. Amount 0.25 gives 191.25,
			// which rounds to 191. An amount outside 0..1 gives alpha outside 0..255, and
			// Color.FromArgb rejects that with an ArgumentException.
			t = ( int )Math. Round( 255.0 * ( 1 - amount ), 0,
			MidpointRounding. AwayFromZero );
			return Color. FromArgb( t, color );
		}

		#endregion // FadeOut
		#region Id: FadeIn

		/// <summary>
		/// Scales the transparency of a color by a specified factor.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The factor applied to the transparency.</param>
		/// <returns>Color with the new opacity.</returns>
		internal static Color ReduceOpacity(Color color, double amount )	{

			// The current transparency (1 - A/255) is scaled and turned back into alpha. For
			// example, A = 127 and amount 0.5 give 255 * (1 - 0.502 * 0.5), which is about 191. An
			// amount above 1 can push alpha below 0, which FromArgb rejects.
			int t = ( int )
			Math. Round( 255.0 * ( 1 - ( 1 - color. A / 255.0 )* amount ), 0,
			MidpointRounding. AwayFromZero );
			return Color. FromArgb( t, color );
		}

		#endregion // FadeIn
		#region Id: Fade

		/// <summary>
		/// Fades a color by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The amount by which the opacity is 
		/// decreased (0.0 - 1.0).</param>
		/// <returns>Faded color.</returns>
		internal static Color SubtractOpacity(Color color, double amount ) {

			// This reduces to A - 255 * amount. For example, A = 255 and amount 0.2 give 204. The
			// result must stay in 0..255 or FromArgb throws.
			int t = ( int )Math.Round(
			255.0 * ( 1 - ( 1 - color. A / 255.0 )- amount ), 0,
			MidpointRounding. AwayFromZero );
			return Color. FromArgb( t, color );
		}

		#endregion // Fade
		#region Id: RedSet

		/// <summary>
		/// Sets the red channel to a fraction of its full linear intensity.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The fraction of full red (0.0 - 1.0).</param>
		/// <returns>Transformed color with the new red channel.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color SetRedScaled(Color color, double amount )	{

			// scale the full red channel by the specified amount
			double t = ToLinearChannel( 255 );
			// ToLinearChannel(255) is 1, so t equals amount. Amount 0.5 encodes to 188, and
			// amounts outside 0..1 clamp to 0 or 255. The old red value is not used.
			t *= amount;
			int r = ToSrgbChannel( t );
			return Color. FromArgb( r, ( int )color. G, ( int )color. B );
		}

		#endregion // RedSet
		#region Id: RedScale

		/// <summary>
		/// Scales the red channel in linear RGB space by a specified factor.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The factor applied to red.</param>
		/// <returns>Transformed color with scaled red.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color ScaleRedLinear(Color color, double amount )	{

			double t = ToLinearChannel( ( int )color. R );
			// A factor above 1 saturates at 255 through the clamp in ToSrgbChannel. A negative
			// factor gives 0.
			t *= amount;
			int nR;
			nR = ToSrgbChannel( t );
			return Color. FromArgb( nR, ( int )color. G, ( int )color. B );
		}

		#endregion // RedScale
		#region Id: RedOffset

		/// <summary>
		/// Offsets the red channel in linear RGB space by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The amount added to red.</param>
		/// <returns>Transformed color with offset red.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color OffsetRedLinear(Color color, double amount )	{

			double t = ToLinearChannel( ( int )color. R );
			// The offset is in linear units, not 0..255 steps. For example, red 188 (about 0.5
			// linear) plus 0.25 encodes to about 225.
			t += amount;
			int r = ToSrgbChannel( t );
			return Color. FromArgb( r, ( int )color. G, ( int )color. B );
		}
		#endregion // RedOffset
		#region Id: GreenSet

		/// <summary>
		/// Sets the green channel to a fraction of its full linear intensity.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The fraction of full green (0.0 - 1.0).</param>
		/// <returns>Transformed color with the new green channel.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color SetGreenScaled(Color color, double amount )	{

			// scale the full green channel by the specified amount
			double t = ToLinearChannel( 255 );
			// As with red, the result depends only on amount, not on the old green value. The new
			// value is kept in r.
			t *= amount;
			int r = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, r, ( int )color. B );
		}

		#endregion // GreenSet
		#region Id: GreenScale

		/// <summary>
		/// Scales the green channel in linear RGB space by a specified factor.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The factor applied to green.</param>
		/// <returns>Transformed color with scaled green.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color ScaleGreenLinear(Color color, double amount )	{
 
			double t = ToLinearChannel( ( int )color. G );
			// The scaling is linear and the result is clamped by ToSrgbChannel.
			t *= amount;
			int g = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, g, ( int )color. B );
		}

		#endregion // GreenScale
		#region Id: GreenOffset

		/// <summary>
		/// Offsets the green channel in linear RGB space by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The amount added to green.</param>
		/// <returns>Transformed color with offset green.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color OffsetGreenLinear(Color color, double amount )	{

			double t = ToLinearChannel( ( int )color. G );
			// The offset is in linear units, and the sum is clamped to 0..1 when it is encoded.
			t += amount;
			int g = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, g, ( int )color. B );
		}
		#endregion // GreenOffset
		#region Id: BlueSet

		/// <summary>
		/// Sets the blue channel to a fraction of its full linear intensity.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The fraction of full blue (0.0 - 1.0).</param>
		/// <returns>Transformed color with the new blue channel.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color SetBlueScaled(Color color, double amount )	{

			// scale the full blue channel by the specified amount
			double t = ToLinearChannel( 255 );
			// The result depends only on amount, not on the old blue value.
			t *= amount;
			int r = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, ( int )color. G, r );
		}
		#endregion // BlueSet
		#region Id: BlueScale

		/// <summary>
		/// Scales the blue channel in linear RGB space by a specified factor.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The factor applied to blue.</param>
		/// <returns>Transformed color with scaled blue.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color ScaleBlueLinear(Color color, double amount )	{

			double t = ToLinearChannel( ( int )color. B );
			// The scaling is linear and the result is clamped by ToSrgbChannel.
			t *= amount;
			int b = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, ( int )color. G, b );
		}
		#endregion // BlueScale
		#region Id: BlueOffset

		/// <summary>
		/// Offsets the blue channel in linear RGB space by a specified amount.
		/// </summary>
		/// <param name="color">The color to transform.</param>
		/// <param name="amount">The amount added to blue.</param>
		/// <returns>Transformed color with offset blue.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color OffsetBlueLinear(Color color, double amount )	{

			double t = ToLinearChannel( ( int )color. B );
			// The offset is in linear units, and the sum is clamped to 0..1 when it is encoded.
			t += amount;
			int b = ToSrgbChannel( t );
			return Color. FromArgb( ( int )color. R, ( int )color. G, b );
		}
		#endregion // BlueOffset
		#region Id: Complement

		/// <summary>
		/// Returns the complementary color.
		/// </summary>
		/// <returns>Complementary color.</returns>
		/// <remarks>The hue is rotated by 180 degrees.</remarks>
		internal static Color ComplementHue(Color color )	{

			HsvColor2 nH = ToHsl( color );
			// This keeps the hue inside 0..360. A gray has hue 0 and saturation 0, so it comes
			// back unchanged, apart from alpha becoming 255.
			if ( nH. Hue( )< 180 )	nH. Hue( nH. Hue ( )+ 180 );
			else	nH. Hue( nH. Hue ( )- 180 );

			return FromHsl( nH );
		}

		#endregion // Complement
		#region Id: Negative

		/// <summary>
		/// Returns the negative of a color in linear RGB space.
		/// </summary>
		/// <returns>Negative color.</returns>
		/// <remarks>This method ensures that a color does not become out-of-gamut 
		/// during the transformation.</remarks>
		internal static Color InvertChannelsLinear(Color color )	{

			int [, ] ny = new int [ 3, 3 ];
			ny [ 0, 0 ] = color. R;
			ny [ 0, 1 ] = color. G;
			ny [ 0, 2 ] = color. B;
			for ( int i = 0; i < 3; i ++ )	{
				// The inversion is done in linear light, not on 0..255 values. Channel 188 (linear
				// 0.5) maps to itself, and 0 maps to 255.
				double t = 1 - ToLinearChannel( ny [ 0, i ]);
				ny [ 0, i ] = ToSrgbChannel( t );
			}

			return Color. FromArgb( ny [ 0, 0 ], ny [ 0, 1 ], ny [ 0, 2 ] );
		}
		#endregion // Negative
		#region Id: LinearChannels

		/// <summary>
		/// Converts an sRGB channel value (0..255) to linear RGB (0.0 - 1.0).
		/// </summary>
		internal static double ToLinearChannel( int channel )	{

			// Inputs outside 0..255 are clamped to 0 or 1 by the outer branches.
			double t = channel / 255.0;
			double y = 0.0;
			// Below 0.04045 the sRGB curve is a straight line. Above it, the power segment with
			// exponent 2.4 applies.
			if ( t < 0 )	y = 0.0;
			else if ( t <= 0.04045 )	y = t / 12.92;
			else if ( t <= 1 )	y = Math. Pow( ( t + 0.055 )/ 1.055, 2.4 );
			else	y = 1.0;
			return y;
		}

		/// <summary>
		/// Converts a linear RGB value (0.0 - 1.0) to an sRGB channel value (0..255).
		/// </summary>
		/// <remarks>Values outside 0.0 - 1.0 are clamped.</remarks>
		internal static int ToSrgbChannel( double value )	{

			double t;
			// The result is always in 0..255. A NaN input fails every comparison and so falls
			// through to 1.0, which gives 255.
			if ( value < 0 )	t = 0.0;
			else if ( value <= 0.0031308 )	t = value * 12.92;
			else if ( value < 1 )	t = 1.055 * Math. Pow( value, 1.0 / 2.4 )- 0.055;
			else	t = 1.0;
			return ( int )Math. Round( t * 255.0, 0, MidpointRounding. AwayFromZero );
		}
		#endregion // LinearChannels
		#region Id: HslComponents

		/// <summary>
		/// Sets the hue of a color.
		/// </summary>
		internal static Color SetHue(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// The hue is in degrees and is not wrapped here. FromHsl corrects only one turn, so
			// values far outside 0..360 do not map to their equivalent hue.
			hsl. Hue( amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Scales the hue of a color by a specified factor.
		/// </summary>
		internal static Color ScaleHue(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// The scaled hue is wrapped into 0..360; the Hue setter would otherwise clamp it.
			double hue = ( hsl. Hue( )* amount )% 360;
			hsl. Hue( hue < 0 ? hue + 360 : hue );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Offsets the hue of a color by a specified amount.
		/// </summary>
		internal static Color OffsetHue(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// Offsets are in degrees; the sum is wrapped into 0..360.
			double hue = ( hsl. Hue( )+ amount )% 360;
			hsl. Hue( hue < 0 ? hue + 360 : hue );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Sets the saturation of a color.
		/// </summary>
		internal static Color SetSaturation(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// The saturation is not clamped. Exactly 0 takes the gray path in FromHsl.
			hsl. Saturation( amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Scales the saturation of a color by a specified factor.
		/// </summary>
		internal static Color ScaleSaturation(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			hsl. Saturation( hsl. Saturation( )* amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Offsets the saturation of a color by a specified amount.
		/// </summary>
		internal static Color OffsetSaturation(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			hsl. Saturation( hsl. Saturation( )+ amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Sets the lightness of a color.
		/// </summary>
		internal static Color SetLightness(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// The lightness is not clamped. Values outside 0..1 can give channels outside 0..255,
			// which FromArgb rejects.
			hsl. Brightness( amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Scales the lightness of a color by a specified factor.
		/// </summary>
		internal static Color ScaleLightness(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			hsl. Brightness( hsl. Brightness( )* amount );
			return FromHsl( hsl );
		}

		/// <summary>
		/// Offsets the lightness of a color by a specified amount.
		/// </summary>
		internal static Color OffsetLightness(Color color, double amount )	{

			HsvColor2 hsl = ToHsl( color );
			// Like SetLightness, the sum is passed on unclamped.
			hsl. Brightness( hsl. Brightness( )+ amount );
			return FromHsl( hsl );
		}
		#endregion // HslComponents
		#region Id: GammaEncode

		/// <summary>
		/// Encodes a color with a gamma of 1/2.2.
		/// </summary>
		/// <returns>Gamma-encoded color.</returns>
		/// <remarks>This method ensures that no channel exceeds 255.</remarks>
		internal static Color EncodeGamma045(Color color )	{

			int [ ] nx = new int [ 3 ];
			nx [ 0 ] = color. R;
			nx [ 1 ] = color. G;
			nx [ 2 ] = color. B;
			for ( int i = 0; i < 3; i ++ )	{
				// The extra 0.5 is added before rounding, so results lean upward. The Min caps
				// each channel at 255. For example, 128 gives 186.4 + 0.5, which rounds to 187.
				nx [ i ] = ( int )Math. Round( 		Math. Min( 255, 255 *
				Math. Pow( nx [ i ]/ 255.0, 1.0/ 2.2 )+ .5 ), 
				0, MidpointRounding. AwayFromZero ); }

			return Color. FromArgb( nx [ 0 ], nx [ 1 ], nx [ 2 ] );
		}
		#endregion // GammaEncode
		#region Id: Gamma2.2

		/// <summary>
		/// Corrects a color with a gamma correction of 2.2.
		/// </summary>
		/// <returns>Color corrected with a gamma correction of 2.2.</returns>
		internal static Color ApplyGamma22(Color color )	{

			int [ ] nx = new int [ 3 ];
			nx [ 0 ] = color. R;
			nx [ 1 ] = color. G;
			nx [ 2 ] = color. B;
			for ( int i = 0; i < 3; i ++ )	{
				// Exponent 2.2 darkens the midtones: 128 gives 56. Inputs 0 and 255 are unchanged.
				nx [ i ] = ( int )Math. Round( 
					255 *Math. Pow( nx [ i ]/ 255.0, 
					2.2 ), 0, MidpointRounding. AwayFromZero ); }
			return Color. FromArgb( nx [ 0 ], nx [ 1 ], nx [ 2 ] );
		}
		#endregion // Gamma2.2
		#region Id: GrayscaleRec709

		/// <summary>
		/// Returns the grayscale color of the original value as a 
		/// color value by using the Rec709 conversion
		/// factors.
		/// </summary>
		/// <returns>Grayscale achromatic color (R=G=B).</returns>
		/// <remarks>Conversion factors are: Red = .2126, 
		/// Green = .7152, and Blue = .0722.</remarks>
		internal static Color ToGrayscale(Color color )	{

			// The weights add up to 1, so the result stays within 0..255. They are applied to the
			// stored sRGB values as they are, without linearizing first.
			int r = ( int )Math. Round( (double)color. R * 0.2126 +
			( double )color. G * 0.7152 + ( double )color. B * 0.0722, 0,
			MidpointRounding. AwayFromZero );
			return Color. FromArgb( r, r, r ); }
		#endregion // GrayscaleRec709
		#region Id: RGBtoHSV

		/// <summary>
		/// Converts a RGB color to a HSV.
		/// </summary>
		/// <remarks>Hue is in degrees, saturation and value are in 
		/// the range 0..1.</remarks>
		internal static HsvColor ToHsv(Color color )	{

			// convert integer RGB triple to equivalent in range 0..1
			double var_R = color. R / 255.0;
			double var_G = color. G / 255.0;
			double var_B = color. B / 255.0;

			// get minimum and maximum components of the color triple
			double var_Max = Math. Max( var_R, Math. Max( var_G, var_B ));
			double var_Min = Math. Min( var_R, Math. Min( var_G, var_B ));

			// initialize the hue
			double h_value = 0.0;

			// special case is when the min and max are the same
			// which is a gray color
			if ( var_Max == var_Min ) {
				h_value = 0.0; }

			else	{

				if ( var_Max == var_R )	{
					// When red is the maximum and G < B, the raw hue is negative, and adding 360
					// keeps it in 0..360.
					if ( var_G >= var_B )	{
						h_value = 60.0* ( var_G - var_B )/ ( var_Max - var_Min ); }
					else	{
						h_value = 60.0* ( var_G - var_B )/
						( var_Max - var_Min ) + 360.0; }
				}

				else if ( var_Max == var_G )	{
					h_value = 60.0 * ( var_B - var_R )/
					( var_Max - var_Min ) + 120.0; }

				else if ( var_Max == var_B )	{
					h_value = 60.0 * ( var_R - var_G )/
					( var_Max - var_Min ) + 240.0; }

			}

			// calculate saturation
			double s_value = var_Max == 0.0 ? 0.0 : 1.0 - var_Min / var_Max;

			// return the h, s, v triplet
			return new HsvColor( h_value, s_value, var_Max );
		}

		#endregion // RGBtoHSV
		#region Id: RGBtoHSL

		/// <summary>
		/// Converts a RGB color to a HSL.
		/// </summary>
		/// <remarks>Hue is in degrees, saturation and lightness are in 
		/// the range 0..1.</remarks>
		internal static HsvColor2 ToHsl(Color color )	{

			// convert integer RGB triple to equivalent in range 0..1
			double h_value = 0.0;
			double s_value = 0.0;
			double l_value = 0.0;
			double var_R = color. R / 255.0;
			double var_G = color. G / 255.0;
			double var_B = color. B / 255.0;

			// get minimum and maximum components of the color triple
			double var_Max = Math. Max( var_R, Math. Max( var_G, var_B ));
			double var_Min = Math. Min( var_R, Math. Min( var_G, var_B ));

			// calculate the luminance (also known as lightness) 
			// of the color
			l_value = ( var_Max + var_Min )/ 2;

			// special case is when the min and max are the same
			// which is a gray color
			if ( var_Max == var_Min ) {
				h_value = 0.0;
				s_value = 0.0; }

			else	{
				if ( var_Max == 0.0 ) {
					s_value = 0.0; }

				else	{
					// Below half lightness the divisor is Max + Min. Above half it is 2 - (Max +
					// Min). Both keep saturation in 0..1.
					s_value = ( var_Max - var_Min )/ ( var_Max + var_Min );
					if ( l_value > .5 )	s_value = ( var_Max - var_Min )/
						( 2 - ( var_Max + var_Min )); 
				}

				// calculate the hue
				if ( var_R == var_Max )	{
					// The hue rules are the same as in ToHsv, so both models give the same hue for
					// a color.
					if ( var_G < var_B )	h_value = 60.0*
						( var_G - var_B )/ ( var_Max - var_Min )+ 360.0;
					else	h_value = 60.0 * ( var_G - var_B )/
						( var_Max - var_Min ); }

				else if ( var_G == var_Max )	h_value =
				60.0 * ( var_B - var_R )/ ( var_Max - var_Min )+ 120.0;
				else if ( var_B == var_Max )	h_value =
				60.0 * ( var_R - var_G )/ ( var_Max - var_Min )+ 240.0;
			}

			// return the h, s, l triplet
			return new HsvColor2( h_value, s_value, l_value ); 
		}
		#endregion // RGBtoHSL
		#region Id: HSLtoRGB

		/// <summary>
		/// Converts a HSL into a RGB color.
		/// </summary>
		/// <returns>Corresponding RGB color.</returns>
		/// <remarks>This method returns a Color object composed of three 
		/// initialized integer values in the range 0..255.</remarks>
		internal static Color FromHsl(HsvColor2 hsl )	{

			// check for the saturation
			if ( hsl.Saturation() == 0.0 )	{		// achromatic color (gray scale)
				int t = ( int )Math. Round( hsl.Brightness()* 255.0, 0,
				MidpointRounding. AwayFromZero );
				return Color. FromArgb( t, t, t ); }

			// get rgb triple components
			double var_1, var_2, var_R, var_G, var_B;
			// var_2 and var_1 are the upper and lower channel values for this lightness and
			// saturation. Their mean is always the lightness.
			if ( hsl. Brightness( )< 0.5 )	var_2 = hsl. Brightness( )* ( 1 + hsl. Saturation( ));
			else	var_2 = ( hsl. Brightness( )+ hsl. Saturation( ))- ( hsl. Brightness( )*
			hsl. Saturation( )); 
			var_1 = 2 * hsl. Brightness( )- var_2;

			// convert hue to [0..1]
			double var_h = hsl. Hue( )/ 360;

			// initialize components of color triple
			var_R = var_h + 0.3333333333333333;
			var_G = var_h + 0.0000000000000000;
			var_B = var_h - 0.3333333333333333;

			// adjust components of color triple
			double [ ] var_RGB = { var_R, var_G, var_B };
			for ( int i = 0; i < 3; i ++ )	{
				// Each offset hue is wrapped into 0..1 only once. This is enough for hues in
				// 0..360.
				if ( var_RGB [ i ]< 0.0 )	var_RGB [ i ]++;
				if ( var_RGB [ i ]> 1.0 )	var_RGB [ i ]--;
				// The piecewise ramp per channel is: rising over the first sixth, at var_2 up to
				// one half, falling until two thirds, then var_1.
				if ( var_RGB [ i ]* 6.0 < 1.0 )	var_RGB [ i ] = var_1 +
				( var_2 - var_1 )* 6.0* var_RGB [ i ];
				else if ( var_RGB [ i ]* 2.0 < 1.0 ) var_RGB [ i ] =
				var_2; 
				else if ( var_RGB [ i ]* 3.0 < 2.0 ) var_RGB [ i ] = var_1 +
				( var_2 - var_1 )* ( 0.6666666666666666 -
				var_RGB [ i ])* 6.0; 
				else var_RGB [ i ] = var_1;
			}

			// return RGB triple
			var_R = var_RGB [ 0 ]; var_G = var_RGB [ 1 ]; var_B = var_RGB [ 2 ];
			// Rounding is half away from zero. The result always has alpha 255.
			return Color. FromArgb( ( int )Math. Round( var_R * 255.0, 0,
			MidpointRounding. AwayFromZero ), ( int )Math. Round( var_G *
			255.0, 0, MidpointRounding. AwayFromZero ), ( int )Math. Round(
			var_B * 255.0, 0, MidpointRounding. AwayFromZero ));
		}
		#endregion // HSLtoRGB
	}
