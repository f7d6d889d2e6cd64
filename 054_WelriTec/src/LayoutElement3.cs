/*
 * Base for layout stories: holds the owning document and a pass counter, plus a layout state and
 * an event holder that are both created on first use. LayoutPass handles events collected through
 * OnChanged and walks the children from FirstChild, with counters guarding both loops.
 * BuildLayoutRow and CreateContinuation append section and slot nodes for a SectionRef.
 * AssignLineNumbers writes a number, or -1, into each TextField of the slot nodes.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal abstract class LayoutElement3 : LayoutNode
{
	// Fields
	private int iterations;
	private readonly ParseContext2 document;
	private Class1173 layoutState;
	/// <summary>
	/// Created by the first OnChanged; until then HasPendingEvents reports nothing pending.
	/// </summary>
	private Class1175 pageEvents;

	// Methods
	// content type
	internal abstract NoteKind StoryType();
	internal LayoutElement3(ParseContext2 document)
	{
		this.document = document;
	}
	// Returns the (NodeKind) type of this object.
	internal override NodeKind ElementKind()
	{
		return NodeKind.flag_1;
	}
	// owning document
	internal override ParseContext2 Owner()
	{
		return this.document;
	}
	// layout story
	internal override LayoutElement3 Self()
	{
		return this;
	}
	// layout generation
	internal int Iterations()
	{
		return this.iterations;
	}
	private void SetIterations(int value)
	{
		this.iterations = value;
	}
	internal virtual bool IsFlowing()
	{
		return true;
	}
	internal virtual bool HasColumns()
	{
		return false;
	}
	internal virtual bool IsFixedSize()
	{
		return false;
	}
	// Returns the layout store associated with this story.
	internal Class1173 GetLayoutState()
	{
		if (this.layoutState == null)
		{
			this.layoutState = new Class1173();
		}
		return this.layoutState;
	}
	internal override void ResetLayout()
	{
	}
	internal override void OnChanged(object sender, EventArgs0 e)
	{
		if (this.pageEvents == null)
		{
			this.pageEvents = new Class1175();
		}
		this.pageEvents.method_0(sender, e);
	}
	private static void CheckIterations(int count)
	{
		if (count > 100000)
		{
			throw new InvalidOperationException("Infinite loop detected.");
		}
	}
	internal bool LayoutPass(bool repeat)
	{
		try
		{
			// method_9(2) is paired with method_10 in the finally block, which runs even if a pass
			// throws.
			this.method_9(2);
			while (true)
			{
				if (this.HasPendingEvents())
				{
					this.ProcessPendingEvents(repeat);
				}
				if (!this.vmethod_0())
				{
					Class1364 callers;
					this.SetIterations(this.Iterations() + 1);
					LayoutElement3.CheckIterations(this.Iterations());
					int maxResetCount = 0;
					callers = new Class1364();
					GridItem para = this.FirstChild();
					while (para != null)
					{
						callers.method_0(para);
						// An item whose method_1 is false restarts the walk at FirstChild; more
						// than 100000 restarts in one walk throw.
						if (para.method_1())
						{
							para = para.class1243_0;
						}
						else
						{
							LayoutElement3.CheckIterations(++maxResetCount);
							para = this.FirstChild();
						}
					}
					this.vmethod_1(true);
				}
				// With repeat false the loop runs once; the result tells the caller whether events
				// are still pending.
				if (!this.HasPendingEvents() || !repeat)
				{
					break;
				}
			}
			return this.HasPendingEvents();
		}
		finally
		{
			this.method_10();
		}
	}
	internal virtual SlotNode BuildLayoutRow(SectionRef lp)
	{
		SlotNode result = new SlotNode();
		Class1220 sectContents;
		// When method_21 holds, a new section for StoryType and a slot node inside it are created.
		// Otherwise the reset layout store receives lp, and the slot goes into the last section.
		if (this.method_21())
		{
			sectContents = Class1220.smethod_0(this.StoryType());
			this.vmethod_33(null, null, sectContents);
			sectContents.vmethod_33(null, null, result);
		}
		else
		{
			Class1173 myLayoutStore = this.GetLayoutState().method_21();
			myLayoutStore.method_5();
			((SectionRef)myLayoutStore.method_1()).method_138(lp);
			sectContents = this.LastSection();
			sectContents.vmethod_33(sectContents.method_19(), null, result);
		}
		result.vmethod_17(lp.method_122());
		if (this.HasColumns())
		{
			sectContents.vmethod_17(lp.method_130());
			this.vmethod_17(lp.method_132());
		}
		return result;
	}
	protected SlotNode CreateContinuation(SectionRef lp)
	{
		Class1220 sectContents = Class1220.smethod_0(this.StoryType());
		this.vmethod_33(this.method_19(), null, sectContents);
		SlotNode result = new SlotNode();
		sectContents.vmethod_33(null, null, result);
		result.vmethod_17(lp.method_122());
		return result;
	}
	internal void AssignLineNumbers()
	{
		// HasColumns is false in this class, so the base type only clears numbers to -1.
		if (!this.HasColumns())
		{
			LayoutElement3.ClearLineNumbers(this);
			return;
		}
		int actualPageNum = -1;
		LayoutPosition formerFootnote = null;
		for (Class1220 sect = this.FirstSection(); sect != null; sect = sect.method_24())
		{
			Class1315 sectProps = ((FieldOwner)sect).method_39();
			if (sectProps.method_75() <= 0)
			{
				LayoutElement3.ClearLineNumbers(sect);
				continue;
			}
			// The counter starts at method_71 on the first numbered section and restarts per
			// section only under RestartSection.
			if (actualPageNum < 0 || sectProps.method_69() == LineNumberingRestartMode.RestartSection)
			{
				actualPageNum = sectProps.method_71();
			}
			for (LayoutElement newLn = sect.method_17(); newLn != null; newLn = newLn.method_1())
			{
				if (newLn.ElementKind() == NodeKind.flag_6)
				{
					SlotNode newPara = (SlotNode)newLn;
					// Slot nodes where method_58 holds, and elements of other kinds, fall through
					// to ClearLineNumbers.
					if (!newPara.method_25().method_58())
					{
						for (TextField rngCur = newPara.method_17(); rngCur != null; rngCur = rngCur.method_53())
						{
							LayoutPosition fnThis = (LayoutPosition)rngCur.vmethod_12().vmethod_12();
							// Under RestartPage, the counter restarts whenever the LayoutPosition
							// two vmethod_12 levels up changes.
							if (!object.ReferenceEquals(formerFootnote, fnThis) && sectProps.method_69() == LineNumberingRestartMode.RestartPage)
							{
								actualPageNum = sectProps.method_71();
							}
							formerFootnote = fnThis;
							bool restart = rngCur.method_5() && rngCur.method_92();
							bool skipped = TextUtils.smethod_11(rngCur.method_71().vmethod_45());
							// With method_75 at 5, a counter of 10 is stored as 10 and 11 as -11.
							// Restart and skipped fields are stored negative, and a restart also
							// keeps the counter for the next field.
							int nextIncreasement = actualPageNum % sectProps.method_75() != 0 || restart || skipped ? -1 : 1;
							rngCur.method_75(nextIncreasement * actualPageNum);
							if (!restart)
							{
								actualPageNum++;
							}
						}
						continue;
					}
				}
				LayoutElement3.ClearLineNumbers(newLn);
			}
		}
	}
	private bool HasPendingEvents()
	{
		// A missing holder, or method_2 being true, means no events are pending.
		return this.pageEvents != null && !this.pageEvents.method_2();
	}
	private void ProcessPendingEvents(bool repeat)
	{
		this.pageEvents.method_3(repeat);
	}
	private Class1220 FirstSection()
	{
		return (Class1220)this.method_17();
	}
	private Class1220 LastSection()
	{
		return (Class1220)this.method_19();
	}
	private static void ClearLineNumbers(LayoutElement ln)
	{
		// Recurses through LayoutNode children; only flag_6 slot nodes have their TextFields set
		// to -1.
		if (ln.ElementKind() == NodeKind.flag_6)
		{
			for (TextField rngCur = ((SlotNode)ln).method_17(); rngCur != null; rngCur = rngCur.method_53())
			{
				rngCur.method_75(-1);
			}
			return;
		}
		if (ln is LayoutNode)
		{
			for (LayoutElement newLn = ((LayoutNode)ln).method_17(); newLn != null; newLn = newLn.method_1())
			{
				LayoutElement3.ClearLineNumbers(newLn);
			}
		}
	}
}
