/// <summary>
/// Exposes box attributes as typed properties over GetAttr and SetAttr, each under a fixed numeric
/// key; getters cast the stored value, and the boolean setters pass the value itself as SetAttr's
/// third argument.
/// </summary>
class BoxElement : DocumentFilter
{

    internal override WelriTec.Fields.Caculation.MathObjectType ObjectType
    {
        get { return WelriTec.Fields.Caculation.MathObjectType.Box; }
    }

    internal bool IsLocked
    {
        get { return (bool)GetAttr(15140); }
        set { SetAttr(15140, value, value); }
    }

    internal ObjectRef Parent
    {
        get { return (ObjectRef)GetAttr(15150); }
        set { SetAttr(15150, value, !(value == null)); }
    }

    internal bool IsTransparent
    {
        get { return (bool)GetAttr(15170); }
        set { SetAttr(15170, value, value); }
    }

    internal bool IsDirty
    {
        get { return (bool)GetAttr(15160); }
        set { SetAttr(15160, value, value); }
    }

    internal bool IsVisible
    {
        get { return (bool)GetAttr(15130); }
        set
        {
            SetAttr(15130, value, value);
            // Hiding the box also writes false to IsLocked's key, so hiding unlocks it, and
            // showing it again does not restore the lock.
            if (!value)
            {
                SetAttr(15140, false, false);
            }
        }
    }
}
