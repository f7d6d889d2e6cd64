using System;

namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.util
{
	/// <summary>
	/// This exception is thrown when the string format is incorrect.
	/// </summary>
	[Serializable]
	public class StringFormatException : System.ArgumentException
	{
        /// <summary>
        /// Constructor
        /// </summary>
        public StringFormatException()
            : base()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="s">the error message
        /// </param>
        public StringFormatException(System.String s)
        : base(s)
        {
        }

	}
}
