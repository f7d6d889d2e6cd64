/*
 * Signals a failed layout step and can wrap the exception that caused it. The class is marked
 * serializable and keeps the serialization constructor, so an instance can be rebuilt from
 * SerializationInfo.
 */
using System;
using System.Runtime.Serialization;
namespace WelriTec.Fields
{
	[Serializable]
	internal class LayoutException : ApplicationException
	{
		private const string DefaultMessage = "Incorrect layouting process";

		public LayoutException(string msg)
			: base(msg)
		{
		}

		public LayoutException(string msg, Exception innerException)
			: base(msg, innerException)
		{
		}

		public LayoutException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
