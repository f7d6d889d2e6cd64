/*
 * Rebuilds a color whose third component is 255 times ᜂ().ᜀ(), through AngleMath.ᜂ; the other
 * components are copied.
 */
using System.Drawing;

internal class ChannelSetter : ColorFilter {
    public override Color SetChannel(Color color) {
        return new Color(color.ᜁ(), color.ᜃ(), AngleMath.ᜂ(255d * ᜂ().ᜀ()), color.ᜄ());
    }
    protected override ColorFilter Clone() {
        return new ChannelSetter();
    }
}
