/*
 * Holds eight BorderData slots and exposes them in two ways. GetChildren lists all eight under a
 * single key string, and WriteSlots hands a subset of six to ActionEmitter.Emit in its own fixed
 * sequence. Both methods read only the fields.
 */
using System.Collections;
using LanvoDex.Actions;

internal class MultiActionNode : PropertyBase2
{
	#region Attributes
	private BorderData first;

	private BorderData second;

	private BorderData third;

	private BorderData fourth;

	private BorderData fifth;

	private BorderData sixth;

	private BorderData seventh;

	private BorderData eighth;
	#endregion

	#region Properties

	public BorderData First
	{
		get
		{
			return this.first;
		}
		set
		{
			this.first = value;
		}
	}

	public BorderData Second
	{
		get
		{
			return second;
		}
		set
		{
			second = value;
		}
	}

	public BorderData Third
	{
		get
		{
			return this.third;
		}
		set
		{
			this.third = value;
		}
	}

	public BorderData Fourth
	{
		get
		{
			return this.fourth;
		}
		set
		{
			this.fourth = value;
		}
	}

	public BorderData Seventh
	{
		get
		{
			return this.seventh;
		}
		set
		{
			this.seventh = value;
		}
	}

	public BorderData Eighth
	{
		get
		{
			return this.eighth;
		}
		set
		{
			this.eighth = value;
		}
	}

	#endregion

	#region IElement Members

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Entries are built in field order from first to eighth. A null slot still produces an entry,
	/// and every entry shares the key string that PdfNamedAction.b returns for 0.
	/// </summary>
	public ActionEntry[] GetChildren()
	{
		ArrayList a = new ArrayList();
		int b = 0;

		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.first));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.second));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.third));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.fourth));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.fifth));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.sixth));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.seventh));
		a.Add(new ActionEntry(PdfNamedAction.b("", b), this.eighth));

		// Passing typeof(ActionEntry) makes ToArray build a typed array, so the cast succeeds.
		return (ActionEntry[])a.ToArray(typeof(ActionEntry));
	}

	/// <summary>
	/// Skips null slots and emits the rest in the order sixth, fifth, first, second, fourth, third,
	/// each with the flag true and the key-5 string. Seventh and eighth are never emitted here.
	/// </summary>
	internal void WriteSlots(PropertyWriter writer, DocumentContext2 context, ResourceMap resources, ElementList elements, ContentBlock block)
	{
		int key = 5;

		if (this.sixth != null)
		{
			ActionEmitter.Emit(writer, this.sixth, true, resources, elements, block, PdfNamedAction.b("", key));
		}
		if (this.fifth != null)
		{
			ActionEmitter.Emit(writer, this.fifth, true, resources, elements, block, PdfNamedAction.b("", key));
		}
		if (this.first != null)
		{
			ActionEmitter.Emit(writer, this.first, true, resources, elements, block, PdfNamedAction.b("", key));
		}
		if (this.second != null)
		{
			ActionEmitter.Emit(writer, this.second, true, resources, elements, block, PdfNamedAction.b("", key));
		}
		if (this.fourth != null)
		{
			ActionEmitter.Emit(writer, this.fourth, true, resources, elements, block, PdfNamedAction.b("", key));
		}
		if (this.third != null)
		{
			ActionEmitter.Emit(writer, this.third, true, resources, elements, block, PdfNamedAction.b("", key));
		}
	}

	#endregion

	public MultiActionNode()
	{
	}
}
