/*
 * Declares Section as a document container with a nested content collection type. The collection
 * passes null to its base constructor, and each of its three overrides throws a plain Exception
 * when called.
 */
using System;
using WelriTec.Collections;
using WelriTec.Interface;

namespace WelriTec
{
	#region Section
	public class Section : DocumentContainer, ISection, ISectionContent
	{
		#region ContentCollection
		internal class ContentCollection : DocumentObjectCollection
		{
			internal ContentCollection() : base(null) { }

			protected override System.Type[] GetItemTypes()
			{
				throw new Exception();
			}


			protected override string GetTagItemName()
			{
				throw new Exception();
			}

			protected override OwnerHolder CreateItem(IXDLSContentReader reader)
			{
				throw new Exception();
			}
		}
		#endregion
	}
	#endregion
}
