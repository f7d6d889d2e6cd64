/// <summary>
/// Overrides a base hook that checks four values read through acxn() and throws unless vsu and vsr
/// are 0, vss is 61463 and vst is 8.
/// </summary>
internal class StateMachineWorker : StateMachineBase
{
    protected override void __n38b2d03f3256502b1e9db02b()
    {
        // Same second argument for every PdfNamedAction.b call below.
        int stringKey = 6;

        if (acxn().vsu() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\t,\u0010/,\u0006/0E*\u0002\u00180F\u0002<<M', ", stringKey));
        }

        if (acxn().vss() != 61463)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\t,\u0010/,\u0006/0E*\u0002\u00180F\u0002<<M', ", stringKey));
        }

        if (acxn().vsr() != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\t,\u0010/,\u0006/0E*\u0002\u00180F\u0002<<M', ", stringKey));
        }

        // Only path that returns without throwing.
        if (acxn().vst() == 8L)
        {
            return;
        }

        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("\t,\u0010/,\u0006/0E*\u0002\u00180F\u0002<<M', ", stringKey));
    }

    public StateMachineWorker()
    {
    }
}
