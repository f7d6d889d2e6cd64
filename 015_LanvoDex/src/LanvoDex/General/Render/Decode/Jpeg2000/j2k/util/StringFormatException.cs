using System;

namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.util
{
    [Serializable]
	public class StringFormatException : ArgumentException
	{		
		
		/// <summary>
		/// the constructor of the class.
		/// </summary>
		public StringFormatException()
		{
		}

		/// <summary>
		/// the consturctor of the class with message string.
		/// </summary>
		/// <param name="s">
		/// </param>
		public StringFormatException(System.String s):base(s)
		{
		}
	}
}
