/*
 * Builds a list of font formats from a workbook with duplicates dropped, plus a map from each
 * font's FontIndex to its slot in that list. Build walks the workbook's fonts in order. A font
 * that matches a kept entry by IsSameFontFormat and Underline is not added again, and its index is
 * mapped to that entry's position. A font with no match is appended and mapped to its new
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

class KeyedList {
	internal ArrayList  Items;
    internal Hashtable  IndexByKey;
    internal KeyedList() {
		Items = new ArrayList();
		IndexByKey = new Hashtable();
	}
	internal static KeyedList Build(Workbook3 workbook) {
		KeyedList obj = new KeyedList();
		ArrayList arrayList = workbook.acym().rfc();
		IEnumerator enumerator = arrayList.GetEnumerator();

        try {
            while (enumerator.MoveNext()) {
                FontFormat font = (FontFormat)enumerator.Current;
                bool flag = false;

                for (int j = 0; j < obj.Items.Count; j++) {
                    FontFormat existing = (FontFormat)obj.Items[j];

                    if (!font.IsSameFontFormat(existing)) {
                        continue;
                    }

                    if (font.Underline != existing.Underline) {
                        continue;
                    }

                    flag = true;

                    // Only the first mapping for an index is kept, so a repeated FontIndex never
                    // reaches Hashtable.Add, which would throw on a duplicate key.
                    if (!obj.IndexByKey.Contains(font.FontIndex())) {
                        obj.IndexByKey.Add(font.FontIndex(), j);
                    }

                    break;
                }

                if (flag) {
                    continue;
                }

                int num = obj.Items.Add(font);

                if (!obj.IndexByKey.Contains(font.FontIndex())) {
                    obj.IndexByKey.Add(font.FontIndex(), num);
                }
            }
        }
		finally {
            if (enumerator is IDisposable disposable) {
                disposable.Dispose();
            }
        }

        return obj;
	}
}
