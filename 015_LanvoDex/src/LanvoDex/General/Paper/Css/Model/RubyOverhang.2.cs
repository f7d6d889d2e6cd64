namespace LanvoDex.General.Paper.Css.Model
{
    enum RubyOverhang
    {
        // The ruby is allowed to overhang any adjacent text, so that it may be
        // wider than the ruby base if the ruby text is wider than the ruby base.
        Auto,

        // The ruby text can only overhang text adjacent to the start side (left
        // in horizontal text) of the ruby base.
        Start,

        // The ruby text can only overhang text adjacent to the end side (right
        // in horizontal text) of the ruby base.
        End,

        // The ruby text cannot overhang any text adjacent to its base, only its
        // own base.
        None
    }
}
