/// <summary>
/// A solid fill whose colour is stored as a CellRow and resolved on each call against the context's
/// parent and filter; Render does this through GetBounds. The colour is created as a CssColorValue
/// the first time it is read, so Render, Assign and Clone never get null.
/// </summary>
internal class ContainerFill : BaseBrush, IAssignable
{
    private CellRow color;

    public ContainerFill()
    {
    }

    public ContainerFill(CellRow color)
    {
        this.color = color;
    }

    public CellRow Color
    {
        get
        {
            if (color == null)
            {
                color = new CssColorValue();
            }
            return color;
        }
        set
        {
            color = value;
        }
    }

    public override BrushBase Render(Context context)
    {
        ColorValue2 value = GetBounds(context);
        return new ColorFill(value);
    }

    public override void Assign(CellRow row)
    {
        Color.Assign(row);
    }

    /// <summary>
    /// The call goes through virtual dispatch, so the Assign override above runs.
    /// </summary>
    void IAssignable.Assign(CellRow row)
    {
        ((BaseBrush)this).Assign(row);
    }

    public override BaseBrush Clone()
    {
        ContainerFill copy = new ContainerFill();
        copy.Color = Color.Clone();
        return copy;
    }

    public override ColorValue2 GetBounds(Context context)
    {
        return Color.ComputeValue(context.GetParent(), context.GetFilter());
    }
}
