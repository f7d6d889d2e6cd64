/*
 * Rebuilds a color with its second component set to ᜃ scaled by ᜂ().ᜀ(), through AngleMath.ᜂ.
 */
using System.Drawing;

internal class ChannelScaler : ColorFilter {
    public override Color ScaleChannel(Color color) {
        return new Color(color.ᜁ(), AngleMath.ᜂ(color.ᜃ() * ᜂ().ᜀ()), color.ᜇ(), color.ᜄ());
    }
    protected override ColorFilter Clone() {
        return new ChannelScaler();
    }
}
