/// <summary>
/// Holds a font's name, path and size as plain fields, all filled in by the constructor.
/// </summary>
internal class FontDescriptor
	{
		internal string Name = string.Empty;

		internal string Path = string.Empty;

		internal float Size;

		public FontDescriptor(string name, string path, float size)
		{
			Name = name;
			Path = path;
			Size = size;
		}
	}
