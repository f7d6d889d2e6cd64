/*
 * Stores a ContentValue as inherited content; ResetContent replaces it with a new instance.
 */
using System;

[CLSCompliant(false)]
internal class CvContainer : sprᬁ
{
	internal CvContainer()
	{
	}

	internal ContentValue Content
	{
		get
		{
			return this.ᜃ() as ContentValue;
		}
	}

	protected internal override void ResetContent()
	{
		this.cvt = new ContentValue();
	}
}
