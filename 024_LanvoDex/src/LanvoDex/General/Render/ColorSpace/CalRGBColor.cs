using System;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.ColorSpace
{
	/// <summary>
	/// Alternative colour space defined by CIE 1931 standard.
	/// </summary>
	[Serializable]
	public class CalRGBColor : PDFColorSpace
	{
		internal float[] gamma;
		internal float[] whitePoint=new float[]{1,1,1} ;
		internal float[] chromaticAdaptation;
		internal float[] whitePointRgb;
		internal float[] blackPoint = new float[] { 0, 0, 0 };
		internal float[] xyzMatrix=new float[]{1,0,0,0,1,0,0,0,1};
		internal static PDFColorSpace defaultInstance=new PDFColorSpace(ColorSpaceType.RGB );

		// CIEXYZ to cone response
		private static readonly float[] XyzToLms = new float[] { 0.40024f, -0.2263f, 0f,
															   0.7076f, 1.16532f, 0f,
															   -0.08081f, 0.0457f, 0.91822f };
		// Cone response to CIEXYZ
		private static readonly float[] LmsToXyz = new float[] { 1.859936f, 0.361191f, 0f,
																	  -1.129382f, 0.638812f, 0f,
																	  0.219897f, -6e-06f, 1.089064f };

		// CIEXYZ to sRGB
		private static readonly float[] XyzToSrgb = new float[] { 3.24071f, -0.969258f, 0.0556352f,
															-1.53726f, 1.87599f, -0.203996f,
															-0.498571f, 0.0415557f, 1.05707f };
			
		internal CalRGBColor(IStatusHolder hashtable)
		{
			IStatusHolder colorSpace;
			whitePoint=new float[]{1,1,1} ;
			blackPoint=new float[]{0,0,0} ;
			xyzMatrix=new float[]{1,0,0,0,1,0,0,0,1} ;
			gamma=new float[]{1,1,1} ;

			colorSpace=PdfResolver.GetItem(hashtable,PdfNamedAction.DecodeString("",7));
			if(colorSpace is PdfReference)
				colorSpace=((PdfReference)colorSpace).ResolvedObject;
			if(colorSpace!=null)
				for(int i=0;i<3;i++)
					whitePoint[i]=((colorSpace as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			colorSpace=PdfResolver.GetItem(hashtable,PdfNamedAction.DecodeString("",7));
			if(colorSpace is PdfReference)
				colorSpace=((PdfReference)colorSpace).ResolvedObject;
			if(colorSpace!=null)
				for(int i=0;i<3;i++)
					blackPoint[i]=((colorSpace as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			colorSpace=PdfResolver.GetItem(hashtable,PdfNamedAction.DecodeString("",7));
			if(colorSpace is PdfReference)
				colorSpace=((PdfReference)colorSpace).ResolvedObject;
			if(colorSpace!=null)
				for(int i=0;i<3;i++)
					gamma[i]=((colorSpace as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			colorSpace=PdfResolver.GetItem(hashtable,PdfNamedAction.DecodeString("",7));
			if(colorSpace is PdfReference)
				colorSpace=((PdfReference)colorSpace).ResolvedObject;
			if(colorSpace!=null)
				for(int i=0;i<9;i++)
					xyzMatrix[i]=((colorSpace as PdfArray).GetElement(i) as NumericPrimitive).Priority();

			float[] System_XYZ_D50 = PdfResolver.RgbToXyz(new float[]{255f, 255f, 255f});
			float[] gammaXYZ = MultiplyMatrices(this.whitePoint, XyzToLms, 3);
			float[] gammaTempXYZ = MultiplyMatrices(System_XYZ_D50, XyzToLms, 3);

			this.chromaticAdaptation = new float[] { gammaTempXYZ[0] / gammaXYZ[0], 0, 0,
											0, gammaTempXYZ[1] / gammaXYZ[1], 0,
											0, 0, gammaTempXYZ[2] / gammaXYZ[2] };

			this.chromaticAdaptation = MultiplyMatrices(XyzToLms, chromaticAdaptation, 3); //Chromatic Adaptation
			this.chromaticAdaptation = MultiplyMatrices(chromaticAdaptation, LmsToXyz, 3);

			this.whitePointRgb = MultiplyMatrices(this.whitePoint, chromaticAdaptation, 3);
			this.whitePointRgb = CalculateComponent(whitePointRgb);
		}

		/// <summary>
		/// Gets the number of colour components associated with this colour space. It will always return 3.
		/// </summary>
		public override int NumComponents
		{
			get{return 3;}
		}

		/// <summary>
		/// Converts colour value form given <see cref="ColorSpaceType"/> to RGB.
		/// </summary>
		/// <param name="comp">An array of colour components appropriate to the colour space.</param>
		/// <returns>An array of colour components representing RGB values.
		/// Each value is in the range [0.0, 1.0].</returns>
		public override float[] ToRGB(float[] comp)
		{
            if (comp.Length == 3)
            {
				float[] abc = new float[3];
				float[] XYZ;
				// Calibrated RGB to CIE ABC
				float x = (float)Math.Pow(comp[0], gamma[0]);// [0,1]
				float y = (float)Math.Pow(comp[1], gamma[1]);// [0,1]
				float z = (float)Math.Pow(comp[2], gamma[2]);// [0,1]
			  
				abc[0] = xyzMatrix[0] * x + xyzMatrix[3] * y + xyzMatrix[6] * z;
				abc[1] = xyzMatrix[1] * x + xyzMatrix[4] * y + xyzMatrix[7] * z;
				abc[2] = xyzMatrix[2] * x + xyzMatrix[5] * y + xyzMatrix[8] * z;

				XYZ = MultiplyMatrices(abc, chromaticAdaptation, 3);

                float[] retValue = CalculateComponent(XYZ);
                int valueLength = retValue.Length;

				for (int i = 0; i < valueLength; i++)
				{
					retValue[i] = Function.FunctionType0.Interpolate(retValue[i], 0, whitePointRgb[i], 0, 1);
					if (retValue[i] > 1)
						retValue[i] = 1;
				}

				if (valueLength == 3)
				{
					float tmp = retValue[0];
					retValue[0] = retValue[2];
					retValue[2] = tmp;
				}

                return retValue;
            }
            else
                return blackPoint;
		}

		private float[] CalculateComponent(float[] value)
		{
			float[] rgb = MultiplyMatrices(value, XyzToSrgb, 3);
			for (int i = 0; i < rgb.Length; i++)
			{
				if (rgb[i] < 0) rgb[i] = 0;
				else if (rgb[i] > 1) rgb[i] = 1;

				//gamma
				if (rgb[i] < 0.003928)
				{
					rgb[i] *= 12.92f;
				}
				else
				{
					rgb[i] = (float)(Math.Pow(rgb[i], 0.4166666666666667) * 1.055 - 0.055);
				}
			}
			return rgb;
		}

		/// <summary>
		/// Converts colour value form RGB to given <see cref="ColorSpaceType"/>.
		/// </summary>
		/// <param name="rgbvalue">The colour value to convert.</param>
		/// <returns>The converted colour value.</returns>
        public float[] FromRGB(float[] rgbvalue)
		{
			return new float[3];
		}

		/// <summary>
		/// Converts a CIEXYZ colour value to the form represented by the colour space instance.
		/// </summary>
		/// <param name="colorvalue">Value to convert.</param>
		/// <returns>Converted value.</returns>
		public float[] FromCIEXYZ(float[] colorvalue)
		{	
			return new float[3];
		}

		/// <summary>
		/// Gets the type of this <see cref="PDFColorSpace"/>. It will always return <see cref="ColorSpaceType.RGB"/>.
		/// </summary>
		public override ColorSpaceType ColorSpace
		{
			get{return ColorSpaceType.RGB;}
		}

		/// <summary>
		/// Converts the colour value defined in this <see cref="PDFColorSpace"/>'s colour space to CIEXYZ.
		/// </summary>
		/// <param name="colorvalue">Value to convert. Its length can be assumed to be 3.
		/// Each value is in the range [0.0, 1.0].</param>
		/// <returns>An array of 3 floats representing the converted value. Each
		/// value should be in the range [0.0, 1.0].</returns>
		public float[] ToCIEXYZ(float[] colorvalue)
		{
			return new float[3];
		}

		internal float[] MultiplyMatrices(float[] nMatrix, float[] mMatrix, int mcount)
		{
			int width = nMatrix.Length / mcount;
			int height = mMatrix.Length / mcount;
			float[] retMatrix = new float[width * height];
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					for (int k = 0; k < mcount; k++)
					{
						retMatrix[i * height + j] += nMatrix[i * mcount + k] * mMatrix[k * height + j];
					}
				}
			}
			return retMatrix;
		}
    }
}
