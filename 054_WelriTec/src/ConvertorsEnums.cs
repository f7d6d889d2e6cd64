// Enums of WelriTec.Documents.Convertors (PublicEnums.cs) that ImageHelper (MfMetafileType), the compound file directory entries
// (DirEntryType, DirEntryColor) and CultureHelper (Platform, CultureInfoType) name from the global namespace without importing it.
global using MfMetafileType = WelriTec.Documents.Convertors.MfMetafileType;
global using DirEntryType = WelriTec.Documents.Convertors.DirEntryType;
global using DirEntryColor = WelriTec.Documents.Convertors.DirEntryColor;
global using Platform = WelriTec.Documents.Convertors.Platform;
global using CultureInfoType = WelriTec.Documents.Convertors.CultureInfoType;
