/// <summary>
/// Contract that turns SaveOptions into the SaveOutputParameters used for saving.
/// </summary>
internal interface ISaveParametersProvider
{
	WelriTec.Documents.Convertors.SaveOutputParameters GetSaveParameters(SaveOptions options);
}
