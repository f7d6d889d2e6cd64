/*
 * Color effect that holds red, green and blue ColorComponent values. ToColor multiplies each
 * component's ᜁ() by 255, passes the result through AngleHelper.ᜂ and builds a three-argument
 * ArgbColor.
 */
using LanvoDex.General.Paper.Drawing;

namespace LanvoDex
{
	internal class RgbColorEffect : ColorEffectBase
	{
		private ColorComponent red;

		private ColorComponent green;

		private ColorComponent blue;

		public ColorComponent Red
		{
			get
			{
				return this.red;
			}
			set
			{
				this.red = value;
			}
		}

		public ColorComponent Green
		{
			get
			{
				return this.green;
			}
			set
			{
				this.green = value;
			}
		}

		public ColorComponent Blue
		{
			get
			{
				return this.blue;
			}
			set
			{
				this.blue = value;
			}
		}

		protected override ArgbColor ToColor(ActionContext A_0)
		{
			int redValue = AngleHelper.ᜂ(this.Red.ᜁ() * 255.0);
			int greenValue = AngleHelper.ᜂ(this.Green.ᜁ() * 255.0);
			int blueValue = AngleHelper.ᜂ(this.Blue.ᜁ() * 255.0);
			return new ArgbColor(redValue, greenValue, blueValue);
		}

		/// <summary>
		/// Copies the three components into a new instance, then passes that instance to this.ᜀ
		/// before returning it.
		/// </summary>
		public override ClonedOperand Clone()
		{
			RgbColorEffect clone = new RgbColorEffect();
			clone.Red = this.Red;
			clone.Green = this.Green;
			clone.Blue = this.Blue;
			this.ᜀ(clone);
			return clone;
		}

		/// <summary>
		/// All three components start as ColorComponent(0.0), so ToColor can run before any setter
		/// has been called.
		/// </summary>
		public RgbColorEffect()
		{
			this.blue = new ColorComponent(0.0);
			this.green = new ColorComponent(0.0);
			this.red = new ColorComponent(0.0);
		}
	}
}
