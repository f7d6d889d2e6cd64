/*
 * Holds the formatting and state flags for one object whose owner is a CellEntry, a TabState or a
 * SpreadsheetShape. Public flag setters push the new value to the owner's text-run adapters that
 * have not been set explicitly, then mark this instance explicit. Effective getters on a
 * TabState-owned instance that is not explicit defer to the format returned by the owner's
 * Context().MergeRegion(). Bits in explicitMask do the same job for label, position, autoSize and
 * border. Formula bytes in payloadData are decoded on demand into a cached display string, and
 * BuildDisplay lazily builds and caches the Display.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable
internal class CellFormat3 : ViewNode
{
	private bool visible = true;

	private object owner;

	/// <summary>
	/// Bit 1 records that label, position or autoSize was set here. Bit 2 records that border was
	/// set. CopyFrom copies the whole byte and IsEquivalentTo compares it.
	/// </summary>
	private byte explicitMask;

	internal byte[] rawData;

	private bool locked;

	private ItemKind alignment = ItemKind.General;

	private ItemKind verticalAlignment = ItemKind.General;

	private int index;

	private System.Collections.ArrayList children;

	/// <summary>
	/// Cached display string of payloadData, filled by Digest or Payload. The Text setters also
	/// write it directly.
	/// </summary>
	private string text;

	/// <summary>
	/// Formula bytes produced by WriterFactory. While this is null, Digest and EncodedPayload
	/// return null.
	/// </summary>
	internal byte[] payloadData;

	private LockMode style;

	private bool enabled;

	private bool readOnly;

	private bool required;

	private bool editable;

	private bool frozen;

	private bool hovered;

	private string label;

	private int position;

	private bool autoSize = true;

	private HorizontalAlignment2 border;

	/// <summary>
	/// Set when a flag setter changes state. While it is false on a TabState-owned instance, the
	/// Effective and Resolved getters defer to the parent format.
	/// </summary>
	internal bool isExplicit;

	private RecordKind3 kind = RecordKind3.Automatic;

	/// <summary>
	/// Stays true until Kind accepts a value or is called with the current value. While true,
	/// Kind() can report Text instead of the stored kind.
	/// </summary>
	internal bool kindIsDefault = true;

	/// <summary>
	/// IsEnabled is copied from context.pum() when both exist. Kind starts as None when the context
	/// passes both connector and shape-with-fill tests. The style sheet is picked by owner type.
	/// </summary>
	internal CellFormat3(object owner, SheetContext context)
		: base(context)
	{
		this.owner = owner;
		if (context != null && context.pum() != null)
		{
			IsEnabled = context.pum().GetIsEnabled();
		}
		if (ShapeCollection2.IsConnector(context.puf()) && ShapeCollection2.IsShapeWithFill(context.puf()))
		{
			kind = RecordKind3.None;
		}
		if (owner is SpreadsheetShape)
		{
			SetStyleSheet(ErrorCode3.Shape);
		}
		else
		{
			SetStyleSheet(ErrorCode3.Default);
		}
	}

	public bool Visible()
	{
		return visible;
	}

	public void Visible(bool value)
	{
		visible = value;
	}

	public bool Locked()
	{
		return locked;
	}

	public void Locked(bool value)
	{
		locked = value;
	}

	public ItemKind Alignment()
	{
		return alignment;
	}

	/// <summary>
	/// Values outside the five listed are silently ignored. SetAlignment below stores any value
	/// unchecked.
	/// </summary>
	public void Alignment(ItemKind value)
	{
		switch (value)
		{
		case ItemKind.General:
		case ItemKind.Center:
		case ItemKind.Justify:
		case ItemKind.CenterAcrossSelection:
		case ItemKind.Distributed:
			alignment = value;
			break;
		}
	}

	internal void SetAlignment(ItemKind value)
	{
		alignment = value;
	}

	public ItemKind VerticalAlignment()
	{
		return verticalAlignment;
	}

	/// <summary>
	/// Same filtering as Alignment, with its own allowed set. SetVerticalAlignment bypasses it.
	/// </summary>
	public void VerticalAlignment(ItemKind value)
	{
		switch (value)
		{
		case ItemKind.Top:
		case ItemKind.General:
		case ItemKind.Center:
		case ItemKind.Justify:
		case ItemKind.Bottom:
			verticalAlignment = value;
			break;
		}
	}

	internal void SetVerticalAlignment(ItemKind value)
	{
		verticalAlignment = value;
	}

	public int Index5()
	{
		return index;
	}

	public void Index6(int value)
	{
		SetIndexChecked(value);
	}

	public int Index2()
	{
		return index;
	}

	/// <summary>
	/// Accepts -90 through 90 inclusive, or exactly 255. For example, 91 throws ArgumentException
	/// before index changes, while 255 is stored.
	/// </summary>
	public void SetIndexChecked(int value)
	{
		if (value < -90 || value > 90)
		{
			if (value != 255)
			{
				throw new ArgumentException(RecordTableEnumerator.b("뵈ꠓ淕Ꞙ鵗ขꞛ㓝谟출䢣粥뢧窩ꦫ窭쮯䲱縳ﶵ", 6));
			}
		}
		index = value;
	}

	internal void SetIndex2(int value)
	{
		index = value;
	}

	internal System.Collections.ArrayList Children()
	{
		return children;
	}

	internal void Children(System.Collections.ArrayList value)
	{
		children = value;
	}

	internal void ClearChildren()
	{
		children = null;
	}

	/// <summary>
	/// Creates the list lazily and searches it linearly by row and column. A new reference is
	/// added, so a repeat call with the same pair returns the same instance and never adds a
	/// duplicate.
	/// </summary>
	internal CellReference GetOrCreateRange(int row, int column)
	{
		if (children == null)
		{
			children = new System.Collections.ArrayList();
		}
		for (int i = 0; i < children.Count; i++)
		{
			CellReference reference = (CellReference)children[i];
			if (reference.Column() == column && reference.Row() == row)
			{
				return reference;
			}
		}
		CellReference created = new CellReference(row, column, GetEnvironment().Workbook, true);
		children.Add(created);
		return created;
	}

	/// <summary>
	/// The decode runs only while text is null; after that the cached string is reused.
	/// SetPayloadOnly changes payloadData without touching text, so it does not change what a
	/// cached Digest returns.
	/// </summary>
	public string Digest()
	{
		if (payloadData != null)
		{
			if (text == null)
			{
				SheetContext context = GetEnvironment();
				FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj());
				formula.Load(payloadData);
				text = formula.ToDisplayString();
			}
			return text;
		}
		return null;
	}

	/// <summary>
	/// A null value also sets locked. Any call hides the format and drops the children list.
	/// </summary>
	public void Text(string value)
	{
		if (value == null)
		{
			locked = true;
		}
		text = value;
		visible = false;
		children = null;
	}

	internal string Text()
	{
		return text;
	}

	internal void Text2(string value)
	{
		text = value;
	}

	/// <summary>
	/// Builds a new formula on every call, with no caching. It loads the bytes, then switches the
	/// formula to ValueKind4.Text before reading Text.
	/// </summary>
	public string EncodedPayload()
	{
		if (payloadData == null)
		{
			return null;
		}
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj());
		formula.Load(payloadData);
		formula.Load(ValueKind4.Text);
		return formula.Text;
	}

	/// <summary>
	/// Parses value into bytes and refreshes text in the same step, so Digest returns the new
	/// display string immediately.
	/// </summary>
	public void Payload(string value)
	{
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj(), value);
		payloadData = formula.Data;
		text = formula.ToDisplayString();
	}

	internal void SetPayloadOnly(string value)
	{
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj(), value);
		payloadData = formula.Data;
	}

	public LockMode Style()
	{
		return style;
	}

	public void Style(LockMode value)
	{
		style = value;
	}

	internal void Style2(LockMode value)
	{
		style = value;
	}

	/// <summary>
	/// True when the surface is visible or the layer has any colour type other than None.
	/// </summary>
	internal bool HasPendingChanges()
	{
		if (GetSurface().IsVisible() || GetLayer().ColorType() != ColorKind.None)
		{
			return true;
		}
		return false;
	}

	internal FontInfo2 RootNode()
	{
		return ResolveDisplay();
	}

	/// <summary>
	/// Owners other than TabState and CellEntry, such as SpreadsheetShape, give Unknown. That
	/// blocks every case in ReadOnly2, SetRequired and most of Kind.
	/// </summary>
	internal FunctionId ItemType()
	{
		if (owner is TabState)
		{
			return ((TabState)owner).ActiveHandle();
		}
		if (owner is CellEntry)
		{
			return ((CellEntry)owner).ValueKind();
		}
		return FunctionId.Unknown;
	}

	public CellStyle3 Host()
	{
		return Handler;
	}

	public void Host(CellStyle3 value)
	{
		Host2(value);
	}

	public CellStyle3 Host2()
	{
		return Handler;
	}

	/// <summary>
	/// Pushes the value to each text-run adapter that exists before storing it in this instance's
	/// Handler.
	/// </summary>
	public void Host2(CellStyle3 value)
	{
		if (owner is CellEntry)
		{
			CellEntry entry = (CellEntry)owner;
			if (entry.PeekTextRun() != null)
			{
				int count = entry.TextRun().Count;
				for (int i = 0; i < count; i++)
				{
					TabState tab = entry.TextRun().GetAt(i);
					if (tab.CurrentAdapter() != null)
					{
						tab.Adapter().Host2(value);
					}
				}
			}
		}
		Handler = value;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void Enabled(bool value)
	{
		Enabled2(value);
	}

	/// <summary>
	/// Uses the parent's value only when this instance is not explicit, the owner is a TabState,
	/// and its context's merge region exists and is explicit. The parent then resolves recursively.
	/// </summary>
	public bool EnabledEffective()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().EnabledEffective();
				}
			}
		}
		return enabled;
	}

	/// <summary>
	/// Children are updated before the equality check, so they receive the value even when this
	/// instance's value is unchanged. isExplicit is set only on a real change.
	/// </summary>
	public void Enabled2(bool value)
	{
		PropagateToChildren(0, value);
		if (enabled != value)
		{
			enabled = value;
			isExplicit = true;
		}
	}

	/// <summary>
	/// Only a true value marks the instance explicit. A false value is stored without marking. The
	/// switch has no case for hovered.
	/// </summary>
	internal void ApplyFlag(ShadowType flag, bool value)
	{
		if (value)
		{
			isExplicit = true;
		}
		switch (flag)
		{
		case ShadowType.Enabled:
			enabled = value;
			break;
		case ShadowType.ReadOnly:
			readOnly = value;
			break;
		case ShadowType.Editable:
			editable = value;
			break;
		case ShadowType.Required:
			required = value;
			break;
		case ShadowType.Frozen:
			frozen = value;
			break;
		}
	}

	/// <summary>
	/// Flag codes 0 to 5 select enabled, readOnly, editable, required, frozen and hovered. Only
	/// adapters not yet explicit are updated. Example: a child with enabled false receives
	/// Enabled2(true) and becomes explicit, so a later Enabled2(false) on this instance skips it.
	/// </summary>
	private void PropagateToChildren(byte flag, bool value)
	{
		if (!(owner is CellEntry))
		{
			return;
		}
		CellEntry entry = (CellEntry)owner;
		if (entry.PeekTextRun() == null)
		{
			return;
		}
		int count = entry.PeekTextRun().TotalCount;
		for (int i = 0; i < count; i++)
		{
			TabState tab = entry.PeekTextRun()[i];
			if (tab.CurrentAdapter() != null && !tab.CurrentAdapter().isExplicit)
			{
				switch (flag)
				{
				case 0:
					tab.Adapter().Enabled2(value);
					break;
				case 1:
					tab.Adapter().ReadOnly2(value);
					break;
				case 2:
					tab.Adapter().Editable(value);
					break;
				case 3:
					tab.Adapter().SetRequired(value);
					break;
				case 4:
					tab.Adapter().SetTransparent(value);
					break;
				case 5:
					tab.Adapter().SetHovered(value);
					break;
				}
			}
		}
	}

	public bool ReadOnly()
	{
		return readOnly;
	}

	public void ReadOnly(bool value)
	{
		ReadOnly2(value);
	}

	public bool ReadOnlyEffective()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().ReadOnlyEffective();
				}
			}
		}
		return readOnly;
	}

	/// <summary>
	/// Children are updated first. The value is then stored only when ItemType is one of the eight
	/// listed controls; any other type leaves readOnly and isExplicit unchanged.
	/// </summary>
	public void ReadOnly2(bool value)
	{
		PropagateToChildren(1, value);
		if (readOnly == value)
		{
			return;
		}
		switch (ItemType())
		{
		case FunctionId.Button:
		case FunctionId.CheckBox:
		case FunctionId.ListBox:
		case FunctionId.ComboBox:
		case FunctionId.ScrollBar:
		case FunctionId.Spinner:
		case FunctionId.GroupBox:
		case FunctionId.DropDown:
			readOnly = value;
			isExplicit = true;
			break;
		}
	}

	public bool Required()
	{
		return required;
	}

	public void Required(bool value)
	{
		SetRequired(value);
	}

	public bool RequiredEffective()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().RequiredEffective();
				}
			}
		}
		return required;
	}

	/// <summary>
	/// Only OptionButton and EditBox owners store the value, after the children have been updated.
	/// </summary>
	public void SetRequired(bool value)
	{
		PropagateToChildren(3, value);
		if (required == value)
		{
			return;
		}
		switch (ItemType())
		{
		case FunctionId.OptionButton:
		case FunctionId.EditBox:
			required = value;
			isExplicit = true;
			break;
		}
	}

	/// <summary>
	/// Resolves the editable field through the same parent fallback as the Effective getters.
	/// </summary>
	public bool IsLockedResolved()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().IsLockedResolved();
				}
			}
		}
		return editable;
	}

	/// <summary>
	/// Stores its own value before propagating, which is the reverse order of the other flag
	/// setters.
	/// </summary>
	public void Editable(bool value)
	{
		if (editable != value)
		{
			editable = value;
			isExplicit = true;
		}
		PropagateToChildren(2, value);
	}

	public bool Editable()
	{
		return editable;
	}

	public void Editable2(bool value)
	{
		Editable(value);
	}

	public bool Frozen()
	{
		return frozen;
	}

	public void Frozen(bool value)
	{
		SetTransparent(value);
	}

	public bool FrozenEffective()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().FrozenEffective();
				}
			}
		}
		return frozen;
	}

	/// <summary>
	/// Stores frozen and marks the instance explicit even when the value is unchanged.
	/// </summary>
	public void SetTransparent(bool value)
	{
		PropagateToChildren(4, value);
		frozen = value;
		isExplicit = true;
	}

	/// <summary>
	/// Falls back to the parent's raw hovered field, not the parent's resolved value.
	/// </summary>
	public bool IsHoveredResolved()
	{
		if (!isExplicit)
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellEntry entry = tab.Context();
				if (entry.PeekMergeRegion() != null && entry.MergeRegion().isExplicit)
				{
					return entry.MergeRegion().get_Hovered();
				}
			}
		}
		return hovered;
	}

	public void set_Hovered(bool value)
	{
		SetHovered(value);
	}

	public bool get_Hovered()
	{
		return hovered;
	}

	public void SetHovered(bool value)
	{
		PropagateToChildren(5, value);
		hovered = value;
		isExplicit = true;
	}

	internal void SetHoveredRaw(bool value)
	{
		hovered = value;
	}

	/// <summary>
	/// Returns the parent's label when bit 1 is clear here and set on the parent.
	/// </summary>
	public string get_Text()
	{
		if (!HasFlagSet() && owner is TabState)
		{
			TabState tab = (TabState)Owner3();
			CellFormat3 parent = tab.Context().PeekMergeRegion();
			if (parent != null && parent.HasFlagSet())
			{
				return parent.label;
			}
		}
		return label;
	}

	/// <summary>
	/// Resets position to 0 and autoSize to false. It then forwards the label to every existing
	/// text-run adapter, whatever their explicit state.
	/// </summary>
	public void Label2(string value)
	{
		explicitMask |= 1;
		label = value;
		position = 0;
		autoSize = false;
		if (!(owner is CellEntry))
		{
			return;
		}
		CellEntry entry = (CellEntry)owner;
		if (entry.PeekTextRun() != null)
		{
			int count = entry.TextRun().Count;
			for (int i = 0; i < count; i++)
			{
				TabState tab = entry.TextRun().GetAt(i);
				if (tab.CurrentAdapter() != null)
				{
					tab.Adapter().Label2(value);
				}
			}
		}
	}

	internal string Label()
	{
		return label;
	}

	/// <summary>
	/// Same as Label2 but without forwarding to adapters.
	/// </summary>
	internal void Label(string value)
	{
		label = value;
		position = 0;
		autoSize = false;
		explicitMask |= 1;
	}

	/// <summary>
	/// Positions outside 0 to 58 are reported as 0, for this instance and the parent alike.
	/// Example: a stored 59 reads as 0 here, while Position2() returns 59.
	/// </summary>
	public int Position()
	{
		if (!HasFlagSet())
		{
			if (owner is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellFormat3 parent = tab.Context().PeekMergeRegion();
				if (parent != null && parent.HasFlagSet())
				{
					if (parent.position < 0 || parent.position >= 59)
					{
						return 0;
					}
					return parent.position;
				}
			}
		}
		if (position < 0 || position >= 59)
		{
			return 0;
		}
		return position;
	}

	/// <summary>
	/// An in-range value clears label. Example: 70 keeps the label and stores 70, but Position()
	/// reports 0.
	/// </summary>
	public void Position2(int value)
	{
		if (value >= 0 && value < 59)
		{
			label = null;
		}
		position = value;
		autoSize = false;
		explicitMask |= 1;
	}

	internal int Position2()
	{
		return position;
	}

	internal void Position(int value)
	{
		position = value;
	}

	public bool AutoSize()
	{
		if (!HasFlagSet())
		{
			if (owner is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellFormat3 parent = tab.Context().PeekMergeRegion();
				if (parent != null && parent.HasFlagSet())
				{
					return parent.autoSize;
				}
			}
		}
		return autoSize;
	}

	/// <summary>
	/// Also sets bit 1, so label and position stop falling back to the parent.
	/// </summary>
	public void AutoSize(bool value)
	{
		autoSize = value;
		explicitMask |= 1;
	}

	internal void AutoSize2(bool value)
	{
		autoSize = value;
		explicitMask |= 1;
	}

	internal bool AutoSize2()
	{
		return autoSize;
	}

	internal bool HasFlagSet()
	{
		return (explicitMask & 1) != 0;
	}

	/// <summary>
	/// Clearing masks with 254, so the border bit 2 survives.
	/// </summary>
	internal void SetFlag(bool value)
	{
		if (!value)
		{
			explicitMask &= 254;
		}
		else
		{
			explicitMask |= 1;
		}
	}

	/// <summary>
	/// Three paths. First, a TabState-owned instance with no Display and index -1 copies a parent
	/// that has a Display or an index, and returns before the size-10 default. Next, the cached
	/// Display is returned if present. Otherwise a new Display is built from the context's base
	/// display or from the workbook's indexed entry.
	/// </summary>
	public override FontInfo2 BuildDisplay()
	{
		SheetContext context = GetEnvironment();
		if (Display == null && GetIndex() == -1 && owner is TabState)
		{
			TabState tab = (TabState)Owner3();
			CellFormat3 parent = tab.Context().PeekMergeRegion();
			if (parent != null)
			{
				if (parent.Display != null || parent.GetIndex() != -1)
				{
					Display = new FontInfo2(context.Workbook, null, true);
					FontInfo2 parentDisplay = parent.BuildDisplay();
					Display.CopyFrom(parentDisplay);
					if (GetIsEnabled())
					{
						Display.Tag(new LayoutCursor(GetEnvironment(), parentDisplay.IntegerSize(), true));
					}
					return Display;
				}
				// The parent has no display data, so only its label and position are inherited
				// here, and bit 1 is set. Later calls then use this instance's own copies.
				if (parent.HasFlagSet() && !HasFlagSet())
				{
					position = parent.position;
					label = parent.label;
					SetFlag(true);
				}
			}
		}
		if (Display != null)
		{
			return Display;
		}
		Display = new FontInfo2(context.Workbook, null, true);
		Display.SetIntegerSize(10);
		if (Index == -1)
		{
			FontInfo2 baseDisplay = context.pum().BuildDisplay();
			Display.CopyFrom(baseDisplay);
			if (GetIsEnabled())
			{
				Display.Tag(new LayoutCursor(GetEnvironment(), 10, true));
			}
		}
		else
		{
			FontInfo2 indexedDisplay = GetEnvironment().Workbook.rgc(Index);
			Display.CopyFrom(indexedDisplay);
			Display.formatData.IsThemeBased = true;
			LayoutCursor cursor = GetEnvironment().pto(Index);
			if (cursor != null)
			{
				// The tag gets its own LayoutCursor rather than the instance returned by pto.
				LayoutCursor cursorCopy = new LayoutCursor(cursor.Host, 0, false);
				cursorCopy.CopyFrom(cursor);
				Display.Tag(cursorCopy);
			}
		}
		return Display;
	}

	/// <summary>
	/// Falls back to the parent's border only when bit 2 is clear here and set on the parent.
	/// </summary>
	public HorizontalAlignment2 Border2()
	{
		if (!HasBorder())
		{
			if (Owner3() is TabState)
			{
				TabState tab = (TabState)Owner3();
				CellFormat3 parent = tab.Context().PeekMergeRegion();
				if (parent != null && parent.HasBorder())
				{
					return parent.border;
				}
			}
		}
		return border;
	}

	public void Border(HorizontalAlignment2 value)
	{
		explicitMask |= 2;
		border = value;
	}

	internal void Border2(HorizontalAlignment2 value)
	{
		explicitMask |= 2;
		border = value;
	}

	internal HorizontalAlignment2 Border()
	{
		return border;
	}

	internal bool HasBorder()
	{
		return (explicitMask & 2) != 0;
	}

	/// <summary>
	/// Copies all state except owner, children, rawData and payloadData. The base state is copied
	/// first.
	/// </summary>
	internal void CopyFrom(CellFormat3 source)
	{
		base.CopyFrom(source);
		explicitMask = source.explicitMask;
		border = source.border;
		index = source.index;
		alignment = source.alignment;
		verticalAlignment = source.verticalAlignment;
		style = source.style;
		text = source.text;
		editable = source.editable;
		readOnly = source.readOnly;
		enabled = source.enabled;
		hovered = source.hovered;
		required = source.required;
		frozen = source.frozen;
		isExplicit = source.isExplicit;
		kind = source.kind;
		kindIsDefault = source.kindIsDefault;
		label = source.label;
		position = source.position;
		autoSize = source.autoSize;
		visible = source.visible;
		locked = source.locked;
	}

	/// <summary>
	/// Compares the same fields CopyFrom copies, except isExplicit. Strings are compared by value.
	/// </summary>
	internal bool IsEquivalentTo(CellFormat3 other)
	{
		if (explicitMask == other.explicitMask && border == other.border && index == other.index && alignment == other.alignment && verticalAlignment == other.verticalAlignment && style == other.style && text == other.text && editable == other.editable && readOnly == other.readOnly && enabled == other.enabled && hovered == other.hovered && required == other.required && frozen == other.frozen && kind == other.kind && kindIsDefault == other.kindIsDefault && label == other.label && position == other.position && autoSize == other.autoSize && visible == other.visible && locked == other.locked)
		{
			return true;
		}
		return false;
	}

	internal object Owner3()
	{
		return owner;
	}

	internal bool OwnedByRow()
	{
		return owner is CellEntry;
	}

	/// <summary>
	/// A frozen format returns true at once. Otherwise it counts raw enabled and required plus
	/// resolved editable and readOnly, and returns true at two or more. Example: enabled plus
	/// required gives 2, so true. Resolved editable plus readOnly alone gives 2 but returns false.
	/// </summary>
	internal bool IsSpanned()
	{
		if (frozen)
		{
			return true;
		}
		int count = 0;
		if (enabled)
		{
			count++;
		}
		if (IsLockedResolved())
		{
			count++;
		}
		if (ReadOnlyEffective())
		{
			count++;
		}
		if (required)
		{
			count++;
		}
		if (count == 2 && IsLockedResolved() && ReadOnlyEffective())
		{
			return false;
		}
		return count > 1;
	}

	/// <summary>
	/// WordArt swaps the roles of frozen and editable: each short-circuits for one kind and only
	/// counts for the other. Example: a non-WordArt format with editable and readOnly has count 2;
	/// it returns false when border is General and true otherwise.
	/// </summary>
	internal bool NeedsRecalc()
	{
		bool isWordArt = ShapeCollection2.IsWordArt(GetEnvironment().puf());
		if (!isWordArt && frozen)
		{
			return true;
		}
		if (isWordArt && editable)
		{
			return true;
		}
		int count = 0;
		if (enabled)
		{
			count++;
		}
		if (isWordArt)
		{
			if (frozen)
			{
				count++;
			}
		}
		else if (editable)
		{
			count++;
		}
		if (readOnly)
		{
			count++;
		}
		if (required)
		{
			count++;
		}
		if (count == 2 && IsLockedResolved() && ReadOnlyEffective() && border == HorizontalAlignment2.General)
		{
			return false;
		}
		return count > 1;
	}

	/// <summary>
	/// True when any of required, editable, readOnly or enabled is set; frozen is ignored.
	/// </summary>
	internal bool HasAnyState()
	{
		if (required)
		{
			return true;
		}
		if (editable)
		{
			return true;
		}
		if (readOnly)
		{
			return true;
		}
		return enabled;
	}

	/// <summary>
	/// Adds frozen through its parent-resolving getter.
	/// </summary>
	internal bool HasAnyStateOrFormat()
	{
		if (HasAnyState())
		{
			return true;
		}
		return FrozenEffective();
	}

	/// <summary>
	/// Every type checks resolved frozen, editable and enabled. Text-based types also accept
	/// readOnly, auto-shape types also accept required, and the rest accept neither.
	/// </summary>
	internal bool IsLinked()
	{
		if (ShapeCollection2.IsTextBased(ItemType()))
		{
			if (FrozenEffective())
			{
				return true;
			}
			if (editable)
			{
				return true;
			}
			if (enabled)
			{
				return true;
			}
			return readOnly;
		}
		if (ShapeCollection2.IsAutoShapeType(ItemType()))
		{
			if (FrozenEffective())
			{
				return true;
			}
			if (editable)
			{
				return true;
			}
			if (enabled)
			{
				return true;
			}
			return required;
		}
		if (FrozenEffective())
		{
			return true;
		}
		if (editable)
		{
			return true;
		}
		return enabled;
	}

	public RecordKind3 Kind2()
	{
		return kind;
	}

	public void Kind2(RecordKind3 value)
	{
		Kind(value);
	}

	/// <summary>
	/// While kindIsDefault holds, a text-based context reports Text regardless of the stored kind.
	/// </summary>
	public RecordKind3 Kind()
	{
		if (kindIsDefault)
		{
			if (ShapeCollection2.IsTextBased(GetEnvironment().puf()))
			{
				return RecordKind3.Text;
			}
			return kind;
		}
		return kind;
	}

	/// <summary>
	/// None is always accepted. Other values are stored only for the owner types checked in their
	/// case. A rejected value leaves both kind and kindIsDefault untouched. Passing the current
	/// value only clears kindIsDefault. Example: Pattern for an owner failing all three type tests
	/// is dropped.
	/// </summary>
	public void Kind(RecordKind3 value)
	{
		if (kind != value)
		{
			switch (value)
			{
			case RecordKind3.None:
				kindIsDefault = false;
				kind = value;
				break;
			case RecordKind3.Solid:
			case RecordKind3.Gradient:
				if (ShapeCollection2.IsConnector(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				else if (ShapeCollection2.IsTextBased(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				break;
			case RecordKind3.Automatic:
				if (ShapeCollection2.IsConnector(ItemType()) && !ShapeCollection2.IsShapeWithFill(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				else if (ShapeCollection2.IsTextBased(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				break;
			case RecordKind3.Pattern:
			case RecordKind3.Texture:
			case RecordKind3.Picture:
			case RecordKind3.Tile:
				if (ShapeCollection2.IsLegacyDrawing(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				else if (ShapeCollection2.IsFormControl(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				else if (ShapeCollection2.IsAutoShapeType(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				break;
			case RecordKind3.Text:
				if (ShapeCollection2.IsTextBased(ItemType()))
				{
					kindIsDefault = false;
					kind = value;
				}
				break;
			}
		}
		else
		{
			kindIsDefault = false;
		}
	}

	/// <summary>
	/// Stores any value without type checks and leaves default mode.
	/// </summary>
	internal void SetKindInternal(RecordKind3 value)
	{
		kind = value;
		kindIsDefault = false;
	}
}
#pragma warning restore
