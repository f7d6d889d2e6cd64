/*
 * Holds mutable decode state: a pixel byte buffer, a component count and an encoded flag, each
 * exposed through a getter and setter pair that does no checking.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Parse
{
	internal class DecodeState
	{
		private byte[] pixelData;
		/// <summary>
		/// Stays at four until a caller sets another value.
		/// </summary>
		private int componentCount = 4;
		private bool isEncoded;
		[System.Runtime.CompilerServices.SpecialName]
		public byte[] PixelData()
		{
			return this.pixelData;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetPixelData(byte[] value)
		{
			// Stores the array reference itself, so later changes the caller makes to that array
			// are visible here.
			this.pixelData = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public int ComponentCount()
		{
			return this.componentCount;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetComponentCount(int value)
		{
			this.componentCount = value;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsEncoded()
		{
			return this.isEncoded;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetIsEncoded(bool value)
		{
			this.isEncoded = value;
		}
	}
}
