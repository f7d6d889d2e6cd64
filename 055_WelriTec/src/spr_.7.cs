/*
 * Holds a texture style, foreground and background pattern colors and six string values in the
 * numbered slots of a WordAttrCollection, using slot keys 1 through 9 as declared by the constants
 * below. Typed properties read and write those slots by index, and the texture and color setters
 * hand the old value to BeforeSetAttr before storing the new one. Equals and GetHashCode cover all
 * nine slots, and GetDefValue supplies each slot's default. ApplyProperty finds the slot keys by
 * reflecting over the class's static non-public fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
internal class sprᷢ : WordAttrCollection, sprἄ {
/// <summary>
/// Each key equals the indexer position that its property reads and writes, so Init, Equals and
/// GetHashCode use these numbers directly.
/// </summary>
internal const short TextureKey = 1;
	internal const short ForegroundPatternColorKey = 2;
	internal const short BackgroundPatternColorKey = 3;
	internal const short Custom1Key = 4;
	internal const short Custom2Key = 5;
	internal const short CustomAttr1Key = 6;
	internal const short CustomAttr2Key = 7;
	internal const short CustomAttr3Key = 8;
	internal const short CustomAttr4Key = 9;

	/// <summary>
	/// As an instance field it is copied by CopyMemb but is not found by the static-field
	/// reflection in ApplyProperty.
	/// </summary>
	private int m_key;

	/// <summary>
	/// Only this constructor resets the slots through Init; the owner and count overload leaves the
	/// slot values to the base class.
	/// </summary>
	internal sprᷢ() { Init(); }
	
	internal sprᷢ(FormatBase owner, int count) : base(owner, count) { }

	/// <summary>
	/// Initialize instance with default values.
	/// </summary>
	public void Init() {
		// The first argument tells whether the slot differs from its reset value, followed by the
		// property id and the old value; slots 4 to 9 are set to null directly, with no such call.
		BeforeSetAttr(Texture != WelriTec.TextureStyle.TextureNone, PrId.Texture, Texture);
		Texture = WelriTec.TextureStyle.TextureNone;
		BeforeSetAttr(!ForegroundPatternColor.IsEmpty, PrId.ForegroundPatternColor, ForegroundPatternColor);
		ForegroundPatternColor = System.Drawing.Color.Empty;
		BeforeSetAttr(!BackgroundPatternColor.IsEmpty, PrId.BackgroundPatternColor, BackgroundPatternColor);
		BackgroundPatternColor = System.Drawing.Color.Empty;
		this[4] = null;
		this[5] = null;
		this[6] = null;
		this[7] = null;
		this[8] = null;
		this[9] = null;
	}
	
	/// <summary>
	/// Check whether two Shadings are identical.
	/// </summary>
	internal bool Equals(sprᷢ value) {
	if (value == null)
			return false;
		if (ReferenceEquals(this, value))
			return true;
		// Slots are compared in a fixed order and the method returns at the first difference;
		// strings use value equality, so a null slot and an empty string count as different.
		if ((WelriTec.TextureStyle)this[1] != (WelriTec.TextureStyle)value[1])
			return false;
		if ((string)this[4] != (string)value[4])
			return false;
		if ((string)this[5] != (string)value[5])
			return false;
		if ((System.Drawing.Color)this[2] != (System.Drawing.Color)value[2])
			return false;
		if ((System.Drawing.Color)this[3] != (System.Drawing.Color)value[3])
			return false;
		if ((string)this[6] != (string)value[6])
			return false;
		if ((string)this[7] != (string)value[7])
			return false;
		if ((string)this[8] != (string)value[8])
			return false;
		if ((string)this[9] != (string)value[9])
			return false;
		return true;
	}
	public override bool Equals(object obj) {
		if (ReferenceEquals(null, obj)) return false;
		if (ReferenceEquals(this, obj)) return true;
		// The exact type test means an instance of a derived type never equals an instance of this
		// type.
		if (obj.GetType() != typeof(sprᷢ)) return false;
		return Equals((sprᷢ) obj);
	}

	public override int GetHashCode()	{
		unchecked {
			// Each step multiplies by 397 and XORs the next slot's hash, wrapping on overflow; for
			// example, a texture value of 2 becomes 794 and is then XORed with the foreground
			// color's hash.
			int result = (int)this[1]/* Texture enum*/;
			result = (result * 397) ^ (this[2] != null ? this[2].GetHashCode() : 0)/* ForegroundPatternColor System.Drawing.Color*/;
			result = (result * 397) ^ (this[3] != null ? this[3].GetHashCode() : 0)/* BackgroundPatternColor System.Drawing.Color*/;
			result = (result * 397) ^ (this[4] != null ? this[4].GetHashCode() : 0)/* Custom1 System.String*/;
			result = (result * 397) ^ (this[5] != null ? this[5].GetHashCode() : 0)/* Custom2 System.String*/;
			result = (result * 397) ^ (this[6] != null ? this[6].GetHashCode() : 0)/* CustomAttr1 System.String*/;
			result = (result * 397) ^ (this[7] != null ? this[7].GetHashCode() : 0)/* CustomAttr2 System.String*/;
			result = (result * 397) ^ (this[8] != null ? this[8].GetHashCode() : 0)/* CustomAttr3 System.String*/;
			result = (result * 397) ^ (this[9] != null ? this[9].GetHashCode() : 0)/* CustomAttr4 System.String*/;
			return result;
		}
	}
	private void Apply() {
		bool applied = ApplyFlag;
	}
	void CopyMemb(sprᷢ copied) {
		// A null argument throws before any member changes.
		if (copied == null) throw new System.ArgumentNullException("copied");
		BeforeSetAttr(this.m_key != copied.m_key, PrId.Key, this.m_key);
		this.m_key = copied.m_key;
		BeforeSetAttr(Texture != copied.Texture, PrId.Texture, Texture);
		Texture = copied.Texture;
		// The foreground color comes from the source's slot 2 through Color2, and the background
		// color from slot 3 through Color.
		BeforeSetAttr(ForegroundPatternColor != copied.Color2, PrId.ForegroundPatternColor, ForegroundPatternColor);
		ForegroundPatternColor = copied.Color2;
		BeforeSetAttr(BackgroundPatternColor != copied.Color, PrId.BackgroundPatternColor, BackgroundPatternColor);
		BackgroundPatternColor = copied.Color;
		// The string slots are assigned without a BeforeSetAttr call.
		Custom1 = copied.Custom1;
		Custom2 = copied.Custom2;
		CustomAttr1 = copied.CustomAttr1;
		CustomAttr2 = copied.CustomAttr2;
		CustomAttr3 = copied.CustomAttr3;
		CustomAttr4 = copied.CustomAttr4;
	}
	
	[SpecialName]
	public bool IsChanged() {		return ApplyFlag;	}
	bool sprἄ.IsChanged() { return this.IsChanged(); }

	[EditorBrowsable(EditorBrowsableState.Never)]
	sprἄ sprἄ.Clone() {
		if(ApplyFlag) throw new System.InvalidOperationException("Applied property can not be cloned.");
		return (sprᷢ)MemberwiseClone();
	}

	[SpecialName]
	internal bool ApplyFlag { get { return true; } }
	[SpecialName]
	public System.Drawing.Color BackgroundPatternColor {
		get { return Color; }
		set { Color = value; }
	}
	[SpecialName]
	internal System.Drawing.Color Color {
		get { return (System.Drawing.Color)this[3]; }
		set {
			Apply();
			// The old value is read before the write so that it can be passed along.
			BeforeSetAttr((System.Drawing.Color)this[3] != value, PrId.BackgroundPatternColor, (System.Drawing.Color)this[3]);
			this[3] = value;
		}
	}
	[SpecialName]
	public System.Drawing.Color ForegroundPatternColor {
		get { return Color2; }
		set  { Color2 = value; }
	}
	[SpecialName]
	internal System.Drawing.Color Color2 {
		get { return (System.Drawing.Color)this[2]; }
		set {
			Apply();
			BeforeSetAttr((System.Drawing.Color)this[2] != value, PrId.ForegroundPatternColor, (System.Drawing.Color)this[2]);
			this[2] = value;
		}
	}
	[SpecialName]
	public WelriTec.TextureStyle Texture {
		get { return (WelriTec.TextureStyle)this[1]; }
		set {
			Apply();
			BeforeSetAttr((WelriTec.TextureStyle)this[1] != value, PrId.Texture, (WelriTec.TextureStyle)this[1]);
			this[1] = value;
		}
	}
	[SpecialName]
	internal string Custom1 {
		get { return (string)this[4]; }
		set { this[4] = value; }
	}
	[SpecialName]
	internal string Custom2 {
		get { return (string)this[5]; }
		set { this[5] = value; }
	}
	[SpecialName]
	internal string CustomAttr1 {
		get { return (string)this[6]; }
		set { this[6] = value; }
	}
	[SpecialName]
	internal string CustomAttr2 {
		get { return (string)this[7]; }
		set { this[7] = value; }
	}
	[SpecialName]
	internal string CustomAttr3 {
		get { return (string)this[8]; }
		set { this[8] = value; }
	}
	[SpecialName]
	internal string CustomAttr4 {
		get { return (string)this[9]; }
		set { this[9] = value; }
	}
	
	/// <summary>
	/// Indicates whether values of the properties are not default.
	/// </summary>
	[SpecialName]
	internal bool HasValue {
	get {
			// A texture of TextureNil with an empty background color gives false; the foreground
			// color and the string slots are not checked.
			if ((int)Texture != 0 && Texture != TextureStyle.TextureNil)
				return true;
			if (!Color.IsEmpty)
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// Create copy of this instance.
	/// </summary>
	internal sprᷢ Clone() {
		// The new instance starts from the values set by Init, then takes this instance's values
		// through the base CopyFrom.
		sprᷢ copied = new sprᷢ();
		copied.CopyFrom(this);
		return copied;
	}
	protected override object GetDefValue(int id) {
		switch(id)
		{
		// Strings default to string.Empty and colors to Color.Empty; any id outside 1 to 9 throws
		// ArgumentOutOfRangeException.
		case 1: return WelriTec.TextureStyle.TextureNone;
		case 3: return System.Drawing.Color.Empty;
		case 2: return System.Drawing.Color.Empty;
		case 4: return string.Empty;
		case 5: return string.Empty;
		case 6: return string.Empty;
		case 7: return string.Empty;
		case 8: return string.Empty;
		case 9: return string.Empty;
		default: throw new System.ArgumentOutOfRangeException("id");
		}
	}
	internal override void ApplyProperty() {
		// Pending update flags are cleared first, and then each key found through reflection is
		// applied one at a time.
		if (m_propsUpdateFlags != null)  m_propsUpdateFlags.Clear();
		int key = 0;
		// The internal constants count as static non-public fields, so any other static non-public
		// field added here would also be read and must convert to an int.
		FieldInfo[] fis = typeof(sprᷢ).GetFields(BindingFlags.Static|BindingFlags.NonPublic);
		for( int i = 0; i < fis.Length; i++ )
		{
			FieldInfo fi = fis[ i ];
			// For a static field the argument to GetValue is ignored, and Convert.ToInt32 widens
			// the short constant to the slot key.
			key = Convert.ToInt32(fi.GetValue(fi.FieldType));
			// Only keys that already exist in PropertiesHash are applied.
			if( PropertiesHash.ContainsKey( key ) ) ApplyProperty( key );
		}
	}
	internal static void BeforeSetAttr(params object[] parameters) {}
}
