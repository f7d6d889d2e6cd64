/*
 * Holds an owner, a start offset, an integer flag value and an optional array of child ranges, and
 * its accessors return them unchanged. It implements IDrawable through a marker that is always
 * null.
 */
using System.Runtime.CompilerServices;

internal class DrawableRange : IDrawable
{
    private sprᷟ owner;
    private int startOffset;
    private int flags;
    private ChildRange[] children;
    [SpecialName]
    public sprᷟ Owner()
    {
        return this.owner;
    }
    [SpecialName]
    public int StartOffset()
    {
        return this.startOffset;
    }
    [SpecialName]
    public int Flags()
    {
        return this.flags;
    }
    [SpecialName]
    public ChildRange[] Children()
    {
        return this.children;
    }
    [SpecialName]
    public sprᾂ Marker()
    {
        return null;
    }
    sprᾂ IDrawable.ᜀ()
    {
        return this.Marker();
    }
    /// <summary>
    /// This constructor and the array overload both chain to the flag-taking constructor with flags
    /// 0. Children stays null unless the array overload supplies it.
    /// </summary>
    public DrawableRange(sprᷟ A_0, int A_1) : this(A_0, A_1, 0)
    {
    }
    public DrawableRange(sprᷟ A_0, int A_1, ChildRange[] A_2) : this(A_0, A_1, 0)
    {
        this.children = A_2;
    }
    public DrawableRange(sprᷟ A_0, int A_1, int A_2)
    {
        this.owner = A_0;
        this.startOffset = A_1;
        this.flags = A_2;
    }
}
