/*
 * Holds a set of formatting attributes with an author and time, and merges those attributes into
 * another attribute collection's format revision. ApplyTo creates the target's revision on first
 * use from a cleared clone of the target, then copies this revision's properties into it. Cloning
 * replaces the shared attribute collection with its own copy.
 */
using System;
using System.ComponentModel;

internal partial class FormatRevision2 : RevisionBase, ICopyable
{
    private WelriTec.Formatting.WordAttrCollection attributes;

    internal FormatRevision2(WelriTec.Formatting.WordAttrCollection attributes, string author, DateTime dateTime) : base(author, dateTime)
    {
        int key = 19;
        // Both arguments are checked before anything is stored, so a failed call never yields a
        // partly built revision.
        if (attributes == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        if (author == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
        }
        this.attributes = attributes;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    ICopyable ICopyable.Clone()
    {
        FormatRevision2 copy = (FormatRevision2)MemberwiseClone();
        // MemberwiseClone would leave both objects holding one attribute collection, so the copy
        // gets its own cloned collection.
        copy.attributes = (WelriTec.Formatting.WordAttrCollection)attributes.Clone();
        return copy;
    }

    public bool IsEmpty
    {
        get
        {
            return false;
        }
    }

    internal WelriTec.Formatting.WordAttrCollection Attributes
    {
        get
        {
            return attributes;
        }
    }

    internal void ApplyTo(WelriTec.Formatting.WordAttrCollection target)
    {
        if (target == null)
        {
            return;
        }
        // Reference check: a revision applied to the collection it holds would copy onto itself,
        // so nothing is done.
        if ((object)Attributes == (object)target)
        {
            return;
        }
        // On the first application the target's revision is built from a formatting-cleared clone
        // of the target, the target is flagged as changed, and the clone gets the target's owner;
        // later calls reuse that revision.
        if (target.FormatRevision == null)
        {
            WelriTec.Formatting.WordAttrCollection revisionAttributes = target.Clone() as WelriTec.Formatting.WordAttrCollection;
            revisionAttributes.ClearFormatting();
            target.IsChangedFormat = true;
            target.FormatRevision = new FormatRevision2(revisionAttributes, ntn(), ntp());
            revisionAttributes.SetOwner(target.OwnerBase);
        }
        Attributes.CopyPropertiesTo(target.FormatRevision.Attributes);
    }
}
