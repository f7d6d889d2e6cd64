/// <summary>
/// Pass whose Execute calls ArrayUtil.ᜉ once for each count returned by Clock.ᜄ.
/// </summary>
internal class PageLayoutPass : Element4
{
    public PageLayoutPass(sprᩯ owner)
        : base(owner)
    {
    }
        public override void Execute() {
            for (var i = 0; i < Clock.ᜄ(); i++) {
                ArrayUtil.ᜉ();
            }
        }
        }
