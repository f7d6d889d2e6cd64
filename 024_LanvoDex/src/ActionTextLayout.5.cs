/*
 * Computes layout geometry and dispatches processing for ActionDictionary nodes. ProcessAnnotation
 * is the entry point: it may register a node in NodesByKey, filters it through AllTokensPresent,
 * maps its hom string to a handler through a lazily built static table, and for one kind recurses
 * into the node's children. LayoutChildren fills the shared colorTable from a node's children
 * before MapFieldReferences looks entries up in it and advances the shared nextIndex counter while
 * drawing. ComputeActionBounds builds a path or shape for a node and measures it through
 * BoundsCalculator, while SampleBezierCurve and ExpandToIncludePoint are geometry helpers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using LanvoDex.Actions;

internal partial class ActionTextLayout
{
	/// <summary>
	/// Returns count points by passing four control points, read from controlPoints as x,y pairs at
	/// indices 0 to 7, to BezierMath.hqu with an evenly spaced parameter.
	/// </summary>
	internal static PointF[] SampleBezierCurve(float[] controlPoints, int count)
	{
		PointF[] array = new PointF[count];
		for (int i = 0; i < count; i++)
		{
			// The parameter runs from 0 at the first point to 1 at the last; for count 5 it takes
			// the values 0, 0.25, 0.5, 0.75 and 1.
			float num = (float)i / (float)(count - 1);
			array[i] = BezierMath.hqu(new PointF(controlPoints[0], controlPoints[1]), new PointF(controlPoints[2], controlPoints[3]), new PointF(controlPoints[4], controlPoints[5]), new PointF(controlPoints[6], controlPoints[7]), num);
		}
		return array;
	}

	/// <summary>
	/// Grows rect just enough to contain point, working on the struct copy it was given and
	/// returning it. For rect (10,10,5,5) and point (20,8), the width becomes 10; then Y moves to 8
	/// and the height grows to 7, which gives (10,8,10,7).
	/// </summary>
	private RectangleF ExpandToIncludePoint(PointF point, RectangleF rect)
	{
		// Right and bottom growth only increase the size, leaving the origin where it is.
		if (point.X > rect.X)
		{
			float width = point.X - rect.X;
			if (width > rect.Width)
			{
				rect.Width = width;
			}
		}
		if (point.Y > rect.Y)
		{
			float height = point.Y - rect.Y;
			if (height > rect.Height)
			{
				rect.Height = height;
			}
		}
		// Left and top growth move the origin and add the same distance to the size, so the far
		// edge stays fixed.
		if (point.X < rect.X)
		{
			float num = rect.X - point.X;
			rect.X -= num;
			rect.Width += num;
		}
		if (point.Y < rect.Y)
		{
			float num = rect.Y - point.Y;
			rect.Y -= num;
			rect.Height += num;
		}
		return rect;
	}

	/// <summary>
	/// Uses a new BoundsCalculator for each call, so no state carries over from one measurement to
	/// the next.
	/// </summary>
	private static RectangleF GetElementBounds(IContentElement element)
	{
		return new BoundsCalculator().__nf5ca38f748a1d6eaf726b8a4(element);
	}

	/// <summary>
	/// Chooses a builder from node.hom, measures what it produces and returns only that size. The
	/// location stays at (0,0), and a null or unmatched hom gives an empty rectangle.
	/// </summary>
	private RectangleF ComputeActionBounds(ActionDictionary node, SizeF size)
	{
		RectangleF result = default(RectangleF);
		string hom;
		if ((hom = node.hom) != null)
		{
			if (hom == PdfNamedAction.b("Lܷܼܲܲܵܶܰܽ\u070b", 8))
			{
				ActionInfo pathInfo = new ActionInfo();
				pathInfo.hww(BuildPath(node, true, size));
				RectangleF rectangleF = GetElementBounds(pathInfo);
				result.Size = rectangleF.Size;
				return result;
			}
			if (hom == PdfNamedAction.b("\\ܼ\u07a4\u08b2\ud333\u504cꗠ㝆䟤㢲汱ꕶ䝰㡾\u6f96", 8))
			{
				ActionInfo outlineInfo = new ActionInfo();
				outlineInfo.hww(BuildOutline(node, size));
				RectangleF rectangleF = GetElementBounds(outlineInfo);
				result.Size = rectangleF.Size;
				return result;
			}
			if (hom == PdfNamedAction.b("\\ܠ\u07a4\u08b2\ud318", 8))
			{
				ActionInfo parsedPath = ParsePath(node, size, false);
				RectangleF rectangleF = GetElementBounds(parsedPath);
				result.Size = rectangleF.Size;
				return result;
			}
			if (hom == PdfNamedAction.b("X݂\u07b0\u08b2\ud310\u504cꗠㅆ䞠㚲汱ꕶ䅰㚾\u6f96佢㚼欔崭\u065c܂", 8))
			{
				// This branch and the next both measure the result of BuildPathGroup with its flag
				// set to true.
				ActionInfo pathGroup = BuildPathGroup(node, size, true);
				RectangleF rectangleF = GetElementBounds(pathGroup);
				result.Size = rectangleF.Size;
				return result;
			}
			if (hom == PdfNamedAction.b("Lܷܼܲܲܵܶܰܽ\u070e\u070b\u070fݫܸܰ\u0710\u070b", 8))
			{
				ActionInfo pathGroup = BuildPathGroup(node, size, true);
				RectangleF rectangleF = GetElementBounds(pathGroup);
				result.Size = rectangleF.Size;
				return result;
			}
			if (hom == PdfNamedAction.b("ܹܲ\u07b0\u08b2\ud311\u504cꗠㅆ䞠㚲汱ꕶ䅰㚾\u6f96佢㚼欔崭\u065c܂", 8))
			{
				AnnotationPath borderPath = BuildBorderPath(node, size, true);
				RectangleF rectangleF = GetElementBounds(borderPath);
				result.Size = rectangleF.Size;
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns false when the list stored under a key in node.hoh has an entry whose name matches a
	/// set string and whose value contains none of three marker strings. In every other case,
	/// including when the key is missing, it returns true.
	/// </summary>
	private bool AllTokensPresent(ActionDictionary node)
	{
		if (node.hoh.ContainsKey(PdfNamedAction.b("l", 2)))
		{
			string[] array = node.hoh[PdfNamedAction.b("l", 2)].ToString().Split(new string[]
			{
				PdfNamedAction.b("n", 2)
			}, StringSplitOptions.RemoveEmptyEntries);
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				// Each entry is split into a name and a value. When there is no value, a lone
				// double quote is used in its place.
				string[] array3 = array2[i].Split(new string[]
				{
					PdfNamedAction.b(", ", 2)
				}, StringSplitOptions.RemoveEmptyEntries);
				string text = array3[0].Trim();
				string text2 = "\"";
				if (array3.Length > 1)
				{
					text2 = array3[1].Trim();
				}
				if (text == PdfNamedAction.b("ܱ݀\u0721݃ݶܱܰݮ", 2) && !text2.Contains(PdfNamedAction.b("n", 2)) && !text2.Contains(PdfNamedAction.b("", 2)) && !text2.Contains(PdfNamedAction.b("", 2)))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Any exception thrown while processing is caught and ignored, so a failing node is skipped
	/// without notice. Each recursive call has its own catch, so one failing child does not stop
	/// its siblings.
	/// </summary>
	private void ProcessAnnotation(ActionDictionary node, RenderContext3 context, SizeF size, bool flag, bool drawAppearance)
	{
		try
		{
			// Nodes are registered before the AllTokensPresent check, so rejected nodes can still
			// be found through NodesByKey. When two nodes share a key, the first one registered is
			// kept.
			if (node.hoh.ContainsKey(PdfNamedAction.b("ꃸﲺ녾쇀", 18)))
			{
				string text = node.hoh[PdfNamedAction.b("ꃸﲺ녾쇀", 18)].ToString().Replace(PdfNamedAction.b("\ufda0\ufdda녾", 18), "");
				if (!NodesByKey.ContainsKey(text))
				{
					NodesByKey.Add(text, node);
				}
			}
			if (!AllTokensPresent(node))
			{
				return;
			}
			string hom = node.hom;
			if (hom == null)
			{
				return;
			}
			// The string-to-case table is built once, on first use, and then shared through the
			// static OperatorTable.aprf. A hom that is not in the table makes the method return
			// without doing anything.
			if (OperatorTable.aprf == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
				dictionary.Add(PdfNamedAction.b("ܒܩܬ\u070b\u070b\u070f\u070c\u071a\u0714ܩܸܺܿ\u070b\u070c\u070b\u070c\u070eܻܼܾܽݿ", 18), 0);
				dictionary.Add(PdfNamedAction.b("\u0711\u0714\u0718\u0720\u0728\u0730\u0738\u0740\u0748ܐܘܠܨ\u072fܷ\u0710\u0711\u0712\u0713", 18), 1);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܮܾܹܹܻܼܾܺܽݿ", 18), 2);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܺܺ\u070fܾܽ\u070bܾܹܻܼܼܺܽ\u070dܾ\u070e\u070f", 18), 3);
				dictionary.Add(PdfNamedAction.b("\u0711\u0714\u0718\u0720\u0728\u0730\u0738\u0740\u0748ܼܹܻܼܾܺܺܽݿ", 18), 4);
				dictionary.Add(PdfNamedAction.b("ܒܩܬ\u070b\u070b\u070f\u070c\u071a\u0714ܷ\u070f\u070cܿܪܸܷܾܲ", 18), 5);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܾܶܺܽ\u070b\u070b\u070fܾܹܻܼܼܾܺܽ\u070f", 18), 6);
				dictionary.Add(PdfNamedAction.b("\u0711\u0714\u0718\u0720\u0728\u0730\u0738\u0740\u0748ܷܰܩܸܻܼܾܺܽݿܾܹܻܼܼܾܺܽ\u070fܾܵ\u070bܷ\u070e\u0711ܾܺܽ\u070fܻܼܾܺ", 18), 7);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܷ\u0710\u0711ܲܦܱܪܹܽܲ\u070e\u070cܻܼܾܾܹܺ\u0710\u0710", 18), 8);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܼܾܾܹܸܺܰܩܸܻܼܾܺܽݿܠܹܾܼܰܽܪ", 18), 9);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܴ\u0712\u070c\u070e\u070c\u070eܬܼܼܽ\u070fܾܼܺ\u070c\u070e\u0712\u070b", 18), 10);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܰܪܸܷܾܲܰܪܸܷܾܲ", 18), 11);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܷ\u070f\u070cܷ\u070f\u070c", 18), 12);
				dictionary.Add(PdfNamedAction.b("\u0711\u0714\u0718\u0720\u0728\u0730\u0738\u0740\u0748ܷܰܽ\u070fܲܤܲܤܸܵܶ\u071b", 18), 13);
				dictionary.Add(PdfNamedAction.b("ܩܸܻܼܾܺܽݿܰܽ\u070fܰܽ\u070fܰܽ\u070f", 18), 14);
				OperatorTable.aprf = dictionary;
			}
			int num;
			if (!OperatorTable.aprf.TryGetValue(hom, out num))
			{
				return;
			}
			switch (num)
			{
			case 0:
				ValidateAnnotation(node);
				break;
			case 1:
				DrawFieldAppearance(node, context, size, flag);
				break;
			case 2:
				BuildShape(node, context, size);
				break;
			case 3:
				DrawTextAppearance(node, context, size);
				break;
			case 4:
				WriteEntries(node, context, size);
				break;
			case 5:
				ReadStringEntry(node);
				break;
			case 6:
				ProcessDocumentActions(node, context, size, true);
				break;
			case 7:
				BuildShapeFlagged(node, context, size, true);
				break;
			case 8:
				BuildShapeFlagged(node, context, size, false);
				break;
			case 9:
			{
				// If this entry's value equals a set string, it is replaced by the key string
				// itself. The old entry is removed first so that Add does not find the key already
				// present.
				Hashtable hashtable = node.hoi;
				if (hashtable.ContainsKey(PdfNamedAction.b("ܾܭܹܼܺ", 18)) && object.Equals(hashtable[PdfNamedAction.b("ܾܭܹܼܺ", 18)], PdfNamedAction.b("", 18)))
				{
					hashtable.Remove(PdfNamedAction.b("ܾܭܹܼܺ", 18));
					hashtable.Add(PdfNamedAction.b("ܾܭܹܼܺ", 18), PdfNamedAction.b("ܾܭܹܼܺ", 18));
				}
				DrawAnnotationAppearance(node, context, size, drawAppearance);
				break;
			}
			case 10:
				// Whether the text is drawn, arranged or both depends on the hom of node.hof.
				if (node.hof.hom == PdfNamedAction.b("", 18) || node.hof.hom == PdfNamedAction.b("", 18))
				{
					DrawActionText(node, context, size);
				}
				if (node.hof.hom == PdfNamedAction.b("", 18))
				{
					ArrangeActionText(node, context, size);
				}
				break;
			case 11:
				// The indent total is reset so each measurement starts from zero and not from the
				// previous node's offsets.
				accumulatedIndent = 0f;
				MeasureOffsets(node, size);
				break;
			case 12:
				LayoutSiblings(node, context, size);
				break;
			case 13:
				DrawAnnotations(node, context, size, true);
				break;
			case 14:
				// Each value in node.hol is processed with the same context, size and flags as its
				// parent.
				foreach (object obj in node.hol)
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
					ProcessAnnotation((ActionDictionary)dictionaryEntry.Value, context, size, flag, drawAppearance);
				}
				break;
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Copies each listed key from source to target only when the source has it and the target does
	/// not. Values already in the target are kept.
	/// </summary>
	private void CopyKeysMissingFrom(ActionDictionary source, ActionDictionary target, string[] keys)
	{
		string[] array = keys;
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			if (source.hoh.ContainsKey(text) && !target.hoh.ContainsKey(text))
			{
				target.hoh.Add(text, source.hoh[text]);
			}
		}
	}

	/// <summary>
	/// Uses two passes so that every keyed child is in colorTable before any child is resolved
	/// through MapFieldReferences, which lets a child refer to a sibling that comes later. Children
	/// are read from node.hol by integer keys 0 to Count-1.
	/// </summary>
	private void LayoutChildren(ActionDictionary node, RenderContext3 context, SizeF size)
	{
		for (int i = 0; i < node.hol.Count; i++)
		{
			ActionDictionary child = (ActionDictionary)node.hol[(object)i];
			if (child.hoh.ContainsKey(PdfNamedAction.b("ܤܥܭ", 3)))
			{
				if (child.hom == PdfNamedAction.b("", 3))
				{
					// Children of one kind inherit four keys from the parent, without overwriting
					// any they already set.
					CopyKeysMissingFrom(node, child, new string[]
					{
						PdfNamedAction.b("ܤܥܭ", 3),
						PdfNamedAction.b("ܨܰܰܬܩܭܰ\u070f", 3),
						PdfNamedAction.b("ܪܿܪܨܼܧܰܨ", 3),
						PdfNamedAction.b("ܧܨܩܼܼܱ", 3)
					});
				}
				colorTable.Add(child.hoh[PdfNamedAction.b("ܤܥܭ", 3)], child);
			}
		}
		for (int j = 0; j < node.hol.Count; j++)
		{
			ActionDictionary child = (ActionDictionary)node.hol[(object)j];
			string hom;
			if ((hom = child.hom) != null && hom == PdfNamedAction.b(",ܯݾ\u070e\u070c\u070eݽܯݾ\u070e\u070c\u070e", 3))
			{
				MapFieldReferences(child, context, size);
			}
		}
	}

	/// <summary>
	/// Looks up the node stored in colorTable under this node's key value, copies that value onto
	/// it and draws it, advancing nextIndex. In the second block, how takes the current nextIndex
	/// before the increment. Starting from 3, the first block leaves nextIndex at 4, and the second
	/// sets how to 4 and leaves nextIndex at 5.
	/// </summary>
	private void MapFieldReferences(ActionDictionary node, RenderContext3 context, SizeF size)
	{
		if (node.hoh.ContainsKey(PdfNamedAction.b("š", 11)) && colorTable.ContainsKey(node.hoh[PdfNamedAction.b("š", 11)]))
		{
			ActionDictionary first = (ActionDictionary)colorTable[node.hoh[PdfNamedAction.b("š", 11)].ToString()];
			if (node.hoh.ContainsKey(PdfNamedAction.b("š", 11)))
			{
				first.hoh.Add(PdfNamedAction.b("š", 11), node.hoh[PdfNamedAction.b("š", 11)].ToString());
			}
			nextIndex++;
			DrawTextAppearance(first, context, size);
		}
		if (node.hoh.ContainsKey(PdfNamedAction.b("š", 11)) && colorTable.ContainsKey(node.hoh[PdfNamedAction.b("š", 11)]))
		{
			ActionDictionary second = (ActionDictionary)colorTable[node.hoh[PdfNamedAction.b("š", 11)].ToString()];
			if (node.hoh.ContainsKey(PdfNamedAction.b("š", 11)))
			{
				second.hoh.Add(PdfNamedAction.b("š", 11), node.hoh[PdfNamedAction.b("š", 11)].ToString());
			}
			second.how = nextIndex;
			nextIndex++;
			DrawTextAppearance(second, context, size);
		}
	}
}
