/*
 * Holds a file's contents in a data object and rereads them on request. The constructor stores the
 * name as a full path and passes OnReloadRequested to that object as a handler. Each request then
 * calls LoadFile, which reads the file and writes its bytes into the data.
 */
using System;
using System.IO;

internal class FileDataSource : sprᷦ
{
	private string fileName = string.Empty;

	private sprᵠ data = new sprᵠ();

	public FileDataSource(string str)
	{
		if (str == null)
		{
			throw new ArgumentNullException("strFileName");
		}
		else
		{
			fc.ᜁ(str);
			this.FileName = str;
			((sprអ)this.data).ᜁ(new sprᧂ(this.OnReloadRequested));
			return;
		}
	}

	private void OnReloadRequested(object obj, sprᠧ args)
	{
		this.LoadFile();
	}

	protected void LoadFile()
	{
		using (FileStream fileStream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read))
		{
			byte[] numArray = sprᵠ.ᜁ(fileStream);
			this.data.ᜋ();
			this.data.ᜂ().Write(numArray, 0, (int)numArray.Length);
		}
	}

	cm sprᷦ.ᜀ()
	{
		return this.data;
	}

	public sprᵠ Data
	{
		get
		{
			return this.data;
		}
		set
		{
			this.data = value;
		}
	}

	public string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (value.Length == 0)
			{
				throw new ArithmeticException("value");
			}
			else
			{
				// Relative names resolve against the current directory at the moment of
				// assignment.
				this.fileName = Path.GetFullPath(value);
				return;
			}
		}
	}
}
