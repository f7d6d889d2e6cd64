using System;
using LanvoDex.Actions;

namespace LanvoDex.General.Render.ColorSpace
{
	/// <summary>
	/// Summary description for CalGrayColor.
	/// </summary>
    [Serializable]
    public class CalGrayColor : PDFColorSpace
    {
        internal float[] whitePoint = new float[] { 1, 1, 1 };
		internal float[] defaultRgb=new float[]{0,0,0};
		internal float gamma=1;
		internal CalGrayColor(IStatusHolder Element)
		{
            IStatusHolder Gray, BlackPoint;
			whitePoint=new float[]{1,1,1} ;
			defaultRgb=new float[]{0,0,0} ;
			gamma=1;
			Gray=PdfResolver.GetItem(Element,PdfNamedAction.DecodeString("",13));
			if(Gray is PdfReference)
				Gray=((PdfReference)Gray).ResolvedObject;
			if(Gray!=null)
				for (int i=0;i<3;i++)
					whitePoint[i]=((Gray as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			Gray=PdfResolver.GetItem(Element,PdfNamedAction.DecodeString("",13));
			if(Gray is PdfReference)
				Gray=((PdfReference)Gray).ResolvedObject;
			if(Gray!=null)
				for (int i=0;i<3;i++)
					defaultRgb[i]=((Gray as PdfArray).GetElement(i) as NumericPrimitive).Priority();
			BlackPoint=PdfResolver.GetItem(Element,PdfNamedAction.DecodeString("",13));
			if(BlackPoint!=null) 
				gamma=(BlackPoint as NumericPrimitive).Priority();
		}

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public CalGrayColor()
        {
            whitePoint = new float[] { 1, 1, 1 };
            defaultRgb = new float[] { 0, 0, 0 };
            gamma = 1;
        }

		/// <summary>
		/// Gets the number of colour components associated with this colour space. It will always return 1.
		/// </summary>
		public override int NumComponents
		{
			get{return 1;}
		}

		/// <summary>
		/// Converts colour value form given <see cref="ColorSpaceType"/> to RGB.
		/// </summary>
		/// <param name="comp">An array of one colour component.</param>
		/// <returns>An array of 3 colour components representing RGB values.
		/// Each value is in the range [0.0, 1.0].</returns>
		public override float[] ToRGB(float[] comp)
		{
            float[] returnValue;

            if (comp.Length == 1)
            {
                float[] tmp;

                float a = (float)Math.Pow(comp[0], gamma);

					tmp = new float[]{this.whitePoint[0] * a, 0, 0};
					returnValue = PdfResolver.Multiply(tmp);

                return returnValue;
            }
            else
                return defaultRgb;
		}

        public float[] FromRGB(float[] rgbvalue)
		{	
			return new float[1];
		}

		/// <summary>
		/// Converts a CIEXYZ colour value to the form represented by the colour space instance.
		/// </summary>
		/// <param name="colorvalue">Value to convert.</param>
		/// <returns>Converted value.</returns>
		public float[] FromCIEXYZ(float[] colorvalue)
		{
			return new float[1];
		}

		/// <summary>
		/// Gets the type of this <see cref="PDFColorSpace"/>. It will always return <see cref="ColorSpaceType.Gray"/>.
		/// </summary>
		public override ColorSpaceType ColorSpace
		{
			get{return ColorSpaceType.Gray;}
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
