/// <summary>
/// Integer keys for the form-field attributes, spaced by ten from 21000 to 21170, except 21112 and
/// 21132, which sit between steps. FormFieldAttributes uses the same numbers as literals for its
/// defaults, getters and setters.
/// </summary>
internal class FormFieldAttributeKeys
{
    internal const int EnabledKey = 21000;
    internal const int CheckedKey = 21010;
    internal const int DefaultCheckedKey = 21020;
    internal const int SizeKey = 21030;
    internal const int AutoSizeKey = 21040;
    internal const int IndexKey = 21050;
    internal const int DropDownItemsKey = 21060;
    internal const int DefaultIndexKey = 21070;
    internal const int PrintableKey = 21080;
    internal const int LabelKey = 21090;
    internal const int TooltipKey = 21100;
    internal const int ValueKey = 21110;
    internal const int LockedKey = 21112;
    internal const int FormatKey = 21120;
    internal const int HelpKey = 21130;
    internal const int HiddenKey = 21132;
    internal const int StatusTextKey = 21140;
    internal const int EntryMacroKey = 21150;
    internal const int MaxLengthKey = 21160;
    internal const int FormFieldKindKey = 21170;
}
