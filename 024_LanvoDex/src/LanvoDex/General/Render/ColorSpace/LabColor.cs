using System;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.ColorSpace
{
	/// <summary>
	/// Summary description for LabColor.
	/// </summary>
    [Serializable]
    public class LabColor : PDFColorSpace
	{
        internal float[] whitePoint = new float[] { 1, 1, 1 };
        internal float[] blackPoint = new float[] { 0, 0, 0 };
        internal float[] range = new float[] { -100, 100, -100, 100 };
		internal LabColor(IStatusHolder hashTable)
		{
            IStatusHolder hashTable1, range;
			whitePoint=new float[]{1,1,1};
			blackPoint=new float[]{0,0,0};
			this.range=new float[]{-100,100,-100,100};

			hashTable1=PdfResolver.GetItem(hashTable,PdfNamedAction.DecodeString("",9));
			if(hashTable1 is PdfReference)
				hashTable1=((PdfReference)hashTable1).ResolvedObject;
			if(hashTable1!=null)
				for (int i=0;i<3;i++)
					whitePoint[i]=((hashTable1 as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			hashTable1=PdfResolver.GetItem(hashTable,PdfNamedAction.DecodeString("",9));
			if(hashTable1 is PdfReference)
				hashTable1=((PdfReference)hashTable1).ResolvedObject;
			if(hashTable1!=null)
				for (int i=0;i<3;i++)
					blackPoint[i]=((hashTable1 as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			range=PdfResolver.GetItem(hashTable,PdfNamedAction.DecodeString("",9));
			if(range is PdfReference)
				range=((PdfReference)range).ResolvedObject;
			if(range!=null)
				for(int i=0;i<4;i++)
					this.range[i]=((range as PdfArray).GetElement(i) as NumericPrimitive).Priority();
		}		

		/// <summary>
		/// Gets the number of colour components associated with this colour space. It will always return 3.
		/// </summary>
		public override int NumComponents
		{
			get{return 3;}
		}

        public float Stage2(float s1)
        {
            if (s1 >= 6f / 29f)
            {
                return s1 * s1 * s1;
            }
            else
            {
                return (108f / 841f) * (s1 - 4f / 29f);
            }
        }
		/// <summary>
		/// Converts colour value form given <see cref="ColorSpaceType"/> to RGB.
		/// </summary>
		/// <param name="comp">An array of 3 colour components.</param>
		/// <returns>An array of colour components representing RGB values.
		/// Each value is in the range [0.0, 1.0].</returns>
		public override float[] ToRGB(float[] comp)
		{
            if (comp.Length == 3)
            {
                float L = (comp[0] + 16f) / (116f) + comp[1] / 500f;
                float A = (comp[0] + 16f) / (116f);
                float B = (comp[0] + 16f) / (116f) - comp[2] / 200f;

                if (Math.Abs(0.964203f - whitePoint[0]) < 0.0001)
                {
                    if (Math.Abs(0.824905f - whitePoint[2]) < 0.0001)
                    {
                        whitePoint[0] = 0.95407f;
                        whitePoint[2] = 1.08883f;
                    }
                }

                float[] tmp = new float[] { whitePoint[0] * Stage2(L), whitePoint[1] * Stage2(A), whitePoint[2] * Stage2(B) };

                float[] retValue = PdfResolver.Multiply(tmp);
                Array.Reverse(retValue);
                return retValue;
            }
            else
                return blackPoint;
		}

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
		/// Gets the type of this <see cref="PDFColorSpace"/>. It will always return <see cref="ColorSpaceType.Lab"/>.
		/// </summary>
		public ColorSpaceType ColorSpace
		{
			get{return ColorSpaceType.Lab;}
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

	}
}
