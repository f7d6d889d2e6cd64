/*
 * Holds a shading style made of a texture, a foreground and a background pattern color, and six
 * further strings, all stored as entries of a WordAttrCollection keyed by the short ids 1 through
 * 9. Typed properties read and write those entries through the base indexer, and equality and
 * hashing cover all nine entries. doCopy(sprᷡ) copies another instance's values into this one,
 * while doCopy() builds a freshly reset instance and passes this one to it through the base.
 * ApplyProperty finds the ids by reflecting over the class's static non-public constants. Change
 * notifications go to a static method with an empty body.
 */
#pragma warning disable 0108
#pragma warning disable 1591


namespace WelriTec.Documents.Converters.DocumentSource
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using WelriTec.Formatting;
    using WelriTec.Collections;


    /// <summary>
    /// Represents the style
    /// </summary>
    internal class sprᷡ : WordAttrCollection , sprἄ 
    {
        /// <summary>
        /// Property ids 1 through 9 key the base indexer and GetDefValue, and ApplyProperty also
        /// finds them by reflection, so each id must stay a static non-public field that converts
        /// to int.
        /// </summary>
        internal const short PropTexture = 1;

        internal const short PropForeColor = 2;

        internal const short PropBackColor = 3;

        /// <summary>
        /// Ids 4 to 9 back unknown0_string through unknown5_string, and GetDefValue gives each of
        /// them the empty string.
        /// </summary>
        internal const short PropUnKnown0 = 4;

        internal const short PropUnKnown1 = 5;

        internal const short PropUnKnown2 = 6;

        internal const short PropUnKnown3 = 7;

        internal const short PropUnKnown4 = 8;

        internal const short PropUnKnown5 = 9;

        /// <summary>
        /// Kept outside the property store, so doCopy(sprᷡ) copies it but Equals, the hash and
        /// ApplyProperty never see it.
        /// </summary>
        private int _styleKey = 0;


        /// <summary>
        /// Runs Reset so a new instance starts with no texture, empty colors and null strings; the
        /// owner overload below skips Reset and leaves the starting values to the base constructor.
        /// </summary>
        internal sprᷡ() : base()
		{
			Reset();
		}

        internal sprᷡ (FormatBase owner, int nId) : base (owner, nId){ }


        /// <summary>
        /// Each old value is passed to NotifyChange before it is overwritten; the strings become
        /// null rather than the empty string GetDefValue reports, and Equals treats null and empty
        /// as different.
        /// </summary>
        public void Reset()
        {
            NotifyChange(Texture != TextureStyle.TextureNone, WelriTec.Documents.Converters.PrId.Texture, Texture);

            Texture = TextureStyle.TextureNone;

            NotifyChange(!ForegroundPatternColor.IsEmpty, WelriTec.Documents.Converters.PrId.ForegroundPatternColor, ForegroundPatternColor);


            ForegroundPatternColor = Color.Empty;


            NotifyChange(!BackgroundPatternColor.IsEmpty, WelriTec.Documents.Converters.PrId.BackgroundPatternColor, BackgroundPatternColor);

            BackgroundPatternColor = Color.Empty;

            unknown0_string = null;

            unknown1_string = null;

            unknown2_string = null;

            unknown3_string = null;

            unknown4_string = null;

            unknown5_string = null;
        }


        internal bool Equals (sprᷡ propMarkStyle)
        {
            if (ReferenceEquals(null, propMarkStyle)) return false;
            if (ReferenceEquals(this, propMarkStyle)) return true;

            if (Texture != propMarkStyle.Texture) return false;
            // Colors compare with the System.Drawing.Color operator, which also weighs the
            // known-color name, so Color.Red differs from an unnamed color with the same ARGB;
            // strings compare by value.
            if(ForegroundColorValue != propMarkStyle.ForegroundColorValue) return false; 
            if(BackgroundColorValue != propMarkStyle.BackgroundColorValue ) return false; 
            if(unknown0_string != propMarkStyle.unknown0_string )return false; 
            if(unknown1_string != propMarkStyle.unknown1_string) return false;
            if(unknown2_string != propMarkStyle.unknown2_string) return false;
            if(unknown3_string != propMarkStyle.unknown3_string) return false;
            if(unknown4_string != propMarkStyle.unknown4_string) return false;
            return unknown5_string == propMarkStyle.unknown5_string;
        }


        public override bool ᜀ(object obj)
        {
            // Requires the exact runtime type sprᷡ, so an instance of a derived class never equals
            // one of this class even when all values match.
            if (ReferenceEquals(null, obj)) return false;
            else if (ReferenceEquals(this, obj)) return true;
            else if (obj.GetType() != typeof(sprᷡ)) return false;
            else return Equals((sprᷡ)obj);
        }


        public override int ᜆ()
        {
            // Combines the same nine values Equals compares by multiplying by 397 and XORing in
            // the next hash, with a null string adding 0. If (int)Texture is 2, temp starts at 2
            // and then becomes 794 XOR the foreground color hash. The multiplication wraps in an
            // unchecked context.
            int temp  = (int)Texture;
            temp  = temp *397 ^ ForegroundPatternColor.GetHashCode ();
            temp  = temp *397 ^ BackgroundPatternColor.GetHashCode ();
            temp  = temp *397 ^ (unknown0_string != null?unknown0_string.GetHashCode (): 0);
            temp  = temp *397 ^ (unknown1_string != null?unknown1_string.GetHashCode (): 0);
            temp  = temp *397 ^ (unknown2_string != null?unknown2_string.GetHashCode (): 0);
            temp  = temp *397 ^ (unknown3_string != null?unknown3_string.GetHashCode (): 0);
            temp  = temp *397 ^ (unknown4_string != null?unknown4_string.GetHashCode (): 0);
            temp  = temp *397 ^ (unknown5_string != null?unknown5_string.GetHashCode (): 0);

            return temp;
        }


        /// <summary>
        /// Calls IsFrozen and discards the result, so the setters go on whatever it returns.
        /// </summary>
        private void CheckReadOnly()
		{
			IsFrozen();
		}


        private void doCopy (sprᷡ propMarkStyle)
        {
            // A null source is rejected before any field changes, so this instance is left as it
            // was.
            if (propMarkStyle == null) 
                throw new ArgumentNullException(ColumnCollection.b ("옼鶞詨間뼠猢竤곦톨냪潬Ꝯോ橲່焴", 9));
            NotifyChange (this._styleKey != propMarkStyle._styleKey, WelriTec.Documents.Converters.PrId.Key, this._styleKey);
            this._styleKey = propMarkStyle._styleKey;
            NotifyChange (this.Texture != propMarkStyle.Texture, WelriTec.Documents.Converters.PrId.Texture, this.Texture);
            this.Texture = propMarkStyle.Texture;
            // Colors are read through the internal ColorValue properties and written through the
            // public wrappers, which lead back to the same indexer entries 2 and 3.
            NotifyChange (this.ForegroundPatternColor != propMarkStyle.ForegroundColorValue, WelriTec.Documents.Converters.PrId.ForegroundPatternColor, this.ForegroundPatternColor);
            this.ForegroundPatternColor = propMarkStyle.ForegroundColorValue;
            NotifyChange (this.BackgroundPatternColor != propMarkStyle.BackgroundColorValue, WelriTec.Documents.Converters.PrId.BackgroundPatternColor, this.BackgroundPatternColor);
            this.BackgroundPatternColor = propMarkStyle.BackgroundColorValue;
            // The six strings skip NotifyChange and are assigned directly from the source.
            this.unknown0_string = propMarkStyle.unknown0_string; 
            this.unknown1_string = propMarkStyle.unknown1_string;
            this.unknown2_string = propMarkStyle.unknown2_string;
            this.unknown3_string = propMarkStyle.unknown3_string;
            this.unknown4_string = propMarkStyle.unknown4_string;
            this.unknown5_string = propMarkStyle.unknown5_string;
        }


        public bool IsReadOnly
		{
			get{return IsFrozen();}
		}


        /// <summary>
        /// Explicit implementation for sprἄ that returns the same value as IsReadOnly.
        /// </summary>
        bool sprἄ.ᜀ()
		{
			return IsReadOnly;
		}


        [EditorBrowsableAttribute (EditorBrowsableState.Never)]
		sprἄ sprἄ.ᜁ()
		{
			// Since IsFrozen returns true, this check throws before MemberwiseClone is reached.
			if (IsFrozen()) throw new InvalidOperationException(ColumnCollection.b("闭땙뾜蠞鸠暢焤账僨⿪僬䈮닰삲槴Ꜵ⾸懺拼", 7));
		    return (sprᷡ)MemberwiseClone();
		}


        internal bool IsFrozen()
		{
			// Returns true unconditionally, so IsReadOnly is always true.
			return true;
		}


        public Color BackgroundPatternColor {
            get {
                return this.BackgroundColorValue;
            }
            set {
                this.BackgroundColorValue = value;
            }
        }


        internal Color BackgroundColorValue {
            get {
                // Unboxes entry 3, and the cast assumes the entry holds a Color.
                return (Color)this [3];
            }
            set {
                CheckReadOnly();
                // The old value is read for the change test before the new boxed value replaces it
                // at entry 3.
                NotifyChange ((Color)this [3] != value, WelriTec.Documents.Converters.PrId.BackgroundPatternColor, (Color)this [3]);
                this [3] = (object)value;
            }
        }


		public Color ForegroundPatternColor
		{
			get{return this.ForegroundColorValue;}
			set{this.ForegroundColorValue = value;}
		}


        internal Color ForegroundColorValue
        {
            get {
                return (Color)this[2];
            }
            set {
                CheckReadOnly();
                NotifyChange((Color)this[2] != value, WelriTec.Documents.Converters.PrId.ForegroundPatternColor, (Color)this[2]);
                this[2] = (object)value;
            }
        }


        public TextureStyle Texture {
            get {
                return (TextureStyle)this[1];
            }
            set {
                CheckReadOnly();
                NotifyChange((TextureStyle)this[1] != value, WelriTec.Documents.Converters.PrId.Texture, (TextureStyle)this[1]);
                this[1] = (object)value;
            }
        }

        
        /// <summary>
        /// Unlike the typed properties, the string setters skip CheckReadOnly and NotifyChange and
        /// store the value directly, null included.
        /// </summary>
        internal string unknown0_string {
            get {
                return (string)this[4];
            }
            set {
                this[4] = (object)value;
            }
        }

        
        internal string unknown1_string {
            get {
                return (string)this[5];
            }
            set {
                this[5] = (object)value;
            }
        }

        
        internal string unknown2_string {
            get {
                return (string)this[6];
            }
            set {
                this[6] = (object)value;
            }
        }

        
        internal string unknown3_string {
            get {
                return (string)this[7];
            }
            set {
                this[7] = (object)value;
            }
        }

        
        internal string unknown4_string {
            get {
                return (string)this[8];
            }
            set {
                this[8] = (object)value;
            }
        }

        internal string unknown5_string {
            get {
                return (string)this[9];
            }
            set {
                this[9] = (object)value;
            }
        }


        internal bool HasShading
        {
            get
            {
                // Any texture other than TextureNone or TextureNil counts as shading whatever the
                // colors are. For those two, shading exists only when the background color is set:
                // TextureNone with an empty background gives false, and with a set background it
                // gives true. The foreground color is never checked.
                switch(Texture)
                {
                case TextureStyle.TextureNone:
                case TextureStyle.TextureNil:
                    break;
                default:
                    return true;
                }

                return !BackgroundColorValue.IsEmpty;
            }
        }


        internal sprᷡ doCopy()
        {
            // The new instance is first reset by the parameterless constructor and then handed
            // this instance through ᜅ.
            sprᷡ propMarkStyle = new sprᷡ();
            propMarkStyle.ᜅ(this);
            return propMarkStyle;
        }


        /// <summary>
        /// Returns the default for each id from 1 to 9, and any other id throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override object GetDefValue(int propertyId)
        {
            switch (propertyId)
            {
                case PropTexture:
                    return TextureStyle.TextureNone;
                case PropForeColor:
                    return Color.Empty;
                case PropBackColor:
                    return Color.Empty;
                case PropUnKnown0:
                case PropUnKnown1:
                case PropUnKnown2:
                case PropUnKnown3:
                case PropUnKnown4:
                case PropUnKnown5:
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("propertyId");
            }
        }


        internal override void ApplyProperty()
        {
            // The update flags are cleared first, but only when that collection exists.
            if(m_propsUpdateFlags!=null)
                m_propsUpdateFlags.Clear();

            Type type = typeof (sprᷡ);
            // Static plus NonPublic matches the internal const ids but not the instance field
            // _styleKey; GetFields returns no guaranteed order, so the ids may be handled in any
            // sequence.
            foreach (System.Reflection.FieldInfo finfo in
                type.GetFields (((System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic ))
                )
                )
            {
                // GetValue ignores its argument for a static field, and the short constant is
                // widened to int; ᜐ runs only for ids already present in PropertiesHash.
                int propertyKey = Convert.ToInt32 (finfo.GetValue (finfo.FieldType));
                if (PropertiesHash.ContainsKey(propertyKey))
                    ᜐ(propertyKey);
            }
        }


        /// <summary>
        /// Has an empty body, so each call evaluates its arguments and then does nothing with them.
        /// </summary>
        internal static void NotifyChange (params object[] pars)
        {
        }
    }
}
