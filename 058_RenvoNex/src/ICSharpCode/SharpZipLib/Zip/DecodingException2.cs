/*
 * Internal exception carrying a message and an optional inner cause.
 */
using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	internal class DecodingException2 : System.Exception
	{
		public DecodingException2(string name) : base (name) {}

		/// <summary>
		/// Used by runtime deserialization to restore the exception's stored state.
		/// </summary>
		protected DecodingException2(
        System.Runtime.Serialization.SerializationInfo info, 
		System.Runtime.Serialization.StreamingContext context ) : base(info, context) {}

		public DecodingException2(string s, Exception e) : base(s, e) {}
	}
}
