/*
 * Holds the stretch settings for a picture fill: fill type, scale, four insets and an option word
 * whose bits back the three ApplyTo flags. The insets are kept as whole thousandths, and the
 * double properties scale them on each get and set. A new instance starts with all three flags set
 * and a scale of 1. CopyFrom makes one instance match another field by field.
 */
using System; 
using System.Linq.Expressions;
using MellaRio.Core.Compatibility;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	public class PicStretch
	{
		/// <summary>
		/// Bits 11, 10 and 9 of Option; the setters OR a bit in to set it or AND with its
		/// complement to clear it, leaving the other bits alone.
		/// </summary>
		private const ushort ApplyToSidesFlag = 0x0800;
		private const ushort ApplyToFrontFlag = 0x0400;
		private const ushort ApplyToEndFlag = 0x0200;

		internal ushort Option
		{
			get
			{
				return option;
			}
			set
			{
				option = value;
			}
		}		
		
		public FillPictureType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		
		public double Scale
		{
			get
			{
				return fz;
			}
			set
			{
				fz = value;
			}
		}
		
		public double Left
		{
			get
			{
				return li / 1000d;
			}
			set
			{
				// Multiplies by 1000, adds 0.5 and truncates toward zero, so 0.1234 stores 123 and
				// reads back as 0.123, while -0.0014 becomes -0.9 and stores 0.
				li = (int)(value * 1000 + 0.5);
			}
		}
			
		/// <summary>
		/// Top, Bottom and Right share Left's thousandths rounding.
		/// </summary>
		public double Top
		{
			get
			{
				return lu / 1000d;
			}
			set
			{
				lu = (int)(value * 1000 + 0.5);
			}
		}
		
		public double Bottom
		{
			get
			{
				return ba / 1000d;
			}
			set
			{
				ba = (int)(value * 1000 + 0.5);
			}
		}
		
		public double Right
		{
			get
			{
				return re / 1000d;
			}
			set
			{
				re = (int)(value * 1000 + 0.5);
			}
		}
		
		internal bool ApplyToSides
		{
			get
			{
				return (Option & ApplyToSidesFlag) != 0;
			}
			set
			{
				if (value)
					Option |= ApplyToSidesFlag;
				else
					Option &= unchecked((ushort)~ApplyToSidesFlag);
			}
		}
		
		internal bool ApplyToFront
		{
			get
			{
				return (Option & ApplyToFrontFlag) != 0;
			}
			set
			{
				if (value)
					Option |= ApplyToFrontFlag;
				else
					Option &= unchecked((ushort)~ApplyToFrontFlag);
			}
		}
		
		internal bool ApplyToEnd
		{
			get
			{
				return (Option & ApplyToEndFlag) != 0;
			}
			set
			{
				if (value)
					Option |= ApplyToEndFlag;
				else
					Option &= unchecked((ushort)~ApplyToEndFlag);
			}
		}						

		/// <summary>
		/// Overwrites all eight fields, including the raw option bits and origin, which no property
		/// exposes; Scale is copied as a double without conversion.
		/// </summary>
		internal void CopyFrom(PicStretch stretch)
		{
			option = stretch.option;
			type = stretch.type;
			fz = stretch.fz;
			origin = stretch.origin;
			li = stretch.li; 
			lu = stretch.lu; 
			re = stretch.re; 
			ba = stretch.ba; 	
		}
		
		// A set of property flags.
		private ushort option = (ApplyToSidesFlag | ApplyToFrontFlag | ApplyToEndFlag);
		// Fill geometry
		FillPictureType type;
		// Stretch multiplier 
		private double fz = 1;
		internal ushort origin = 19;
		// The left inset.
		private int li;
		// The upper inset.
		private int lu;
		// The right inset.
		private int re;
		// The bottom inset.
		private int ba;
	}
}
