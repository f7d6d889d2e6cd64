/*
 * An abstract base for writers that write a message into a Stream using an EmbeddingContext.
 */
using System.IO;
using RenvoNex.Tools;

namespace RenvoNex.Implementation.Parsing.Outlook
{
	internal abstract class MessageWriterBase
	{
		public abstract void Write(Stream stream, EmbeddingContext context);
	}
}
