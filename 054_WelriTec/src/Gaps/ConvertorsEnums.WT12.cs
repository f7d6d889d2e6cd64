// An enum of WelriTec.Documents.Convertors (PublicEnums.cs) that ImageHelper names from the global namespace without importing that
// namespace.
global using MfMetafileType = WelriTec.Documents.Convertors.MfMetafileType;
