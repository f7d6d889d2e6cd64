#nullable disable
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal interface IDocumentPropertiesHolder : IDocumentPart
{
    [System.Runtime.CompilerServices.SpecialName]
    DocumentSettings DocumentStatistics();

    [System.Runtime.CompilerServices.SpecialName]
    ChunkStateInfo ExtendedProperties();

    [System.Runtime.CompilerServices.SpecialName]
    WelriTec.BuiltinDocumentProperties BuiltInProperties();

    [System.Runtime.CompilerServices.SpecialName]
    WelriTec.CustomDocumentProperties CustomProperties();

    /// <summary>
    /// <para>Update page number fields in all subdocuments.</para>
    /// </summary>
    void Reset();

    /// <summary>
    /// <para>Removes field from document.</para>
    /// </summary>
    /// <param name="fieldCode"><para>
    /// Field code.
    /// </para></param>
    /// <param name="updateResult"><para>
    /// True if need to update result fields. False if need to delete all.
    /// </para></param>
    void SetFlag(string fieldCode, bool updateResult);

	/// <summary>
	/// <para>Adds new subdocument.</para>
	/// </summary>
	/// <param name="type"><para>
	/// Document type.
	/// </para></param>
	/// <returns><para>
	/// Subdocument object.
	/// </para></returns>
	SubdocumentView AddSubdocument(WordSubdocument type);

	/// <summary>
	/// <para>Ends seialization.</para>
	/// </summary>
	void Refresh();
}
