using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class CharacterFormatWriter {
	private CharacterFormatWriter() {
	}

	internal static bool TryWriteRunFormat(CharacterFormat format, IRunAttrSource source, bool writeStartTag, IWriterContext context) {
		Utf8RtfWriter writer = context.ᜁ();
		if (format.FormatRevision != null && format.IsChangedFormat)
		{
			WriteRunProperties(format, source, true, writeStartTag, true, context, false);
			writer.WriteRunProperty(format.FormatRevision, BookmarkStart.b("", 10), context.ᜃ());
			if (WriteRunProperties(format.FormatRevision.abwg() as CharacterFormat, source, true, false, false, context, true))
			{
				writer.WriteEnd(BookmarkStart.b("", 10));
			}
			writer.Finish();
			writer.WriteEnd(BookmarkStart.b("", 10));
			return true;
		}
		if (!WriteRunProperties(format, source, true, writeStartTag, false, context, false))
		{
			return false;
		}
		writer.WriteEnd(BookmarkStart.b("", 10));
		return true;
	}

	private static void TouchWriter(IWriterContext context, CharacterFormat format) {
		context.ᜁ();
	}

	internal static void WriteRunFormat(CharacterFormat format, IRunAttrSource source, IWriterContext context) {
		if (!WriteRunProperties(format, source, false, false, false, context, false))
		{
			return;
		}
		context.ᜁ().WriteEnd(BookmarkStart.b("", 14));
	}

	private static bool WriteRunProperties(CharacterFormat format, IRunAttrSource source, bool inRun, bool writeOuterStart, bool writeWhenEmpty, IWriterContext context, bool forRevision) {
		if (format == null)
		{
			return false;
		}
		bool alternate = context.ᜂ();
		int count = 0;
		string styleRef = null;
		string attr230 = null;
		string attr240 = null;
		string attr235 = null;
		string attr270 = null;
		string attr400 = null;
		string attr530 = null;
		string attr540 = null;
		string attr550 = null;
		string attr560 = null;
		object attr60 = null;
		object attr250 = null;
		object attr70 = null;
		object attr260 = null;
		object attr120 = null;
		object attr110 = null;
		object attr80 = null;
		object attr300 = null;
		object attr90 = null;
		object attr100 = null;
		object attr170 = null;
		object attr180 = null;
		object attr440 = null;
		object attr330 = null;
		object attr130 = null;
		object attr132 = null;
		object attr160 = null;
		object attr500 = null;
		object attr510 = null;
		object attr520 = null;
		object attr150 = null;
		object attr290 = null;
		object attr220 = null;
		object attr200 = null;
		object attr190 = null;
		object attr350 = null;
		object attr20 = null;
		string attr140 = null;
		string attr450 = null;
		string attr310 = null;
		WelriTec.Formatting.Border attr360 = null;
		ShadingInfo attr370 = null;
		string spareText1 = null;
		string spareText2 = null;
		string attr210 = null;
		object attr265 = null;
		object attr268 = null;
		string attr770 = null;
		string spareText3 = null;
		string attr460 = null;
		string attr380 = null;
		string attr390 = null;
		string attr340 = null;
		ShapeState attr780 = null;
		object attr10 = null;
		object spareValue1 = null;
		object spareValue2 = null;
		object spareValue3 = null;
		bool has760 = false;
		for (int index = 0; index < format.Count; index++)
		{
			int key = format.GetKeyAt(index);
			object value = format.GetValueAt(index);
			count++;
			switch (key)
			{
			case 10:
				attr10 = format.GetBoolValue((short)key);
				break;
			case 20:
				attr20 = EnumTextMappings.FormatColorName((Color)value, alternate);
				break;
			case 45:
				count--;
				break;
			case 60:
				attr60 = format.GetBoolValue((short)key);
				break;
			case 70:
				attr70 = format.GetBoolValue((short)key);
				break;
			case 80:
				attr80 = format.GetBoolValue((short)key);
				break;
			case 90:
				attr90 = format.GetBoolValue((short)key);
				break;
			case 100:
				attr100 = format.GetBoolValue((short)key);
				break;
			case 110:
				attr110 = format.GetBoolValue((short)key);
				break;
			case 120:
				attr120 = format.GetBoolValue((short)key);
				break;
			case 130:
				attr130 = format.GetBoolValue((short)key);
				break;
			case 132:
				attr132 = format.GetBoolValue((short)key);
				break;
			case 140:
				attr140 = EnumTextMappings.FormatUnderlineStyle((WelriTec.Documents.UnderlineStyle)value, alternate);
				break;
			case 150:
				if ((float)value != 0f)
				{
					attr150 = (int)((float)value * 20f);
				}
				break;
			case 160:
				attr160 = value;
				break;
			case 170:
				attr170 = format.GetBoolValue((short)key);
				break;
			case 180:
				attr180 = format.GetBoolValue((short)key);
				break;
			case 190:
				attr190 = value;
				break;
			case 200:
				attr200 = (float)value * 2f;
				break;
			case 210:
				attr210 = EnumTextMappings.FormatSubSuperScript((WelriTec.Documents.SubSuperScript)value);
				break;
			case 220:
				attr220 = (float)value * 2f;
				break;
			case 230:
				attr230 = (string)value;
				break;
			case 235:
				attr235 = (string)value;
				break;
			case 240:
				attr240 = (string)value;
				break;
			case 250:
				attr250 = format.GetBoolValue((short)key);
				break;
			case 260:
				attr260 = format.GetBoolValue((short)key);
				break;
			case 265:
				attr265 = format.GetBoolValue((short)key);
				break;
			case 268:
				attr268 = format.GetBoolValue((short)key);
				break;
			case 270:
				attr270 = (string)value;
				break;
			case 290:
				attr290 = value;
				break;
			case 300:
				attr300 = format.GetBoolValue((short)key);
				break;
			case 310:
				attr310 = EnumTextMappings.FormatTextEffect((WelriTec.TextEffect)value, alternate);
				break;
			case 330:
				attr330 = format.GetBoolValue((short)key);
				break;
			case 340:
				attr340 = EnumTextMappings.GetLocaleName((short)value, alternate);
				if (!Utilities.IsNonEmptyString(attr340))
				{
					count--;
				}
				break;
			case 350:
				attr350 = value;
				break;
			case 360:
				attr360 = (WelriTec.Formatting.Border)value;
				break;
			case 370:
				attr370 = (ShadingInfo)value;
				break;
			case 380:
				attr380 = EnumTextMappings.GetLocaleName((short)value, alternate);
				if (!Utilities.IsNonEmptyString(attr380))
				{
					count--;
				}
				break;
			case 390:
				attr390 = EnumTextMappings.GetLocaleName((short)value, alternate);
				if (!Utilities.IsNonEmptyString(attr390))
				{
					count--;
				}
				break;
			case 400:
				attr400 = EnumTextMappings.FormatCharacterCategory((CharacterCategory)Enum.ToObject(typeof(CharacterCategory), value), alternate);
				break;
			case 440:
				attr440 = format.GetBoolValue((short)key);
				break;
			case 450:
				attr450 = MeasureConverter.dij((Color)value);
				break;
			case 460:
				if (alternate)
				{
					count--;
				}
				else
				{
					attr460 = EnumTextMappings.FormatHyphenRule((HyphenRule)value);
				}
				break;
			case 470:
				count--;
				break;
			case 500:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr500 = value;
				}
				break;
			case 510:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr510 = value;
				}
				break;
			case 520:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr520 = value;
				}
				break;
			case 521:
			case 522:
			case 523:
				if (!alternate)
				{
					count--;
				}
				else
				{
					_ = (string)value;
				}
				break;
			case 530:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr530 = (string)value;
				}
				break;
			case 540:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr540 = (string)value;
				}
				break;
			case 550:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr550 = (string)value;
				}
				break;
			case 560:
				if (!alternate)
				{
					count--;
				}
				else
				{
					attr560 = (string)value;
				}
				break;
			case 760:
				has760 = true;
				break;
			case 770:
				attr770 = EnumTextMappings.FormatEmphasis((WelriTec.Documents.Emphasis)value, alternate);
				break;
			case 780:
				attr780 = (ShapeState)value;
				break;
			case 10010:
				break;
			case 10012:
			case 10014:
				if (!forRevision && !(source is Paragraph))
				{
					count--;
				}
				break;
			default:
				count--;
				break;
			}
		}
		if (format != null && !string.IsNullOrEmpty(format.CharStyleName))
		{
			WelriTec.Documents.Style style = format.Document.Styles.DocStyleCollection.FindByName(format.CharStyleName);
			if (style != null)
			{
				if (!alternate)
				{
					styleRef = context.ᜀ(style.StyleDocId);
				}
				else
				{
					styleRef = style.StyleId;
				}
				count++;
			}
			else
			{
				styleRef = null;
			}
		}
		else
		{
			styleRef = null;
		}
		if (count == 0 && !writeWhenEmpty)
		{
			return false;
		}
		Utf8RtfWriter writer = context.ᜁ();
		if (writeOuterStart)
		{
			writer.ᜊ(BookmarkStart.b("", 14));
		}
		writer.ᜊ(BookmarkStart.b("", 14));
		if (!forRevision && source is Paragraph)
		{
			if (format.HasInsertRevision)
			{
				string author = alternate ? (context as WordMlWriter).documentContext.Options.NextRevisionId() : context.ᜃ().ToString();
				writer.WriteElementFlag(format.InsertRevision, author, alternate);
			}
			if (format.HasDeleteRevision)
			{
				string author = alternate ? (context as WordMlWriter).documentContext.Options.NextRevisionId() : context.ᜃ().ToString();
				writer.WriteElementFlag(format.DeleteRevision, author, alternate);
			}
		}
		writer.ᜆ(BookmarkStart.b("", 14), styleRef);
		if (!alternate)
		{
			writer.WriteElement(BookmarkStart.b("", 14), new object[]
			{
				BookmarkStart.b("", 14),
				attr230,
				BookmarkStart.b("", 14),
				attr235,
				BookmarkStart.b("", 14),
				attr240,
				BookmarkStart.b("", 14),
				attr270,
				BookmarkStart.b("", 14),
				attr400
			});
		}
		else
		{
			writer.WriteFlagIfTrue(BookmarkStart.b("", 14), has760);
			writer.WriteElement(BookmarkStart.b("", 14), new object[]
			{
				BookmarkStart.b("", 14),
				attr230,
				BookmarkStart.b("", 14),
				attr235,
				BookmarkStart.b("", 14),
				attr240,
				BookmarkStart.b("", 14),
				attr530,
				BookmarkStart.b("", 14),
				attr550,
				BookmarkStart.b("", 14),
				attr540,
				BookmarkStart.b("", 14),
				attr270,
				BookmarkStart.b("", 14),
				attr560,
				BookmarkStart.b("", 14),
				attr400
			});
		}
		writer.WriteValue(BookmarkStart.b("", 14), attr60);
		writer.WriteValue(alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14), attr250);
		writer.WriteValue(BookmarkStart.b("", 14), attr70);
		writer.WriteValue(alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14), attr260);
		writer.WriteValue(BookmarkStart.b("", 14), attr120);
		writer.WriteValue(BookmarkStart.b("", 14), attr110);
		writer.WriteValue(BookmarkStart.b("", 14), attr80);
		writer.WriteValue(BookmarkStart.b("", 14), attr300);
		writer.WriteValue(BookmarkStart.b("", 14), attr90);
		writer.WriteValue(BookmarkStart.b("", 14), attr100);
		writer.WriteValue(BookmarkStart.b("", 14), attr170);
		writer.WriteValue(BookmarkStart.b("", 14), attr180);
		writer.WriteValue(BookmarkStart.b("", 14), attr440);
		writer.WriteValue(BookmarkStart.b("", 14), attr330);
		writer.WriteValue(BookmarkStart.b("", 14), attr130);
		writer.WriteValue(BookmarkStart.b("", 14), attr132);
		if (!alternate)
		{
			writer.WriteValue(BookmarkStart.b("", 14), attr160);
		}
		else
		{
			writer.WriteElement(BookmarkStart.b("", 14), new object[]
			{
				BookmarkStart.b("", 14),
				attr160,
				BookmarkStart.b("", 14),
				attr500,
				BookmarkStart.b("", 14),
				attr510,
				BookmarkStart.b("", 14),
				attr520
			});
		}
		writer.WriteValue(BookmarkStart.b("", 14), attr150);
		writer.WriteValue(BookmarkStart.b("", 14), attr290);
		writer.WriteValue(BookmarkStart.b("", 14), attr220);
		writer.WriteValue(BookmarkStart.b("", 14), attr200);
		writer.WriteValue(BookmarkStart.b("", 14), writer.ScaleValue(attr190, 2f));
		writer.WriteValue(alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14), writer.ScaleValue(attr350, 2f));
		writer.WriteValue(BookmarkStart.b("", 14), attr20);
		writer.WriteElement(BookmarkStart.b("", 14), new object[]
		{
			BookmarkStart.b("", 14),
			attr140,
			BookmarkStart.b("", 14),
			attr450
		});
		writer.ᜆ(BookmarkStart.b("", 14), attr310);
		writer.WriteBorder(BookmarkStart.b("", 14), attr360, alternate);
		writer.VisitNode(attr370);
		writer.WriteElement(BookmarkStart.b("", 14), new object[]
		{
			BookmarkStart.b("", 14),
			spareText1,
			BookmarkStart.b("", 14),
			spareText2
		});
		writer.ᜆ(BookmarkStart.b("", 14), attr210);
		writer.WriteValue(BookmarkStart.b("", 14), attr265);
		writer.WriteValue(BookmarkStart.b("", 14), attr268);
		writer.ᜆ(BookmarkStart.b("", 14), attr770);
		if (!alternate)
		{
			writer.WriteElement(BookmarkStart.b("", 14), new object[]
			{
				BookmarkStart.b("", 14),
				spareText3,
				BookmarkStart.b("", 14),
				attr460
			});
		}
		writer.WriteElement(BookmarkStart.b("", 14), new object[]
		{
			BookmarkStart.b("", 14),
			attr380,
			alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14),
			attr390,
			BookmarkStart.b("", 14),
			attr340
		});
		if (attr780 != null)
		{
			WriteShapeState(writer, attr780, alternate);
		}
		writer.WriteValue(BookmarkStart.b("", 14), attr10);
		if (!alternate)
		{
			writer.WriteValue(BookmarkStart.b("", 14), spareValue1);
			writer.WriteElement(BookmarkStart.b("", 14), new object[]
			{
				BookmarkStart.b("", 14),
				spareValue2,
				BookmarkStart.b("", 14),
				spareValue3
			});
		}
		return true;
	}

	private static void WriteShapeState(Utf8RtfWriter writer, ShapeState state, bool alternate) {
		writer.WriteElement(alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14), new object[]
		{
			BookmarkStart.b("", 14),
			state.getZOrder(),
			BookmarkStart.b("", 14),
			state.getIsHidden(),
			alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14),
			state.getIsGroup(),
			BookmarkStart.b("", 14),
			state.getIsLocked(),
			alternate ? BookmarkStart.b("", 14) : BookmarkStart.b("", 14),
			EnumTextMappings.FormatCombineBrackets(state.getLayout())
		});
	}

#if CHARACTERFORMATWRITER_RESOLVEATTRVALUE_UNUSED // named by nothing; AttrValue is held nowhere
	private static object ResolveAttrValue(object flag, IRunAttrSource source, int index) {
		return AttrValue.pxr((bool)flag).pxr(source, index);
	}
#endif
}
