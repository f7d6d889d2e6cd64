using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace LanvoDex.General.Render.ColorSpace
{
	/// <summary>
	/// Summary description for indexed.
	/// </summary>
	public class IndexedColor : PDFColorSpace
	{
		protected internal byte[] finalcolors;
        internal Color[] colorTable;
		internal int colorCount;
		internal int componentCount;

		/// <summary>
		/// Constucts an instance using a base colour space and a table array.
		/// </summary>
		internal IndexedColor(PDFColorSpace baseColorSpace_, int table_, ContentStream indextableStream_) : base(ColorSpaceType.RGB)
		{
			componentCount = 1;
			// hival is limited to 255, so a lookup table holds at most 256 entries
			if (table_ > 255)
				table_ = 255;
			table_++;
			colorCount = table_;
			byte[] indextable = indextableStream_.DataBytes();
			componentCount = baseColorSpace_.NumComponents;
			_ = indextable.Length / componentCount;

			finalcolors = new byte [3 * table_];
            colorTable = new Color[table_];

			int counter=0; 
			int finalcounter=0;

			// Convert each color component in accordance with the baseColorSpace into rgb equalateral
			// and save the lookup table
			int f; 
			int l=0;
			float[] colorComponentEntry = new float [componentCount];
			for (l= 0; l < table_ ; l++)
			{
				// Convert each entry in table into its corresponding equalateral (eg scaling CMYK to 100%)
				for (f=0;f<colorComponentEntry.Length;f++)
				{
					if(counter<indextable.Length)
					{
						colorComponentEntry[f] = ((indextable[counter++] & 255)/255f);	
					}
					else 
					{
						colorComponentEntry[f]=1;
					}
				}

                // Convert base colorspace value to rgb
                float[] retVal = baseColorSpace_.ToRGB(colorComponentEntry);

                if (retVal[0] <= 1)
                {
                    if (retVal[1] <= 1)
                    {
                        if (retVal[2] <= 1)
                        {
                            colorTable[l] = Color.FromArgb(((byte)(retVal[0] * 255)), ((byte)(retVal[1] * 255)), ((byte)(retVal[2] * 255)));
                        }
                        else
                        {
                            colorTable[l] = Color.FromArgb(((byte)retVal[0]), ((byte)retVal[1]), ((byte)retVal[2]));
                        }
                    }
                    else
                        colorTable[l] = Color.FromArgb(((byte)retVal[0]), ((byte)retVal[1]), ((byte)retVal[2]));
                }
                else
                    colorTable[l] = Color.FromArgb(((byte)retVal[0]), ((byte)retVal[1]), ((byte)retVal[2]));						
				
				// Save the finalclors						
				finalcolors[finalcounter++] = colorTable[l].R;
				finalcolors[finalcounter++] = colorTable[l].G;
				finalcolors[finalcounter++] = colorTable[l].B;
			}
		}

        public IndexedColor(Color[] table_)
		{
			componentCount = 1;
			colorCount = table_.Length;
            colorTable = table_;

			finalcolors = new byte[3 * colorCount];

			componentCount = 3;
			int finalcounter = 0;

			for (int l = 0; l < colorCount; l++)
			{
				// Save the finalclors						
				finalcolors[finalcounter++] = table_[l].R;
				finalcolors[finalcounter++] = table_[l].G;
				finalcolors[finalcounter++] = table_[l].B;
			}
		}

		/// <summary>
		/// Gets the number of entries in the lookup table.
		/// </summary>
		public int Count
		{
			get{return colorCount;}
		}
        
		/// <summary>
		/// Gets the raw colour component values.
		/// </summary>
		public byte [] ColorComponents
		{
			get{return finalcolors;}
		}

		/// <summary>
		/// Gets the number of colour components in this colour space. It always returns 1.
		/// </summary>
		public override int NumComponents
		{
			get {return 1;}
		}
	}	
}
