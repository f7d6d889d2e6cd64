/*
 * Copies a shape's category, kind, rotation, shadow, transparency, link flag and mode into plain
 * fields and writes them back. ReadFrom builds the snapshot from a SheetShape, IsSameAs compares
 * two snapshots, and WriteTo applies one to a shape, undoing the offset ReadFrom puts on negative
 * rotations.
 */
using MellaRio.Core.Spreadsheet;
using System;

class RecordState
{
	internal string Label;
	internal string Text;
	internal int Index;
	internal bool IsHidden;
	internal int Depth;
	internal bool IsLocked;
	internal BorderStyle6 Group;
	internal Alignment7 Header;
	internal Alignment7 Footer;
	internal RecordState()
	{
		this.Label = null;
		this.Text = null;
		this.Index = 0;
		this.IsHidden = false;
		this.Depth = 0;
		this.IsLocked = false;
	}
	/// <summary>
	/// The result depends on Index, IsLocked, Text, IsHidden, Label and Group; Depth, Header and
	/// Footer are not compared.
	/// </summary>
	internal bool IsSameAs(RecordState A_0)
	{
		return this.Index == A_0.Index && this.IsLocked == A_0.IsLocked && this.Text == A_0.Text && this.IsHidden == A_0.IsHidden && this.Label == A_0.Label && this.Group == A_0.Group;
	}
	internal void WriteTo(SheetShape A_0, bool A_1)
	{
		if (this.Label != null)
		{
			A_0.Category(CellTokenMapper.ParseFlag(this.Label));
		}
		if (this.Text != null)
		{
			A_0.Kind(CellTokenMapper.ParseFlagCode(this.Text));
		}
		// A Depth of zero or less writes no transparency at all, and A_1 picks SetTransparency
		// over Transparency.
		if (this.Depth > 0)
		{
			if (A_1)
			{
				A_0.SetTransparency(this.Depth);
			}
			else
			{
				A_0.Transparency(this.Depth);
			}
		}
		A_0.HasShadow(this.IsHidden);
		A_0.IsLinked(this.IsLocked);
		// Undoes the mapping in ReadFrom: a stored 120 becomes 90 - 120 = -30, while 255 and
		// values up to 90 pass through unchanged.
		if (this.Index != 255 && this.Index > 90)
		{
			A_0.Rotation(90 - this.Index);
		}
		else
		{
			A_0.Rotation(this.Index);
		}
		A_0.Mode(this.Group);
	}
	internal static RecordState ReadFrom(SheetShape A_0)
	{
		bool flag = A_0.IsSelectable();
		// A shape that is not selectable still counts if the rff() entry at its ShapeIndex is; the
		// bounds check keeps that lookup inside the list.
		if (!flag && A_0.ShapeIndex() > 0 && A_0.ShapeIndex() < A_0.Drawing().rff().Count)
		{
			SheetShape sibling = A_0.Drawing().rff()[A_0.ShapeIndex()];
			flag = sibling.IsSelectable();
		}
		if (!flag)
		{
			return null;
		}
		RecordState state = new RecordState();
		if (A_0.HasChange(NodeFlag.CategoryChanged))
		{
			state.Label = CellTokenMapper.FlagToString(A_0.Category());
		}
		if (A_0.HasChange(NodeFlag.KindChanged))
		{
			state.Text = CellTokenMapper.FlagToCode(A_0.Kind());
		}
		int num = A_0.Rotation();
		if (num >= 0)
		{
			state.Index = num;
		}
		else
		{
			// Negative rotations are stored above 90, so -30 becomes 120.
			state.Index = 90 - num;
		}
		state.IsHidden = A_0.HasShadow();
		state.Depth = A_0.Transparency();
		state.IsLocked = A_0.IsLinked();
		state.Group = A_0.Mode();
		state.Header = A_0.Category();
		state.Footer = A_0.Kind();
		return state;
	}
}
