/*
 * Base for color schemes. A subclass supplies the starting color, and the shared list of modifiers
 * is applied to it in list order. An optional extra modifier passed by the caller is applied last.
 */
using System;
using System.Collections;

internal abstract class ItemGroup : IColorScheme
{
    public abstract IColorScheme Clone();

    protected abstract ArgbColor ComputeInitial(IThemeResolver resolver);

    public ArgbColor Accumulate(IThemeResolver resolver, ColorModifier modifier)
    {
        ArgbColor color = this.ComputeInitial(resolver);
        return this.ApplyModifiers(color, modifier);
    }

    public virtual void Apply(IColorScheme scheme)
    {
    }

    /// <summary>
    /// The list is created on first read, so GetItems never returns null unless SetItems stored
    /// null.
    /// </summary>
    public ArrayList GetItems()
    {
        bool flag = this.items == null;
        if (flag)
        {
            this.items = new ArrayList();
        }
        return this.items;
    }

    public void SetItems(ArrayList value)
    {
        this.items = value;
    }

    /// <summary>
    /// Order matters: stored items run first in list order, and the caller's modifier runs on their
    /// result.
    /// </summary>
    private ArgbColor ApplyModifiers(ArgbColor color, ColorModifier modifier)
    {
        foreach (object obj in this.GetItems())
        {
            ColorModifier item = (ColorModifier)obj;
            color = item.Modify(color);
        }
        bool flag = modifier != null;
        if (flag)
        {
            color = modifier.Modify(color);
        }
        return color;
    }

    /// <summary>
    /// Every item must also be a RenderStepBase, since each is cast to that type here but to
    /// ColorModifier in ApplyModifiers. Otherwise a cast exception is thrown.
    /// </summary>
    protected void CopyItemsTo(ItemGroup target)
    {
        // The target gets a new list of cloned steps, so the two groups do not share the list
        // object.
        ArrayList arrayList = new ArrayList(this.GetItems().Count);
        foreach (object obj in this.GetItems())
        {
            RenderStepBase step = (RenderStepBase)obj;
            arrayList.Add(step.Clone());
        }
        target.SetItems(arrayList);
    }

    private ArrayList items;
}
