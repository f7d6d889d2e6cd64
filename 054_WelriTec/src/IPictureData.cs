#nullable disable
using System.Drawing;
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal interface IPictureData
{
    /// <summary>
    /// <para>Sets image from image.</para>
    /// </summary>
    /// <param name="image"><para>
    /// Image
    /// </para></param>
    void SetImage(Image image);

    /// <summary>
    /// <para>Sets image from stream.</para>
    /// </summary>
    /// <param name="stream"><para>
    /// Stream
    /// </para></param>
    void SetImage(Stream stream);

    /// <summary>
    /// <para>Sets image from file.</para>
    /// </summary>
    /// <param name="path"><para>
    /// Filepath.
    /// </para></param>
    void SetImage(string path);

	/// <summary>
	/// <para>Gets image stream.</para>
	/// </summary>
	Stream GetStream();

	/// <summary>
	/// <para>Gets byte array of image data.</para>
	/// </summary>
	byte[] GetBytes();

	/// <summary>
	/// <para>Sets image by stream.</para>
	/// </summary>
	void AssignStream(Stream stream);

	/// <summary>
	/// <para>Sets image by file.</para>
	/// </summary>
	void AssignPath(string path);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsCompressed();

	/// <summary>
    /// <para>Gets or sets pair of resolution width and height.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    ImageSize Resolution();

	/// <summary>
	/// <para>Gets or sets source type2 of this picture.</para>
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	BlipImageType ImageType();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLinked();

	[System.Runtime.CompilerServices.SpecialName]
	bool HasCrop();

	/// <summary>
	/// <para>Gets or sets image's name.</para>
	/// </summary>
	/// <returns>
	/// <para>Name string.</para>
	/// </returns>
	[System.Runtime.CompilerServices.SpecialName]
	string FileName();

	/// <summary>
	/// <para>Gets or sets image's name.</para>
	/// </summary>
	/// <param name="name"><para>
	/// Name string.
	/// </para></param>
	[System.Runtime.CompilerServices.SpecialName]
	void FileName(string name);
}
