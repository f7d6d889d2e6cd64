/*
 * Holds a path, a value type and a prefix. BuildPath returns the path unchanged if it already
 * contains the prefix with its leading slashes trimmed; otherwise it joins the prefix, a fixed
 * string and the path.
 */
using LanvoDex.Actions;
using System;

internal class ResourceLocator
{
	private string path;

	internal Type ValueType;

	internal string Prefix;

	public ResourceLocator(string A_0, Type A_1, string A_2)
	{
		this.path = A_0;
		this.ValueType = A_1;
		this.Prefix = A_2;
	}

	internal string BuildPath()
	{
		int num = 0;
		if (this.path.IndexOf(this.Prefix.TrimStart(new char[]
		{
			'/'
		})) >= 0)
		{
			return this.path;
		}
		return this.Prefix + PdfNamedAction.b("全ツセリカエメーヤー能セチヒシツオヲエケ半全著ル著ニフテワセ能綴半け書ホ書テセカセ満ひししCc", num) + this.path;
	}
}
