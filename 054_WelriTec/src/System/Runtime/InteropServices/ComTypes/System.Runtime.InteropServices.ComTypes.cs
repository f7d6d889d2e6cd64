using System.Runtime.InteropServices;
namespace System.Runtime.InteropServices.ComTypes
{
	/// <summary>
	/// Holds a 64-bit file time split into two 32-bit halves; combine as ((long)high &lt;&lt; 32) |
	/// (uint)low so a negative low half is not sign-extended.
	/// </summary>
	public struct FILETIME
	{
		/// <summary>
		/// Represents the least significant 32 bits of the file time.
		/// </summary>
		public int dwLowDateTime;
		
		/// <summary>
		/// Represents the most significant 32 bits of the file time.
		/// </summary>
		public int dwHighDateTime;
	}
}
