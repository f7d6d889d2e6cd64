/*
 * Models voice-duration as an AuralTime built from the declaration's first value only. The default
 * property holds AuralTime.CreateAuto() and is made anew on each read, while CreateInstance
 * supplies an empty instance through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class VoiceDurationProperty : CssPropertyValue<AuralTime>
{
    internal VoiceDurationProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.VoiceDuration, reader, tokens)
    {
    }

    internal VoiceDurationProperty(AuralTime multiterm)
        : base (PropertyType.VoiceDuration, multiterm)
    {
    }

    VoiceDurationProperty()
    {
    }

    internal override AuralTime ParseValue(IList<Token> tokens)
    {
        var parser = new DeclarationValues(Reader(), tokens);

        return new AuralTime(parser.FirstValue);
    }

    protected override CssPropertyValue<AuralTime> CreateInstance()
    {
        return new VoiceDurationProperty();
    }

    public static VoiceDurationProperty DefaultVoiceDuration
    {
        get
        {
            return new VoiceDurationProperty(AuralTime.CreateAuto());
        }
    }
}
