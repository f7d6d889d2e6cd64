using System;

using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;


#if NETFRAMEWORK
using System.Web;
using System.Windows.Forms;
#endif

namespace WelriTec
{
	/// <summary>
	/// Represents a section in an instance of <see cref="T:WelriTec.Document" />.
	/// </summary>
	public partial class Section : DocumentContainer, ISection, ISectionPart
    {
		internal partial class BodyHeaderCollection : DocumentObjectCollection
        {
			internal BodyHeaderCollection(Section section)
				: base(section.Document)
			{
				((OwnerHolder)this).ᜀ((OwnerHolder)section);
			}
			protected override string GetTagItemName()
			{
				throw new Exception();
			}
			protected override OwnerHolder CreateItem(WelriTec.Interface.IXDLSContentReader reader)
			{
				throw new Exception();
			}
			protected override System.Type[] ItemTypes
			{
				get
				{
					return bfj;
				}
			}
			static BodyHeaderCollection()
			{
				bfj = new System.Type[2]
				{
			typeof(Body),
			typeof(HeaderFooter)
				};
			}
		}
	}
}
