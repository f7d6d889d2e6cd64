/*
 * Converts YCbCr samples to RGB through lookup tables held in 16-bit fixed point. BuildTables must
 * run first, with three luma coefficients and six reference black and white values, to fill the
 * per-code tables and a clamping table. ConvertToRgb then clamps its inputs, adds the chroma
 * contributions to the luma value and reads the sum through the clamping table, so each channel
 * ends up in 0 to 255.
 */
using System;












internal class YCbCrToRgbConverter

{



private const int TableSize = 256;



private const int ScaleBits = 16;



private const int OneHalf = 32768;



private  byte [ ] rangeLimit ;



private  int [ ] crToRed ;



private int[] cbToBlue ;



private  int [ ] crToGreen ;



private  int [ ] cbToGreen ;



private int[] yTable ;



public YCbCrToRgbConverter (   )

{



rangeLimit = new  byte [  1024  ] ;





crToRed = new  int [  256  ] ;



cbToBlue = new int[256];



crToGreen = new int[256];



cbToGreen = new int[256];



yTable = new int[256];



}





public  void BuildTables ( float [ ] lumaCoefficients ,  float [ ] referenceBlackWhite )

{

// Layout: indexes 0 to 255 hold 0, 256 to 511 hold their own offset, and 512 to 1023 hold 255, so
// a sum from -256 to 767 at index 256 plus sum clamps to 0 to 255. The Clear resets the low part
// when the tables are rebuilt.
System.Array.Clear (   rangeLimit , 0, 256  ) ;



for ( int index = 0; index < 256; index ++ )

{

rangeLimit[ 256 + index ] = ( byte ) index;

}



int start = 512;



int end = start + 512;



for ( int index = start; index < end; index ++ )

{

rangeLimit[ index ] = 255;

}



float lumaRed = lumaCoefficients[0];

float lumaGreen = lumaCoefficients[1];

float lumaBlue = lumaCoefficients[2];



float redFactor = 2f - 2f * lumaRed;

// For example, lumaRed 0.299 gives redFactor 1.402, and ToFixed turns that into 91881.
int redFromCr = ToFixed( redFactor );



float greenFactorCr = lumaRed * redFactor / lumaGreen;

int greenFromCr = -ToFixed( greenFactorCr );



float blueFactor = 2f - 2f * lumaBlue;

int blueFromCb = ToFixed( blueFactor );



float greenFactorCb = lumaBlue * blueFactor / lumaGreen;

int greenFromCb = -ToFixed( greenFactorCb );



int code = -128;

for ( int index = 0; index < 256; index ++, code ++ )

{

int cr = ScaleCode( code, referenceBlackWhite[4] - 128f, referenceBlackWhite[5] - 128f, 127f );



int cb = ScaleCode( code, referenceBlackWhite[2] - 128f, referenceBlackWhite[3] - 128f, 127f );



crToRed[ index ] = ( redFromCr * cr + 32768 )>> 16  ;



cbToBlue[ index ] = ( blueFromCb * cb + 32768 )>> 16  ;



crToGreen[ index ] = greenFromCr * cr;



// The rounding half is added here once, because green sums two products that ConvertToRgb shifts
// down together.
cbToGreen[ index ] = greenFromCb * cb + 32768;



yTable[ index ] = ScaleCode( code + 128, referenceBlackWhite[0], referenceBlackWhite[1], 255f );

}

}





public  void ConvertToRgb ( int y ,  int cb ,  int cr ,  out  int red ,  out  int green ,  out  int blue )

{

  int 

    baseIndex ;



y = Min( y, 255  );



cb = Clamp( cb, 0, 255  );



cr = Clamp( cr, 0, 255  );



baseIndex = 256 + yTable[y];



red = rangeLimit[baseIndex + crToRed[cr]];





green = rangeLimit[baseIndex + ( ( cbToGreen[cb] + crToGreen [cr]  )>> 16  )];





blue = rangeLimit[baseIndex + cbToBlue[cb]];





}





private static  int ToFixed( float value )

{

return ( int )( value * 65536f + 0.5 );

}





private static  int ScaleCode( int code ,  float low ,  float high ,  float scale )

{

  float 

    numerator ,

    denominator ;



numerator = ( code - ( int )( low ) ) * scale;



// If high minus low truncates to zero, the divisor becomes 1 instead, so a degenerate range does
// not divide by zero.
if (  ( int )( high - low ) == 0 )

{



denominator = 1;



}

else {



denominator = high - low;

}



return  ( int )( numerator / denominator )  ;







}





private static  int Clamp( int value ,  int minimum ,  int maximum )

{

if ( value < minimum )

{

return minimum;

}



if ( value > maximum )

{

return maximum;

}



return value;

}







private static  int Min( int first ,  int second )

{

if ( first <= second )

{



return first;



}



return second;



}





}
