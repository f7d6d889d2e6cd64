/*
 * Converts a table into Word paragraph and table property groups. The public entry walks the
 * table's rows and, for each one, builds a property group of table sprms, then appends it at the
 * current position of A_1. Building that group's sprmTDefTable value also writes every cell's
 * paragraphs into A_1 and tags each one with sprmPFInTable and the current depth. The field
 * nestingLevel is shared between the two steps and is raised for the whole time a nested table is
 * being written.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class spr⃘
{
	/// <summary>
	/// Table depth written as sprmPItap: 1 for a top-level table, plus one for each nested table
	/// currently being written.
	/// </summary>
	private int nestingLevel = 1;

	/// <summary>
	/// Lets the object write itself into a fresh memory stream and returns the written bytes.
	/// </summary>
	internal byte[] ᜀ(sprḭ A_0)
	{
		MemoryStream memoryStream = new MemoryStream();
		A_0.ᜉ(new BinaryWriter(memoryStream));
		memoryStream.Flush();
		return memoryStream.ToArray();
	}

	/// <summary>
	/// Four border entries are zeroed and the flags are top-aligned. The width comes from the
	/// cell's value through brj.ᜋ and is cut to short.
	/// </summary>
	public aqx ᜀ(sprᦍ A_0)
	{
		aqx cellDescriptor = new aqx();
		cellDescriptor.ᜃ(new ahb(0, 0, 0, 0, false, false));
		cellDescriptor.ᜀ(new ahb(0, 0, 0, 0, false, false));
		cellDescriptor.ᜂ(new ahb(0, 0, 0, 0, false, false));
		cellDescriptor.ᜁ(new ahb(0, 0, 0, 0, false, false));
		cellDescriptor.ᜀ(new kb(0, kb.TextFlow.grpfTFlrtb, kb.VerticalMergeFlag.fvmClear, kb.VerticalAlign.vaTop, kb.Fts.ftsDxa, false, false, false));
		int width = (short)brj.ᜋ(Convert.ToDouble(A_0.ᜂ()));
		cellDescriptor.ᜀ(width);
		return cellDescriptor;
	}

	/// <summary>
	/// Boundaries start at -600 and each cell adds its width, so cell widths 2000 and 1500 give
	/// -600, 1400, 2900.
	/// </summary>
	private sprᮮ ᜀ(kh A_0, sprⅢ A_1)
	{
		sprᮮ rowDefinition = new sprᮮ();
		rowDefinition.ᜀ((short)A_0.ᜁ().Count);
		string savedText = A_1.ᜁ();
		// A nested row saves and clears the current text here and restores it after the loop.
		if (this.nestingLevel > 1)
		{
			A_1.ᜀ("");
		}
		for (int i = 0; i < A_0.ᜁ().Count; i++)
		{
			sprᦍ cell = (sprᦍ)A_0.ᜁ()[i];
			aqx cellDescriptor = this.ᜀ(cell);
			rowDefinition.ᜂ().Add(cellDescriptor);
			if (i == 0)
			{
				rowDefinition.ᜃ().Add((short)-600);
			}
			rowDefinition.ᜃ().Add((short)((short)rowDefinition.ᜃ()[i] + cellDescriptor.ᜅ()));
			// An empty cell gets a placeholder paragraph, so it still produces a paragraph mark.
			if (cell.ᜁ().Count == 0)
			{
				cell.ᜁ().Add(new cip());
			}
			for (int j = 0; j < cell.ᜁ().Count; j++)
			{
				if (j == cell.ᜁ().Count - 1 && this.nestingLevel == 1)
				{
					A_1.ᜀ("");
				}
				((dn)cell.ᜁ()[j]).ᜀ(A_1);
				// A nested table item is followed by an extra paragraph.
				if (cell.ᜁ()[j] is cio)
				{
					cip paragraphEnd = new cip();
					paragraphEnd.ᜀ((sprᶷ)A_1);
				}
				A_1.ᜀ("");
				bte bte = new bte();
				bte.ᜁ(0);
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFInTable, new byte[]
				{
					1
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPItap, this.nestingLevel));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPRsid, new byte[]
				{
					198,
					90,
					254,
					0
				}));
				A_1.ᜀ().ᜃ().ᜃ(bte);
			}
			// Each cell of a nested table gets an extra group marking it as an inner cell.
			if (this.nestingLevel > 1)
			{
				bte innerCell = new bte();
				innerCell.ᜁ(0);
				innerCell.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFInnerTableCell, new byte[]
				{
					1
				}));
				A_1.ᜀ().ᜃ().ᜃ(innerCell);
			}
			if (cell.ᜁ().Count == 0)
			{
				bfv bfv = A_1.ᜀ().ᜆ();
				bfv.ᜀ("");
				A_1.ᜀ().ᜂ().ᜀ(A_1.ᜀ().ᜆ().ᜂ());
				bte bte = new bte();
				bte.ᜁ(0);
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFInTable, new byte[]
				{
					1
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPItap, this.nestingLevel));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPRsid, new byte[]
				{
					198,
					90,
					254,
					0
				}));
				A_1.ᜀ().ᜃ().ᜀ(bte, A_1.ᜀ().ᜆ().ᜂ());
			}
		}
		if (this.nestingLevel > 1)
		{
			A_1.ᜀ(savedText);
		}
		return rowDefinition;
	}

	public void ᜀ(cio A_0, sprⅢ A_1)
	{
		if (A_0 == null)
		{
			return;
		}
		// The finally block lowers the depth again even if writing throws, so later tables get the
		// correct sprmPItap.
		try
		{
			if (A_0.ᜀ())
			{
				this.nestingLevel++;
			}
			foreach (kh row in A_0.ᜂ())
			{
				bte bte = new bte();
				if (A_0.ᜀ())
				{
					bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFInnerTableCell, new byte[]
					{
						1
					}));
				}
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFInTable, new byte[]
				{
					1
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTJc90, A_0.ᜁ()));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPFTtp, new byte[]
				{
					1
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmPItap, this.nestingLevel));
				// This call writes the row's cell content before the row-end paragraph and its
				// group are appended below.
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTDefTable, this.ᜀ((sprḭ)this.ᜀ(row, A_1))));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTTlp, new byte[]
				{
					0,
					0,
					160,
					4
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTTableWidth, new byte[]
				{
					1,
					0,
					0
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTFAutofit, new byte[]
				{
					0
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTDyaRowHeight, (short)brj.ᜋ(Convert.ToDouble(row.ᜀ()))));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTWidthIndent, new byte[]
				{
					3,
					0,
					0
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTRsid, new byte[]
				{
					120,
					34,
					215,
					0
				}));
				bte.ᜂ().Add(aqz.ᜀ(SprmEnum.sprmTJc, A_0.ᜁ()));
				bfv bfv = A_1.ᜀ().ᜆ();
				string textIn = "";
				bfv.ᜀ(textIn);
				A_1.ᜀ().ᜂ().ᜀ(A_1.ᜀ().ᜆ().ᜂ());
				bte.ᜁ();
				A_1.ᜀ().ᜃ().ᜀ(bte, A_1.ᜀ().ᜆ().ᜂ());
			}
		}
		finally
		{
			if (A_0.ᜀ())
			{
				this.nestingLevel--;
			}
		}
	}

	public spr⃘()
	{
	}
}
