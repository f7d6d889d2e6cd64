/*
 * Holds a bare file name, an optional content stream and an enabled flag. Only FileName checks its
 * input: it calls sprᾘ.ThrowIfNullOrEmpty first. It then throws ArgumentException unless
 * Path.GetFileName returns the value unchanged, so "a.txt" is accepted and "dir/a.txt" is
 * rejected.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class EmbeddedFile
{
	private Stream content;

	private string fileName;

	private bool isEnabled;

	public string FileName
	{
		get
		{
			return fileName;
		}
		// Both checks run before the field is assigned, so a rejected value leaves the previous
		// name in place.
		set
		{
			int num = 14;
			sprᾘ.ThrowIfNullOrEmpty(value, PdfNamedAction.DecryptString("\0\0\u0001\0ـڂ\u06de܊\u070cߎߐߒɔɖɘɚʛɝʟ춡췣\ue765햧횩\ue86b홭\ueb6d\uebef\uec71\uecf3\uec75\ued77\uedfb\ueefd\ue87f횁훃훅횇\ue989애?\uec9b\ued9d좟\uef41좣좥좧\ue8a9해\ueead\uf1af\uf2eb\ue9ad헯?\uefb1\uf0b3홵홷홹?\ue8bb\ueebd\uf1bf쁁야땘ұ", num));
			if (Path.GetFileName(value) != value)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("\0\0\u0001\0ـڂ\u06de܊\u070cߎߐߒɔɖɘɚʛɝʟ춡췣\ue765햧횩\ue86b홭\ueb6d\uebef\uec71\uecf3\uec75\ued77\uedfb\ueefd\ue87f횁훃훅횇\ue989애?\uec9b\ued9d좟\uef41좣좥좧\ue8a9해\ueead\uf1af\uf2eb\ue9ad헯?\uefb1\uf0b3홵홷홹?\ue8bb\ueebd\uf1bf쁁야땘ұ", num));
			}
			fileName = value;
		}
	}

	public Stream Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	/// <summary>
	/// HasStream only tests for null; it says nothing about whether the stream can be read or where
	/// its position is.
	/// </summary>
	internal bool HasStream
	{
		get
		{
			return content != null;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}
}
