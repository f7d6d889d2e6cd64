using System;
using WelriTec.Collections;
using WelriTec.Interface;

namespace WelriTec
{
	public partial class Section : DocumentContainer, ISection, sprឧ
	{
		/// <summary>
		/// This class represents the collection of a section's child objects.
		/// </summary>
		internal partial class ChildCollection : DocumentObjectCollection
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="ChildCollection"/> class.
			/// </summary>
			/// <param name="owner">The owning section</param>
			internal ChildCollection(Section owner) : base(owner.Document)
			{
				// Ownership is set to the section itself, while the base constructor only receives
				// the section's document.
				base.SetOwner(owner);
			}

			/// <summary>
			/// Overridden by descendants to identify the types of child objects
			/// the collection may contain.
			/// </summary>
			/// <returns>Type of possible object</returns>
			protected override System.Type[] GetChildTypes()
			{
				return childTypes;
			}

			/// <summary>
			/// The allowed child types are built once for the whole class and shared by every
			/// section's collection.
			/// </summary>
			static ChildCollection()
			{
				// Only Body and HeaderFooter objects are accepted as children of a section.
				childTypes = new System.Type[] {typeof(Body),typeof(HeaderFooter)};
			}
		}
	}
}
