/*
 * Builds a table from an XML node by appending a new Table to the current body region and applying
 * the stored back color, indent and alignment when a flag is set. It then hands the node to two
 * helper calls and restores the saved region and style value afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
namespace Spire
{
	internal partial class sprឺ : spr᠒, System.IDisposable
	{
		private void ᜆ(XmlNode A_0)
		{
			BodyRegionCollection hlp;
			HorizontalAlignment align;
			gu style;
			gr tableInfo;
			Paragraph paragraph;
			flu = null;
			style = new gu(null);
			tableInfo = new gr();
			tableInfo.ᜁ(new Dictionary<int, ArrayList>());
			ᜱ.ᜀ().Push(tableInfo.ᜁ());
			flt = new Table(flp.Document, false);
			// A hidden-break paragraph is added first when the region already ends with a table,
			// so the new table never follows another table directly.
			if (flp.Count > 0 && flp.LastItem.DocumentObjectType == DocumentObjectType.Table)
			{
				paragraph = new Paragraph(flp.Document);
				paragraph.BreakCharacterFormat.Hidden = true;
				flp.Add(paragraph);
			}
			flp.Add(flt);
			flt.TableFormat.IsAutoResized = true;
			// Saves the region so it can be restored after the helper calls, which may change flp.
			hlp = flp;
			if (ᜧ && ᜦ != null)
			{
				flt.TableFormat.BackColor = ᜦ.ᜎ();
				flt.IndentFromLeft = ᜦ.ᜇ();
				align = ᜦ.ᜉ();
				switch (align)
				{
				case HorizontalAlignment.Center:
					flt.TableFormat.HorizontalAlignment = RowAlignment.Center;
					break;
				case HorizontalAlignment.Right:
					flt.TableFormat.HorizontalAlignment = RowAlignment.Right;
					break;
				default:
					flt.TableFormat.HorizontalAlignment = RowAlignment.Left;
					break;
				}
			}
			// The value pushed here is popped and passed on once both helpers finish.
			fmb.Push(ᜏ().ᜊ());
			ᜀ(A_0, tableInfo, style);
			ᜁ(A_0, tableInfo, style);
			ᜀ(fmb.Pop());
			flp = hlp;
			tableInfo.ᜀ(flp.LastItem as Table, ᜱ.ᜀ());
			// Only tables directly under w:body record their width in fmc, so a nested table sets
			// it to zero.
			if (A_0.ParentNode.Name == "w:body")
			{
				fmc = flt.Width;
			}
			else
			{
				fmc = 0f;
			}
			// ᜤ holds a row index, with -1 meaning none; that row is added again and the index is
			// reset.
			if (ᜤ != -1)
			{
				flt.Rows.Add(flt.Rows[ᜤ]);
				ᜤ = -1;
			}
			flu = null;
		}
	}
}
