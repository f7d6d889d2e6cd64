/*
 * Represents a markup attribute node that holds prefix, name and value strings, a set of markup
 * options and a markup level fixed at construction. The constructor starts all three strings empty
 * and creates new options, and each string setter rejects null, so the strings are never null.
 * Visitor traversal enters through Accept, AcceptStart and AcceptEnd. CloneMarkup builds on the
 * base Clone and then resets the clone's options.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

internal partial class AttributeName : DocumentObject, IMarkupLevelSource, IDocumentObject
{
	/// <summary>
	/// The level is set only here, since Level has no setter.
	/// </summary>
	public AttributeName(Document document, MarkupLevel markupLevel)
		: base(document, document)
	{
		name = "";
		prefix = "";
		value = "";
		options = new MarkupOptions();
		level = markupLevel;
	}

	public override DocumentObjectCollection ChildObjects
	{
		get { return childNodes; }
	}

	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.CustomXml; }
	}

	/// <summary>
	/// After the base Clone, the clone's options are replaced with the result of a call on this
	/// node's options; the deep flag is not read here.
	/// </summary>
	internal AttributeName CloneMarkup(bool deep)
	{
		AttributeName obj2 = (AttributeName)(object)Clone();
		obj2.options = options.ᜁ();
		return obj2;
	}

	internal override bool Accept(DocumentVisitor visitor)
	{
		return ᜃ(visitor);
	}

	/// <summary>
	/// Returns whatever VisitorAction the visitor's call yields for this node, which decides how
	/// the walk continues.
	/// </summary>
	internal override VisitorAction AcceptStart(DocumentVisitor visitor)
	{
		return visitor.ᜁ(this);
	}

	internal override VisitorAction AcceptEnd(DocumentVisitor visitor)
	{
		return visitor.ᜀ(this);
	}

	public string Prefix
	{
		get
		{
			return prefix;
		}
		set
		{
			// Null throws ArgumentNullException, but an empty string is accepted, so Prefix = ""
			// is valid.
			int num = 0;
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", num));
			}
			prefix = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			int num = 2;
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", num));
			}
			name = value;
		}
	}

	public string Value
	{
		get
		{
			return this.value;
		}
		set
		{
			int num = 4;
			if (value == null)
			{
				throw new ArgumentNullException(BookmarkStart.b("", num));
			}
			this.value = value;
		}
	}

	public MarkupOptions Options
	{
		get
		{
			return options;
		}
	}

	public MarkupLevel Level
	{
		get
		{
			return level;
		}
	}

	/// <summary>
	/// Forwards to the public Level, so both return the same value.
	/// </summary>
	MarkupLevel IMarkupLevelSource.Level
	{
		get
		{
			return Level;
		}
	}
}
