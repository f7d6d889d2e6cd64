// Written from its callers: the public icon set of a conditional format (IConditionalFormat.IconSet,
// ConditionalFormatRule.IconSet), standing over an IIconSet as DataBar/ColorScale stand over theirs; the xlsx reader
// (WorksheetXmlReader.ReadConditionalFormattings ReadRuleContent) and writer (XLS.FormatSerialization) reach the inner set through Wrapped.
using MellaRio.Core;

namespace MellaRio
{
    public class IconSet
    {
        private IIconSet iconSet;

        internal IIconSet Wrapped
        {
            get { return iconSet; }
        }

        internal IconSet(IIconSet iconSet)
        {
            this.iconSet = iconSet;
        }
    }
}
