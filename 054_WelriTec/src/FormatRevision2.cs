/*
 * Records a formatting change as a word-attribute collection, together with the author and date
 * that the base class keeps. Clone gives the copy its own cloned collection. ApplyTo attaches a
 * revision to a target collection when it lacks one, starting from a cleared clone of the target,
 * and then copies this revision's attributes into that revision.
 */
using System;
using System.ComponentModel;
using System.Xml;

internal class FormatRevision2 : RevisionBase, IDeepCopyable
{
	#region Variables
	WelriTec.Formatting.WordAttrCollection formatAttrs;
	#endregion

	#region Constructor
	internal FormatRevision2(WelriTec.Formatting.WordAttrCollection attributes, string author, DateTime date)
		: base(author, date)
	{
		if (attributes == null)
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
		if (author == null)
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 7));
		formatAttrs = attributes;
	}
	#endregion

	#region IDeepCopyable Members
	[EditorBrowsable(EditorBrowsableState.Never)]
	IDeepCopyable IDeepCopyable.Clone()
	{
		FormatRevision2 an = (FormatRevision2)MemberwiseClone();
		// MemberwiseClone alone would leave both revisions sharing one collection.
		an.formatAttrs = (WelriTec.Formatting.WordAttrCollection)abvClone(formatAttrs);
		return an;
	}
	#endregion

	private static object abvClone(WelriTec.Formatting.WordAttrCollection attributes)
	{
		return attributes.Clone();
	}

	#region prop

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDeletion()
	{
		return false;
	}

	#endregion

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Formatting.WordAttrCollection GetAttributes()
	{
		return formatAttrs;
	}

	internal void ApplyTo(WelriTec.Formatting.WordAttrCollection target)
	{
		if (target == null)
			return;

		// Applying a revision's own collection to itself is skipped.
		if (this.GetAttributes() != target)
		{
			// Only the first application creates the revision; later calls reuse it and overwrite
			// its attributes.
			if (target.FormatRevision == null)
			{
				WelriTec.Formatting.WordAttrCollection attrCollection = (target.Clone() as WelriTec.Formatting.WordAttrCollection);
				attrCollection.ClearAttrs();
				target.IsChangedFormat = true;
				target.FormatRevision = new FormatRevision2(attrCollection, this.nun(), this.nup());
				attrCollection.aou(target.OwnerBase);
			}

			this.GetAttributes().CopyPropertiesTo(target.FormatRevision.GetAttributes());
		}
		else return;
	}
}
