/*
 * Holds a PDF file specification given by a URL. The Url setter rejects null and empty strings and
 * stores any other value. Initialize puts a name value under the F key after the base setup, and
 * Save later replaces that entry with FileName written as a string object.
 */
using LanvoDex.General;

/// <summary>
/// URLによるファイル指定です。
/// </summary>
internal partial class UrlFileSpecification : PdfFileSpecificationBase {
    /// <summary>
    /// ファイルです。
    /// </summary>
    /// <param name="filePath">File path.</param>
    public UrlFileSpecification (string filePath) : base (filePath)
	{
		show_File_Name_In_Case_Of_Incasement = string.Empty;
	}

    /// <summary>
    /// Gets or sets the URL.
    /// </summary>
    /// <value>The URL.</value>
    public override string Url {
        get {
            return show_File_Name_In_Case_Of_Incasement;
        }
        set {
            if (value == null) {
                throw new System.ArgumentNullException (LanguageString.Cant_be_empty_or_null);
            }
            if (value.Length == 0) {
                throw new System.ArgumentException (LanguageString.Canot_bit_empty);
            }
            // Assigning the value already held leaves the field untouched.
            if (show_File_Name_In_Case_Of_Incasement != value) {
                show_File_Name_In_Case_Of_Incasement = value;
            }
        }
    }

	protected override void Initialize ()
	{
		// The base setup runs first, so the F entry written next is not overwritten by it.
		base.Initialize ();
		Dictionary.SetProperty ("F", new PdfNameValue (LanguageString.Current_file_specified));
	}

	protected override void Save ()
	{
		// Writes FileName, not Url, replacing the name value set in Initialize.
		Dictionary.SetProperty ("F", new PdfStringObject (FileName));
	}
}
