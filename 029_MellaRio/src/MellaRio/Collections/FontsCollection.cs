/*
 * Exposes the base font collection through both raw XlsFontStyle values and ExcelFont wrappers,
 * unwrapping each wrapper on add and lookup and rewrapping on indexed reads.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using MellaRio.Core;
using System.Collections;
using MellaRio.ImpliedStyles;

namespace MellaRio.Collections
{
	public class FontsCollection : XlsFontsCollection
	{
		internal FontsCollection(ExcelObjectFactory app, object parent) : base(app, parent)
		{

		}

		public void Add(XlsFontStyle font)
		{
			base.Add(font);
		}

		public void Add(ExcelFont font)
		{
			// A null font throws here before the base collection is reached.
			base.Add(font.Wrapped);
		}

		public IDictionary AddFonts(FontsCollection fonts)
		{
			return AddRange(fonts);
		}

		public bool Contains(XlsFontStyle font)
		{
			return base.Contains(font);
		}

		public bool Contains(ExcelFont font)
		{
			return base.Contains(font.Wrapped);
		}

		public ExcelFont this[int index]
		{
			get
			{
				// Each read builds a fresh wrapper, so two reads of one index are distinct
				// objects.
				return new ExcelFont(base[index]);
			}
		}
	}
}
