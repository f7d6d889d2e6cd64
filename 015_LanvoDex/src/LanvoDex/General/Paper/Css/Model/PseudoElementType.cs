namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Pseudo-element and pseudo-class names numbered from 1, so zero, the default value, matches
    /// no member.
    /// </summary>
    internal enum PseudoElementType : int
    {
        FirstLine = 1,
        FirstLetter,
        After,
        Before,
        Marker,
        First,
        Left,
        Right,
        Link,
        Visited,
        Focus,
        Active,
        Hover,
        Target,
        Default,
        Selection,
    }
}
