/*
 * Holds a CSS length as a float value plus a unit, formats it as text using the unit's CSS name,
 * and compares two lengths by both value and unit.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Extensions;
namespace LanvoDex.General.Paper.Measures{
    internal class CssLength{
        private CssUnitType unit;
        private float value;
        /// <summary>
        /// Created once in the static constructor and passed to string.Format, so the number text
        /// does not depend on the current thread culture.
        /// </summary>
        internal static readonly CultureInfo Culture;
        public CssLength(float value, CssUnitType unit){
            this.value = value;
            this.unit = unit;
        }
        [SpecialName]
        public CssUnitType Unit(){
            return unit;
        }
        /// <summary>
        /// Unit and value feed Equals and GetHashCode, so a subclass must not change them while the
        /// instance is a key in a hash-based collection.
        /// </summary>
        [SpecialName]
        protected void SetUnit(CssUnitType unit){
            this.unit = unit;
        }
        [SpecialName]
        public float Value(){
            return value;
        }
        [SpecialName]
        protected void SetValue(float value){
            this.value = value;
        }
        public override string ToString(){
            CssEnumMapper<CssUnitType> mapper;
            // The unit's CSS name comes from the converter registered for CssUnitType in
            // CssEnumRegistry.
            mapper = CssEnumRegistry.GetConverter<CssUnitType>();
            return string.Format(Culture, PdfNamedAction.b("", 11), new object[]{ Value(), mapper.ToCssName(Unit()) });
        }
        public override bool Equals(object obj){
            if (ReferenceEquals(null, obj)){
                return false;
            }
            if (ReferenceEquals(this, obj)){
                return true;
            }
            CssLength other = obj as CssLength;
            if (ReferenceEquals(null, other)){
                return false;
            }
            return Equals(other);
        }
        public bool Equals(CssLength other){
            if (ReferenceEquals(null, other)){
                return false;
            }
            if (ReferenceEquals(this, other)){
                return true;
            }
            if (!object.Equals(other.unit, unit)){
                return false;
            }
            // The units must match first; float.Equals then compares the values, and it treats two
            // NaN values as equal.
            return other.value.Equals(value);
        }
        public int GetHashCode4(){
            // Multiplication binds before XOR: a unit hash of 2 gives 794, which is then XORed
            // with the value's hash, so equal lengths always share a hash.
            return unit.GetHashCode() * 397 ^ value.GetHashCode();
        }
        public override int GetHashCode(){
            return GetHashCode4();
        }
        static CssLength(){
            Culture = new CultureInfo(PdfNamedAction.b("", 16));
        }
    }
}
