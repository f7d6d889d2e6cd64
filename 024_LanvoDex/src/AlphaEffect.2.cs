/// <summary>
/// Filter that keeps three source components and adds 255 times ᜂ().ᜀ(), passed through
/// AngleHelper.ᜂ, to the fourth component given to ArgbColor.
/// </summary>
internal class AlphaEffect :
			Filter {
		public override ArgbColor ApplyAlpha( ArgbColor source )
		{
			return new ArgbColor( source.ᜁ() ,  source.ᜃ() ,  source.ᜇ() , source.ᜄ() + AngleHelper.ᜂ ( 255.0 * ᜂ().ᜀ() )  );
		}
		protected override Filter CreateEmpty()
		{
			return new AlphaEffect();
		}
	}
