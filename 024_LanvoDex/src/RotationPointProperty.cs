/*
 * Holds the rotation point as a SidePair; Header hands the whole token list to the SidePair
 * constructor, and Initial uses the SidePair default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class RotationPointProperty : TypedProperty<SidePair>
{
    internal RotationPointProperty( TokenReader word, IList<TokenReader> words ) : base( PropertyType.RotationPoint, word, words ) { }
    private RotationPointProperty() { }
    internal RotationPointProperty( SidePair word ) : base( PropertyType.RotationPoint, word ) { }
    internal override SidePair Header( IList<TokenReader> words )
    {

        // No checks happen here, so accepting or rejecting the tokens is left to SidePair.
        return new SidePair( words );
    }
    protected override TypedProperty<SidePair> CreateEmpty()
    {

        return new RotationPointProperty();
    }
    public static RotationPointProperty Initial()
    {

        return new RotationPointProperty( SidePair.CreateDefault() );
    }
}
