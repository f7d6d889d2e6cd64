using System;
using System.Collections.Generic;

///<Summary>
///Permette di avere liste di stringhe e rendere più parlanti i codici 
///che li utilizzano.
///</Summary>
class StringList : List<string>
{
	internal StringList()
		: base()
	{ }

	internal StringList(int vSize)
		: base(vSize)
	{ }

	#region override metodi

	new internal string this[int vIndex]
	{
		get
		{
			return base[vIndex];
		}

		set
		{
			base[vIndex] = ToString(value);
		}
	}

	internal string[] ToStringArray()
	{
		return base.ToArray();
	}

	#endregion

	#region metodi supporto

	string ToString(Object vValore)
	{
		return vValore.ToString();
	}

	#endregion
}
