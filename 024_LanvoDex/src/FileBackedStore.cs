/// <summary>
/// Keeps a Pdf3DStream filled with the bytes of a file on disk, and also exposes it as IVisibility
/// through the IActionCollection member. The constructor stores an absolute path and then hands the
/// store a ChangeHandler bound to OnStoreChanged through jru. Each call of that handler runs
/// LoadFile, which reads the whole file and rewrites the store's buffer with it. A store swapped in
/// through SetStore gets no such handler here.
/// </summary>
internal class FileBackedStore : IActionCollection
{
	private string filePath = string.Empty;

	private Pdf3DStream store = new Pdf3DStream();

	public Pdf3DStream GetStore()
	{
		return store;
	}

	public void SetStore(Pdf3DStream A_0)
	{
		store = A_0;
	}

	public string GetFilePath()
	{
		return filePath;
	}

	public void SetFilePath(string A_0)
	{
		int num = 15;
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		if (A_0.Length == 0)
		{
			throw new System.ArithmeticException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		// Keeping the absolute form means a later change of the working directory does not alter
		// which file LoadFile opens.
		filePath = System.IO.Path.GetFullPath(A_0);
	}

	public FileBackedStore(string A_0)
	{
		int num = 5;
		if (A_0 == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		ContentTextUtil.GetExistingFullPath(A_0);
		SetFilePath(A_0);
		store.jru(new ChangeHandler(OnStoreChanged));
	}

	private void OnStoreChanged(object A_0, ChangeEventArgs A_1)
	{
		LoadFile();
	}

	protected void LoadFile()
	{
		using (System.IO.FileStream fileStream = new System.IO.FileStream(GetFilePath(), System.IO.FileMode.Open, System.IO.FileAccess.Read))
		{
			byte[] array = Pdf3DStream.ReadAll(fileStream);
			store.Reset();
			store.GetBuffer().Write(array, 0, array.Length);
			array = null;
		}
	}

	IVisibility IActionCollection.__n6b86b273ff34fce19d6b804e()
	{
		return store;
	}
}
