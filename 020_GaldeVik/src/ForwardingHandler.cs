/// <summary>
/// Forwards args.ᜀ() to sprᠨ.ᜀ; the other ᜀ passes a new instance to target.ᜀ.
/// </summary>
internal class ForwardingHandler : sprᜄ, sprᝐ
{
	public void ᜀ(object sender, spr៎ args) {
		sprᠨ.ᜀ(args.ᜀ());
	}

	public void ᜀ(sprᢑ target) {
		target.ᜀ(new ForwardingHandler());
	}
}
