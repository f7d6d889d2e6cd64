/*
 * Holds one text style made of a font family, a font size and bold and italic flags, each read and
 * written through paired accessor methods with no validation.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Parse
{
	internal class TextStyleProperties
	{
		/// <summary>
		/// Null until it is set, since no constructor gives it a value.
		/// </summary>
		private string fontFamily;
		/// <summary>
		/// Zero until it is set; any float is accepted, including negative ones.
		/// </summary>
		private float fontSize;
		/// <summary>
		/// Both style flags start out false.
		/// </summary>
		private bool isBold;
		private bool isItalic;
		[System.Runtime.CompilerServices.SpecialName]
		public string FontFamily()
		{
			return this.fontFamily;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetFontFamily(string value)
		{
			this.fontFamily = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public float FontSize()
		{
			return this.fontSize;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetFontSize(float value)
		{
			this.fontSize = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsBold()
		{
			return this.isBold;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetIsBold(bool value)
		{
			this.isBold = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsItalic()
		{
			return this.isItalic;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetIsItalic(bool value)
		{
			this.isItalic = value;
		}
	}
}
