using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

	/// <summary>
	/// СharStyle class.
	/// </summary>
	internal class CharacterStyle2 : Style, IStyle
	{
		#region Methods
        /// <summary>
        /// Returns the base style if available.
        /// </summary>
        public CharacterStyle2 GetBaseStyle()
        {
            // Yields null when there is no base style or when the base style is not a character
            // style, so callers must check the result.
            return base.BaseStyle as CharacterStyle2;
        }
        /// <summary>
        /// Gets the type.
        /// </summary>
        public override StyleType GetStyleType()
        {
            return StyleType.CharacterStyle;
        }

        internal CharacterStyle2(Document A_0) : base(A_0)
        {
        }

        public override IStyle Clone()
        {
            // The cast assumes CloneImpl returns an IStyle; any other result throws
            // InvalidCastException.
            return (IStyle)CloneImpl();
        }

        #endregion

        IStyle IStyle.Clone()
        {
            return this.Clone();
        }
    }
