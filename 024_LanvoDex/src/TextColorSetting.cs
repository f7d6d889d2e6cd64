/// <summary>
/// Holds a text value and turns it into a color result: empty or null text gives Bounds.Empty, and
/// any other text is parsed by ColorParser with the top eight bits forced on.
/// </summary>
internal class TextColorSetting : ActionBase
    {
        public TextColorSetting()
        {
        }
        public TextColorSetting(string A_0)
        {
            SetText(A_0);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetText()
        {
            // A null value is replaced with an empty string here, so callers never receive null.
            if (textValue == null)
            {
                textValue = string.Empty;
            }
            return textValue;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetText(string A_0)
        {
            textValue = A_0;
        }
        protected override Bounds ResolveColor(ColorContext A_0)
        {
            if (GetText().Length == 0)
            {
                return Bounds.Empty;
            }
            return ParseColor(GetText());
        }
        public override SettingNode Clone()
        {
            TextColorSetting dcb = new TextColorSetting();
            dcb.SetText(GetText());
            this.CopyTo(dcb);
            return dcb;
        }
        internal static Bounds ParseColor(string A_0)
        {
            // ORing with -16777216 (0xFF000000) sets the top eight bits, so a parsed 0x00123456
            // becomes 0xFF123456.
            int dcb = ColorParser.Parse(A_0) | -16777216;
            return new Bounds(dcb);
        }
    }
