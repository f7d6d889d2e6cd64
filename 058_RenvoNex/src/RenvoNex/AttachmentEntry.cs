/*
 * An Attachment2 subtype that carries an ExemptionKeyedCollection of properties. The public
 * constructor creates a new collection, and the internal one uses a collection the caller
 * supplies.
 */
using RenvoNex.Implementation.Parsing;
using RenvoNex.Implementation.Parsing.Outlook;
using RenvoNex.Tools;

namespace RenvoNex
{
	internal class AttachmentEntry : Attachment2
	{
		private ExemptionKeyedCollection properties;

		public ExemptionKeyedCollection Properties
		{
			get
			{
				return properties;
			}
		}

		public AttachmentEntry()
		{
			properties = new ExemptionKeyedCollection();
		}

		/// <summary>
		/// Stores the given reference as it is, so a null argument leaves Properties null.
		/// </summary>
		internal AttachmentEntry(ExemptionKeyedCollection collection)
		{
			properties = collection;
		}
	}
}
