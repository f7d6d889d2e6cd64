using System;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec;

namespace WelriTec
{
	/// <summary>
	/// Represents a section within a word document.
	/// </summary>
	public partial class Section : DocumentContainer,
        WelriTec.Interface.ISection, sprᠤ
	{
		internal partial class SectionChildCollection : DocumentObjectCollection
		{
			/// <summary>
			/// The owning section is registered on the collection through OwnerHolder.ᜀ.
			/// </summary>
			internal SectionChildCollection(Section section)
				: base(section.Document)
			{
				((OwnerHolder)(object)this).ᜀ((OwnerHolder)(object)section);
			}

			/// <summary>
			/// Both reader hooks throw, so items cannot be created from a tag name or an XDLS
			/// reader.
			/// </summary>
			protected override string GetTagItemName()
			{
				throw new Exception();
			}

			protected override OwnerHolder CreateItem(WelriTec.Interface.IXDLSContentReader reader)
			{
				throw new Exception();
			}

			/// <summary>
			/// Returns the shared array built by the static constructor.
			/// </summary>
			protected override Type[] ItemTypes()
			{
				return bgr;
			}

			/// <summary>
			/// Runs once per type, so every instance reports Body and HeaderFooter as its item
			/// types.
			/// </summary>
			static SectionChildCollection()
			{
				bgr = new Type[2] { typeof(Body), typeof(HeaderFooter) };
			}
		}
	}
}
