#region Using
using System;
#endregion

/// The class is used to parse footnote in the specific file format(such as doc, rtf).
[CLSCompliant(false)]
internal class FootnoteSubdocument: TextSubdocumentBase
{
	/// <summary>
	/// Constructor
	/// </summary>
	internal FootnoteSubdocument(sprṢ owner)
		: base(owner)
	{
		ihw = WelriTec.Core.WordSubdocument.Footnote;
	}

	public override void EndFootnote()
	{
		this.ihk.ᜃ().ᜡ().ᜈ(this.ihk.ᜀ().ព());
		this.ihk.ᜃ().ᜡ().ᜈ(this.ihk.ᜀ().ព() + 3);
		this.ᜂ('\r');
	}

	public override void BeginFootnote()
	{
		this.ihk.ᜃ().ᜡ().ᜈ(this.ihk.ᜀ().ព());
	}

	protected override void AdvancePosition(int count)
	{
		sprᶍ t = this.ihk.ᜀ();
		t.azn(t.ព() + count);
	}
}
