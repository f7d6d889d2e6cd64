internal partial class EmbeddedFontInstance : FontInstance, IFontLayout, IChangeNotifier, IMessageSink, IHandler
{
	/// <summary>
	/// Name, FontFamily, Style, Label, Key and Metrics all forward to the font passed to
	/// AttachBase.
	/// </summary>
	public override string Name
	{
		get { return tgy.Name; }
	}

	public override string FontFamily
	{
		get { return tgy.FontFamily; }
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle Style
	{
		get { return tgy.Style; }
	}

	public override string Label
	{
		get { return tgy.Label; }
	}

	public override CacheOwner Key
	{
		get { return tgy.Key; }
	}

	public override FontDescriptorBase Metrics
	{
		get { return tgy.Metrics; }
	}

	public FontDescriptor2 Descriptor
	{
		get { return tgz; }
	}

	FontDescriptor2 IFontLayout.ᜀ()
	{
		return this.Descriptor;
	}

	internal FontProfile Profile
	{
		get { return tha; }
	}

	public virtual Brush2 Fallback
	{
		get { return ᜆ(); }
	}

	Brush2 IFontLayout.ᜁ()
	{
		return this.Fallback;
	}

	/// <summary>
	/// Hands the id to the base encoding only when Descriptor.ᜂ accepts it; otherwise it returns
	/// null, as the base does when no glyph is found.
	/// </summary>
	public override Viewport Encode(ChangeInfo A_0)
	{
		if (this.Descriptor.ᜂ(A_0))
		{
			return base.Encode(A_0);
		}
		return null;
	}

	protected void AttachBase(FontInstance A_0)
	{
		tgy = A_0;
		thc = true;
	}

	public void Receive(object A_0)
	{
		// tha.ᜂ() runs in finally, so it follows ᜁ even when ᜁ or ᜃ throws; Handle and WriteText
		// keep the same bracketing.
		try
		{
			{
				tha.ᜁ();
				tha.ᜃ();
			}
		}
		finally
		{
			tha.ᜂ();
		}
	}

	public void Handle(object A_0, ValueEventArgs A_1)
	{
		try
		{
			{
				tha.ᜁ();
				tha.ᜁ(GlyphName(A_1.Value));
			}
		}
		finally
		{
			tha.ᜂ();
		}
	}

	/// <summary>
	/// IChangeNotifier.ᜀ routes here; unlike Handle, the name goes to tha's string overload ᜂ.
	/// </summary>
	public void WriteText(object A_0, ValueEventArgs A_1)
	{
		try
		{
			{
				tha.ᜁ();
				tha.ᜂ(GlyphName(A_1.Value));
			}
		}
		finally
		{
			tha.ᜂ();
		}
	}

	void IChangeNotifier.ᜀ(object A_0, ValueEventArgs A_1)
	{
		this.WriteText(A_0, A_1);
	}

	/// <summary>
	/// Returns null when a code point has no GlyphCode entry in Metrics; an input of any other type
	/// gives the name of GlyphCode.lmi.
	/// </summary>
	internal string GlyphName(ChangeInfo A_0)
	{
		CodePoint glyphId;
		GlyphCode charName;
		string str;

		if (A_0 is CodePoint)
		{
			glyphId = (CodePoint)A_0;
			// The cast to char keeps only the low 16 bits, so 65601 (0x10041) looks up the same
			// entry as 65 (0x41).
			charName = Metrics.ᜁ((char)glyphId.ᜂ()) as GlyphCode;

			if (charName != null)
			{
				return charName.ᜂ();
			}

			return null;
		}

		if (A_0 is GlyphCode)
		{
			GlyphCode name = (GlyphCode)A_0;
			str = name.ᜂ();

			return str;
		}

		return GlyphCode.lmi.ᜂ();
	}
}
