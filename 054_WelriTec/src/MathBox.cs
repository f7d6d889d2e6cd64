/*
 * Box math object whose flags and reference are kept in the base class's attribute store under
 * numeric keys, read with GetAttr and written with SetAttr.
 */
using WelriTec.Fields.Caculation;

internal class MathBox : MathObjectBase
{
	internal override MathObjectType ObjectType
	{
		get { return MathObjectType.Box; }
	}

	internal bool ShowBorder
	{
		get { return (bool)GetAttr(15140); }
		set { SetAttr(15140, value, value); }
	}

	internal MathObjectRef Reference
	{
		get { return (MathObjectRef)GetAttr(15150); }
		// The third argument passed to SetAttr is whether the reference is non-null. The bool
		// setters pass the value itself there.
		set { SetAttr(15150, value, value != null); }
	}

	internal bool HasFrame
	{
		get { return (bool)GetAttr(15170); }
		set { SetAttr(15170, value, value); }
	}

	internal bool IsCentered
	{
		get { return (bool)GetAttr(15160); }
		set { SetAttr(15160, value, value); }
	}

	internal bool IsFixed
	{
		get { return (bool)GetAttr(15130); }
		set
		{
			SetAttr(15130, value, value);
			// Clearing IsFixed also sets ShowBorder (key 15140) to false.
			if (!value)
			{
				SetAttr(15140, false, false);
			}
		}
	}
}
