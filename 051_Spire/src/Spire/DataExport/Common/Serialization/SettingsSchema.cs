/*
 * String constants naming the nodes of a settings document, from Sections and Section down to
 * Item, Name, Type, Tag and Desc. They are internal constants, so only code in this assembly can
 * reference them.
 */
namespace Spire.DataExport.Common.Serialization
{
    internal class SettingsSchema
    {
        internal const string SectionsNode = "Sections";
        internal const string SectionNode = "Section";
        internal const string SettingsNode = "Settings";
        internal const string SettingNode = "Setting";
        internal const string ValueNode = "Value";
        internal const string ArrayListNode = "ArrayList";
        internal const string ItemNode = "Item";
        internal const string NameNode = "Name";
        internal const string TypeNode = "Type";
        internal const string TagNode = "Tag";
        internal const string DescNode = "Desc";
    }
}
