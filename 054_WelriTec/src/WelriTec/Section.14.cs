/*
 * Defines a collection type nested in Section whose reported item types are paragraphs, tables and
 * block content controls, plus position, bookmark and editable-range markers.
 */
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Normal;
using WelriTec.Publishing;
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace WelriTec
{
	/// <summary>
	/// Represents a section of the document
	/// </summary>
	public class Section : DocumentContainer, ISection, ISectionLayout
	{
		/// <summary>
		/// Internal, so only code in this assembly can create or name this collection.
		/// </summary>
		internal class SectionObjectCollection : DocumentObjectCollection
		{
			/// <summary>
			/// The cast picks the base constructor that takes a Document and passes it null.
			/// </summary>
			internal SectionObjectCollection() : base((Document)null)
			{
			}

			[SpecialName]
			protected override Type[] GetItemTypes()
			{
				// Eight types: three content kinds and five marker kinds, with start and end
				// markers listed separately.
				return new Type[8]
				{
					typeof(Paragraph),
					typeof(Table),
					typeof(BlockContentControl),
					typeof(DocumentPositionMarker),
					typeof(BookmarkStart),
					typeof(BookmarkEnd),
					typeof(EditableRangeStart),
					typeof(EditableRangeEnd)
				};
			}
		}
	}
}
