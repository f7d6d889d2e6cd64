/*
 * Converts tagged binary records read through class121_0 into DrawingML XML text appended to
 * stringBuilder_0, covering 3-D shape and scene settings, effect lists and effect DAGs, and line
 * properties. Most readers first work out where their record ends. They then read an attribute
 * section of tag/value pairs up to UnitConverter.ElementEndMarker, dispatch any child tags until
 * that end, and finally jump to it. Callers write an element's opening text before calling a
 * reader and its closing text afterward, so the order of calls on the shared buffer builds the
 * nesting. Bytes that stand for names go through UnitConverter lookups, and colors come from
 * ColorChoice or ColorElementWriter.
 */
using System.Collections.Generic;
using System.Text;

internal partial class DrawingXmlWriter : BaseWriter
{
	/// <summary>
	/// Reads a 3-D shape record. Attribute tags 0 to 3 set contourW, extrusionH, prstMaterial and z
	/// on the tag the caller has already opened. Child tags 0 to 3 then write the top bevel, bottom
	/// bevel, extrusion color and contour color.
	/// </summary>
	internal int ReadShape3D()
	{
		int result = ResultCodes.int_2;
		// The record ends at the position before the length, plus the length, plus 4. Starting at
		// position 100 with a length of 20 gives an end of 124. Both the child loop and the final
		// jump rely on this bound.
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		// A one-unit step is taken after the length and before the first attribute tag is read;
		// readers that compute their end this way all take this step.
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				// The trim call, followed by an append that ends in '>', is the pattern used for
				// attributes throughout. The caller's opening tag ends in '>', and each attribute
				// goes in ahead of a fresh '>', so two attributes give a tag like <a:x
				// contourW="5" z="2">.
				TrimTrailingBracket();
				stringBuilder_0.Append(" contourW=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" extrusionH=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" prstMaterial=\"" + UnitConverter.MaterialPresetName(class121_0.method_93()) + "\">");
				break;
			case 3:
				TrimTrailingBracket();
				stringBuilder_0.Append(" z=\"" + class121_0.method_99().ToString() + "\">");
				break;
			}
		}
		// Children follow the attribute section, and each pass reads one child tag until the end
		// position computed above.
		while (class121_0.method_116() < endPosition)
		{
			switch (class121_0.method_93())
			{
			case 0:
				// For bevels the caller opens the tag with a trailing space and closes it with "
				// />", which is why ReadBevel's attributes end in a quote rather than '>'.
				stringBuilder_0.Append("<a:bevelT ");
				// When both bevels are present, result keeps the value returned by the last one
				// read.
				result = ReadBevel();
				stringBuilder_0.Append(" />");
				break;
			case 1:
				stringBuilder_0.Append("<a:bevelB ");
				result = ReadBevel();
				stringBuilder_0.Append(" />");
				break;
			case 2:
			{
				stringBuilder_0.Append("<a:extrusionClr>");
				// A null color from ColorChoice.smethod_0 still leaves an empty extrusionClr
				// element rather than omitting it; the contour color below works the same way.
				ColorChoice extrusionColor = ColorChoice.smethod_0(class121_0);
				if (extrusionColor != null)
				{
					stringBuilder_0.Append(extrusionColor.vmethod_5());
				}
				stringBuilder_0.Append("</a:extrusionClr>");
				break;
			}
			case 3:
			{
				stringBuilder_0.Append("<a:contourClr>");
				ColorChoice contourColor = ColorChoice.smethod_0(class121_0);
				if (contourColor != null)
				{
					stringBuilder_0.Append(contourColor.vmethod_5());
				}
				stringBuilder_0.Append("</a:contourClr>");
				break;
			}
			}
		}
		// Jumping to the computed end skips any bytes the loops did not consume, so the parent
		// resumes at its own next child.
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Reads a bevel's attributes only: tag 0 gives w, tag 1 gives h, and tag 2 gives a prst name
	/// looked up from a byte. It has no child section and always returns int_2.
	/// </summary>
	internal int ReadBevel()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" w=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" h=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" prst=\"" + UnitConverter.BevelTypeName(class121_0.method_93()) + "\"");
				break;
			}
		}
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Writes camera, light rig and backdrop children in whatever order their tags arrive. The
	/// record's attribute section produces no output.
	/// </summary>
	internal int ReadScene3D()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		// The empty loop reads single bytes until the end marker, passing over the attribute
		// section without interpreting it.
		while (class121_0.method_93() != UnitConverter.ElementEndMarker)
		{
		}
		while (class121_0.method_116() < endPosition)
		{
			switch (class121_0.method_93())
			{
			case 0:
				stringBuilder_0.Append("<a:camera>");
				result = ReadCamera();
				stringBuilder_0.Append("</a:camera>");
				break;
			case 1:
				stringBuilder_0.Append("<a:lightRig>");
				result = ReadLightRig();
				stringBuilder_0.Append("</a:lightRig>");
				break;
			case 2:
				stringBuilder_0.Append("<a:backDrop>");
				result = ReadBackDrop();
				stringBuilder_0.Append("</a:backDrop>");
				break;
			}
		}
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Collects nine values keyed by tag and writes them as the anchor point and the norm and up
	/// vectors. Each of tags 0 to 8 must appear exactly once: a repeated tag makes Dictionary.Add
	/// throw, and a missing one makes the indexer throw KeyNotFoundException.
	/// </summary>
	internal int ReadBackDrop()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		Dictionary<int, long> dictionary = new Dictionary<int, long>();
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			dictionary.Add(tag, class121_0.method_99());
		}
		// Tags 0 to 2 become x, y and z of the anchor, tags 3 to 5 the norm, and tags 6 to 8 the
		// up vector. For example, tag 4 becomes norm dy.
		stringBuilder_0.Append("<a:anchor x=\"" + dictionary[0].ToString() + "\" y=\"" + dictionary[1].ToString() + "\" z=\"" + dictionary[2].ToString() + "\" />");
		stringBuilder_0.Append("<a:norm dx=\"" + dictionary[3].ToString() + "\" dy=\"" + dictionary[4].ToString() + "\" dz=\"" + dictionary[5].ToString() + "\" />");
		stringBuilder_0.Append("<a:up dx=\"" + dictionary[6].ToString() + "\" dy=\"" + dictionary[7].ToString() + "\" dz=\"" + dictionary[8].ToString() + "\" />");
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Reads a rig attribute from tag 1 and a dir attribute from tag 0, each a byte turned into a
	/// name, and then any rot children.
	/// </summary>
	internal int ReadLightRig()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" rig=\"" + UnitConverter.LightRigName(class121_0.method_93()) + "\">");
				break;
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dir=\"" + UnitConverter.AnchorPositionName(class121_0.method_93()) + "\">");
				break;
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			// Only child tag 0 is handled, and it becomes a rot element filled by ReadRotation;
			// the camera reader below does the same.
			if (class121_0.method_93() == 0)
			{
				stringBuilder_0.Append("<a:rot>");
				result = ReadRotation();
				stringBuilder_0.Append("</a:rot>");
			}
		}
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Writes prst (a looked-up name), fov and zoom on the open camera tag, followed by an optional
	/// rotation.
	/// </summary>
	internal int ReadCamera()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" prst=\"" + UnitConverter.CameraPresetName(class121_0.method_93()) + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" fov=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" zoom=\"" + class121_0.method_99().ToString() + "\">");
				break;
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				stringBuilder_0.Append("<a:rot>");
				result = ReadRotation();
				stringBuilder_0.Append("</a:rot>");
			}
		}
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Writes lat, lon and rev attributes on the rot tag opened by the caller; it has no children
	/// and always returns int_2.
	/// </summary>
	internal int ReadRotation()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" lat=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" lon=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" rev=\"" + class121_0.method_99().ToString() + "\">");
				break;
			}
		}
		class121_0.method_89(endPosition);
		return result;
	}

	/// <summary>
	/// Chooses between an effect list and an effect DAG by peeking at the record header. It reads
	/// the length and the kind byte, then jumps back to the start so the chosen reader sees the
	/// header again.
	/// </summary>
	internal int ReadEffectContainer()
	{
		int result = ResultCodes.int_2;
		long startPosition = class121_0.method_116();
		// A zero length means there is no effect content: int_1 is returned, nothing is written,
		// and the position is left just after the length.
		if (class121_0.method_99() == 0)
		{
			return ResultCodes.int_1;
		}
		byte kind = class121_0.method_93();
		// Restoring startPosition is needed because ReadEffectList and ReadEffectDag each read and
		// discard the length and kind themselves. Without the jump back, both would start reading
		// mid-record.
		class121_0.method_90(startPosition);
		// Kind 1 selects effectLst; any other kind value goes to effectDag.
		if (kind == 1)
		{
			stringBuilder_0.Append("<a:effectLst>");
			result = ReadEffectList();
			stringBuilder_0.Append("</a:effectLst>");
		}
		else
		{
			stringBuilder_0.Append("<a:effectDag>");
			result = ReadEffectDag();
			stringBuilder_0.Append("</a:effectDag>");
		}
		return result;
	}

	/// <summary>
	/// Writes the DAG's name and type attributes but turns none of its content into XML.
	/// </summary>
	internal int ReadEffectDag()
	{
		int result = ResultCodes.int_2;
		// The outer length and the kind byte were already examined by ReadEffectContainer; they
		// are read again here only to move past them.
		class121_0.method_99();
		class121_0.method_93();
		// The inner length then sets the end of the DAG's own record.
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_91(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 1:
				TrimTrailingBracket();
				// A type byte of 0 maps to sib, and every other value maps to tree.
				stringBuilder_0.Append(" type=\"" + ((class121_0.method_93() == 0) ? "sib" : "tree") + "\">");
				break;
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" name=\"" + class121_0.method_108() + "\">");
				break;
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				// For child tag 0, a count is read and that many single-unit steps follow. The
				// listed content is passed over without producing any output.
				int count = class121_0.method_99();
				for (int i = 0; i < count; i++)
				{
					class121_0.method_92(1L);
				}
			}
		}
		// Jumping to the end position finishes the DAG record no matter how much the child loop
		// consumed.
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Sends each effect child to its reader until the record ends. The readers' return values are
	/// not kept, so this method always returns int_2.
	/// </summary>
	internal int ReadEffectList()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		// Unlike the readers that have attributes, no step is taken after this length; the child
		// tags start right after it.
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		while (class121_0.method_116() < endPosition)
		{
			switch (class121_0.method_93())
			{
			case 0:
				stringBuilder_0.Append("<a:blur>");
				ReadBlur();
				stringBuilder_0.Append("</a:blur>");
				break;
			case 1:
				stringBuilder_0.Append("<a:fillOverlay>");
				ReadFillOverlay();
				stringBuilder_0.Append("</a:fillOverlay>");
				break;
			case 2:
				stringBuilder_0.Append("<a:glow>");
				ReadGlow();
				stringBuilder_0.Append("</a:glow>");
				break;
			case 3:
				stringBuilder_0.Append("<a:innerShdw>");
				ReadInnerShadow();
				stringBuilder_0.Append("</a:innerShdw>");
				break;
			case 4:
				// Outer shadows are not wrapped here, because ReadOuterShadow writes its own start
				// and end tags and only does so when it finds a color.
				ReadOuterShadow();
				break;
			case 5:
				stringBuilder_0.Append("<a:prstShdw>");
				ReadPresetShadow();
				stringBuilder_0.Append("</a:prstShdw>");
				break;
			case 6:
				stringBuilder_0.Append("<a:reflection>");
				ReadReflection();
				stringBuilder_0.Append("</a:reflection>");
				break;
			case 7:
				stringBuilder_0.Append("<a:softEdge>");
				ReadSoftEdge();
				stringBuilder_0.Append("</a:softEdge>");
				break;
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Like every effect reader below, it first reads and drops a value and a byte, which matches
	/// the header that comes before each effect in ReadEffectList. Only then does it read its own
	/// length. A soft edge carries just a rad attribute.
	/// </summary>
	internal int ReadSoftEdge()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (tag == 0)
			{
				TrimTrailingBracket();
				stringBuilder_0.Append(" rad=\"" + class121_0.method_99().ToString() + "\">");
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Maps tags 0 to 13 to reflection attributes. algn is a looked-up name, rotWithShape is a
	/// boolean written as 1 or 0, and the rest are numeric values printed as read.
	/// </summary>
	internal int ReadReflection()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" algn=\"" + UnitConverter.AnchorPositionName(class121_0.method_93()) + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" blurRad=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" stA=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 3:
				TrimTrailingBracket();
				stringBuilder_0.Append(" endA=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 4:
				TrimTrailingBracket();
				stringBuilder_0.Append(" stPos=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 5:
				TrimTrailingBracket();
				stringBuilder_0.Append(" endPos=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 6:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dir=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 7:
				TrimTrailingBracket();
				stringBuilder_0.Append(" fadeDir=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 8:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dist=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 9:
				TrimTrailingBracket();
				stringBuilder_0.Append(" kx=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 10:
				TrimTrailingBracket();
				stringBuilder_0.Append(" ky=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 11:
				TrimTrailingBracket();
				stringBuilder_0.Append(" sx=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 12:
				TrimTrailingBracket();
				stringBuilder_0.Append(" sy=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 13:
				TrimTrailingBracket();
				// A true value is written as 1 and false as 0.
				stringBuilder_0.Append(" rotWithShape=\"" + (class121_0.method_95() ? 1 : 0) + "\">");
				break;
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes dir, dist and prst attributes on the open prstShdw tag, then the color from each
	/// child with tag 0.
	/// </summary>
	internal int ReadPresetShadow()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dir=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dist=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" prst=\"" + UnitConverter.ShadowPresetName(class121_0.method_93()) + "\">");
				break;
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				ColorChoice color = ColorChoice.smethod_0(class121_0);
				if (color != null)
				{
					stringBuilder_0.Append(color.vmethod_5());
				}
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Builds the whole outerShdw element in a local StringBuilder. It copies that text into
	/// stringBuilder_0 only when a child supplied a non-null color, so a shadow without a color
	/// leaves nothing in the output.
	/// </summary>
	internal int ReadOuterShadow()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("<a:outerShdw");
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				// Appending goes straight into the local buffer without trimming. Each attribute
				// therefore leaves no bracket behind, and a single bracket is added after the
				// loop.
				stringBuilder.Append(" algn=\"" + UnitConverter.AnchorPositionName(class121_0.method_93()) + "\"");
				break;
			case 1:
				stringBuilder.Append(" blurRad=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 2:
				stringBuilder.Append(" dir=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 3:
				stringBuilder.Append(" dist=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 4:
				stringBuilder.Append(" kx=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 5:
				stringBuilder.Append(" ky=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 6:
				stringBuilder.Append(" sx=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 7:
				stringBuilder.Append(" sy=\"" + class121_0.method_99().ToString() + "\"");
				break;
			case 8:
				stringBuilder.Append(" rotWithShape=\"" + (class121_0.method_95() ? 1 : 0) + "\"");
				break;
			}
		}
		// The start tag is closed once, after all attributes and before any color child is
		// written.
		stringBuilder.Append(">");
		bool hasColor = false;
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				ColorChoice color = ColorChoice.smethod_0(class121_0);
				if (color != null)
				{
					hasColor = true;
					stringBuilder.Append(color.vmethod_5());
				}
			}
		}
		class121_0.method_90(endPosition);
		// When no color was found, the local text is dropped. The record is still fully consumed,
		// because the jump to endPosition has already been made.
		if (hasColor)
		{
			stringBuilder.Append("</a:outerShdw>");
			stringBuilder_0.Append(stringBuilder.ToString());
		}
		return result;
	}

	/// <summary>
	/// Writes dir, dist and blurRad on the open innerShdw tag, then the shadow color from child tag
	/// 0.
	/// </summary>
	internal int ReadInnerShadow()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dir=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" dist=\"" + class121_0.method_99().ToString() + "\">");
				break;
			case 2:
				TrimTrailingBracket();
				stringBuilder_0.Append(" blurRad=\"" + class121_0.method_99().ToString() + "\">");
				break;
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				ColorChoice color = ColorChoice.smethod_0(class121_0);
				if (color != null)
				{
					stringBuilder_0.Append(color.vmethod_5());
				}
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes the rad attribute and then the glow color from child tag 0.
	/// </summary>
	internal int ReadGlow()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (tag == 0)
			{
				TrimTrailingBracket();
				stringBuilder_0.Append(" rad=\"" + class121_0.method_99().ToString() + "\">");
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				ColorChoice color = ColorChoice.smethod_0(class121_0);
				if (color != null)
				{
					stringBuilder_0.Append(color.vmethod_5());
				}
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Writes the blend attribute, then one color element for each child with tag 0, using
	/// ColorElementWriter.
	/// </summary>
	internal int ReadFillOverlay()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			if (tag == 0)
			{
				TrimTrailingBracket();
				stringBuilder_0.Append(" blend=\"" + UnitConverter.BlendModeName(class121_0.method_93()) + "\">");
				// A second byte follows the blend byte; it is read and discarded so that the next
				// tag is read from the right place.
				class121_0.method_93();
			}
		}
		while (class121_0.method_116() < endPosition)
		{
			if (class121_0.method_93() == 0)
			{
				ColorElementWriter colorWriter = new ColorElementWriter();
				colorWriter.vmethod_10(class121_0);
				// When the w14 prefix is in use, the color writer is switched to the w14 namespace
				// before its XML is taken.
				if (NamespacePrefix == "w14:")
				{
					colorWriter.vmethod_4("w14");
				}
				stringBuilder_0.Append(colorWriter.vmethod_5());
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Tag 0 produces a rad attribute and tag 1 a grow attribute. Tag 1 carries a boolean written
	/// as 1 or 0.
	/// </summary>
	internal int ReadBlur()
	{
		int result = ResultCodes.int_2;
		class121_0.method_99();
		class121_0.method_93();
		long startPosition = class121_0.method_116();
		long length = class121_0.method_99();
		long endPosition = startPosition + length + 4;
		class121_0.method_92(1L);
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 1:
				TrimTrailingBracket();
				stringBuilder_0.Append(" grow=\"" + (class121_0.method_95() ? 1 : 0) + "\">");
				break;
			case 0:
				TrimTrailingBracket();
				stringBuilder_0.Append(" rad=\"" + class121_0.method_99().ToString() + "\">");
				break;
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Buffers its attributes and writes them in the fixed order algn, cap, cmpd, w, each prefixed
	/// with NamespacePrefix, so the order of tags in the input does not change the output. It
	/// appends the closing '&gt;' itself, so the caller must leave its start tag open.
	/// </summary>
	internal int ReadLineProperties()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_92(1L);
		// Each tag may appear only once, because a repeated key makes Dictionary.Add throw.
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				// An alignment byte of 0 becomes ctr, and any other value becomes in.
				dictionary.Add(tag, (class121_0.method_93() == 0) ? "ctr" : "in");
				break;
			case 1:
				dictionary.Add(tag, UnitConverter.LineCapName(class121_0.method_93()));
				break;
			case 2:
				dictionary.Add(tag, UnitConverter.CompoundLineName(class121_0.method_93()));
				break;
			case 3:
				dictionary.Add(tag, class121_0.method_99().ToString() ?? "");
				break;
			}
		}
		if (dictionary.ContainsKey(0))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "algn=\"" + dictionary[0] + "\"");
		}
		if (dictionary.ContainsKey(1))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "cap=\"" + dictionary[1] + "\"");
		}
		if (dictionary.ContainsKey(2))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "cmpd=\"" + dictionary[2] + "\"");
		}
		if (dictionary.ContainsKey(3))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "w=\"" + dictionary[3] + "\"");
		}
		stringBuilder_0.Append(">");
		// Children come after the start tag is closed: a color (0), a dash preset (1), a line join
		// (2), and head (3) or tail (4) arrow ends.
		while (class121_0.method_116() < endPosition)
		{
			switch (class121_0.method_93())
			{
			case 0:
			{
				ColorElementWriter colorWriter = new ColorElementWriter();
				colorWriter.vmethod_10(class121_0);
				if (NamespacePrefix == "w14:")
				{
					colorWriter.vmethod_4("w14");
				}
				stringBuilder_0.Append(colorWriter.vmethod_5());
				break;
			}
			case 1:
			{
				// The dash element's name follows the namespace in use: w14:prstDash with the w14
				// prefix and a:prstDash otherwise. WriteValAttribute fills in what goes between
				// the opening and closing text.
				string text = "a:prstDash";
				if (NamespacePrefix == "w14:")
				{
					text = "w14:prstDash";
				}
				stringBuilder_0.Append("<" + text);
				result = WriteValAttribute();
				stringBuilder_0.Append("</" + text + ">");
				break;
			}
			case 2:
				// The line join's output is left entirely to WriteLineJoin.
				result = WriteLineJoin();
				break;
			case 3:
				if (NamespacePrefix == "w14:")
				{
					stringBuilder_0.Append("<w14:headEnd");
				}
				else
				{
					stringBuilder_0.Append("<a:headEnd");
				}
				// ReadLineEnd only adds attributes, so the start of the headEnd tag is written
				// before it and "/>" after it; tail ends follow the same sequence.
				result = ReadLineEnd();
				stringBuilder_0.Append("/>");
				break;
			case 4:
				if (NamespacePrefix == "w14:")
				{
					stringBuilder_0.Append("<w14:tailEnd");
				}
				else
				{
					stringBuilder_0.Append("<a:tailEnd");
				}
				result = ReadLineEnd();
				stringBuilder_0.Append("/>");
				break;
			}
		}
		class121_0.method_90(endPosition);
		return result;
	}

	/// <summary>
	/// Reads arrowhead settings: tag 0 gives type, tag 1 gives w, and tag 2 gives len, with both
	/// sizes named through ArrowSizeName. Attributes are written in type, w, len order with
	/// NamespacePrefix and no closing bracket.
	/// </summary>
	internal int ReadLineEnd()
	{
		int result = ResultCodes.int_2;
		long endPosition = class121_0.method_116() + class121_0.method_99() + 4;
		class121_0.method_92(1L);
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		byte tag;
		while ((tag = class121_0.method_93()) != UnitConverter.ElementEndMarker)
		{
			switch (tag)
			{
			case 0:
				dictionary.Add(tag, UnitConverter.ArrowHeadName(class121_0.method_93()));
				break;
			case 1:
				dictionary.Add(tag, UnitConverter.ArrowSizeName(class121_0.method_93()));
				break;
			case 2:
				dictionary.Add(tag, UnitConverter.ArrowSizeName(class121_0.method_93()));
				break;
			}
		}
		if (dictionary.ContainsKey(0))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "type=\"" + dictionary[0] + "\"");
		}
		if (dictionary.ContainsKey(1))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "w=\"" + dictionary[1] + "\"");
		}
		if (dictionary.ContainsKey(2))
		{
			stringBuilder_0.Append(" " + NamespacePrefix + "len=\"" + dictionary[2] + "\"");
		}
		// A line end has no child section, so the jump to the record end follows the attributes
		// directly.
		class121_0.method_90(endPosition);
		return result;
	}
}
