internal partial class DelegatingSource : sprḯ, sprṏ, sprᰫ, IGlyphSource, IMetricsSource {
	#region  IGlyphSource


	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	[System.Runtime.CompilerServices.SpecialName]
	public override string GetDisplayName() { 
		// Each getter in this region returns the result of the same call on fontProvider, the
		// object SetProvider assigns.
		return fontProvider.GetDisplayName (); 
	} 

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFontName() { 
		return fontProvider.GetFontName (); 
	} 


	/// <summary>
	/// Gets the style.
	/// </summary>
	/// <value>The style.</value>
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle GetStyle	() { 
		return fontProvider.GetStyle (); 
	} 

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetFamily() { 
		return fontProvider.GetFamily (); 
	} 


	[System.Runtime.CompilerServices.SpecialName]
	public override IGlyphSet GetGlyphs() { 
		return fontProvider.GetGlyphs (); 
	} 

	[System.Runtime.CompilerServices.SpecialName]
	public override sprṒ GetMetrics() { 
		return fontProvider.GetMetrics (); 
	} 
	#endregion


	[System.Runtime.CompilerServices.SpecialName]
	public IConfigStore GetSettings() {
		return settingsStore;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal sprᾍ GetWriter() {
		return batchWriter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual ISession GetSession() {
		return EnsureProvider();
	}

	#region Methods

	public override sprἃ Resolve(spr᷍ key) {
		// If the settings store's ᜂ check rejects the key, Resolve returns null without asking the
		// base lookup.
		if (!GetSettings().ᜂ(key)) {
			return null;
		}
		return base.Resolve(key);
	}

	protected void SetProvider(sprḯ provider) {
		fontProvider = provider;
		// isReady is set only after fontProvider has been assigned.
		isReady = true;
	}

	public void ExecuteBatch(object sender) {
		try {
			batchWriter.ᜁ();
			batchWriter.ᜃ();
		} finally {
			// The finally block makes sure ᜂ() runs after ᜁ(), even if ᜁ() or ᜃ() throws.
			batchWriter.ᜂ();
		}
	}

	public void WriteValue(object sender, ValueEventArgs e) {
		try {
			batchWriter.ᜁ();
			// ResolveKeyName can return null here, for a TextToken that has no mapping.
			batchWriter.ᜁ(ResolveKeyName(e.ᜀ));
		} finally {
			batchWriter.ᜂ();
		}
	}

	public void AppendValue(object sender, ValueEventArgs e) {
		try {
			batchWriter.ᜁ();
			// This is the same as WriteValue except that it calls the writer's ᜂ(string) overload
			// instead of ᜁ(string).
			batchWriter.ᜂ(ResolveKeyName(e.ᜀ));
		} finally {
			batchWriter.ᜂ();
		}
	}
	#endregion

	#region sprᰫ Members

	/// <summary>
	/// The explicit sprᰫ handler passes the call straight to AppendValue.
	/// </summary>
	void sprᰫ.ᜀ(object sender, ValueEventArgs e) {
		this.AppendValue(sender, e);
	}

	#endregion
	internal string ResolveKeyName(spr᷍ key) {
		if (key is sprᲁ) {
			return (key as sprᲁ).ᜂ();
		}
		if (key is TextToken) {
			// The token's ᜂ() value is cast to a char and looked up in the metrics; any result
			// that is not an sprᲁ yields null.
			sprᲁ mapped = GetMetrics().ᜁ((char)(key as TextToken).ᜂ()) as sprᲁ;
			if (mapped != null) {
				return mapped.ᜂ();
			}
			return null;
		}
		// Keys that are neither sprᲁ nor TextToken fall back to the name from sprᲁ.jsm.
		return sprᲁ.jsm.ᜂ();
	}
}
