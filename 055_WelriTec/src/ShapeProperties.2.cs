/*
 * Presents shape geometry, visibility and text-box layout as typed properties over a PropertyStore
 * keyed by numeric property IDs. Position and size go through UnitConverter between stored
 * integers and doubles, and negative input is rejected before anything is written. The other
 * properties cast stored objects directly to bool or enum types. Instances hold no state of their
 * own, so several wrappers over one store see each other's changes.
 */
using System;
using WelriTec.Collections;

internal class ShapeProperties
{
	/// <summary>
	/// Shared with the caller rather than copied, and the constructor does not check it for null.
	/// </summary>
	private readonly PropertyStore store;

	internal ShapeProperties(PropertyStore store)
	{
		this.store = store;
	}

	public double Width
	{
		get
		{
			// Unboxes the stored object as int, so the entry must hold a boxed int for this to
			// succeed.
			return UnitConverter.FromStoredValue((int)GetProperty(129));
		}
		set
		{
			int num = 3;
			// Zero is allowed. Only strictly negative values throw, and the store is then left
			// unchanged.
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.DecodeString("᭲ᝦᵪễễℼド㱜ㄾ㡀㩂䭄䩆啈", num));
			}
			SetProperty(129, UnitConverter.ToStoredValue(value));
		}
	}

	public double Height
	{
		get
		{
			return UnitConverter.FromStoredValue((int)GetProperty(131));
		}
		set
		{
			int num = 18;
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.DecodeString("᭲ᝦᵪễễℼド㱜ㄾ㡀㩂䭄䩆啈", num));
			}
			SetProperty(131, UnitConverter.ToStoredValue(value));
		}
	}

	public double Left
	{
		get
		{
			return UnitConverter.FromStoredValue((int)GetProperty(130));
		}
		set
		{
			int num = 11;
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.DecodeString("᭲ᝦᵪễễℼド㱜ㄾ㡀㩂䭄䩆啈", num));
			}
			SetProperty(130, UnitConverter.ToStoredValue(value));
		}
	}

	public double Top
	{
		get
		{
			return UnitConverter.FromStoredValue((int)GetProperty(132));
		}
		set
		{
			int num = 5;
			if (value < 0.0)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.DecodeString("᭲ᝦᵪễễℼド㱜ㄾ㡀㩂䭄䩆啈", num));
			}
			SetProperty(132, UnitConverter.ToStoredValue(value));
		}
	}

	public bool IsVisible
	{
		get
		{
			// This is an unboxing cast, so a null or non-bool entry throws instead of defaulting
			// to false.
			return (bool)GetProperty(190);
		}
		set
		{
			SetProperty(190, value);
		}
	}

	public WelriTec.Fields.Shape.LayoutFlow Flow
	{
		get
		{
			return (WelriTec.Fields.Shape.LayoutFlow)GetProperty(136);
		}
		set
		{
			// Stored boxed as the enum itself, which matches the cast the getter uses.
			SetProperty(136, value);
		}
	}

	internal WelriTec.TextBoxWrapMode WrapMode
	{
		get
		{
			return (WelriTec.TextBoxWrapMode)GetProperty(133);
		}
		set
		{
			SetProperty(133, value);
		}
	}

	internal WelriTec.Fields.Shape.TextBoxAnchor Anchor
	{
		get
		{
			return (WelriTec.Fields.Shape.TextBoxAnchor)GetProperty(135);
		}
		set
		{
			SetProperty(135, value);
		}
	}

	private object GetProperty(int number)
	{
		return store.GetValue(number);
	}

	/// <summary>
	/// Every setter writes through this single path.
	/// </summary>
	private void SetProperty(int number, object value)
	{
		store.SetValue(number, value);
	}
}
