using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class FillFormat : IAttributeValue
{
	/// <summary>
	/// Non-null means attached: texture and colors are then read from the collection item at key
	/// rather than from local fields.
	/// </summary>
	private FillFormatCollection parentCollection;
	/// <summary>
	/// Looked up with parentCollection.GetItem to find the source fill.
	/// </summary>
	private int key;
	private TextureStyle texture;
	private string path;
	private string url;
	private string copyright;
	private string title;
	private string description;
	private string altText;
	/// <summary>
	/// Reset leaves a detached fill with no texture, empty colors and null text fields.
	/// </summary>
	internal FillFormat()
	{
		this.Reset();
	}
	/// <summary>
	/// Creates an attached fill whose local texture and colors stay at their defaults, because
	/// reads go to the collection entry until a setter detaches it.
	/// </summary>
	internal FillFormat(FillFormatCollection A_0, int A_1)
	{
		this.parentCollection = A_0;
		this.key = A_1;
	}
	public void Reset()
	{
		// Clearing parentCollection first means the rest of Reset, and later reads, work on the
		// local fields; key is left unchanged.
		FillFormat.RecordChange(new object[]
			{
				this.parentCollection != null,
				Shape.PrId.Parent,
				this.parentCollection
			});
		this.parentCollection = null;
		FillFormat.RecordChange(new object[]
			{
				this.texture != TextureStyle.TextureNone,
				Shape.PrId.Texture,
				this.texture
			});
		this.texture = TextureStyle.TextureNone;
		FillFormat.RecordChange(new object[]
			{
				!this.foregroundColorValue.IsEmpty(),
				Shape.PrId.ForegroundPatternColor,
				this.foregroundColorValue
			});
		this.foregroundColorValue = ArgbColor.Empty;
		FillFormat.RecordChange(new object[]
			{
				!this.backgroundColorValue.IsEmpty(),
				Shape.PrId.BackgroundPatternColor,
				this.backgroundColorValue
			});
		this.backgroundColorValue = ArgbColor.Empty;
		this.path = null;
		this.url = null;
		this.copyright = null;
		this.title = null;
		this.description = null;
		this.altText = null;
	}
	internal bool EqualsFormat(FillFormat A_0)
	{
		// Null gives false and the same reference gives true. Otherwise the effective values are
		// compared: texture and colors through accessors that follow the source when attached, and
		// text fields with string ==, which compares content and treats two nulls as equal.
		if ((object)A_0 == null)
		{
			return false;
		}
		if (object.ReferenceEquals(this, A_0))
		{
			return true;
		}
		return this.Texture() == A_0.Texture() && ArgbColor.AreEqual(this.ForegroundColorValue(), A_0.ForegroundColorValue()) && ArgbColor.AreEqual(this.BackgroundColorValue(), A_0.BackgroundColorValue()) && this.Path() == A_0.Path() && this.Url() == A_0.Url() && this.Copyright() == A_0.Copyright() && this.Title() == A_0.Title() && this.Description() == A_0.Description() && this.AltText() == A_0.AltText();
	}
	public override bool Equals(object A_0)
	{
		// Requires the exact runtime type FillFormat, so an instance of a derived type never
		// compares equal.
		return !object.ReferenceEquals(null, A_0) && (object.ReferenceEquals(this, A_0) || (!(A_0.GetType() != typeof(FillFormat)) && this.EqualsFormat((FillFormat)A_0)));
	}
	public int GetHashCode3()
	{
		// The texture's integer value is the seed; each further field multiplies by 397 and XORs
		// its own hash, with null strings and default colors adding 0. A texture value of 2 with
		// everything else empty gives 2 multiplied by 397 eight times, wrapping on overflow in the
		// default unchecked context.
		int num = (int)this.texture;
		num = (num * 397 ^ (ArgbColor.AreNotEqual(this.foregroundColorValue, default(ArgbColor)) ? this.foregroundColorValue.GetHashCode() : 0));
		num = (num * 397 ^ (ArgbColor.AreNotEqual(this.backgroundColorValue, default(ArgbColor)) ? this.backgroundColorValue.GetHashCode() : 0));
		num = (num * 397 ^ ((this.path != null) ? this.path.GetHashCode() : 0));
		num = (num * 397 ^ ((this.url != null) ? this.url.GetHashCode() : 0));
		num = (num * 397 ^ ((this.copyright != null) ? this.copyright.GetHashCode() : 0));
		num = (num * 397 ^ ((this.title != null) ? this.title.GetHashCode() : 0));
		num = (num * 397 ^ ((this.description != null) ? this.description.GetHashCode() : 0));
		return num * 397 ^ ((this.altText != null) ? this.altText.GetHashCode() : 0);
	}
	public override int GetHashCode()
	{
		return this.GetHashCode3();
	}
	private void Detach()
	{
		// Does nothing for a detached fill. CopyFrom also copies the source's own
		// parentCollection, so clearing the field afterwards is what leaves this instance detached
		// while keeping the source's values.
		if (this.IsAttached())
		{
			this.CopyFrom(this.GetSource());
			FillFormat.RecordChange(new object[]
				{
					this.parentCollection != null,
					Shape.PrId.Parent,
					this.parentCollection
				});
			this.parentCollection = null;
		}
	}
	private void CopyFrom(FillFormat A_0)
	{
		// A null source is rejected with ArgumentNullException before any field is touched.
		if (A_0 == null)
		{
			throw new ArgumentNullException("src");
		}
		// Parent and key are copied too, so CopyFrom alone makes this instance mirror the source's
		// attachment.
		this.parentCollection = A_0.parentCollection;
		FillFormat.RecordChange(new object[]
			{
				this.key != A_0.key,
				Shape.PrId.Key,
				this.key
			});
		this.key = A_0.key;
		FillFormat.RecordChange(new object[]
			{
				this.texture != A_0.Texture(),
				Shape.PrId.Texture,
				this.texture
			});
		this.texture = A_0.Texture();
		FillFormat.RecordChange(new object[]
			{
				ArgbColor.AreNotEqual(this.foregroundColorValue, A_0.ForegroundColorValue()),
				Shape.PrId.ForegroundPatternColor,
				this.foregroundColorValue
			});
		this.foregroundColorValue = A_0.ForegroundColorValue();
		FillFormat.RecordChange(new object[]
			{
				ArgbColor.AreNotEqual(this.backgroundColorValue, A_0.BackgroundColorValue()),
				Shape.PrId.BackgroundPatternColor,
				this.backgroundColorValue
			});
		this.backgroundColorValue = A_0.BackgroundColorValue();
		this.path = A_0.Path();
		this.url = A_0.Url();
		this.copyright = A_0.Copyright();
		this.title = A_0.Title();
		this.description = A_0.Description();
		this.altText = A_0.AltText();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsInUse()
	{
		return this.IsAttached();
	}
	bool IAttributeValue.IsInherited()
	{
		return this.IsInUse();
	}
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	IAttributeValue IAttributeValue.Clone()
	{
		// Cloning is refused with InvalidOperationException while attached. The memberwise clone
		// is shallow, so the text fields share the same immutable strings.
		if (this.IsAttached())
		{
			throw new InvalidOperationException();
		}
		return (FillFormat)base.MemberwiseClone();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsAttached()
	{
		return this.parentCollection != null;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Color BackgroundColor()
	{
		return this.BackgroundColorValue().ToColor();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetBackgroundColor(Color A_0)
	{
		this.SetBackgroundColorValue(ArgbColor.FromColor(A_0));
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ArgbColor BackgroundColorValue()
	{
		// An attached fill answers with the entry's value. GetSource casts that entry to
		// FillFormat, so the item stored at key must be a FillFormat.
		if (this.IsAttached())
		{
			return this.GetSource().BackgroundColorValue();
		}
		return this.backgroundColorValue;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBackgroundColorValue(ArgbColor A_0)
	{
		// Detach has to come first. If the fill stayed attached, the getter would keep reading the
		// source and hide the new value, and the other values would not be copied locally.
		this.Detach();
		FillFormat.RecordChange(new object[]
			{
				ArgbColor.AreNotEqual(this.backgroundColorValue, A_0),
				Shape.PrId.BackgroundPatternColor,
				this.backgroundColorValue
			});
		this.backgroundColorValue = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public Color ForegroundColor()
	{
		return this.ForegroundColorValue().ToColor();
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetForegroundColor(Color A_0)
	{
		this.SetForegroundColorValue(ArgbColor.FromColor(A_0));
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal ArgbColor ForegroundColorValue()
	{
		// Follows the same rule as BackgroundColorValue, with the branch reversed.
		if (!this.IsAttached())
		{
			return this.foregroundColorValue;
		}
		return this.GetSource().ForegroundColorValue();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetForegroundColorValue(ArgbColor A_0)
	{
		this.Detach();
		FillFormat.RecordChange(new object[]
			{
				ArgbColor.AreNotEqual(this.foregroundColorValue, A_0),
				Shape.PrId.ForegroundPatternColor,
				this.foregroundColorValue
			});
		this.foregroundColorValue = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public TextureStyle Texture()
	{
		if (this.IsAttached())
		{
			return this.GetSource().Texture();
		}
		return this.texture;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetTexture(TextureStyle A_0)
	{
		this.Detach();
		FillFormat.RecordChange(new object[]
			{
				this.texture != A_0,
				Shape.PrId.Texture,
				this.texture
			});
		this.texture = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Path()
	{
		return this.path;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPath(string A_0)
	{
		// The text setters do not detach. The value is stored locally and read back directly
		// whether or not the fill is attached.
		this.path = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Url()
	{
		return this.url;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetUrl(string A_0)
	{
		this.url = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Copyright()
	{
		return this.copyright;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCopyright(string A_0)
	{
		this.copyright = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Title()
	{
		return this.title;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTitle(string A_0)
	{
		this.title = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Description()
	{
		return this.description;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDescription(string A_0)
	{
		this.description = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string AltText()
	{
		return this.altText;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAltText(string A_0)
	{
		this.altText = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasVisibleFill()
	{
		// Counts as visible when the texture is nonzero and not TextureNil, or when the background
		// color is non-empty; a foreground color alone does not count. For example, TextureNil
		// with an empty background gives false.
		return ((int)this.Texture() != 0 && this.Texture() != TextureStyle.TextureNil) || !this.BackgroundColorValue().IsEmpty();
	}
	internal FillFormat Copy()
	{
		// Uses the same guard as the interface Clone: only a detached fill can be copied.
		if (this.IsAttached())
		{
			throw new InvalidOperationException();
		}
		return (FillFormat)base.MemberwiseClone();
	}
	[System.Runtime.CompilerServices.SpecialName]
	private FillFormat GetSource()
	{
		// Valid only while attached. With a null parentCollection this dereference throws
		// NullReferenceException, which is why every caller checks IsAttached first.
		return (FillFormat)this.parentCollection.GetItem(this.key);
	}
	/// <summary>
	/// The body is empty, so these calls have no effect beyond building their argument arrays.
	/// </summary>
	internal static void RecordChange(params object[] A_0)
	{
	}
}
