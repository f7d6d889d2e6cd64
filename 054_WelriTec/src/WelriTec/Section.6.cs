/*
 * Holds a section's child items in a collection tied to the section's document, and keeps the
 * allowed item types, Body and HeaderFooter, in one shared static array.
 */
using System;
using WelriTec.Interface;
using WelriTec.Collections;

namespace WelriTec
{
	/// <summary>
	/// The section class is used to store attributes/properties for the section.
	/// </summary>
	public class Section : DocumentContainer, Interface.ISection, ISectionNode
	{
		internal class SectionItemCollection : DocumentObjectCollection
		{
			/// <summary>
			/// The static constructor fills this array once, and the override returns this same
			/// array rather than a copy.
			/// </summary>
			private static Type[] allowedItemTypes;

			/// <summary>
			/// A_0 must not be null, because its Document is read for the base constructor before
			/// ams runs.
			/// </summary>
			internal SectionItemCollection(Section A_0) : base(A_0.Document)
			{
				this.ams(A_0);
			}
			protected override string GetTagItemName()
			{
				throw new Exception();
			}
			protected override OwnerHolder CreateItem(IXDLSContentReader A_0)
			{
				throw new Exception();
			}
			protected override Type[] __n5feceb66ffc86f38d952786c()
			{
				return SectionItemCollection.allowedItemTypes;
			}
			static SectionItemCollection()
			{
				SectionItemCollection.allowedItemTypes = new Type[]
				{
					typeof(Body),
					typeof(HeaderFooter)
				};
			}
		}
	}
}
