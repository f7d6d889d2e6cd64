/*
 * A list of CodeWord with named accessors for reading and writing by index and for converting to
 * an array; GetWord and SetWord use the list indexer, so an index outside 0 to Count-1 throws
 * ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using System.Xml.Serialization;

using GaldeVik.WebUI;

using GaldeVik;		

using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;

[DefaultMember("Item")]
internal class CodeWordList : List<CodeWord>
{
	
	#region Constructors

	internal CodeWordList()
	{
	}
	internal CodeWordList(int count) :
		base(count)
	{
	}

	#endregion

	#region Overrides

	internal CodeWord[] ToWordArray()
	{
		return ToArray();
	}
	[System.Runtime.CompilerServices.SpecialName]
    internal CodeWord GetWord(int index)
	{
		return base[index];
	}
	[System.Runtime.CompilerServices.SpecialName]
    internal void SetWord(int index, CodeWord value)
	{
		base[index] = value;
	}
	#endregion
}
