/*
 * Converts a shape's attribute table to and from lists of binary property records keyed by integer
 * codes. ReadProperties goes through one record list and routes each record by its 64-code block
 * (code & -64) to a per-block reader. That reader stores the value on the shape through
 * SetShapeAttr or a typed shape property. WriteProperties goes through the shape's attributes,
 * routes them the same way, and writes int, string, array or blob records into a primary or a
 * secondary list. Booleans travel packed under the last code of each block: the upper 16 bits mark
 * which flags are present and the lower 16 bits hold their values. Image bytes are registered
 * through the context's Options once per content hash and referenced by the returned id.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class ShapeAttributeDecoder
{
	/// <summary>
	/// Supplies Options, the store that GetBlob queries by blip id on read and RegisterBlip adds
	/// writers to on write; GetBlob returns null when Options is null.
	/// </summary>
	private readonly DocumentContext2 context;

	/// <summary>
	/// Shape currently being decoded or encoded, replaced at the start of each ReadProperties and
	/// WriteProperties call, so one instance handles one shape at a time.
	/// </summary>
	private WelriTec.Fields.Shape.ShapeBase shape;

	/// <summary>
	/// During reads this is the list being decoded, which the 261 branch queries directly for the
	/// 262 record; during writes it receives most records.
	/// </summary>
	private BinarySerializer primaryRecords;

	/// <summary>
	/// Only writes use this list; ReadProperties sets it to null because no reader touches it.
	/// </summary>
	private BinarySerializer secondaryRecords;

	/// <summary>
	/// Start of the per-block flag accumulators used only by WriteProperties. Each holds values in
	/// bits 0–15 and presence marks in bits 16–31, as built by SetFlag, and is emitted once under
	/// its block's last code (127, 191, 255, ...) by WriteFlagsIfAny.
	/// </summary>
	private int protectionFlags;

	private int textFlags;

	private int geoTextFlags;

	private int geometryFlags;

	private int blipFlags;

	/// <summary>
	/// Bits for code 313, which goes into the secondary list's 319 record, while 316–319 accumulate
	/// in blipFlags for the primary list's 319 record.
	/// </summary>
	private int blipSecondaryFlags;

	private int fillFlags;

	/// <summary>
	/// Bits for codes 441 and 442, written as the secondary list's 447 record; 443–447 go to
	/// fillFlags in the primary list.
	/// </summary>
	private int fillSecondaryFlags;

	private int lineFlags;

	/// <summary>
	/// Bits for codes 503 and 504, written as the secondary list's 511 record.
	/// </summary>
	private int lineSecondaryFlags;

	private int shadowFlags;

	private int perspectiveFlags;

	private int extrusionFlags;

	private int extrusionStyleFlags;

	/// <summary>
	/// Seeded with code 831's mask set to true when WriteProperties is told the shape is a
	/// signature line, before any attribute is added.
	/// </summary>
	private int shapeFlags;

	private int calloutFlags;

	private int groupFlags;

	/// <summary>
	/// Bits for codes 944–952 (except 949), written under 959 in the secondary list; 953–959 use
	/// groupFlags in the primary list.
	/// </summary>
	private int groupSecondaryFlags;

	/// <summary>
	/// Holds 1340–1342 and also mask 1 from attribute 4097 for pseudo-inline shapes; written under
	/// 1343 in the secondary list.
	/// </summary>
	private int diagramFlags;

	/// <summary>
	/// Holds 1980–1983 and is written under 1983 in the primary list.
	/// </summary>
	private int extraFlags;

	/// <summary>
	/// Maps a content hash (Guid) to the blip id that Options returned for it. WriteProperties does
	/// not reset this cache, so it spans every shape written through this instance and lets later
	/// non-inline shapes with the same image reuse the id.
	/// </summary>
	private readonly Hashtable blipIdCache = new Hashtable();

	internal ShapeAttributeDecoder(DocumentContext2 context)
	{
		this.context = context;
	}

	/// <summary>
	/// Each record's code is masked with -64, which clears its low six bits to give the block. Code
	/// 453 gives 448 (7×64), and code 1343 gives 1280. Blocks 1344–1600 reach the line reader,
	/// which returns without reading them. Blocks 1664, 1856 and 4096 are skipped. Any other
	/// unlisted block goes to IgnoreProperty, which does nothing. A failing cast in a reader throws
	/// with the earlier records already stored on the shape.
	/// </summary>
	internal void ReadProperties(BinarySerializer records, WelriTec.Fields.Shape.ShapeBase target)
	{
		shape = target;
		primaryRecords = records;
		secondaryRecords = null;
		for (int index = 0; index < records.qbx(); index++)
		{
			Record2 record = (Record2)records.qce(index);
			// -64 is 0xFFFFFFC0 in two's complement, so for non-negative codes this equals (code /
			// 64) * 64.
			int group = record.Code() & -64;
			switch (group)
			{
				case 0:
					ReadTransformProperty(record);
					break;
				case 64:
					ReadProtectionProperty(record);
					break;
				case 128:
					ReadTextProperty(record);
					break;
				case 192:
					ReadGeoTextProperty(record);
					break;
				case 256:
					ReadBlipProperty(record);
					break;
				case 320:
					ReadGeometryProperty(record);
					break;
				case 384:
					ReadFillProperty(record);
					break;
				case 448:
				case 1344:
				case 1408:
				case 1472:
				case 1536:
				case 1600:
					ReadLineProperty(record, group);
					break;
				case 512:
					ReadShadowProperty(record);
					break;
				case 576:
					ReadPerspectiveProperty(record);
					break;
				case 640:
					Read3DObjectProperty(record);
					break;
				case 704:
					Read3DStyleProperty(record);
					break;
				case 768:
					ReadShapeProperty(record);
					break;
				case 832:
					ReadCalloutProperty(record);
					break;
				case 896:
					ReadGroupShapeProperty(record);
					break;
				case 1024:
					ReadGroup1024Property(record);
					break;
				case 1280:
					ReadDiagramProperty(record);
					break;
				case 1664:
				case 1856:
				case 4096:
					break;
				case 1728:
					ReadGroup1728Property(record);
					break;
				case 1792:
					ReadGroup1792Property(record);
					break;
				case 1920:
					ReadGroup1920Property(record);
					break;
				case 1984:
					ReadGroup1984Property(record);
					break;
				default:
					IgnoreProperty(record.Code());
					break;
			}
		}
		// Runs after the loop, so a 1983 flag record that already set 1980 takes precedence
		// wherever it sat in the list; only otherwise does a signature line get 1980 = true.
		if (shape.IsSignatureLine && !shape.ShapePr.HasKey(1980))
		{
			shape.SetShapeAttr(1980, true);
		}
		// Called once with the finished attribute table; calling it inside the loop would hand
		// spr1793.ApplyGeometry a partial set of attributes.
		spr1793.ApplyGeometry(shape.ShapePr);
	}

	/// <summary>
	/// Only code 4 in block 0 is kept, as the record's Priority() int; other codes in the block are
	/// dropped.
	/// </summary>
	private void ReadTransformProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		if (code == 4)
		{
			shape.SetShapeAttr(code, value);
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Code 127 carries one packed int that is unpacked into booleans for all nine codes 119–127.
	/// Each code is set only if its presence bit is in the upper half, so absent flags keep their
	/// current attribute value.
	/// </summary>
	private void ReadProtectionProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		if (code == 127)
		{
			for (int flagCode = 119; flagCode <= 127; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Enum-typed codes are stored boxed as their enum, not as int. The writers unbox with the same
	/// enum type, for example (TextWrapMode)value, and unboxing a boxed int as an enum throws
	/// InvalidCastException. Code 128 is skipped here.
	/// </summary>
	private void ReadTextProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 128:
				return;
			case 129:
			case 130:
			case 131:
			case 132:
			case 134:
			case 138:
			case 139:
			case 140:
			case 141:
				shape.SetShapeAttr(code, value);
				return;
			case 133:
				shape.SetShapeAttr(code, (TextWrapMode)value);
				return;
			case 135:
				shape.SetShapeAttr(code, (AnchorAlignment)value);
				return;
			case 136:
				shape.SetShapeAttr(code, (WelriTec.Fields.Shape.LayoutFlow)value);
				return;
			case 137:
				shape.SetShapeAttr(code, (spr4490)value);
				return;
		}
		// Flag record 191 unpacks into 187, 188, 190 and 191; 189 is not among them.
		if (code == 191)
		{
			ApplyFlag(shape, 187, value);
			ApplyFlag(shape, 188, value);
			ApplyFlag(shape, 190, value);
			ApplyFlag(shape, 191, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadGeoTextProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 192:
			case 193:
			case 197:
				// String-valued codes need the record to be a BinaryRecord; any other record type
				// with these codes makes the cast throw.
				shape.SetShapeAttr(code, ((BinaryRecord)record).__n5feceb66ffc86f38d952786c());
				return;
			case 194:
				shape.SetShapeAttr(code, (FormatValue)value);
				return;
			case 195:
			case 196:
				shape.SetShapeAttr(code, value);
				return;
		}
		// Code 255 fills all sixteen codes 240–255, one for each possible mask bit in the low
		// half.
		if (code == 255)
		{
			for (int flagCode = 240; flagCode <= 255; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadBlipProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 256:
			case 257:
			case 258:
			case 259:
			case 264:
			case 265:
			case 266:
			case 268:
			case 269:
			case 270:
			case 282:
			case 283:
			case 285:
				shape.SetShapeAttr(code, value);
				return;
			case 260:
			{
				// The value is a blip id looked up in Options. When no writer is found, the bytes
				// come from Utilities.ReadResourceBytes instead. They are stored as attribute
				// 4102, which WriteImageProperty turns back into a 260 record. The shape must be a
				// ShapeObject, or the cast throws.
				BinaryObjectBase blob = GetBlob(value);
				byte[] imageBytes = blob != null ? blob.jvm() : Utilities.ReadResourceBytes();
				WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)shape;
				shapeObject.__n5feceb66ffc86f38d952786c(4102, imageBytes);
				return;
			}
			case 261:
			{
				// How the 261 path string is stored depends on the flags of code 262, fetched
				// straight from primaryRecords, so the order of 261 and 262 in the list does not
				// matter. A missing 262 counts as 0. With bit 8 clear the path becomes 4103. With
				// bit 8 set it becomes 4104 if IsLinkedPath accepts it, else 897. Example: flags
				// 14 contain 8, so an accepted path is stored as 4104.
				string path = ((BinaryRecord)record).__n5feceb66ffc86f38d952786c();
				IntPairRecord flagsRecord = (IntPairRecord)primaryRecords.qby(262);
				spr7050 flags = (spr7050)(flagsRecord != null ? flagsRecord.Priority() : 0);
				int attribute;
				if ((flags & (spr7050)8) == 0)
				{
					attribute = 4103;
				}
				else if (!IsLinkedPath(path))
				{
					attribute = 897;
				}
				else
				{
					attribute = 4104;
				}
				shape.SetShapeAttr(attribute, path);
				return;
			}
			case 263:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
			// 262 was already consumed by the 261 branch; these codes are dropped, and 271–281
			// below are dropped too, through IgnoreProperty.
			case 262:
			case 267:
			case 284:
			case 286:
			case 287:
				return;
			case 271:
			case 272:
			case 273:
			case 274:
			case 275:
			case 276:
			case 277:
			case 278:
			case 279:
			case 280:
			case 281:
				IgnoreProperty(code);
				return;
		}
		// Unpacks 316–319 and also 313. On write, 313 goes to the secondary list and the rest to
		// the primary list, both under 319.
		if (code == 319)
		{
			ApplyFlag(shape, 316, value);
			ApplyFlag(shape, 317, value);
			ApplyFlag(shape, 318, value);
			ApplyFlag(shape, 319, value);
			ApplyFlag(shape, 313, value);
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Returns true as soon as any of PathUtil's rzv, rzx or rzu accepts the path, checked in that
	/// order.
	/// </summary>
	private static bool IsLinkedPath(string path)
	{
		if (PathUtil.rzv(path))
		{
			return true;
		}
		if (PathUtil.rzx(path))
		{
			return true;
		}
		return PathUtil.rzu(path);
	}

	private void ReadGeometryProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			// Group shapes skip 320–323 entirely here, and skip 4125–4128 on write.
			case 320:
				if (!shape.IsGroup)
				{
					shape.CoordOriginX = value;
				}
				return;
			case 321:
				if (!shape.IsGroup)
				{
					shape.CoordOriginY = value;
				}
				return;
			// Code 322 is stored relative to the origin already read from 320: origin 100 and 322
			// = 600 pass 500 to wp. WriteImageProperty reverses this for 4127 by adding
			// CoordOriginX back. The subtraction uses the origin held at this moment, so it
			// depends on 320 appearing earlier in the list.
			case 322:
				if (!shape.IsGroup)
				{
					shape.wp(value - shape.CoordOriginX);
				}
				return;
			// Same relation for the vertical pair: 323 minus the origin read from 321.
			case 323:
				if (!shape.IsGroup)
				{
					shape.wq(value - shape.CoordOriginY);
				}
				return;
			case 324:
				shape.SetShapeAttr(code, (GeometryKind)value);
				return;
			// 325 and 337 both decode through the PathPoint2[] accessor drk. A null array leaves
			// any existing attribute untouched instead of clearing it.
			case 325:
			case 337:
			{
				PathPoint2[] points = ((ComplexPropertyRecord)record).drk();
				if (points != null)
				{
					shape.SetShapeAttr(code, points);
				}
				return;
			}
			case 326:
			{
				PathSegment[] segments = ((ComplexPropertyRecord)record).dro();
				if (segments != null)
				{
					shape.SetShapeAttr(code, segments);
				}
				return;
			}
			case 327:
			case 328:
			case 329:
			case 330:
			case 331:
			case 332:
			case 333:
			case 334:
			case 335:
			case 336:
			case 339:
			case 340:
				shape.SetShapeAttr(code, value);
				return;
			case 338:
			{
				int[] directions = ((ComplexPropertyRecord)record).drp();
				if (directions != null)
				{
					shape.SetShapeAttr(code, directions);
				}
				return;
			}
			case 341:
			{
				FormulaState[] handles = ((ComplexPropertyRecord)record).drl();
				if (handles != null)
				{
					shape.SetShapeAttr(code, handles);
				}
				return;
			}
			case 342:
			{
				BorderSpec2[] guides = ((ComplexPropertyRecord)record).drh();
				if (guides != null)
				{
					shape.SetShapeAttr(code, guides);
				}
				return;
			}
			case 343:
			{
				TextBoxRect[] rectangles = ((ComplexPropertyRecord)record).drm();
				if (rectangles != null)
				{
					shape.SetShapeAttr(code, rectangles);
				}
				return;
			}
			case 344:
				shape.SetShapeAttr(code, (spr2208)value);
				return;
			case 377:
				return;
		}
		// Code 383 unpacks 378–383, the same six codes that WriteGeometryProperty packs into
		// geometryFlags.
		if (code == 383)
		{
			for (int flagCode = 378; flagCode <= 383; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadFillProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 384:
				// Enum values are boxed as their enum so that WriteFillProperty's
				// (EnumOptionValue) unbox succeeds.
				shape.SetShapeAttr(code, (EnumOptionValue)value);
				return;
			case 385:
			case 387:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
			case 386:
			case 388:
			case 389:
			case 392:
			case 393:
			case 394:
			case 395:
			case 396:
			case 397:
			case 398:
			case 399:
			case 400:
			case 401:
			case 402:
			case 403:
			case 404:
			case 408:
			case 409:
			case 410:
			case 411:
			case 414:
			case 415:
			case 416:
			case 418:
			case 419:
			case 420:
			case 421:
			case 422:
			case 423:
				shape.SetShapeAttr(code, value);
				return;
			case 390:
			{
				// When the blob exists, its bytes go to 4111 and its jvn() value to 4122. On
				// write, 4122 is read back as the ObjectKind for re-registering 4111. A missing
				// blob stores neither.
				BinaryObjectBase blob = GetBlob(value);
				if (blob != null)
				{
					shape.SetShapeAttr(4111, blob.jvm());
					shape.SetShapeAttr(4122, blob.jvn());
				}
				return;
			}
			case 391:
				// The string is stored under 391 itself, and WriteFillProperty writes it back as a
				// named value.
				shape.SetShapeAttr(391, ((BinaryRecord)record).__n5feceb66ffc86f38d952786c());
				return;
			case 405:
				shape.SetShapeAttr(code, (LineStyleValue)value);
				return;
			// These codes are dropped on read; 442 still arrives as a boolean through the packed
			// 447 record.
			case 406:
			case 417:
			case 442:
				return;
			case 407:
			{
				BorderStyle2[] colors = ((ComplexPropertyRecord)record).dri();
				if (colors != null)
				{
					shape.SetShapeAttr(code, colors);
				}
				return;
			}
			case 412:
				shape.SetShapeAttr(code, (BoolOptionValue)value);
				return;
			// Unpacks 443–447 into the primary set and 441–442 into the secondary set;
			// WriteFillProperty splits them the same way under code 447.
			case 447:
				ApplyFlag(shape, 443, value);
				ApplyFlag(shape, 444, value);
				ApplyFlag(shape, 445, value);
				ApplyFlag(shape, 446, value);
				ApplyFlag(shape, 447, value);
				ApplyFlag(shape, 441, value);
				ApplyFlag(shape, 442, value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void ReadLineProperty(Record2 record, int group)
	{
		// ReadProperties routes blocks 448 and 1344–1600 here, but only block 448 is decoded; the
		// rest return without effect.
		if (group != 448)
		{
			return;
		}
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 448:
			case 450:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
			case 449:
			case 451:
			case 455:
			case 456:
			case 457:
			case 459:
			case 460:
			case 473:
			case 474:
			case 475:
			case 476:
			case 477:
			case 478:
			case 479:
			case 481:
			case 482:
				shape.SetShapeAttr(code, value);
				return;
			case 452:
				shape.SetShapeAttr(code, (ShapeRotationInfo)value);
				return;
			case 453:
			{
				// Same pattern as fill code 390: the bytes go to 4110 and the kind to 4121, and
				// these are re-registered on write as code 453.
				BinaryObjectBase blob = GetBlob(value);
				if (blob != null)
				{
					shape.SetShapeAttr(4110, blob.jvm());
					shape.SetShapeAttr(4121, blob.jvn());
				}
				return;
			}
			case 454:
				shape.SetShapeAttr(code, ((BinaryRecord)record).__n5feceb66ffc86f38d952786c());
				return;
			case 458:
				shape.SetShapeAttr(code, (LineStyleValue)value);
				return;
			case 461:
				shape.SetShapeAttr(code, (WelriTec.Documents.ShapeLineStyle)value);
				return;
			case 462:
				shape.SetShapeAttr(code, (WelriTec.LineDashing)value);
				return;
			case 463:
			case 480:
			case 504:
			case 505:
				return;
			case 464:
			case 465:
				shape.SetShapeAttr(code, (BorderKind)value);
				return;
			case 466:
			case 468:
				shape.SetShapeAttr(code, (BorderMode)value);
				return;
			case 467:
			case 469:
				shape.SetShapeAttr(code, (ShapeEffectInfo)value);
				return;
			case 470:
				shape.SetShapeAttr(code, (BorderStyle3)value);
				return;
			case 471:
				shape.SetShapeAttr(code, (ColorMode)value);
				return;
			// Unpacks 505–511 plus 503–504; WriteLineProperty sends 503–504 to the secondary
			// list's 511 record.
			case 511:
				ApplyFlag(shape, 505, value);
				ApplyFlag(shape, 506, value);
				ApplyFlag(shape, 507, value);
				ApplyFlag(shape, 508, value);
				ApplyFlag(shape, 509, value);
				ApplyFlag(shape, 510, value);
				ApplyFlag(shape, 511, value);
				ApplyFlag(shape, 503, value);
				ApplyFlag(shape, 504, value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void ReadShadowProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 512:
				shape.SetShapeAttr(code, (spr13624)value);
				return;
			case 513:
			case 514:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
			case 515:
			case 516:
			case 517:
			case 518:
			case 519:
			case 520:
			case 521:
			case 522:
			case 523:
			case 524:
			case 525:
			case 526:
			case 527:
			case 528:
			case 529:
			case 530:
			case 531:
			case 532:
			case 534:
			case 535:
			case 536:
			case 538:
			case 539:
				shape.SetShapeAttr(code, value);
				return;
			// Dropped on read, and WriteShadowProperty has no branch for them either.
			case 533:
			case 537:
			case 540:
				return;
		}
		// Only 574 and 575 are packed under 575.
		if (code == 575)
		{
			ApplyFlag(shape, 574, value);
			ApplyFlag(shape, 575, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadPerspectiveProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		if (code == 576)
		{
			shape.SetShapeAttr(code, (spr10783)value);
			return;
		}
		// Covers every code 577–587 as a plain int; 576 is handled first because it needs its enum
		// type.
		if (code >= 577 && code <= 587)
		{
			shape.SetShapeAttr(code, value);
			return;
		}
		if (code == 639)
		{
			ApplyFlag(shape, 639, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void Read3DObjectProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 640:
			case 641:
			case 642:
			case 643:
			case 644:
			case 645:
			case 648:
			case 649:
			case 650:
			case 651:
			case 653:
				shape.SetShapeAttr(code, value);
				return;
			case 646:
				shape.SetShapeAttr(code, (ReferenceKind)value);
				return;
			case 647:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
			// Code 652 is dropped; WriteFillProperty-style secondary codes 649–651 and 653 are
			// still read here as ints.
			case 652:
				return;
		}
		if (code == 703)
		{
			ApplyFlag(shape, 700, value);
			ApplyFlag(shape, 701, value);
			ApplyFlag(shape, 702, value);
			ApplyFlag(shape, 703, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void Read3DStyleProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		// 713 lies inside 704–730 and must be tested first to keep its ItemKind4 type. Swapping
		// the checks would store a boxed int that Write3DStyleProperty's (ItemKind4) unbox
		// rejects.
		if (code == 713)
		{
			shape.SetShapeAttr(code, (ItemKind4)value);
			return;
		}
		if (code >= 704 && code <= 730)
		{
			shape.SetShapeAttr(code, value);
			return;
		}
		// Unpacks the five codes 763–767.
		if (code == 767)
		{
			for (int flagCode = 763; flagCode <= 767; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadShapeProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 769:
				return;
			case 770:
			case 775:
			case 776:
				IgnoreProperty(code);
				return;
			case 771:
				shape.SetShapeAttr(code, (ColorAttribute)value);
				return;
			case 772:
			case 773:
			case 774:
				shape.SetShapeAttr(code, (FillAttribute)value);
				return;
			case 777:
				shape.SetShapeAttr(code, (ShapeGeometryInfo)value);
				return;
			case 778:
				shape.SetShapeAttr(code, (ShapeLayoutInfo)value);
				return;
			case 779:
				shape.SetShapeAttr(code, value);
				return;
			case 780:
				// The record must be a MarkerRecord; its bytes are written back as a MarkerRecord
				// with code 780.
				shape.SetShapeAttr(code, ((MarkerRecord)record).__n5feceb66ffc86f38d952786c());
				return;
		}
		// Only 826, 827, 828 and 830 are unpacked; 829 and 831 are not.
		if (code == 831)
		{
			ApplyFlag(shape, 826, value);
			ApplyFlag(shape, 827, value);
			ApplyFlag(shape, 828, value);
			ApplyFlag(shape, 830, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadCalloutProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 832:
				shape.SetShapeAttr(code, (FontStyle2)value);
				return;
			case 833:
			case 836:
			case 837:
				shape.SetShapeAttr(code, value);
				return;
			case 834:
				shape.SetShapeAttr(code, (ParagraphStyle2)value);
				return;
			case 835:
				shape.SetShapeAttr(code, (TableStyle2)value);
				return;
		}
		// Unpacks the seven codes 889–895.
		if (code == 895)
		{
			for (int flagCode = 889; flagCode <= 895; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadGroupShapeProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 896:
			case 897:
			case 909:
			case 910:
			case 919:
			case 922:
				shape.SetShapeAttr(code, ((BinaryRecord)record).__n5feceb66ffc86f38d952786c());
				return;
			case 898:
			{
				// The hyperlink record's rep() and rem() parts are combined by PathUtil.rzt into
				// HRef. Target is assigned only when req() is non-empty, so an empty value leaves
				// any existing Target in place.
				HyperlinkRecord hyperlink = (HyperlinkRecord)record;
				shape.HRef = PathUtil.rzt(hyperlink.rep(), hyperlink.rem());
				if (Utilities.IsNonEmptyString(hyperlink.req()))
				{
					shape.Target = hyperlink.req();
				}
				return;
			}
			case 899:
			{
				PathPoint2[] wrapPolygon = ((ComplexPropertyRecord)record).drk();
				if (wrapPolygon != null)
				{
					shape.SetShapeAttr(code, wrapPolygon);
				}
				return;
			}
			case 900:
			case 901:
			case 902:
			case 903:
			case 917:
			case 920:
				shape.SetShapeAttr(code, value);
				return;
			case 904:
			case 918:
			case 927:
			case 928:
			case 933:
			case 937:
			case 938:
				return;
			case 905:
			case 906:
			case 907:
			case 908:
			case 921:
			case 929:
			case 930:
			case 931:
			case 932:
			case 934:
			case 935:
			case 936:
				IgnoreProperty(code);
				return;
			case 911:
				// Codes 911–914 set typed shape properties instead of raw attributes.
				shape.HorizontalAlignment = (WelriTec.ShapeHorizontalAlignment)value;
				return;
			case 912:
				shape.HorizontalOrigin = (WelriTec.Documents.HorizontalOrigin)value;
				return;
			case 913:
				shape.VerticalAlignment = (WelriTec.ShapeVerticalAlignment)value;
				return;
			case 914:
				shape.VerticalOrigin = (WelriTec.Documents.VerticalOrigin)value;
				return;
			case 915:
				// Stored as float; WriteGroupShapeProperty rounds it back to an int.
				shape.SetShapeAttr(code, (float)value);
				return;
			case 916:
				// Only 1 (Center) and 2 (Right) are stored; any other value, including 0, leaves
				// the attribute unset, matching the writer, which emits nothing for other
				// alignments.
				if (value == 1)
				{
					shape.SetShapeAttr(code, WelriTec.ShapeHorizontalAlignment.Center);
				}
				else if (value == 2)
				{
					shape.SetShapeAttr(code, WelriTec.ShapeHorizontalAlignment.Right);
				}
				return;
			case 923:
			case 924:
			case 925:
			case 926:
				shape.SetShapeAttr(code, ColorPalette3.FromPackedArgb(value));
				return;
		}
		// One packed int covers 953–959 and 944–952 except 949. Writing splits them: 953–959 go to
		// the primary list and the rest to the secondary list, each under 959.
		if (code == 959)
		{
			for (int flagCode = 953; flagCode <= 959; flagCode++)
			{
				ApplyFlag(shape, flagCode, value);
			}
			ApplyFlag(shape, 944, value);
			ApplyFlag(shape, 945, value);
			ApplyFlag(shape, 946, value);
			ApplyFlag(shape, 947, value);
			ApplyFlag(shape, 948, value);
			ApplyFlag(shape, 950, value);
			ApplyFlag(shape, 951, value);
			ApplyFlag(shape, 952, value);
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Only 1087 is kept in this block.
	/// </summary>
	private void ReadGroup1024Property(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		if (code == 1087)
		{
			shape.SetShapeAttr(code, value);
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadDiagramProperty(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 1280:
				// NameToken -1 is never written back by WriteDiagramProperty, so a stored -1 does
				// not survive a round trip.
				shape.SetShapeAttr(code, (NameToken)value);
				return;
			case 1281:
			case 1285:
			case 1286:
			case 1287:
			case 1289:
				shape.SetShapeAttr(code, value);
				return;
			case 1282:
			case 1283:
				IgnoreProperty(code);
				return;
			case 1284:
			{
				CellEntry[] entries = ((ComplexPropertyRecord)record).drj();
				if (entries != null)
				{
					shape.SetShapeAttr(code, entries);
				}
				return;
			}
			case 1288:
			{
				int[] values = ((ComplexPropertyRecord)record).drp();
				if (values != null)
				{
					shape.SetShapeAttr(code, values);
				}
				return;
			}
		}
		if (code == 1343)
		{
			ApplyFlag(shape, 1340, value);
			ApplyFlag(shape, 1341, value);
			ApplyFlag(shape, 1342, value);
			// Bit 0 of the raw value switches the wrap style to Inline whether or not any presence
			// bit is set. For pseudo-inline shapes, WriteImageProperty passes mask 1 into
			// diagramFlags, which is written under this code.
			if ((value & 1) != 0)
			{
				shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadGroup1728Property(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		// 1728 is skipped; only 1791 is stored, as an int.
		if (code == 1728)
		{
			return;
		}
		if (code != 1791)
		{
			IgnoreProperty(code);
			return;
		}
		shape.SetShapeAttr(code, value);
	}

	private void ReadGroup1792Property(Record2 record)
	{
		int code = record.Code();
		if (code == 1792)
		{
			shape.SetShapeAttr(code, ((ExtendedRecord)record).__n5feceb66ffc86f38d952786c());
			return;
		}
		if (code == 1855)
		{
			// 1855 is stored only when bit 524288 is present, as the bool of bit 8.
			// WriteGroup1792Property always writes 589825, which includes 524288, and adds 8 for
			// ink annotations.
			ShapeFlags flags = (ShapeFlags)record.Priority();
			if ((flags & (ShapeFlags)524288) != 0)
			{
				shape.SetShapeAttr(1855, (flags & (ShapeFlags)8) != 0);
			}
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadGroup1920Property(Record2 record)
	{
		int code = record.Code();
		if (code >= 1921 && code <= 1928)
		{
			shape.SetShapeAttr(code, ((BinaryRecord)record).__n5feceb66ffc86f38d952786c());
			return;
		}
		if (code == 1983)
		{
			// Unpacks 1981, 1980, 1982 and 1983; ReadProperties' signature-line check afterwards
			// sees whatever 1980 received here.
			ApplyFlag(shape, 1981, record.Priority());
			ApplyFlag(shape, 1980, record.Priority());
			ApplyFlag(shape, 1982, record.Priority());
			ApplyFlag(shape, 1983, record.Priority());
			return;
		}
		IgnoreProperty(code);
	}

	private void ReadGroup1984Property(Record2 record)
	{
		int value = record.Priority();
		int code = record.Code();
		switch (code)
		{
			case 1984:
			case 1985:
			case 1986:
			case 1987:
				// Stored as float; WriteGroup1984Property truncates back with an (int) cast, so
				// 12.7 would be written as 12.
				shape.SetShapeAttr(code, (float)value);
				return;
			case 1988:
			case 1989:
				shape.SetShapeAttr(code, value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	/// <summary>
	/// Sink for codes with no mapping in either direction; it has no effect, so such records and
	/// attributes are dropped silently.
	/// </summary>
	private void IgnoreProperty(int code)
	{
	}

	/// <summary>
	/// Gets the code's bit mask from FlagMapper and checks for the mask shifted into the upper
	/// half. If that presence bit is set, it stores whether the same bit is set in the lower half.
	/// With mask 4: 0x00040004 stores true, 0x00040000 stores false, and 0x00000004 stores nothing.
	/// </summary>
	private static void ApplyFlag(WelriTec.Fields.Shape.ShapeBase target, int code, int flags)
	{
		int mask = FlagMapper.GetFlagsForCode(code);
		if ((flags & (mask << 16)) != 0)
		{
			target.SetShapeAttr(code, (flags & mask) != 0);
		}
	}

	/// <summary>
	/// Encodes the shape's attributes into the two record lists. Direct values are written as they
	/// are met. Booleans are gathered in the flag fields and written after the loop. A custom shape
	/// lacking vertices then gets an empty vertex record.
	/// </summary>
	internal void WriteProperties(WelriTec.Fields.Shape.ShapeBase source, BinarySerializer primary, BinarySerializer secondary, bool isSignatureLine)
	{
		shape = source;
		primaryRecords = primary;
		secondaryRecords = secondary;
		// The accumulators are fields, so each must be reset here; otherwise one shape's booleans
		// would carry into the next shape's flag records.
		protectionFlags = 0;
		textFlags = 0;
		geoTextFlags = 0;
		geometryFlags = 0;
		blipFlags = 0;
		blipSecondaryFlags = 0;
		fillFlags = 0;
		fillSecondaryFlags = 0;
		lineFlags = 0;
		lineSecondaryFlags = 0;
		shadowFlags = 0;
		perspectiveFlags = 0;
		extrusionFlags = 0;
		extrusionStyleFlags = 0;
		shapeFlags = 0;
		calloutFlags = 0;
		groupFlags = 0;
		groupSecondaryFlags = 0;
		diagramFlags = 0;
		extraFlags = 0;
		if (isSignatureLine)
		{
			shapeFlags = SetFlag(shapeFlags, FlagMapper.GetFlagsForCode(831), true);
		}
		ShapeProperties properties = source.ShapePr;
		// Attributes are visited in table order, with jdy giving the code and jdz the boxed value
		// at each index.
		for (int index = 0; index < properties.Count; index++)
		{
			int code = properties.jdy(index);
			object value = properties.jdz(index);
			switch (code & -64)
			{
				case 0:
					WriteTransformProperty(code, value);
					break;
				case 64:
					WriteProtectionProperty(code, value);
					break;
				case 128:
					WriteTextProperty(code, value);
					break;
				case 192:
					WriteGeoTextProperty(code, value);
					break;
				case 256:
					WriteBlipProperty(code, value);
					break;
				case 320:
					WriteGeometryProperty(code, value);
					break;
				case 384:
					WriteFillProperty(code, value);
					break;
				case 448:
					WriteLineProperty(code, value);
					break;
				case 512:
					WriteShadowProperty(code, value);
					break;
				case 576:
					WritePerspectiveProperty(code, value);
					break;
				case 640:
					Write3DObjectProperty(code, value);
					break;
				case 704:
					Write3DStyleProperty(code, value);
					break;
				case 768:
					WriteShapeProperty(code, value);
					break;
				case 832:
					WriteCalloutProperty(code, value);
					break;
				case 896:
					WriteGroupShapeProperty(code, value);
					break;
				case 1024:
					WriteGroup1024Property(code, value);
					break;
				case 1280:
					WriteDiagramProperty(code, value);
					break;
				case 1728:
					WriteGroup1728Property(code, value);
					break;
				case 1792:
					WriteGroup1792Property(code, value);
					break;
				case 1920:
					WriteGroup1920Property(code, value);
					break;
				case 1984:
					WriteGroup1984Property(code, value);
					break;
				// The 4096 block holds attributes with no record code of their own, such as image
				// bytes, link names, borders and coordinates; WriteImageProperty maps them onto
				// real codes.
				case 4096:
					WriteImageProperty(code, value);
					break;
				default:
					IgnoreProperty(code);
					break;
			}
		}
		// Written after the loop, so each flag code appears at most once per list and combines
		// every boolean of its block. Codes 319, 447, 511 and 959 can appear in both lists with
		// different bits.
		WriteFlagsIfAny(primary, 127, protectionFlags);
		WriteFlagsIfAny(primary, 191, textFlags);
		WriteFlagsIfAny(primary, 255, geoTextFlags);
		WriteFlagsIfAny(primary, 383, geometryFlags);
		WriteFlagsIfAny(primary, 319, blipFlags);
		WriteFlagsIfAny(secondary, 319, blipSecondaryFlags);
		WriteFlagsIfAny(primary, 447, fillFlags);
		WriteFlagsIfAny(secondary, 447, fillSecondaryFlags);
		WriteFlagsIfAny(primary, 511, lineFlags);
		WriteFlagsIfAny(secondary, 511, lineSecondaryFlags);
		WriteFlagsIfAny(primary, 575, shadowFlags);
		WriteFlagsIfAny(primary, 639, perspectiveFlags);
		WriteFlagsIfAny(primary, 703, extrusionFlags);
		WriteFlagsIfAny(primary, 767, extrusionStyleFlags);
		WriteFlagsIfAny(primary, 831, shapeFlags);
		WriteFlagsIfAny(primary, 895, calloutFlags);
		WriteFlagsIfAny(primary, 959, groupFlags);
		WriteFlagsIfAny(secondary, 959, groupSecondaryFlags);
		WriteFlagsIfAny(secondary, 1343, diagramFlags);
		WriteFlagsIfAny(primary, 1983, extraFlags);
		EnsureCustomShapeVertices(source, primary);
	}

	/// <summary>
	/// Guarantees that a CustomShape without a 325 attribute still gets a 325 record, holding an
	/// empty PathPoint2 array.
	/// </summary>
	private static void EnsureCustomShapeVertices(WelriTec.Fields.Shape.ShapeBase target, BinarySerializer records)
	{
		if (target.ShapeType != WelriTec.Documents.ShapeType.CustomShape)
		{
			return;
		}
		if (target.ShapePr.HasKey(325))
		{
			return;
		}
		ComplexPropertyRecord vertices = new ComplexPropertyRecord(325, new PathPoint2[0]);
		records.WriteRecord(vertices);
	}

	private void WriteTransformProperty(int code, object value)
	{
		if (code == 4)
		{
			primaryRecords.WriteIntPair(code, (int)value);
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Every code 119–127 is treated as a bool; a non-bool value throws on unboxing.
	/// </summary>
	private void WriteProtectionProperty(int code, object value)
	{
		if (code >= 119 && code <= 127)
		{
			protectionFlags = SetFlag(protectionFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
			return;
		}
		IgnoreProperty(code);
	}

	/// <summary>
	/// Each cast must match the type the reader boxed. An int-typed code holding an enum, or the
	/// reverse, throws InvalidCastException.
	/// </summary>
	private void WriteTextProperty(int code, object value)
	{
		switch (code)
		{
			case 128:
			case 129:
			case 130:
			case 131:
			case 132:
			case 134:
			case 138:
			case 139:
			case 140:
			case 141:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 133:
				primaryRecords.WriteIntPair(code, (int)(TextWrapMode)value);
				return;
			case 135:
				primaryRecords.WriteIntPair(code, (int)(AnchorAlignment)value);
				return;
			case 136:
				primaryRecords.WriteIntPair(code, (int)(WelriTec.Fields.Shape.LayoutFlow)value);
				return;
			case 137:
				primaryRecords.WriteIntPair(code, (int)(spr4490)value);
				return;
			case 187:
			case 188:
			case 190:
			case 191:
				textFlags = SetFlag(textFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteGeoTextProperty(int code, object value)
	{
		switch (code)
		{
			case 192:
			case 193:
			case 197:
				primaryRecords.WriteNamedValue(code, (string)value);
				return;
			case 194:
				primaryRecords.WriteIntPair(code, (int)(FormatValue)value);
				return;
			case 195:
			case 196:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
		}
		if (code >= 240 && code <= 255)
		{
			geoTextFlags = SetFlag(geoTextFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void WriteBlipProperty(int code, object value)
	{
		switch (code)
		{
			case 256:
			case 257:
			case 258:
			case 259:
			case 264:
			case 265:
			case 266:
			case 267:
			case 268:
			case 269:
			case 270:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			// No records are written for 260 and 261 here; the value is stored back on the shape,
			// and the actual 260/261 records come from attributes 4102, 4103 and 4104 in
			// WriteImageProperty.
			case 260:
			case 261:
				shape.SetShapeAttr(code, value);
				return;
			case 263:
				primaryRecords.WriteIntPair(code, ColorPalette3.ToPackedArgb((Color)value));
				return;
			case 282:
			case 283:
			case 285:
				// These three codes go to the secondary list, although the reader accepts them
				// from whatever list it is given.
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 313:
				blipSecondaryFlags = SetFlag(blipSecondaryFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			case 316:
			case 317:
			case 318:
			case 319:
				blipFlags = SetFlag(blipFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteGeometryProperty(int code, object value)
	{
		switch (code)
		{
			// Writing vertices first writes geometry kind 324 with value 4. A 324 attribute on its
			// own falls to IgnoreProperty, so this is the only 324 record produced.
			case 325:
			{
				primaryRecords.WriteIntPair(324, 4);
				ComplexPropertyRecord vertices = new ComplexPropertyRecord(code, (PathPoint2[])value);
				primaryRecords.WriteRecord(vertices);
				return;
			}
			case 326:
			{
				ComplexPropertyRecord segments = new ComplexPropertyRecord(code, (PathSegment[])value);
				primaryRecords.WriteRecord(segments);
				return;
			}
			case 327:
			case 328:
			case 329:
			case 330:
			case 331:
			case 332:
			case 333:
			case 334:
			case 335:
			case 336:
			case 339:
			case 340:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 337:
			{
				ComplexPropertyRecord sites = new ComplexPropertyRecord(code, (PathPoint2[])value);
				primaryRecords.WriteRecord(sites);
				return;
			}
			case 338:
			{
				ComplexPropertyRecord directions = new ComplexPropertyRecord(code, (int[])value);
				primaryRecords.WriteRecord(directions);
				return;
			}
			case 341:
			{
				ComplexPropertyRecord handles = new ComplexPropertyRecord(code, (FormulaState[])value);
				primaryRecords.WriteRecord(handles);
				return;
			}
			case 342:
			{
				ComplexPropertyRecord guides = new ComplexPropertyRecord(code, (BorderSpec2[])value);
				primaryRecords.WriteRecord(guides);
				return;
			}
			case 343:
			{
				ComplexPropertyRecord rectangles = new ComplexPropertyRecord(code, (TextBoxRect[])value);
				primaryRecords.WriteRecord(rectangles);
				return;
			}
			case 344:
				primaryRecords.WriteIntPair(code, (int)(spr2208)value);
				return;
			case 378:
			case 379:
			case 380:
			case 381:
			case 382:
			case 383:
				geometryFlags = SetFlag(geometryFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteFillProperty(int code, object value)
	{
		switch (code)
		{
			case 384:
				primaryRecords.WriteIntPair(code, (int)(EnumOptionValue)value);
				return;
			case 385:
			case 387:
				primaryRecords.WriteIntPair(code, ColorPalette3.ToPackedArgb((Color)value));
				return;
			case 386:
			case 388:
			case 389:
			case 392:
			case 393:
			case 394:
			case 395:
			case 396:
			case 397:
			case 398:
			case 399:
			case 400:
			case 401:
			case 402:
			case 403:
			case 404:
			case 408:
			case 409:
			case 410:
			case 411:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 391:
				primaryRecords.WriteNamedValue(code, (string)value);
				return;
			case 405:
				primaryRecords.WriteIntPair(code, (int)(LineStyleValue)value);
				return;
			case 407:
			{
				ComplexPropertyRecord colors = new ComplexPropertyRecord(code, (BorderStyle2[])value);
				primaryRecords.WriteRecord(colors);
				return;
			}
			case 412:
				primaryRecords.WriteIntPair(code, (int)(BoolOptionValue)value);
				return;
			case 414:
			case 415:
			case 416:
			case 418:
			case 419:
			case 420:
			case 421:
			case 422:
			case 423:
				// Codes 414–423 except 417 go to the secondary list; 417 is dropped.
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 417:
				return;
			case 441:
			case 442:
				fillSecondaryFlags = SetFlag(fillSecondaryFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			case 443:
			case 444:
			case 445:
			case 446:
			case 447:
				fillFlags = SetFlag(fillFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteLineProperty(int code, object value)
	{
		switch (code)
		{
			case 448:
			case 450:
				primaryRecords.WriteIntPair(code, ColorPalette3.ToPackedArgb((Color)value));
				return;
			case 449:
			case 451:
			case 455:
			case 456:
			case 457:
			case 459:
			case 460:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 452:
				primaryRecords.WriteIntPair(code, (int)(ShapeRotationInfo)value);
				return;
			case 454:
				primaryRecords.WriteNamedValue(code, (string)value);
				return;
			case 458:
				primaryRecords.WriteIntPair(code, (int)(LineStyleValue)value);
				return;
			case 461:
				primaryRecords.WriteIntPair(code, (int)(WelriTec.Documents.ShapeLineStyle)value);
				return;
			case 462:
				primaryRecords.WriteIntPair(code, (int)(WelriTec.LineDashing)value);
				return;
			case 464:
			case 465:
				primaryRecords.WriteIntPair(code, (int)(BorderKind)value);
				return;
			case 466:
			case 468:
				primaryRecords.WriteIntPair(code, (int)(BorderMode)value);
				return;
			case 467:
			case 469:
				primaryRecords.WriteIntPair(code, (int)(ShapeEffectInfo)value);
				return;
			case 470:
				primaryRecords.WriteIntPair(code, (int)(BorderStyle3)value);
				return;
			case 471:
				primaryRecords.WriteIntPair(code, (int)(ColorMode)value);
				return;
			case 473:
			case 474:
			case 475:
			case 476:
			case 477:
			case 478:
			case 479:
			case 481:
			case 482:
				// Codes 473–482 except 480 go to the secondary list. Line image code 453 comes
				// from attribute 4110 instead.
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 503:
			case 504:
				lineSecondaryFlags = SetFlag(lineSecondaryFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			case 505:
			case 506:
			case 507:
			case 508:
			case 509:
			case 510:
			case 511:
				lineFlags = SetFlag(lineFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteShadowProperty(int code, object value)
	{
		switch (code)
		{
			case 512:
				primaryRecords.WriteIntPair(code, (int)(spr13624)value);
				return;
			case 513:
			case 514:
				primaryRecords.WriteIntPair(code, ColorPalette3.ToPackedArgb((Color)value));
				return;
			case 515:
			case 516:
			case 517:
			case 518:
			case 519:
			case 520:
			case 521:
			case 522:
			case 523:
			case 524:
			case 525:
			case 526:
			case 527:
			case 528:
			case 529:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 530:
			case 531:
			case 532:
			case 534:
			case 535:
			case 536:
			case 538:
			case 539:
				// These shadow codes go to the secondary list; 533, 537 and 540 have no writer
				// branch.
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 574:
			case 575:
				shadowFlags = SetFlag(shadowFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WritePerspectiveProperty(int code, object value)
	{
		if (code == 576)
		{
			primaryRecords.WriteIntPair(code, (int)(spr10783)value);
			return;
		}
		if (code >= 577 && code <= 587)
		{
			primaryRecords.WriteIntPair(code, (int)value);
			return;
		}
		if (code == 639)
		{
			perspectiveFlags = SetFlag(perspectiveFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void Write3DObjectProperty(int code, object value)
	{
		switch (code)
		{
			case 640:
			case 641:
			case 642:
			case 643:
			case 644:
			case 645:
			case 648:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 646:
				primaryRecords.WriteIntPair(code, (int)(ReferenceKind)value);
				return;
			case 647:
				primaryRecords.WriteIntPair(code, ColorPalette3.ToPackedArgb((Color)value));
				return;
			case 649:
			case 650:
			case 651:
			case 653:
				// 649–651 and 653 go to the secondary list; 652 is not written.
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 700:
			case 701:
			case 702:
			case 703:
				extrusionFlags = SetFlag(extrusionFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void Write3DStyleProperty(int code, object value)
	{
		if (code == 713)
		{
			primaryRecords.WriteIntPair(code, (int)(ItemKind4)value);
			return;
		}
		// Same ordering as the reader: 713 is tested before the enclosing 704–730 range.
		if (code >= 704 && code <= 730)
		{
			primaryRecords.WriteIntPair(code, (int)value);
			return;
		}
		if (code >= 763 && code <= 767)
		{
			extrusionStyleFlags = SetFlag(extrusionStyleFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void WriteShapeProperty(int code, object value)
	{
		switch (code)
		{
			case 771:
				primaryRecords.WriteIntPair(code, (int)(ColorAttribute)value);
				return;
			case 772:
			case 773:
			case 774:
				primaryRecords.WriteIntPair(code, (int)(FillAttribute)value);
				return;
			case 777:
				// 777–779 go to the secondary list; 771–774 and 780 stay primary.
				secondaryRecords.WriteIntPair(code, (int)(ShapeGeometryInfo)value);
				return;
			case 778:
				secondaryRecords.WriteIntPair(code, (int)(ShapeLayoutInfo)value);
				return;
			case 779:
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 780:
				primaryRecords.WriteRecord(new MarkerRecord(780, (byte[])value));
				return;
			case 826:
			case 827:
			case 828:
			case 830:
				shapeFlags = SetFlag(shapeFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteCalloutProperty(int code, object value)
	{
		switch (code)
		{
			case 832:
				primaryRecords.WriteIntPair(code, (int)(FontStyle2)value);
				return;
			case 833:
			case 836:
			case 837:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 834:
				primaryRecords.WriteIntPair(code, (int)(ParagraphStyle2)value);
				return;
			case 835:
				primaryRecords.WriteIntPair(code, (int)(TableStyle2)value);
				return;
		}
		if (code >= 889 && code <= 895)
		{
			calloutFlags = SetFlag(calloutFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void WriteGroupShapeProperty(int code, object value)
	{
		switch (code)
		{
			case 896:
			case 897:
			case 909:
			{
				// Empty or null strings produce no record.
				string text = (string)value;
				if (Utilities.IsNonEmptyString(text))
				{
					primaryRecords.WriteNamedValue(code, text);
				}
				return;
			}
			case 898:
				// Built from the shape's address, sub-address and target rather than from the
				// attribute value, and only when HRef is non-empty.
				if (Utilities.IsNonEmptyString(shape.HRef))
				{
					HyperlinkRecord hyperlink = new HyperlinkRecord(code, shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.Target);
					primaryRecords.WriteRecord(hyperlink);
				}
				return;
			case 899:
			{
				ComplexPropertyRecord wrapPolygon = new ComplexPropertyRecord(code, (PathPoint2[])value);
				primaryRecords.WriteRecord(wrapPolygon);
				return;
			}
			case 900:
			case 901:
			case 902:
			case 903:
				primaryRecords.WriteIntPair(code, (int)value);
				return;
			case 910:
			case 919:
			case 922:
			{
				string text = (string)value;
				if (Utilities.IsNonEmptyString(text))
				{
					secondaryRecords.WriteNamedValue(code, text);
				}
				return;
			}
			case 911:
				secondaryRecords.WriteIntPair(code, (int)(WelriTec.ShapeHorizontalAlignment)value);
				return;
			case 912:
				secondaryRecords.WriteIntPair(code, (int)(WelriTec.RelativeHorizontalPosition)value);
				return;
			case 913:
			{
				// Inline has no record form here and is written as Top, so it reads back as Top.
				WelriTec.ShapeVerticalAlignment alignment = (WelriTec.ShapeVerticalAlignment)value;
				if (alignment == WelriTec.ShapeVerticalAlignment.Inline)
				{
					alignment = WelriTec.ShapeVerticalAlignment.Top;
				}
				secondaryRecords.WriteIntPair(code, (int)alignment);
				return;
			}
			case 914:
				secondaryRecords.WriteIntPair(code, (int)(WelriTec.RelativeVerticalPosition)value);
				return;
			case 915:
				// Math.Round with no mode rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
				secondaryRecords.WriteIntPair(code, (int)Math.Round((double)(float)value));
				return;
			case 916:
			{
				WelriTec.ShapeHorizontalAlignment alignment = (WelriTec.ShapeHorizontalAlignment)value;
				if (alignment == WelriTec.ShapeHorizontalAlignment.Center)
				{
					secondaryRecords.WriteIntPair(code, 1);
				}
				else if (alignment == WelriTec.ShapeHorizontalAlignment.Right)
				{
					secondaryRecords.WriteIntPair(code, 2);
				}
				return;
			}
			case 920:
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			// Dropped here; these codes are instead written from border attributes 4106–4109 in
			// WriteImageProperty.
			case 923:
			case 924:
			case 925:
			case 926:
				return;
			case 944:
			case 945:
			case 946:
			case 947:
			case 950:
			case 951:
			case 952:
				groupSecondaryFlags = SetFlag(groupSecondaryFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			case 948:
			{
				// When true, also writes the shape's Height as 917 and Width as 918, each
				// converted by UnitConverter2.abpl. The reader keeps 917 as an int attribute and
				// drops 918.
				bool enabled = (bool)value;
				groupSecondaryFlags = SetFlag(groupSecondaryFlags, FlagMapper.GetFlagsForCode(code), enabled);
				if (enabled)
				{
					secondaryRecords.WriteIntPair(917, UnitConverter2.abpl(shape.Height));
					secondaryRecords.WriteIntPair(918, UnitConverter2.abpl(shape.Width));
				}
				return;
			}
			case 953:
			case 955:
			case 956:
			case 957:
			case 958:
			case 959:
				groupFlags = SetFlag(groupFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			case 954:
				// Inline shapes never write 954, so it reads back unset.
				if (!shape.IsInline)
				{
					groupFlags = SetFlag(groupFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				}
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteGroup1024Property(int code, object value)
	{
		if (code == 1087)
		{
			secondaryRecords.WriteIntPair(code, (int)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void WriteDiagramProperty(int code, object value)
	{
		switch (code)
		{
			case 1280:
			{
				NameToken token = (NameToken)value;
				// Token -1 writes nothing, so the attribute is absent on the next read.
				if (token != (NameToken)(-1))
				{
					secondaryRecords.WriteIntPair(code, (int)token);
				}
				return;
			}
			case 1281:
			case 1285:
			case 1286:
			case 1287:
			case 1289:
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			case 1284:
			{
				ComplexPropertyRecord entries = new ComplexPropertyRecord(code, (CellEntry[])value);
				secondaryRecords.WriteRecord(entries);
				return;
			}
			case 1288:
			{
				ComplexPropertyRecord values = new ComplexPropertyRecord(code, (int[])value);
				secondaryRecords.WriteRecord(values);
				return;
			}
			case 1340:
			case 1341:
			case 1342:
				diagramFlags = SetFlag(diagramFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	private void WriteGroup1728Property(int code, object value)
	{
		if (code == 1791)
		{
			secondaryRecords.WriteIntPair(code, (int)value);
			return;
		}
		IgnoreProperty(code);
	}

	private void WriteGroup1984Property(int code, object value)
	{
		switch (code)
		{
			case 1984:
			case 1985:
			case 1986:
			case 1987:
				// The (int) cast truncates toward zero: -3.9 becomes -3.
				secondaryRecords.WriteIntPair(code, (int)(float)value);
				return;
			case 1988:
			case 1989:
				secondaryRecords.WriteIntPair(code, (int)value);
				return;
			default:
				IgnoreProperty(code);
				return;
		}
	}

	/// <summary>
	/// Maps synthetic 4096-block attributes onto record codes. The first case list is dropped
	/// silently, and codes that go to the default also do nothing.
	/// </summary>
	private void WriteImageProperty(int code, object value)
	{
		switch (code)
		{
			case 4096:
			case 4098:
			case 4099:
			case 4112:
			case 4113:
			case 4114:
			case 4115:
			case 4116:
			case 4117:
			case 4118:
			case 4119:
			case 4120:
			case 4121:
			case 4122:
			case 4124:
			case 4129:
			case 4130:
			case 4131:
			case 4132:
			case 4140:
			case 4141:
			case 4142:
			case 4143:
			case 4144:
			case 4145:
			case 4146:
			case 4154:
			case 4155:
				return;
			case 4097:
				if (shape.IsPseudoInline)
				{
					// Uses raw mask 1 rather than a FlagMapper mask; SetFlag also sets presence
					// bit 16, and the reader's 1343 branch treats bit 0 as inline.
					diagramFlags = SetFlag(diagramFlags, 1, true);
				}
				return;
			case 4102:
			{
				// Registered with kind 255 and written as code 260 with whatever id RegisterBlip
				// returns, which is -1 for null bytes.
				int blipId = RegisterBlip((byte[])value, (ObjectKind)255);
				primaryRecords.WriteIntPair(260, blipId);
				return;
			}
			case 4103:
			{
				// Written as code 261 only for a non-empty name on a shape whose ImageData exists
				// and is not a link; the cast requires a ShapeObject.
				string name = (string)value;
				if (!Utilities.IsNonEmptyString(name))
				{
					return;
				}
				WelriTec.Fields.ShapeObject picture = (WelriTec.Fields.ShapeObject)shape;
				if (picture.ImageData == null || picture.ImageData.IsLink)
				{
					return;
				}
				primaryRecords.WriteNamedValue(261, (string)value);
				return;
			}
			case 4104:
			{
				// Writes the link as 261, then the 262 flags: 2 always, plus 8 for a linked image,
				// plus 4 when there are no image bytes. A linked image with no bytes gives 2|8|4 =
				// 14, which the reader recognises by bit 8.
				string link = (string)value;
				if (!Utilities.IsNonEmptyString(link))
				{
					return;
				}
				primaryRecords.WriteNamedValue(261, link);
				int linkFlags = 2;
				WelriTec.Fields.ShapeObject picture = (WelriTec.Fields.ShapeObject)shape;
				if (picture.ImageData.IsLink)
				{
					linkFlags |= 8;
					if (!picture.HasImageBytes)
					{
						linkFlags |= 4;
					}
				}
				primaryRecords.WriteIntPair(262, linkFlags);
				return;
			}
			case 4106:
				// The four border attributes 4106–4109 become colour records 923–926 in the
				// secondary list. Values that are not already BorderFormat2 must be Border objects
				// for ConvertBorder.
				WriteBorderColor(secondaryRecords, 923, value is BorderFormat2 ? (BorderFormat2)value : ConvertBorder(value));
				return;
			case 4107:
				WriteBorderColor(secondaryRecords, 924, value is BorderFormat2 ? (BorderFormat2)value : ConvertBorder(value));
				return;
			case 4108:
				WriteBorderColor(secondaryRecords, 925, value is BorderFormat2 ? (BorderFormat2)value : ConvertBorder(value));
				return;
			case 4109:
				WriteBorderColor(secondaryRecords, 926, value is BorderFormat2 ? (BorderFormat2)value : ConvertBorder(value));
				return;
			case 4110:
			{
				// The kind is read from attribute 4121, which ReadLineProperty filled from the
				// blob; the id is written as code 453.
				ObjectKind kind = (ObjectKind)shape.ShapePr.dck(4121);
				int blipId = RegisterBlip((byte[])value, kind);
				primaryRecords.WriteIntPair(453, blipId);
				return;
			}
			case 4111:
			{
				ObjectKind kind = (ObjectKind)shape.ShapePr.dck(4122);
				int blipId = RegisterBlip((byte[])value, kind);
				// Unlike 4110, 390 is written only when registration succeeded (id 0 or more).
				if (blipId >= 0)
				{
					primaryRecords.WriteIntPair(390, blipId);
				}
				return;
			}
			case 4125:
				if (!shape.IsGroup)
				{
					primaryRecords.WriteIntPair(320, (int)value);
				}
				return;
			case 4126:
				if (!shape.IsGroup)
				{
					primaryRecords.WriteIntPair(321, (int)value);
				}
				return;
			case 4127:
				if (!shape.IsGroup)
				{
					// Inverse of the reader: origin 100 and stored value 500 write 600. The origin
					// comes from the shape's CoordOriginX property at write time.
					primaryRecords.WriteIntPair(322, shape.CoordOriginX + (int)value);
				}
				return;
			case 4128:
				if (!shape.IsGroup)
				{
					primaryRecords.WriteIntPair(323, shape.CoordOriginY + (int)value);
				}
				return;
			case 4100:
			case 4101:
			case 4105:
			case 4123:
			case 4133:
			case 4134:
			case 4135:
			case 4136:
			case 4137:
			case 4138:
			case 4139:
			case 4147:
			case 4148:
			case 4149:
			case 4150:
			case 4151:
			case 4152:
			case 4153:
			default:
				IgnoreProperty(code);
				return;
		}
	}

	/// <summary>
	/// Copies type, width, colour, space, shadow and theme shade from a Border into a new
	/// BorderFormat2; any other value type makes the cast throw.
	/// </summary>
	internal BorderFormat2 ConvertBorder(object value)
	{
		WelriTec.Formatting.Border border = (WelriTec.Formatting.Border)value;
		BorderFormat2 format = new BorderFormat2();
		format.acwa(border.BorderType);
		format.acwc((double)border.LineWidth);
		format.acwa(border.Color);
		format.acwg((int)border.Space);
		format.acwg(border.Shadow);
		format.acwa(border.ShadeTheme);
		return format;
	}

	private void WriteGroup1792Property(int code, object value)
	{
		if (code == 1792)
		{
			primaryRecords.WriteRecord(new ExtendedRecord(1792, (byte[])value));
			// 589825 equals 524288 + 65537 and so contains the 524288 bit that
			// ReadGroup1792Property requires before it stores 1855.
			ShapeFlags flags = (ShapeFlags)589825;
			if (shape.InkAnnotation)
			{
				flags |= (ShapeFlags)8;
			}
			primaryRecords.WriteIntPair(1855, (int)flags);
		}
	}

	private void WriteGroup1920Property(int code, object value)
	{
		if (code >= 1921 && code <= 1928)
		{
			primaryRecords.WriteNamedValue(code, (string)value);
			return;
		}
		// 1980–1983 are collected into extraFlags; other codes in this block write nothing.
		if (code >= 1980 && code <= 1983)
		{
			extraFlags = SetFlag(extraFlags, FlagMapper.GetFlagsForCode(code), (bool)value);
		}
	}

	private static void WriteBorderColor(BinarySerializer records, int code, BorderFormat2 border)
	{
		// Returns without a record when acwm reports acvx for the border; otherwise writes its
		// acwk() colour as a packed ARGB int.
		if (border.acwm(BorderFormat2.acvx))
		{
			return;
		}
		records.WriteIntPair(code, ColorPalette3.ToPackedArgb(border.acwk()));
	}

	/// <summary>
	/// Returns null when Options is missing or has no writer for the id; otherwise returns the blob
	/// held by that writer.
	/// </summary>
	private BinaryObjectBase GetBlob(int blipId)
	{
		if (context.Options == null)
		{
			return null;
		}
		ShapeBlobWriter writer = context.Options.__n5feceb66ffc86f38d952786c(blipId);
		if (writer == null)
		{
			return null;
		}
		return writer.jvg();
	}

	/// <summary>
	/// Returns -1 for null data; otherwise returns the blip id of the registered or reused writer
	/// for the image's content hash.
	/// </summary>
	private int RegisterBlip(byte[] data, ObjectKind kind)
	{
		if (data == null)
		{
			return -1;
		}
		Guid hash = ImageHasher.abnd(data);
		object cachedId = blipIdCache[hash];
		// For non-inline shapes, an already cached hash reuses its id and increments that writer's
		// juw count. Inline shapes always fall through and register a new writer.
		if (!shape.IsInline && cachedId != null)
		{
			int existingId = (int)cachedId;
			ShapeBlobWriter existing = context.Options.__n5feceb66ffc86f38d952786c(existingId);
			existing.juw++;
			return existingId;
		}
		// Types rejected by ImageDecoder.jme are re-encoded as PNG and marked as type 5. Type 3
		// goes through ImageDecoder2 and other types through System.Drawing.Bitmap. A Bitmap
		// failure is swallowed, which leaves data and type unchanged for the switch below.
		ImageFileType fileType = ImageDecoder.jmd(data);
		if (!ImageDecoder.jme(fileType))
		{
			if (fileType == (ImageFileType)3)
			{
				using (ImageDecoder2 decoder = new ImageDecoder2())
				{
					decoder.abfg(new MemoryStream(data));
					using (Image image = decoder.abfe())
					{
						using (MemoryStream output = new MemoryStream())
						{
							image.Save(output, ImageFormat.Png);
							data = Utilities.ReadAllBytesFromStream(output);
						}
					}
					fileType = (ImageFileType)5;
				}
			}
			else
			{
				try
				{
					using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
					{
						using (MemoryStream output = new MemoryStream())
						{
							bitmap.Save(output, ImageFormat.Png);
							data = Utilities.ReadAllBytesFromStream(output);
							fileType = (ImageFileType)5;
						}
					}
				}
				catch
				{
				}
			}
		}
		BinaryObjectBase blob;
		// Types 1, 3, 4 and 5 become a ShapeFillBlob carrying the caller's kind. Types 2 and 6
		// become an OlePackageObject without it. Any other type, such as one that could not be
		// converted, throws InvalidOperationException.
		switch (fileType)
		{
			case (ImageFileType)1:
			case (ImageFileType)3:
			case (ImageFileType)4:
			case (ImageFileType)5:
				blob = new ShapeFillBlob(hash, data, kind);
				break;
			case (ImageFileType)2:
			case (ImageFileType)6:
				blob = new OlePackageObject(hash, data);
				break;
			default:
				throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 0));
		}
		ShapeBlobWriter writer = new ShapeBlobWriter();
		writer.fqm().tiz((int)blob.jvl());
		// Blob kind 4 is stored as 3 in jur, while jus keeps the original kind; juw starts at 1
		// and is raised on each later reuse.
		BlobKind storedKind = blob.jvl() != (BlobKind)4 ? blob.jvl() : (BlobKind)3;
		writer.jur = (int)storedKind;
		writer.jus = (int)blob.jvl();
		writer.jut = blob.jvk().ToByteArray();
		writer.juu = 255;
		writer.juw = 1;
		writer.jvf(context.Options is spr3370);
		writer.jvf(blob);
		int blipId;
		// Only the first registration of a hash is cached. An inline shape whose hash is already
		// cached still adds its new writer to Options, but the id returned is the cached one.
		if (blipIdCache[hash] == null)
		{
			blipId = context.Options.__n5feceb66ffc86f38d952786c(writer);
			blipIdCache.Add(hash, blipId);
		}
		else
		{
			blipId = (int)blipIdCache[hash];
			context.Options.__n5feceb66ffc86f38d952786c(writer);
		}
		return blipId;
	}

	private static void WriteFlagsIfAny(BinarySerializer records, int code, int flags)
	{
		// The int is widened to long and masked with bits 16–31 only, so sign extension does not
		// matter. 0x00020000 is written, but 0x00000002 with no presence bit writes nothing.
		if ((flags & 0xFFFF0000L) != 0L)
		{
			records.WriteIntPair(code, flags);
		}
	}

	private static int SetFlag(int flags, int mask, bool value)
	{
		// Applies value to the mask bits with BitOperations.SetBits, then always marks the mask as
		// present in the upper half. Mask 2 with false gives presence 0x00020000 and value bit 1
		// cleared.
		int result = BitOperations.SetBits(flags, mask, value);
		result |= mask << 16;
		return result;
	}
}
