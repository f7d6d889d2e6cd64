/*
 * Converts shape properties in both directions between keyed entry records and a shape's attribute
 * store. WriteShapeProperties walks an EntryMap2 and adds each converted entry to a fresh list. It
 * routes each entry by its id, rounded down to a multiple of 64, to an Apply handler that passes
 * typed values or unpacked boolean flags to the shape. ApplyProperties goes the other way: it
 * walks the shape's ShapePr, has Write handlers append entries to a primary or secondary list, and
 * folds boolean keys into per-group flag words that are emitted at the end. Both paths share the
 * shape and list fields, and image data passes through a blip store in Package's drawing group,
 * cached by a Guid made from the image bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeWriter2
{
    /// <summary>
    /// Shape being converted. Both public entry points assign it before any handler runs, and the
    /// Apply and Write handlers read or write through it, so those handlers must not be reached
    /// before one of the entry points has set it.
    /// </summary>
    private ShapeBase shape;
    /// <summary>
    /// Entry list being filled. The reading path replaces it with a new ShapeEntryList on each call
    /// and adds every incoming entry to it. The writing path points it at the caller's primary
    /// list, which receives most integer, string and array entries.
    /// </summary>
    private ShapeEntryList properties;
    /// <summary>
    /// Secondary entry list, used only by the writing path; the reading path sets it to null. In
    /// ApplyProperties it must be non-null whenever ShapePr holds a key that a Write handler sends
    /// here, or that AddIntegerEntry or AddEntry call throws a NullReferenceException.
    /// </summary>
    private ShapeEntryList extendedProperties;
    /// <summary>
    /// Per-group flag accumulators for the writing path. SetFlag puts a value bit in the low 16
    /// bits and the matching presence bit 16 places higher. ApplyProperties zeroes all of them at
    /// the start of each call, and WriteFlags emits a word only when at least one presence bit is
    /// set.
    /// </summary>
    private int protectionFlags;
    private int textFlags;
    private int geoTextFlags;
    private int geometryFlags;
    private int blipFlags;
    /// <summary>
    /// Collects key 313 only. It is emitted into the secondary list under 319, while blipFlags goes
    /// to the primary list under the same key 319.
    /// </summary>
    private int extendedBlipFlags;
    private int fillFlags;
    /// <summary>
    /// Collects keys 441 and 442, emitted into the secondary list under 447 beside fillFlags in the
    /// primary list.
    /// </summary>
    private int extendedFillFlags;
    private int lineFlags;
    /// <summary>
    /// Collects keys 503 and 504, emitted into the secondary list under 511 beside lineFlags in the
    /// primary list.
    /// </summary>
    private int extendedLineFlags;
    private int shadowFlags;
    private int perspectiveFlags;
    private int threeDObjectFlags;
    private int threeDStyleFlags;
    /// <summary>
    /// When ApplyProperties is called with applyShapeFlag true, this word receives a presence bit
    /// for 831 before any attribute is read. The 831 word can then be emitted even if the shape
    /// holds none of the keys 826 to 830.
    /// </summary>
    private int shapeFlags;
    private int calloutFlags;
    private int groupShapeFlags;
    /// <summary>
    /// Collects keys 944 to 952, emitted into the secondary list under 959, next to groupShapeFlags
    /// in the primary list.
    /// </summary>
    private int extendedGroupShapeFlags;
    /// <summary>
    /// Collects keys 1340 to 1342 through FlagLookup, and bit 1 directly from internal key 4097. It
    /// is emitted into the secondary list under 1343.
    /// </summary>
    private int layoutFlags;
    /// <summary>
    /// Collects keys 1980 to 1983, emitted into the primary list under 1983.
    /// </summary>
    private int signatureFlags;

    /// <summary>
    /// Drawing group container that holds the blip store. GetBlip, GetBlipStoreEntry and AddBlip
    /// reach its DrawingGroup children, so it must be assigned before any image, fill-blip or
    /// line-blip property is converted in either direction.
    /// </summary>
    public DrawingGroupContainer Package
    {
        get
        {
            return this.package;
        }
        set
        {
            this.package = value;
        }
    }

    /// <summary>
    /// Maps a Guid built from image bytes to the 1-based blip store index returned by AddBlip. It
    /// lives as long as the writer and is not cleared by either entry point, so repeated images
    /// across several shapes resolve to one index.
    /// </summary>
    private readonly Hashtable blipIndexByGuid = new Hashtable();

    internal ShapeWriter2(Document document)
    {
    }

    /// <summary>
    /// Reads entries into the target shape. Each key is turned into a PropertyReader2, appended to
    /// a new properties list and dispatched by group. After the loop, a signature-line default is
    /// filled in and path data is loaded from ShapePr. widthScale and heightScale are used only for
    /// the picture under id 260.
    /// </summary>
    internal void WriteShapeProperties(EntryMap2 entries, ShapeBase target, float widthScale, float heightScale)
    {
        // Resets the shared state for this call. The properties list starts empty so that handlers
        // such as case 261 only see entries from this map, and the secondary list is null because
        // this path never writes to it.
        this.shape = target;
        this.properties = new ShapeEntryList();
        this.extendedProperties = null;
        // The enumerator sits in a using block so it is disposed even when a handler throws, for
        // example on a failed cast of an entry to ShapeObject, PropertyValue2 or ArrayProperty.
        using (IEnumerator<int> keys = entries.Keys.GetEnumerator())
        {
            while (keys.MoveNext())
            {
                int key = keys.Current;
                // CreateEntry builds the typed reader from the key and its raw value. The handlers
                // later cast it to PropertyValue2, ArrayProperty, GroupShapeEntry,
                // ExtendedShapeEntry or ShapeVariantEntry, depending on id.
                PropertyReader2 entry = ShapeEntryList.CreateEntry(key, entries[key]);
                // The entry is added before dispatch, so a handler can look up entries already
                // processed in this loop. Case 261 relies on this to read entry 262 from
                // properties.
                this.properties.AddEntry(entry);
                // ANDing with -64 clears the low six bits, giving the start of the 64-id block the
                // key falls in. For example, 450 & -64 = 448 goes to the line handler, 1343 & -64
                // = 1280 goes to layout, and 4097 & -64 = 4096 is ignored below.
                int group = entry.fsk() & -64;
                switch (group)
                {
                    case 0:
                        ApplyTransformProperty(entry);
                        break;
                    case 64:
                        ApplyProtectionProperty(entry);
                        break;
                    case 128:
                        ApplyTextProperty(entry);
                        break;
                    case 192:
                        ApplyGeoTextProperty(entry);
                        break;
                    case 256:
                        ApplyBlipProperty(entry, widthScale, heightScale);
                        break;
                    case 320:
                        ApplyGeometryProperty(entry);
                        break;
                    case 384:
                        ApplyFillProperty(entry);
                        break;
                    // Six blocks share the line handler, but it returns at once unless the group
                    // is 448. Entries in 1344 to 1600 are therefore kept in properties but not
                    // handed to the shape.
                    case 448:
                    case 1344:
                    case 1408:
                    case 1472:
                    case 1536:
                    case 1600:
                        ApplyLineProperty(entry, group);
                        break;
                    case 512:
                        ApplyShadowProperty(entry);
                        break;
                    case 576:
                        ApplyPerspectiveProperty(entry);
                        break;
                    case 640:
                        ApplyThreeDObjectProperty(entry);
                        break;
                    case 704:
                        ApplyThreeDStyleProperty(entry);
                        break;
                    case 768:
                        ApplyShapeProperty(entry);
                        break;
                    case 832:
                        ApplyCalloutProperty(entry);
                        break;
                    case 896:
                        ApplyGroupShapeProperty(entry);
                        break;
                    case 1024:
                        ApplyGroupShapeExtendedProperty(entry);
                        break;
                    case 1280:
                        ApplyLayoutProperty(entry);
                        break;
                    // Ids in these blocks are kept in the properties list only; nothing is applied
                    // to the shape. This includes 4096, which the writing path uses for its
                    // internal keys.
                    case 1664:
                    case 1856:
                    case 4096:
                        break;
                    case 1728:
                        ApplyMiscProperty(entry);
                        break;
                    case 1792:
                        ApplyInkProperty(entry);
                        break;
                    case 1920:
                        ApplySignatureProperty(entry);
                        break;
                    case 1984:
                        ApplyExtraProperty(entry);
                        break;
                    // Any block not listed, such as 960, 1088 or 1152, is passed to SkipProperty
                    // and not stored on the shape.
                    default:
                        SkipProperty(entry.fsk());
                        break;
                }
            }
        }

        // A signature-line shape that did not receive key 1980 from the entries, either directly
        // or unpacked from 1983, gets 1980 set to true. Shapes that do carry the key keep the
        // value read from the data.
        if (shape.IsSignatureLine && !shape.ShapePr.HasKey(1980))
        {
            shape.__n5feceb66ffc86f38d952786c(1980, (object)true);
        }

        // Runs after the loop so LoadPathData receives ShapePr holding every attribute the loop
        // stored, including vertices, segments and geometry values.
        ShapePathSerializer.LoadPathData(shape.ShapePr);
    }

    /// <summary>
    /// Same conversion as WriteShapeProperties with both image scales fixed at 100. Case 260 copies
    /// those scales onto the image data of a ShapeObject.
    /// </summary>
    internal void WriteShapeDefaults(EntryMap2 entries, ShapeBase target)
    {
        this.WriteShapeProperties(entries, target, 100f, 100f);
    }

    /// <summary>
    /// Only id 4 in block 0 to 63 is handed to the shape, as its raw integer. Other ids in that
    /// block are passed to SkipProperty and are not stored.
    /// </summary>
    void ApplyTransformProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        if (id == 4)
        {
            shape.__n5feceb66ffc86f38d952786c(id, (object)value);
            return;
        }

        SkipProperty(id);
    }

    /// <summary>
    /// Only the packed word under id 127 is used. ApplyFlag unpacks it into nine booleans, keys 119
    /// to 127, and sets a key only when its presence bit is set in the word, so keys absent from
    /// the word leave the shape as it was.
    /// </summary>
    void ApplyProtectionProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        if (id == 127)
        {
            ApplyFlag(shape, 119, value);
            ApplyFlag(shape, 120, value);
            ApplyFlag(shape, 121, value);
            ApplyFlag(shape, 122, value);
            ApplyFlag(shape, 123, value);
            ApplyFlag(shape, 124, value);
            ApplyFlag(shape, 125, value);
            ApplyFlag(shape, 126, value);
            ApplyFlag(shape, 127, value);
            return;
        }

        SkipProperty(id);
    }

    /// <summary>
    /// Text-block ids 129 to 141 go to the shape as raw integers or enums, and the packed word 191
    /// is unpacked into keys 187 to 191. Id 128 is accepted without storing anything, although the
    /// writing path emits 128 from a ShapePr attribute of the same key.
    /// </summary>
    void ApplyTextProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 128:
                break;
            case 129:
            case 130:
            case 131:
            case 132:
            case 134:
            case 138:
            case 139:
            case 140:
            case 141:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            // Enum-typed ids are cast from the raw integer so the shape holds the enum, and the
            // writing path casts them back to int. The cast does not check that the integer is a
            // defined member, so unknown values pass through unchanged.
            case 133:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((TextBoxWrapMode)value));
                break;
            case 135:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((TextBoxAnchor)value));
                break;
            case 136:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((LayoutFlow)value));
                break;
            case 137:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((TextRotation)value));
                break;
            default:
                {
                    if (id == 191)
                    {
                        ApplyFlag(shape, 187, value);
                        ApplyFlag(shape, 188, value);
                        ApplyFlag(shape, 189, value);
                        ApplyFlag(shape, 190, value);
                        ApplyFlag(shape, 191, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Ids 192, 193 and 197 carry text. The entry is cast to PropertyValue2, and the string from
    /// that value is handed to the shape. A differently typed entry under these ids makes the cast
    /// throw InvalidCastException.
    /// </summary>
    void ApplyGeoTextProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 192:
            case 193:
            case 197:
                {
                    PropertyValue2 textValue = (PropertyValue2)entry;
                    shape.__n5feceb66ffc86f38d952786c(id, textValue.__n5feceb66ffc86f38d952786c());
                    break;
                }
            case 194:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((TextPathAlignment)value));
                break;
            case 195:
            case 196:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            default:
                {
                    // The packed word under 255 holds sixteen flags, keys 240 to 255. Each is
                    // applied only if its presence bit is set in the word.
                    if (id == 255)
                    {
                        ApplyFlag(shape, 240, value);
                        ApplyFlag(shape, 241, value);
                        ApplyFlag(shape, 242, value);
                        ApplyFlag(shape, 243, value);
                        ApplyFlag(shape, 244, value);
                        ApplyFlag(shape, 245, value);
                        ApplyFlag(shape, 246, value);
                        ApplyFlag(shape, 247, value);
                        ApplyFlag(shape, 248, value);
                        ApplyFlag(shape, 249, value);
                        ApplyFlag(shape, 250, value);
                        ApplyFlag(shape, 251, value);
                        ApplyFlag(shape, 252, value);
                        ApplyFlag(shape, 253, value);
                        ApplyFlag(shape, 254, value);
                        ApplyFlag(shape, 255, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Image block 256 to 319. Integers and colours go straight to the shape, the picture index
    /// under 260 is resolved through the blip store, and the name under 261 is placed under one of
    /// three keys depending on the link flags.
    /// </summary>
    void ApplyBlipProperty(PropertyReader2 entry, float widthScale, float heightScale)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            // The value is passed through as an integer. The writing path emits 256 to 270 into
            // the primary list but 282, 283 and 285 into the secondary list, so where an id lands
            // depends on the direction.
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            // The value is a 1-based blip store index. When GetBlip finds no blip, for example for
            // index 0, the bytes from StringHelper.gnp() are used instead. The shape must be a
            // ShapeObject or the cast throws. The resulting ImageBytes go under 4102, which the
            // writing path turns back into a store index through AddBlip.
            case 260:
                {
                    EscherBlipRecord blip = this.GetBlip(value);
                    byte[] imageBytes = blip != null ? blip.GetPictureData() : StringHelper.gnp();
                    ShapeObject shapeObject = (ShapeObject)shape;
                    // The scales are set on ImageData before the bytes are passed to afl;
                    // WriteShapeDefaults supplies 100 for both.
                    shapeObject.ImageData.WidthScale = widthScale;
                    shapeObject.ImageData.HeightScale = heightScale;
                    shapeObject.ImageData.afl(imageBytes);
                    shapeObject.__n5feceb66ffc86f38d952786c(4102, shapeObject.ImageData.ImageBytes);
                    break;
                }
            // The key is chosen from the flags in entry 262. If LinkToFile is clear, the name goes
            // under 4103. If it is set and IsImageFile accepts the name, it goes under 4104. If it
            // is set and the name is not accepted as an image, it goes under 897.
            case 261:
                {
                    string name = ((PropertyValue2)entry).__n5feceb66ffc86f38d952786c();
                    // Only entries already added in this loop are visible here. If 262 has not
                    // been processed yet, or the lookup yields null, the flags count as 0 and the
                    // name goes under 4103. A 262 entry that is not an IntegerShapeEntry makes the
                    // cast throw.
                    IntegerShapeEntry flagsEntry = (IntegerShapeEntry)properties[262];
                    int flagsValue = flagsEntry != null ? flagsEntry.__nd4735e3a265e16eee03f5971() : 0;
                    EsBlipNameFlags nameFlags = (EsBlipNameFlags)flagsValue;
                    int key;
                    if ((nameFlags & EsBlipNameFlags.LinkToFile) == 0)
                    {
                        key = 4103;
                    }
                    else if (!IsImageFile(name))
                    {
                        key = 897;
                    }
                    else
                    {
                        key = 4104;
                    }

                    shape.__n5feceb66ffc86f38d952786c(key, name);
                    break;
                }
            // These ids are kept in properties but not applied. 262 is still read indirectly, by
            // case 261 above.
            case 262:
            case 267:
            case 284:
            case 286:
            case 287:
                break;
            // A colour id. The raw integer is decoded by BorderTypeCodec.addi, and the writing
            // path encodes it again with the Color overload of the same method.
            case 263:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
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
                SkipProperty(id);
                break;
            default:
                {
                    // The packed word 319 carries five flags, 316 to 319 and 313. The writing path
                    // splits them again, with 313 going to the secondary list.
                    if (id == 319)
                    {
                        ApplyFlag(shape, 316, value);
                        ApplyFlag(shape, 317, value);
                        ApplyFlag(shape, 318, value);
                        ApplyFlag(shape, 319, value);
                        ApplyFlag(shape, 313, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// True when any of the three StringHelper2 checks accepts the path. The checks are tried in
    /// order, and the later ones are skipped once one returns true.
    /// </summary>
    static bool IsImageFile(string path)
    {
        if (StringHelper2.mdj(path)
            || StringHelper2.mdh(path)
            )
        {
            return true;
        }

        return StringHelper2.mdg(path);
    }

    /// <summary>
    /// Geometry block. The coordinate ids 320 to 323 are ignored for group shapes. Array ids are
    /// stored only when the entry yields a non-null array, enums are cast, and the packed word 383
    /// is unpacked.
    /// </summary>
    void ApplyGeometryProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            // For group shapes the origin is left untouched, so later size ids for the same shape
            // also skip their subtraction.
            case 320:
                {
                    if (shape.IsGroup == false)
                    {
                        shape.CoordOriginX = value;
                    }

                    break;
                }
            case 321:
                {
                    if (shape.IsGroup == false)
                    {
                        shape.CoordOriginY = value;
                    }

                    break;
                }
            // The value is passed to zp minus the current CoordOriginX. For example, value 21600
            // with origin 100 gives 21500. If 320 has not been processed yet, the origin the shape
            // already held is subtracted. WriteInternalProperty's case 4127 adds the origin back.
            case 322:
                {
                    if (shape.IsGroup == false)
                    {
                        shape.zp(value - shape.CoordOriginX);
                    }

                    break;
                }
            case 323:
                {
                    if (shape.IsGroup == false)
                    {
                        shape.zq(value - shape.CoordOriginY);
                    }

                    break;
                }
            case 324:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((EsShapePath)value));
                break;
            // A null array from the entry is not stored, so the shape keeps whatever it held under
            // the id. Key 325 also decides later whether AddDefaultVertices adds an empty vertex
            // array.
            case 325:
            case 337:
                {
                    PointValue[] points = ((ArrayProperty)entry).fsx();
                    if (points != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, points);
                    }

                    break;
                }
            case 326:
                {
                    PathSegment[] segments = ((ArrayProperty)entry).ftb();
                    if (segments != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, segments);
                    }

                    break;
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 338:
                {
                    int[] values = ((ArrayProperty)entry).ftc();
                    if (values != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, values);
                    }

                    break;
                }
            case 341:
                {
                    ShapeBounds[] bounds = ((ArrayProperty)entry).fsy();
                    if (bounds != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, bounds);
                    }

                    break;
                }
            case 342:
                {
                    ShapeFormula[] formulas = ((ArrayProperty)entry).fst();
                    if (formulas != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, formulas);
                    }

                    break;
                }
            case 343:
                {
                    Quad[] quads = ((ArrayProperty)entry).fsz();
                    if (quads != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, quads);
                    }

                    break;
                }
            case 344:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ConnectionSiteType)value));
                break;
            // Id 377 is accepted without storing anything, and it is not among the flags unpacked
            // from 383.
            case 377:
                break;
            default:
                {
                    // The packed word 383 holds six flags, 378 to 383.
                    if (id == 383)
                    {
                        ApplyFlag(shape, 378, value);
                        ApplyFlag(shape, 379, value);
                        ApplyFlag(shape, 380, value);
                        ApplyFlag(shape, 381, value);
                        ApplyFlag(shape, 382, value);
                        ApplyFlag(shape, 383, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Fill block. Colours are decoded through BorderTypeCodec, most other ids pass through as
    /// integers, and the fill picture index under 390 is resolved into bytes. The packed word 447
    /// unpacks into seven flags, two of which the writing path keeps in the secondary list.
    /// </summary>
    void ApplyFillProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 384:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((FillType)value));
                break;
            case 385:
            case 387:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            // When the index resolves to a blip, its picture bytes go under 4111 and a value from
            // the blip under 4122. When writing, case 4111 reads 4122 back as the PresetTexture
            // passed to AddBlip. If no blip is found, neither key is set.
            case 390:
                {
                    EscherBlipRecord blip = this.GetBlip(value);
                    if (blip != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(4111, blip.GetPictureData());
                        shape.__n5feceb66ffc86f38d952786c(4122, (object)blip.__n5feceb66ffc86f38d952786c());
                    }

                    break;
                }
            case 391:
                shape.__n5feceb66ffc86f38d952786c(391, ((PropertyValue2)entry).__n5feceb66ffc86f38d952786c());
                break;
            case 405:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((FillDimensionType)value));
                break;
            // Ignored here. 442 is still set through the packed word 447 below.
            case 406:
            case 417:
            case 442:
                break;
            case 407:
                {
                    KeyValueItem[] items = ((ArrayProperty)entry).fsv();
                    if (items != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, items);
                    }

                    break;
                }
            case 412:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((GradientType)value));
                break;
            // Unpacks seven flags. 443 to 447 return to fillFlags in the primary list, while 441
            // and 442 return to extendedFillFlags in the secondary list.
            case 447:
                {
                    ApplyFlag(shape, 443, value);
                    ApplyFlag(shape, 444, value);
                    ApplyFlag(shape, 445, value);
                    ApplyFlag(shape, 446, value);
                    ApplyFlag(shape, 447, value);
                    ApplyFlag(shape, 441, value);
                    ApplyFlag(shape, 442, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Only ids whose block is exactly 448 are applied. Entries from the other line-related blocks
    /// returned straight away are kept in properties without affecting the shape.
    /// </summary>
    void ApplyLineProperty(PropertyReader2 entry, int group)
    {
        if (group != 448)
        {
            return;
        }

        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 448:
            case 450:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 452:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((LineFillType)value));
                break;
            // The line picture index is resolved like the fill picture. Bytes go under 4110 and a
            // value from the blip under 4121, which the writing path's case 4110 uses as the
            // PresetTexture for AddBlip.
            case 453:
                {
                    EscherBlipRecord blip = this.GetBlip(value);
                    if (blip != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(4110, blip.GetPictureData());
                        shape.__n5feceb66ffc86f38d952786c(4121, (object)blip.__n5feceb66ffc86f38d952786c());
                    }

                    break;
                }
            case 454:
                shape.__n5feceb66ffc86f38d952786c(id, ((PropertyValue2)entry).__n5feceb66ffc86f38d952786c());
                break;
            case 458:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((FillDimensionType)value));
                break;
            case 461:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ShapeLineStyle)value));
                break;
            case 462:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((LineDashing)value));
                break;
            // Accepted without storing. 504 still reaches the shape through the packed word 511.
            case 463:
            case 480:
            case 504:
            case 505:
                break;
            case 464:
            case 465:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ArrowType)value));
                break;
            case 466:
            case 468:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((StrokeArrowWidth)value));
                break;
            case 467:
            case 469:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((StrokeArrowLength)value));
                break;
            case 470:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((StrokeJoinStyle)value));
                break;
            case 471:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((StrokeEndCap)value));
                break;
            // Unpacks nine flags. 505 to 511 go back to lineFlags in the primary list when
            // writing, and 503 and 504 go back to extendedLineFlags in the secondary list.
            case 511:
                {
                    ApplyFlag(shape, 505, value);
                    ApplyFlag(shape, 506, value);
                    ApplyFlag(shape, 507, value);
                    ApplyFlag(shape, 508, value);
                    ApplyFlag(shape, 509, value);
                    ApplyFlag(shape, 510, value);
                    ApplyFlag(shape, 511, value);
                    ApplyFlag(shape, 503, value);
                    ApplyFlag(shape, 504, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Shadow block. Two colours are decoded, the other ids are stored raw apart from three ignored
    /// ones, and the packed word 575 carries the two flags 574 and 575.
    /// </summary>
    void ApplyShadowProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 512:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ShadowType)value));
                break;
            case 513:
            case 514:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 533:
            case 537:
            case 540:
                break;
            default:
                {
                    if (id == 575)
                    {
                        ApplyFlag(shape, 574, value);
                        ApplyFlag(shape, 575, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Perspective block. 576 is an enum and 577 to 587 are integers. Key 639 is both the packed
    /// word and its only flag, so the same key receives the unpacked boolean.
    /// </summary>
    void ApplyPerspectiveProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 576:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((PerspectiveType)value));
                break;
            case 577:
            case 578:
            case 579:
            case 580:
            case 581:
            case 582:
            case 583:
            case 584:
            case 585:
            case 586:
            case 587:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 639:
                {
                    ApplyFlag(shape, 639, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// 3D object block. 647 is a colour, 646 an enum, 652 is ignored, and 703 unpacks four flags,
    /// 700 to 703.
    /// </summary>
    void ApplyThreeDObjectProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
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
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 646:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((PlaneType)value));
                break;
            case 647:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
            case 652:
                break;
            case 703:
                {
                    ApplyFlag(shape, 700, value);
                    ApplyFlag(shape, 701, value);
                    ApplyFlag(shape, 702, value);
                    ApplyFlag(shape, 703, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// 3D style block. 713 is cast to ThreeDRenderMode, the other ids from 704 to 730 pass through
    /// as integers, and 767 unpacks five flags, 763 to 767.
    /// </summary>
    void ApplyThreeDStyleProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 704:
            case 705:
            case 706:
            case 707:
            case 708:
            case 709:
            case 710:
            case 711:
            case 712:
            case 714:
            case 715:
            case 716:
            case 717:
            case 718:
            case 719:
            case 720:
            case 721:
            case 722:
            case 723:
            case 724:
            case 725:
            case 726:
            case 727:
            case 728:
            case 729:
            case 730:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 713:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ThreeDRenderMode)value));
                break;
            case 767:
                {
                    ApplyFlag(shape, 763, value);
                    ApplyFlag(shape, 764, value);
                    ApplyFlag(shape, 765, value);
                    ApplyFlag(shape, 766, value);
                    ApplyFlag(shape, 767, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Shape block. 780 carries the payload of an ExtendedShapeEntry, and the packed word 831
    /// unpacks four flags: 826, 827, 828 and 830, with 829 not among them.
    /// </summary>
    void ApplyShapeProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 769:
                break;
            case 770:
            case 775:
            case 776:
                SkipProperty(id);
                break;
            case 771:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ConnectorType)value));
                break;
            case 772:
            case 773:
            case 774:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((BWMode)value));
                break;
            case 777:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((DiagramNodeLayout)value));
                break;
            case 778:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((DiagramNodeKind)value));
                break;
            case 779:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            // The entry must be an ExtendedShapeEntry or the cast throws. The writing path
            // rebuilds it from a byte array under the same id.
            case 780:
                {
                    ExtendedShapeEntry extendedEntry = (ExtendedShapeEntry)entry;
                    shape.__n5feceb66ffc86f38d952786c(id, extendedEntry.__n5feceb66ffc86f38d952786c());
                    break;
                }
            case 831:
                {
                    ApplyFlag(shape, 826, value);
                    ApplyFlag(shape, 827, value);
                    ApplyFlag(shape, 828, value);
                    ApplyFlag(shape, 830, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Callout block. Three enum ids, three integer ids, and a packed word 895 holding seven flags,
    /// 889 to 895.
    /// </summary>
    void ApplyCalloutProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 832:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((CalloutType)value));
                break;
            case 833:
            case 836:
            case 837:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 834:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((CalloutAngle)value));
                break;
            case 835:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((CalloutDropType)value));
                break;
            case 895:
                {
                    ApplyFlag(shape, 889, value);
                    ApplyFlag(shape, 890, value);
                    ApplyFlag(shape, 891, value);
                    ApplyFlag(shape, 892, value);
                    ApplyFlag(shape, 893, value);
                    ApplyFlag(shape, 894, value);
                    ApplyFlag(shape, 895, value);
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Group-shape block. Text ids are copied as strings, 898 becomes the shape's hyperlink
    /// properties, 911 to 914 set typed position properties on the shape instead of keyed values,
    /// and the packed word 959 unpacks fifteen flags.
    /// </summary>
    void ApplyGroupShapeProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 896:
            case 897:
            case 909:
            case 910:
            case 919:
            case 922:
                shape.__n5feceb66ffc86f38d952786c(id, ((PropertyValue2)entry).__n5feceb66ffc86f38d952786c());
                break;
            // HRef is built by StringHelper2.mdf from lwt() and lwu(), and Target is assigned only
            // when StringHelper.gnq accepts lwq(). When gnq rejects it, any Target the shape
            // already had is kept.
            case 898:
                {
                    GroupShapeEntry link = (GroupShapeEntry)entry;
                    shape.HRef = StringHelper2.mdf(link.lwt(), link.lwu());
                    if (StringHelper.gnq(link.lwq()))
                    {
                        shape.Target = link.lwq();
                    }

                    break;
                }
            case 899:
                {
                    PointValue[] points = ((ArrayProperty)entry).fsx();
                    if (points != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, points);
                    }

                    break;
                }
            case 900:
            case 901:
            case 902:
            case 903:
            case 915:
            case 917:
            case 920:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 904:
            case 918:
            case 927:
            case 928:
            case 933:
            case 937:
            case 938:
                break;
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
                SkipProperty(id);
                break;
            // These four ids set typed properties on the shape, while 916 is stored as a keyed
            // value. In the writing path all five go to the secondary list.
            case 911:
                shape.HorizontalAlignment = (ShapeHorizontalAlignment)value;
                break;
            case 912:
                shape.HorizontalOrigin = (HorizontalOrigin)value;
                break;
            case 913:
                shape.VerticalAlignment = (ShapeVerticalAlignment)value;
                break;
            case 914:
                shape.VerticalOrigin = (VerticalOrigin)value;
                break;
            case 916:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((ShapeHorizontalAlignment)value));
                break;
            case 923:
            case 924:
            case 925:
            case 926:
                shape.__n5feceb66ffc86f38d952786c(id, (object)BorderTypeCodec.addi(value));
                break;
            default:
                {
                    // Unpacks fifteen flags. When writing, 953 to 959 return to groupShapeFlags in
                    // the primary list, and 944 to 952 return to extendedGroupShapeFlags in the
                    // secondary list.
                    if (id == 959)
                    {
                        ApplyFlag(shape, 953, value);
                        ApplyFlag(shape, 954, value);
                        ApplyFlag(shape, 955, value);
                        ApplyFlag(shape, 956, value);
                        ApplyFlag(shape, 957, value);
                        ApplyFlag(shape, 958, value);
                        ApplyFlag(shape, 959, value);
                        ApplyFlag(shape, 944, value);
                        ApplyFlag(shape, 945, value);
                        ApplyFlag(shape, 946, value);
                        ApplyFlag(shape, 947, value);
                        ApplyFlag(shape, 948, value);
                        ApplyFlag(shape, 950, value);
                        ApplyFlag(shape, 951, value);
                        ApplyFlag(shape, 952, value);
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Only id 1087 in block 1024 to 1087 is handed to the shape, as a raw integer.
    /// </summary>
    void ApplyGroupShapeExtendedProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        if (id == 1087)
        {
            shape.__n5feceb66ffc86f38d952786c(id, (object)value);
            return;
        }

        this.SkipProperty(id);
    }

    /// <summary>
    /// Layout block. 1280 is cast to EditAs, array ids are stored when non-null, and the packed
    /// word 1343 unpacks three flags and may switch the shape to inline wrapping.
    /// </summary>
    void ApplyLayoutProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 1280:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((EditAs)value));
                break;
            case 1281:
            case 1285:
            case 1286:
            case 1287:
            case 1289:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            case 1282:
            case 1283:
                {
                    SkipProperty(id);
                    break;
                }
            case 1284:
                {
                    ShapeEntry[] entries = ((ArrayProperty)entry).fsw();
                    if (entries != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, entries);
                    }

                    break;
                }
            case 1288:
                {
                    int[] values = ((ArrayProperty)entry).ftc();
                    if (values != null)
                    {
                        shape.__n5feceb66ffc86f38d952786c(id, values);
                    }

                    break;
                }
            default:
                {
                    if (id == 1343)
                    {
                        ApplyFlag(shape, 1340, value);
                        ApplyFlag(shape, 1341, value);
                        ApplyFlag(shape, 1342, value);
                        // Bit 1 of the packed word is the value bit that WriteInternalProperty
                        // sets for key 4097 on pseudo-inline shapes. When it is set, the shape
                        // gets Inline wrapping, regardless of that bit's presence bit.
                        if ((value & 1) != 0)
                        {
                            shape.TextWrappingStyle = TextWrappingStyle.Inline;
                        }
                    }
                    else
                    {
                        SkipProperty(id);
                    }

                    break;
                }
        }
    }

    /// <summary>
    /// Only id 1791 is handed to the shape. 1728 is accepted without storing anything, and other
    /// ids are skipped.
    /// </summary>
    void ApplyMiscProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 1728:
                break;
            case 1791:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// 1792 passes the ShapeVariantEntry payload through. For 1855, the shape gets a boolean only
    /// when UseInkAnnotation is set, and the boolean is whether InkAnnotation is set.
    /// WriteInkProperty rebuilds 1855 with UseInkAnnotation set.
    /// </summary>
    void ApplyInkProperty(PropertyReader2 entry)
    {
        int id = entry.fsk();
        switch (id)
        {
            case 1792:
                {
                    ShapeVariantEntry inkData = (ShapeVariantEntry)entry;
                    shape.__n5feceb66ffc86f38d952786c(id, inkData.__n5feceb66ffc86f38d952786c());
                    break;
                }
            case 1855:
                {
                    EsInkFlags inkFlags = (EsInkFlags)entry.__nd4735e3a265e16eee03f5971();
                    if ((inkFlags & EsInkFlags.UseInkAnnotation) != 0)
                    {
                        shape.__n5feceb66ffc86f38d952786c(1855, (object)((inkFlags & EsInkFlags.InkAnnotation) != 0));
                    }

                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Signature block. Ids 1921 to 1928 are strings taken from a PropertyValue2, and the packed
    /// word 1983 unpacks into 1980 to 1983. The integer is read from the entry once per flag.
    /// </summary>
    void ApplySignatureProperty(PropertyReader2 entry)
    {
        int id = entry.fsk();
        switch (id)
        {
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                shape.__n5feceb66ffc86f38d952786c(id, ((PropertyValue2)entry).__n5feceb66ffc86f38d952786c());
                break;
            case 1983:
                {
                    ApplyFlag(shape, 1981, entry.__nd4735e3a265e16eee03f5971());
                    ApplyFlag(shape, 1980, entry.__nd4735e3a265e16eee03f5971());
                    ApplyFlag(shape, 1982, entry.__nd4735e3a265e16eee03f5971());
                    ApplyFlag(shape, 1983, entry.__nd4735e3a265e16eee03f5971());
                    break;
                }
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    /// <summary>
    /// Ids 1984 to 1987 are stored as float, converted from the integer; 1988 and 1989 stay
    /// integers. WriteExtraProperty truncates the floats back to int.
    /// </summary>
    void ApplyExtraProperty(PropertyReader2 entry)
    {
        int value = entry.__nd4735e3a265e16eee03f5971();
        int id = entry.fsk();
        switch (id)
        {
            case 1984:
            case 1985:
            case 1986:
            case 1987:
                shape.__n5feceb66ffc86f38d952786c(id, (object)((float)value));
                break;
            case 1988:
            case 1989:
                shape.__n5feceb66ffc86f38d952786c(id, (object)value);
                break;
            default:
                {
                    SkipProperty(id);
                    break;
                }
        }
    }

    void SkipProperty(int id)
    {
    }

    /// <summary>
    /// Reads one flag from a packed word. The mask comes from FlagLookup, and its presence bit sits
    /// 16 places higher. For example, mask 0x4 has presence 0x40000, so the word 0x40004 sets the
    /// key true, 0x40000 sets it false, and 0x4 leaves the key unset.
    /// </summary>
    static void ApplyFlag(ShapeBase target, int key, int flags)
    {
        int mask = FlagLookup.MapToFlag(key);
        int presenceMask = mask << 16;
        if ((flags & presenceMask) != 0)
        {
            bool isSet = (flags & mask) != 0;
            target.__n5feceb66ffc86f38d952786c(key, (object)isSet);
        }
    }

    /// <summary>
    /// Writes the shape's attributes into entry lists. Each ShapePr key is routed by block to a
    /// Write handler that appends an integer, string or array entry to primary or secondary, or
    /// records a boolean in a flag word. The flag words and a default vertex array are added after
    /// the loop.
    /// </summary>
    internal void ApplyProperties(ShapeBase target, ShapeEntryList primary, ShapeEntryList secondary, bool applyShapeFlag)
    {
        this.shape = target;
        this.properties = primary;
        this.extendedProperties = secondary;
        // All accumulators are zeroed so that flags from a previous shape converted by this writer
        // do not carry over into this one.
        this.protectionFlags = 0;
        this.textFlags = 0;
        this.geoTextFlags = 0;
        this.geometryFlags = 0;
        this.blipFlags = 0;
        this.extendedBlipFlags = 0;
        this.fillFlags = 0;
        this.extendedFillFlags = 0;
        this.lineFlags = 0;
        this.extendedLineFlags = 0;
        this.shadowFlags = 0;
        this.perspectiveFlags = 0;
        this.threeDObjectFlags = 0;
        this.threeDStyleFlags = 0;
        this.shapeFlags = 0;
        this.calloutFlags = 0;
        this.groupShapeFlags = 0;
        this.extendedGroupShapeFlags = 0;
        this.layoutFlags = 0;
        this.signatureFlags = 0;
        if (applyShapeFlag)
        {
            // Seeds a presence bit for 831, so the 831 word is emitted even when the shape holds
            // no shape flags. The value bit is whatever BitHelper.efy gives for true.
            this.shapeFlags = SetFlag(this.shapeFlags, FlagLookup.MapToFlag(831), true);
        }

        ShapeAttributes attributes = target.ShapePr;
        // Attributes are visited by position, with the key from uzb and the value from uzc.
        // Entries therefore reach the lists in ShapePr order, and the flag words follow after the
        // loop.
        for (int index = 0; index < attributes.Count; index++)
        {
            int key = attributes.uzb(index);
            object value = attributes.uzc(index);
            // Same rounding as in the reading path: 4127 & -64 = 4096 reaches the internal
            // handler. Unlike the reading path, block 4096 is handled here, while blocks 1344 to
            // 1600, 1664 and 1856 fall to SkipProperty.
            int group = key & -64;
            switch (group)
            {
                case 0:
                    WriteTransformProperty(key, value);
                    break;
                case 64:
                    WriteProtectionProperty(key, value);
                    break;
                case 128:
                    WriteTextProperty(key, value);
                    break;
                case 192:
                    WriteGeoTextProperty(key, value);
                    break;
                case 256:
                    WriteBlipProperty(key, value);
                    break;
                case 320:
                    WriteGeometryProperty(key, value);
                    break;
                case 384:
                    WriteFillProperty(key, value);
                    break;
                case 448:
                    WriteLineProperty(key, value);
                    break;
                case 512:
                    WriteShadowProperty(key, value);
                    break;
                case 576:
                    WritePerspectiveProperty(key, value);
                    break;
                case 640:
                    WriteThreeDObjectProperty(key, value);
                    break;
                case 704:
                    WriteThreeDStyleProperty(key, value);
                    break;
                case 768:
                    WriteShapeProperty(key, value);
                    break;
                case 832:
                    WriteCalloutProperty(key, value);
                    break;
                case 896:
                    WriteGroupShapeProperty(key, value);
                    break;
                case 1024:
                    WriteGroupShapeExtendedProperty(key, value);
                    break;
                case 1280:
                    WriteLayoutProperty(key, value);
                    break;
                case 1728:
                    WriteMiscProperty(key, value);
                    break;
                case 1792:
                    WriteInkProperty(key, value);
                    break;
                case 1920:
                    WriteSignatureProperty(key, value);
                    break;
                case 1984:
                    WriteExtraProperty(key, value);
                    break;
                case 4096:
                    WriteInternalProperty(key, value);
                    break;
                default:
                    SkipProperty(key);
                    break;
            }
        }

        // Each word is written only if SetFlag gave it a presence bit. The key is the group's
        // packed id, for example 511 for line flags, and the secondary-list words share their key
        // with the primary-list word of the same group.
        WriteFlags(primary, 127, protectionFlags);
        WriteFlags(primary, 191, textFlags);
        WriteFlags(primary, 255, geoTextFlags);
        WriteFlags(primary, 383, geometryFlags);
        WriteFlags(primary, 319, blipFlags);
        WriteFlags(secondary, 319, extendedBlipFlags);
        WriteFlags(primary, 447, fillFlags);
        WriteFlags(secondary, 447, extendedFillFlags);
        WriteFlags(primary, 511, lineFlags);
        WriteFlags(secondary, 511, extendedLineFlags);
        WriteFlags(primary, 575, shadowFlags);
        WriteFlags(primary, 639, perspectiveFlags);
        WriteFlags(primary, 703, threeDObjectFlags);
        WriteFlags(primary, 767, threeDStyleFlags);
        WriteFlags(primary, 831, shapeFlags);
        WriteFlags(primary, 895, calloutFlags);
        WriteFlags(primary, 959, groupShapeFlags);
        WriteFlags(secondary, 959, extendedGroupShapeFlags);
        WriteFlags(secondary, 1343, layoutFlags);
        WriteFlags(primary, 1983, signatureFlags);
        // Runs after every attribute has been written, so the check for key 325 in ShapePr and the
        // appended array come after the shape's other entries.
        AddDefaultVertices(target, primary);
    }

    /// <summary>
    /// A custom shape whose ShapePr has no 325 gets an empty vertex array entry under 325. Other
    /// shape types, and custom shapes that already hold vertices, are left as they are.
    /// </summary>
    static void AddDefaultVertices(ShapeBase target, ShapeEntryList entries)
    {
        if (target.ShapeType != ShapeType.CustomShape)
        {
            return;
        }

        if (target.ShapePr.HasKey(325))
        {
            return;
        }

        ArrayProperty vertices = new ArrayProperty(325, new PointValue[0]);
        entries.AddEntry(vertices);
    }

    /// <summary>
    /// Only key 4 is written, as an integer. The attribute must be a boxed int or the unboxing cast
    /// throws.
    /// </summary>
    void WriteTransformProperty(int type, object obj)
    {
        if (type == 4)
        {
            properties.AddIntegerEntry(type, (int)obj);
        }
        else
        {
            SkipProperty(type);
        }
    }

    /// <summary>
    /// Keys 119 to 127 become bits of protectionFlags, emitted later under 127. The attribute must
    /// be a boxed bool.
    /// </summary>
    void WriteProtectionProperty(int type, object obj)
    {
        switch (type)
        {
            case 119:
            case 120:
            case 121:
            case 122:
            case 123:
            case 124:
            case 125:
            case 126:
            case 127:
                protectionFlags = SetFlag(protectionFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                SkipProperty(type);
                break;
        }
    }

    /// <summary>
    /// Keys 128 to 141 become integer entries, with enums converted back to int, and 187 to 191
    /// become bits of textFlags, emitted later under 191.
    /// </summary>
    void WriteTextProperty(int type, object obj)
    {
        switch (type)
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
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 133:
                properties.AddIntegerEntry(type, (int)((TextBoxWrapMode)obj));
                break;
            case 135:
                properties.AddIntegerEntry(type, (int)((TextBoxAnchor)obj));
                break;
            case 136:
                properties.AddIntegerEntry(type, (int)((LayoutFlow)obj));
                break;
            case 137:
                properties.AddIntegerEntry(type, (int)((TextRotation)obj));
                break;
            case 187:
            case 188:
            case 189:
            case 190:
            case 191:
                textFlags = SetFlag(textFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Keys 192, 193 and 197 become string entries, 194 to 196 integers, and 240 to 255 become bits
    /// of geoTextFlags, emitted under 255.
    /// </summary>
    void WriteGeoTextProperty(int type, object obj)
    {
        switch (type)
        {
            case 192:
            case 193:
            case 197:
                properties.AddStringEntry(type, (string)obj);
                break;
            case 194:
                properties.AddIntegerEntry(type, (int)((TextPathAlignment)obj));
                break;
            case 195:
            case 196:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 240:
            case 241:
            case 242:
            case 243:
            case 244:
            case 245:
            case 246:
            case 247:
            case 248:
            case 249:
            case 250:
            case 251:
            case 252:
            case 253:
            case 254:
            case 255:
                geoTextFlags = SetFlag(geoTextFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Keys 260 and 261 are handed back to the shape under the same key instead of becoming entries
    /// here. The entries for 260, 261 and 262 are produced by WriteInternalProperty from keys 4102
    /// and 4104.
    /// </summary>
    void WriteBlipProperty(int type, object obj)
    {
        switch (type)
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
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 260:
            case 261:
                shape.__n5feceb66ffc86f38d952786c(type, obj);
                break;
            case 263:
                properties.AddIntegerEntry(type, BorderTypeCodec.addi((Color)obj));
                break;
            // Unlike the other integers in this block, these three go to the secondary list, so it
            // must be set when the shape holds them.
            case 282:
            case 283:
            case 285:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            // Key 313 is the one blip flag kept apart: it goes to the secondary list's 319 word,
            // while 316 to 319 go to the primary list's 319 word.
            case 313:
                extendedBlipFlags = SetFlag(extendedBlipFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            case 316:
            case 317:
            case 318:
            case 319:
                blipFlags = SetFlag(blipFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    void WriteGeometryProperty(int type, object obj)
    {
        switch (type)
        {
            // An integer entry 324 with value 4 is added just ahead of the vertex array. An
            // attribute of 324 itself is not written by this handler, because 324 has no case
            // here.
            case 325:
                {
                    properties.AddIntegerEntry(324, 4);
                    ArrayProperty vertices = new ArrayProperty(type, (PointValue[])obj);
                    properties.AddEntry(vertices);
                    break;
                }
            case 326:
                {
                    ArrayProperty segments = new ArrayProperty(type, (PathSegment[])obj);
                    properties.AddEntry(segments);
                    break;
                }
            // Keys 320 to 323 are not handled here. Their entries come from internal keys 4125 to
            // 4128, which also skip group shapes.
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
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 337:
                {
                    ArrayProperty points = new ArrayProperty(type, (PointValue[])obj);
                    properties.AddEntry(points);
                    break;
                }
            case 338:
                {
                    ArrayProperty values = new ArrayProperty(type, (int[])obj);
                    properties.AddEntry(values);
                    break;
                }
            case 341:
                {
                    ArrayProperty bounds = new ArrayProperty(type, (ShapeBounds[])obj);
                    properties.AddEntry(bounds);
                    break;
                }
            case 342:
                {
                    ArrayProperty formulas = new ArrayProperty(type, (ShapeFormula[])obj);
                    properties.AddEntry(formulas);
                    break;
                }
            case 343:
                {
                    ArrayProperty quads = new ArrayProperty(type, (Quad[])obj);
                    properties.AddEntry(quads);
                    break;
                }
            case 344:
                properties.AddIntegerEntry(type, (int)((ConnectionSiteType)obj));
                break;
            case 378:
            case 379:
            case 380:
            case 381:
            case 382:
            case 383:
                geometryFlags = SetFlag(geometryFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Fill keys. Colours are encoded with BorderTypeCodec, most integers go to the primary list,
    /// 414 to 423 apart from 417 go to the secondary list, and the flags are split across the two
    /// lists. The fill picture index 390 comes from internal key 4111.
    /// </summary>
    void WriteFillProperty(int type, object obj)
    {
        switch (type)
        {
            case 384:
                properties.AddIntegerEntry(type, (int)((FillType)obj));
                break;
            case 385:
            case 387:
                properties.AddIntegerEntry(type, BorderTypeCodec.addi((Color)obj));
                break;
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
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 391:
                properties.AddStringEntry(type, (string)obj);
                break;
            case 405:
                properties.AddIntegerEntry(type, (int)((FillDimensionType)obj));
                break;
            case 407:
                {
                    ArrayProperty items = new ArrayProperty(type, (KeyValueItem[])obj);
                    properties.AddEntry(items);
                    break;
                }
            case 412:
                properties.AddIntegerEntry(type, (int)((GradientType)obj));
                break;
            case 414:
            case 415:
            case 416:
            case 418:
            case 419:
            case 420:
            case 421:
            case 422:
            case 423:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 417:
                break;
            case 441:
            case 442:
                extendedFillFlags = SetFlag(extendedFillFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            case 443:
            case 444:
            case 445:
            case 446:
            case 447:
                fillFlags = SetFlag(fillFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Line keys mirror ApplyLineProperty. 473 to 482 apart from 480 go to the secondary list, and
    /// the line picture index 453 comes from internal key 4110.
    /// </summary>
    void WriteLineProperty(int type, object obj)
    {
        switch (type)
        {
            case 448:
            case 450:
                properties.AddIntegerEntry(type, BorderTypeCodec.addi((Color)obj));
                break;
            case 449:
            case 451:
            case 455:
            case 456:
            case 457:
            case 459:
            case 460:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 452:
                properties.AddIntegerEntry(type, (int)((LineFillType)obj));
                break;
            case 454:
                properties.AddStringEntry(type, (string)obj);
                break;
            case 458:
                properties.AddIntegerEntry(type, (int)((FillDimensionType)obj));
                break;
            case 461:
                properties.AddIntegerEntry(type, (int)((ShapeLineStyle)obj));
                break;
            case 462:
                properties.AddIntegerEntry(type, (int)((LineDashing)obj));
                break;
            case 464:
            case 465:
                properties.AddIntegerEntry(type, (int)((ArrowType)obj));
                break;
            case 466:
            case 468:
                properties.AddIntegerEntry(type, (int)((StrokeArrowWidth)obj));
                break;
            case 467:
            case 469:
                properties.AddIntegerEntry(type, (int)((StrokeArrowLength)obj));
                break;
            case 470:
                properties.AddIntegerEntry(type, (int)((StrokeJoinStyle)obj));
                break;
            case 471:
                properties.AddIntegerEntry(type, (int)((StrokeEndCap)obj));
                break;
            case 473:
            case 474:
            case 475:
            case 476:
            case 477:
            case 478:
            case 479:
            case 481:
            case 482:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 503:
            case 504:
                extendedLineFlags = SetFlag(extendedLineFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            case 505:
            case 506:
            case 507:
            case 508:
            case 509:
            case 510:
            case 511:
                lineFlags = SetFlag(lineFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Shadow keys. 512 to 529 go to the primary list, and 530 to 539 apart from 533 and 537 go to
    /// the secondary list. Flags 574 and 575 are packed under 575.
    /// </summary>
    void WriteShadowProperty(int type, object obj)
    {
        switch (type)
        {
            case 512:
                properties.AddIntegerEntry(type, (int)((ShadowType)obj));
                break;
            case 513:
            case 514:
                properties.AddIntegerEntry(type, BorderTypeCodec.addi((Color)obj));
                break;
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
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 530:
            case 531:
            case 532:
            case 534:
            case 535:
            case 536:
            case 538:
            case 539:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 574:
            case 575:
                shadowFlags = SetFlag(shadowFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Perspective keys all go to the primary list, and the single flag 639 is packed under its own
    /// key.
    /// </summary>
    void WritePerspectiveProperty(int type, object obj)
    {
        switch (type)
        {
            case 576:
                properties.AddIntegerEntry(type, (int)((PerspectiveType)obj));
                break;
            case 577:
            case 578:
            case 579:
            case 580:
            case 581:
            case 582:
            case 583:
            case 584:
            case 585:
            case 586:
            case 587:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 639:
                perspectiveFlags = SetFlag(perspectiveFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// 3D object keys. 640 to 648 go to the primary list, 649 to 651 and 653 to the secondary list,
    /// and flags 700 to 703 are packed under 703.
    /// </summary>
    void WriteThreeDObjectProperty(int type, object obj)
    {
        switch (type)
        {
            case 640:
            case 641:
            case 642:
            case 643:
            case 644:
            case 645:
            case 648:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 646:
                properties.AddIntegerEntry(type, (int)((PlaneType)obj));
                break;
            case 647:
                properties.AddIntegerEntry(type, BorderTypeCodec.addi((Color)obj));
                break;
            case 649:
            case 650:
            case 651:
            case 653:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 700:
            case 701:
            case 702:
            case 703:
                threeDObjectFlags = SetFlag(threeDObjectFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// 3D style keys all go to the primary list as integers, with 713 converted from
    /// ThreeDRenderMode, and flags 763 to 767 are packed under 767.
    /// </summary>
    void WriteThreeDStyleProperty(int type, object obj)
    {
        switch (type)
        {
            case 704:
            case 705:
            case 706:
            case 707:
            case 708:
            case 709:
            case 710:
            case 711:
            case 712:
            case 714:
            case 715:
            case 716:
            case 717:
            case 718:
            case 719:
            case 720:
            case 721:
            case 722:
            case 723:
            case 724:
            case 725:
            case 726:
            case 727:
            case 728:
            case 729:
            case 730:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 713:
                properties.AddIntegerEntry(type, (int)((ThreeDRenderMode)obj));
                break;
            case 763:
            case 764:
            case 765:
            case 766:
            case 767:
                threeDStyleFlags = SetFlag(threeDStyleFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Shape keys. Connector and black-and-white modes go to the primary list, and the diagram
    /// values 777 to 779 go to the secondary list. Key 780 is rebuilt as an ExtendedShapeEntry from
    /// a byte array.
    /// </summary>
    void WriteShapeProperty(int type, object obj)
    {
        switch (type)
        {
            case 771:
                properties.AddIntegerEntry(type, (int)((ConnectorType)obj));
                break;
            case 772:
            case 773:
            case 774:
                properties.AddIntegerEntry(type, (int)((BWMode)obj));
                break;
            case 777:
                extendedProperties.AddIntegerEntry(type, (int)((DiagramNodeLayout)obj));
                break;
            case 778:
                extendedProperties.AddIntegerEntry(type, (int)((DiagramNodeKind)obj));
                break;
            case 779:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 780:
                properties.AddEntry(new ExtendedShapeEntry(780, (byte[])obj));
                break;
            case 826:
            case 827:
            case 828:
            case 830:
                shapeFlags = SetFlag(shapeFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Callout keys all go to the primary list, and flags 889 to 895 are packed under 895.
    /// </summary>
    void WriteCalloutProperty(int type, object obj)
    {
        switch (type)
        {
            case 832:
                properties.AddIntegerEntry(type, (int)((CalloutType)obj));
                break;
            case 833:
            case 836:
            case 837:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 834:
                properties.AddIntegerEntry(type, (int)((CalloutAngle)obj));
                break;
            case 835:
                properties.AddIntegerEntry(type, (int)((CalloutDropType)obj));
                break;
            case 889:
            case 890:
            case 891:
            case 892:
            case 893:
            case 894:
            case 895:
                calloutFlags = SetFlag(calloutFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Group-shape keys. Text is written only when StringHelper.gnq accepts it. The hyperlink is
    /// rebuilt from the shape's own properties, positions go to the secondary list, and the flags
    /// are split between the primary and secondary 959 words.
    /// </summary>
    void WriteGroupShapeProperty(int type, object obj)
    {
        switch (type)
        {
            case 896:
            case 897:
            case 909:
                {
                    string text = (string)obj;
                    if (StringHelper.gnq(text))
                    {
                        properties.AddStringEntry(type, text);
                    }

                    break;
                }
            // The attribute value is not used. The entry is built from HyperlinkAddress,
            // HyperlinkSubAddress and Target, and only when StringHelper.gnq accepts HRef.
            case 898:
                {
                    if (StringHelper.gnq(shape.HRef))
                    {
                        GroupShapeEntry link = new GroupShapeEntry(type, shape.HyperlinkAddress, shape.HyperlinkSubAddress, shape.Target);
                        properties.AddEntry(link);
                    }

                    break;
                }
            case 899:
                {
                    ArrayProperty points = new ArrayProperty(type, (PointValue[])obj);
                    properties.AddEntry(points);
                    break;
                }
            case 900:
            case 901:
            case 902:
            case 903:
                properties.AddIntegerEntry(type, (int)obj);
                break;
            case 910:
            case 919:
            case 922:
                {
                    string text = (string)obj;
                    if (StringHelper.gnq(text))
                    {
                        extendedProperties.AddStringEntry(type, text);
                    }

                    break;
                }
            case 911:
            case 916:
                extendedProperties.AddIntegerEntry(type, (int)((ShapeHorizontalAlignment)obj));
                break;
            // These positions are cast to RelativeHorizontalPosition and RelativeVerticalPosition
            // for writing, while ApplyGroupShapeProperty reads them back into HorizontalOrigin and
            // VerticalOrigin.
            case 912:
                extendedProperties.AddIntegerEntry(type, (int)((RelativeHorizontalPosition)obj));
                break;
            // An Inline vertical alignment is written as Top. Reading the entry back therefore
            // gives Top rather than Inline.
            case 913:
                {
                    ShapeVerticalAlignment alignment = (ShapeVerticalAlignment)obj;
                    if (alignment == ShapeVerticalAlignment.Inline)
                    {
                        alignment = ShapeVerticalAlignment.Top;
                    }

                    extendedProperties.AddIntegerEntry(type, (int)alignment);
                    break;
                }
            case 914:
                extendedProperties.AddIntegerEntry(type, (int)((RelativeVerticalPosition)obj));
                break;
            case 915:
            case 920:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            // Border colours are not written from these keys. WriteInternalProperty writes 923 to
            // 926 from internal keys 4106 to 4109.
            case 923:
            case 924:
            case 925:
            case 926:
                break;
            case 944:
            case 945:
            case 946:
            case 947:
            case 950:
            case 951:
            case 952:
                extendedGroupShapeFlags = SetFlag(extendedGroupShapeFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            // When 948 is set, two more secondary entries follow: 917 from UnitConverter.eft of
            // Height and 918 from UnitConverter.eft of Width. The flag itself is recorded whether
            // it is true or false.
            case 948:
                {
                    bool isSet = (bool)obj;
                    extendedGroupShapeFlags = SetFlag(extendedGroupShapeFlags, FlagLookup.MapToFlag(type), isSet);
                    if (isSet)
                    {
                        extendedProperties.AddIntegerEntry(917, UnitConverter.eft(shape.Height));
                        extendedProperties.AddIntegerEntry(918, UnitConverter.eft(shape.Width));
                    }

                    break;
                }
            case 953:
            case 955:
            case 956:
            case 957:
            case 958:
            case 959:
                groupShapeFlags = SetFlag(groupShapeFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            // For inline shapes, 954 is dropped and leaves no presence bit, so the reading path
            // would leave that key unset.
            case 954:
                {
                    if (!shape.IsInline)
                    {
                        groupShapeFlags = SetFlag(groupShapeFlags, FlagLookup.MapToFlag(type), (bool)obj);
                    }

                    break;
                }
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Only key 1087 is written, as an integer in the secondary list.
    /// </summary>
    void WriteGroupShapeExtendedProperty(int type, object obj)
    {
        if (type == 1087)
        {
            extendedProperties.AddIntegerEntry(type, (int)obj);
            return;
        }

        SkipProperty(type);
    }

    /// <summary>
    /// Layout keys all go to the secondary list. EditAs.Group is not written, so reading an absent
    /// 1280 leaves the shape's EditAs unchanged. Flags 1340 to 1342 are packed under 1343.
    /// </summary>
    void WriteLayoutProperty(int type, object obj)
    {
        switch (type)
        {
            case 1280:
                {
                    EditAs editAs = (EditAs)obj;
                    if (editAs != EditAs.Group)
                    {
                        extendedProperties.AddIntegerEntry(type, (int)editAs);
                    }

                    break;
                }
            case 1281:
            case 1285:
            case 1286:
            case 1287:
            case 1289:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            case 1284:
                {
                    ArrayProperty entries = new ArrayProperty(type, (ShapeEntry[])obj);
                    extendedProperties.AddEntry(entries);
                    break;
                }
            case 1288:
                {
                    ArrayProperty values = new ArrayProperty(type, (int[])obj);
                    extendedProperties.AddEntry(values);
                    break;
                }
            case 1340:
            case 1341:
            case 1342:
                layoutFlags = SetFlag(layoutFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Only key 1791 is written, as an integer in the secondary list.
    /// </summary>
    void WriteMiscProperty(int type, object obj)
    {
        if (type == 1791)
        {
            extendedProperties.AddIntegerEntry(type, (int)obj);
            return;
        }

        SkipProperty(type);
    }

    /// <summary>
    /// Float keys are truncated toward zero by the int cast, so 12.7f becomes 12 and -1.5f becomes
    /// -1. The attribute must be a boxed float for 1984 to 1987 and a boxed int for 1988 and 1989.
    /// </summary>
    void WriteExtraProperty(int type, object obj)
    {
        switch (type)
        {
            case 1984:
            case 1985:
            case 1986:
            case 1987:
                extendedProperties.AddIntegerEntry(type, (int)(float)obj);
                break;
            case 1988:
            case 1989:
                extendedProperties.AddIntegerEntry(type, (int)obj);
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Internal keys in block 4096 produce entries in other blocks: picture indexes from image
    /// bytes, link names, border colours, coordinate values and one layout bit. The ids listed near
    /// the end of the switch produce nothing.
    /// </summary>
    void WriteInternalProperty(int type, object obj)
    {
        switch (type)
        {
            // Sets the value bit 1 of layoutFlags directly rather than through FlagLookup, with
            // presence bit 0x10000. ApplyLayoutProperty turns that bit back into Inline wrapping.
            case 4097:
                {
                    if (shape.IsPseudoInline)
                    {
                        layoutFlags = SetFlag(layoutFlags, 1, true);
                    }

                    break;
                }
            // The picture bytes are stored through AddBlip with PresetTexture.Custom, and the
            // returned 1-based index is written under 260. The reading path's case 260 resolves
            // that index back to bytes through GetBlip.
            case 4102:
                {
                    int blipIndex = this.AddBlip((byte[])obj, PresetTexture.Custom);
                    properties.AddIntegerEntry(260, blipIndex);
                    break;
                }
            case 4103:
                {
                    string name = (string)obj;
                    if (StringHelper.gnq(name))
                    {
                        _ = (ShapeObject)shape;
                    }

                    break;
                }
            // A non-empty link is written as the 261 name followed by 262 with value 2. On
            // reading, case 261 uses 262 to decide between 4103, 4104 and 897.
            case 4104:
                {
                    string link = (string)obj;
                    if (StringHelper.gnq(link))
                    {
                        properties.AddStringEntry(261, link);
                        int nameFlags = 2;
                        _ = (ShapeObject)shape;
                        properties.AddIntegerEntry(262, nameFlags);
                    }

                    break;
                }
            // Each side's border descriptor becomes a colour entry in the secondary list under 923
            // to 926, unless WriteBorderColor's check on it returns early.
            case 4106:
                WriteBorderColor(extendedProperties, 923, (BorderDescriptor)obj);
                break;
            case 4107:
                WriteBorderColor(extendedProperties, 924, (BorderDescriptor)obj);
                break;
            case 4108:
                WriteBorderColor(extendedProperties, 925, (BorderDescriptor)obj);
                break;
            case 4109:
                WriteBorderColor(extendedProperties, 926, (BorderDescriptor)obj);
                break;
            // The PresetTexture comes from ShapePr.ebh(4121), which the reading path's case 453
            // set from the blip. The new index is written under 453 as the line picture.
            case 4110:
                {
                    PresetTexture texture = (PresetTexture)shape.ShapePr.ebh(4121);
                    int blipIndex = this.AddBlip((byte[])obj, texture);
                    properties.AddIntegerEntry(453, blipIndex);
                    break;
                }
            // Same as 4110 for the fill picture: the texture comes from ShapePr.ebh(4122), and the
            // index is written under 390.
            case 4111:
                {
                    PresetTexture texture = (PresetTexture)shape.ShapePr.ebh(4122);
                    int blipIndex = this.AddBlip((byte[])obj, texture);
                    properties.AddIntegerEntry(390, blipIndex);
                    break;
                }
            case 4125:
                {
                    if (!shape.IsGroup)
                    {
                        properties.AddIntegerEntry(320, (int)obj);
                    }

                    break;
                }
            case 4126:
                {
                    if (!shape.IsGroup)
                    {
                        properties.AddIntegerEntry(321, (int)obj);
                    }

                    break;
                }
            // Adds the origin back, so origin 100 and value 21500 give 21600. This matches the
            // reading path, which subtracts the origin from 322 before passing it on. Group shapes
            // write nothing, as in the reading path.
            case 4127:
                {
                    if (!shape.IsGroup)
                    {
                        properties.AddIntegerEntry(322, shape.CoordOriginX + (int)obj);
                    }

                    break;
                }
            case 4128:
                {
                    if (!shape.IsGroup)
                    {
                        properties.AddIntegerEntry(323, shape.CoordOriginY + (int)obj);
                    }

                    break;
                }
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
                break;
            default:
                {
                    SkipProperty(type);
                    break;
                }
        }
    }

    /// <summary>
    /// Writes the ink payload under 1792, then 1855 with RenderInk, UseRenderInk and
    /// UseInkAnnotation set and InkAnnotation added when the shape has it. The reading path's 1855
    /// case therefore always finds UseInkAnnotation and restores the boolean. Other ink keys are
    /// ignored.
    /// </summary>
    void WriteInkProperty(int type, object obj)
    {
        if (type == 1792)
        {
            properties.AddEntry(new ShapeVariantEntry(1792, (byte[])obj));
            EsInkFlags inkFlags = EsInkFlags.RenderInk | EsInkFlags.UseRenderInk | EsInkFlags.UseInkAnnotation;
            if (shape.InkAnnotation)
            {
                inkFlags |= EsInkFlags.InkAnnotation;
            }

            properties.AddIntegerEntry(1855, (int)inkFlags);
        }
    }

    /// <summary>
    /// Ids 1921 to 1928 become string entries, and flags 1980 to 1983 are packed into
    /// signatureFlags under 1983. Other keys in this block produce nothing.
    /// </summary>
    void WriteSignatureProperty(int type, object obj)
    {
        switch (type)
        {
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                properties.AddStringEntry(type, (string)obj);
                break;
            case 1980:
            case 1981:
            case 1982:
            case 1983:
                signatureFlags = SetFlag(signatureFlags, FlagLookup.MapToFlag(type), (bool)obj);
                break;
        }
    }

    /// <summary>
    /// Returns without writing when adfq, checked against BorderDescriptor.adet, is true. Otherwise
    /// it writes the integer that BorderTypeCodec.addi makes from adff().
    /// </summary>
    static void WriteBorderColor(ShapeEntryList entries, int key, BorderDescriptor border)
    {
        if (border.adfq(BorderDescriptor.adet))
        {
            return;
        }

        entries.AddIntegerEntry(key, BorderTypeCodec.addi(border.adff()));
    }

    /// <summary>
    /// Resolves a 1-based store index to its blip. It gives null when the drawing group is null,
    /// when the index is 0 or below, or when the index is past the end of the store.
    /// </summary>
    EscherBlipRecord GetBlip(int index)
    {
        if (this.package.DrawingGroup() == null)
        {
            return null;
        }

        if (index <= 0)
        {
            return null;
        }

        BlipStoreEntry entry = this.GetBlipStoreEntry(index);
        if (entry == null)
        {
            return null;
        }

        return entry.aeqj();
    }

    /// <summary>
    /// Converts the 1-based index to a 0-based position and checks it against the children count.
    /// For example, index 3 reads Children[2], and index 4 with three children gives null. A child
    /// that is not a BlipStoreEntry makes the cast throw.
    /// </summary>
    BlipStoreEntry GetBlipStoreEntry(int index)
    {
        int position = index - 1;
        if (position < 0)
        {
            return null;
        }

        if (position >= this.package.DrawingGroup().Children().Count)
        {
            return null;
        }

        return (BlipStoreEntry)this.package.DrawingGroup().Children()[position];
    }

    /// <summary>
    /// Stores image bytes in the blip store and returns their 1-based index. Bytes already cached
    /// for a non-inline shape reuse the stored entry. Otherwise a bitmap or metafile blip is built
    /// by format, wrapped in a BlipStoreEntry and appended to the drawing group's children.
    /// </summary>
    int AddBlip(byte[] imageBytes, PresetTexture texture)
    {
        // The Guid made from the bytes is the cache key, so images that produce the same Guid
        // share one slot. Hashtable returns null for a key it does not hold, which the checks
        // below rely on.
        Guid key = GuidHelper.GuidFromBytes(imageBytes);
        object cachedIndex = blipIndexByGuid[key];
        // For a non-inline shape with cached bytes, the field pax on the existing record is
        // incremented and the cached index is returned without appending anything. The record sits
        // at position index minus 1, matching GetBlipStoreEntry.
        if (!shape.IsInline && cachedIndex != null)
        {
            int existingIndex = (int)cachedIndex;
            Record record = this.package.DrawingGroup().Children()[existingIndex - 1] as Record;
            record.pax++;
            return existingIndex;
        }

        EscherBlipRecord blip;
        // BMP, JPEG and PNG become a BitmapBlip, and EMF, WMF and Mac PICT become a BlipShape. Any
        // other format reported by ImageHelper throws InvalidOperationException before anything is
        // appended or cached.
        switch (ImageHelper.GetImageFormat(imageBytes))
        {
            case ImageFormat.Bmp:
            case ImageFormat.Jpeg:
            case ImageFormat.Png:
                {
                    BlipImage image = new BlipImage(imageBytes);
                    blip = new BitmapBlip(image, image.hsd(), shape.Document);
                    break;
                }
            case ImageFormat.Emf:
            case ImageFormat.Wmf:
            case ImageFormat.MacPICT:
                {
                    BlipImage image = new BlipImage(imageBytes);
                    blip = new BlipShape(image, shape.Document);
                    break;
                }
            default:
                throw new InvalidOperationException(ColumnCollection.b("", 7));
        }

        // The store entry copies its header values from the blip: a value from the blip's header,
        // the image format as MajorVersion, and the blip's primary Guid as the signature bytes.
        // The shape's inline state is passed in last.
        BlipStoreEntry entry = new BlipStoreEntry(shape.Document);
        entry.GetHeader().heb(blip.GetHeader().hea());
        RecordHeader header = entry.__n6b86b273ff34fce19d6b804e();
        header.MajorVersion = (int)blip.GetImageFormat();
        entry.__n6b86b273ff34fce19d6b804e().MinorVersion = blip.GetHeader().hea();
        entry.__n6b86b273ff34fce19d6b804e().Signature = blip.GetPrimaryGuid().ToByteArray();
        entry.__n6b86b273ff34fce19d6b804e().ItemCount = 255;
        entry.__n6b86b273ff34fce19d6b804e().SecondOffset = 1;
        entry.__n5feceb66ffc86f38d952786c(blip);
        entry.__n5feceb66ffc86f38d952786c(shape.IsInline);

        int index;
        // For new bytes, the index is the children count after appending, which is the 1-based
        // position GetBlip expects. With two children already present, the new entry gets index 3,
        // and GetBlip(3) reads Children[2].
        if (blipIndexByGuid[key] == null)
        {
            this.package.DrawingGroup().Children().Add(entry);
            index = this.package.DrawingGroup().Children().Count;
            blipIndexByGuid.Add(key, index);
        }
        else
        {
            // Only an inline shape reaches this branch with a cached key. A new entry is appended,
            // but the index already cached for these bytes is returned, and the cache is not
            // changed.
            index = (int)blipIndexByGuid[key];
            this.package.DrawingGroup().Children().Add(entry);
        }

        return index;
    }

    /// <summary>
    /// Writes the word only when its upper 16 bits, the presence half, are non-zero. For example,
    /// 0x00040004 is written, while an untouched accumulator of 0 adds no entry.
    /// </summary>
    static void WriteFlags(ShapeEntryList entries, int key, int flags)
    {
        if ((flags & unchecked((int)0xFFFF0000)) != 0)
        {
            entries.AddIntegerEntry(key, flags);
        }
    }

    /// <summary>
    /// Combines the value change from BitHelper.efy with the presence bit 16 places above the mask.
    /// The presence bit is ORed in whether isSet is true or false, so a key set to false still
    /// makes WriteFlags emit the word, and ApplyFlag later reads it back as false instead of
    /// leaving it unset.
    /// </summary>
    static int SetFlag(int flags, int mask, bool isSet)
    {
        int result = BitHelper.efy(flags, mask, isSet);
        int presenceMask = mask << 16;
        result |= presenceMask;
        return result;
    }
}
