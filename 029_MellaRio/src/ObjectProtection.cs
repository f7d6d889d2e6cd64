/*
 * Keeps an object's locked flag and visibility in fields. When a payload exists, ApplyVisibility
 * also writes the visibility into a cell: true for Visible, a fixed text for VeryHidden, and false
 * for any other value. SetVisibility and CopyFrom change only the fields, so the cell keeps its
 * old value until ApplyVisibility runs again.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ObjectProtection : CellStyle9
{
	private AxisKind3 visibility;
	private bool locked;

	internal ObjectProtection(SheetContext2 A_0) : base(A_0, RecordKind.Protection, A_0)
	{
		Shadow = new SheetRow(this);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVisible4()
	{
		return visibility == AxisKind3.Visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void IsVisible3(bool A_0)
	{
		if (A_0)
		{
			ApplyVisibility(AxisKind3.Visible);
		}
		else
		{
			ApplyVisibility(AxisKind3.Hidden);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AxisKind3 Visibility()
	{
		return visibility;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Visibility(AxisKind3 A_0)
	{
		ApplyVisibility(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AxisKind3 CurrentVisibility()
	{
		// ele runs before the read only when a payload exists, which may refresh the field.
		if (Payload != null)
		{
			ele();
		}
		return visibility;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ApplyVisibility(AxisKind3 A_0)
	{
		visibility = A_0;
		if (Payload == null)
		{
			return;
		}
		// With no cell, the new value stays only in the field.
		Cell3 cell = eld();
		if (cell == null)
		{
			return;
		}
		if (A_0 == AxisKind3.Visible)
		{
			cell.SetBoolean(true);
			return;
		}
		if (A_0 == AxisKind3.VeryHidden)
		{
			cell.ParseAndSetText(RecordTableEnumerator.b("㍞", 6));
			return;
		}
		cell.SetBoolean(false);
	}

	internal void SetVisibility(AxisKind3 A_0)
	{
		visibility = A_0;
	}

	internal AxisKind3 GetVisibility()
	{
		return visibility;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool Locked()
	{
		return locked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Locked(bool A_0)
	{
		locked = A_0;
	}

	internal void CopyFrom(ObjectProtection A_0, CopyOptions A_1)
	{
		locked = A_0.locked;
		visibility = A_0.visibility;
		// Own fields are copied before the base copy runs.
		base.CopyFrom(A_0, A_1);
	}
}
