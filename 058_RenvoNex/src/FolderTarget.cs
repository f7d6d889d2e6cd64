using System.Xml.Serialization;

// Exchange web-service proxy data class (TargetFolderIdType: the folder a saved, copied or moved item goes to), missing
// from the library's generated proxy. UserConfigurationData.cs names it FolderTarget, ItemReference3.cs FolderIdChoice (alias in
// RenamedTypes.Outlook.cs); ItemReference3 and ItemShapeType (the two renderings of UserConfigurationNameType, the Name attribute
// over this type, as Type.cs's PropertyBag = UserConfigurationType uses it) derive from it. No member is read by compiled code.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FolderTarget
{
}
