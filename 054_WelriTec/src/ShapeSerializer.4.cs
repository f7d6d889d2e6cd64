/*
 * Gathers a shape's geometry and path settings into fields, passed in one at a time by numeric
 * property id through SetProperty, and later turns them into text values and nested elements
 * through an IShapeWriter. The Write methods read these fields and the wrapped shape, so every
 * SetProperty call for a shape must come before them, and a property that is never set keeps its
 * field default. The methods that write elements pair each writer.ᜊ call with a later writer.ᜐ
 * call, nesting them. Numbers become text through helpers on sprầ and CompressionUtil.
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeSerializer
{
      
    private readonly IShapeWriter writer;
      
    private readonly ShapeBase shape;
      
    /// <summary>
    /// Set by ids 507 and 378–383. WriteShape compares each flag with its default: false for
    /// insetPenOk, gradientShapeOk and textPathOk, true for the other four.
    /// </summary>
    private bool insetPenOk;
      
    private bool fillOk = true;
      
    private bool strokeOk = true;
      
    private bool shadowOk = true;
      
    private bool extrusionOk = true;
      
    private bool gradientShapeOk;
      
    /// <summary>
    /// limoX and limoY are set by ids 339 and 340. They are written only when at least one of them
    /// is non-zero.
    /// </summary>
    private int limoX;
      
    private int limoY;
      
    /// <summary>
    /// Holds the EnumNames.ᜀ text of a ConnectionSiteType rather than the enum value. Null means id
    /// 344 was never set.
    /// </summary>
    private string connectType;
      
    private sprẨ[] textBoxRects;
      
    private Coordinate[] connectionLocations;
      
    private int[] connectionAngles;
      
    private Coordinate[] coordinates;
      
    private Guide[] guides;
      
    private Formula[] formulas;
      
    private Handle[] handles;
      
    private bool textPathOk;
      
    /// <summary>
    /// Ten slots for ids 327–336, indexed by id minus 327. A null slot is unset and is written as
    /// nothing between its commas.
    /// </summary>
    private readonly string[] adjustValues = new string[10];
      
    internal ShapeSerializer(ShapeBase shape, IShapeWriter writer)
    {
        this.writer = writer;
        this.shape = shape;
    }
      
    /// <summary>
    /// Ids that no case lists are ignored, since the switch has no default. A value of the wrong
    /// type throws InvalidCastException, and a null value throws for the int and bool cases.
    /// </summary>
    internal void SetProperty(int propertyId, object value)
    {
        switch (propertyId)
        {
            case 325:
                this.coordinates = (Coordinate[])value;
                break;
            case 326:
                this.guides = (Guide[])value;
                break;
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
                // For example, id 330 is stored in slot 3, converted through sprầ.ᜍ.
                this.adjustValues[propertyId - 327] = sprầ.ᜍ((int)value);
                break;
            case 337:
                this.connectionLocations = (Coordinate[])value;
                break;
            case 338:
                this.connectionAngles = (int[])value;
                break;
            case 339:
                this.limoX = (int)value;
                break;
            case 340:
                this.limoY = (int)value;
                break;
            case 341:
                this.handles = (Handle[])value;
                break;
            case 342:
                this.formulas = (Formula[])value;
                break;
            case 343:
                this.textBoxRects = (sprẨ[])value;
                break;
            case 344:
                this.connectType = EnumNames.ᜀ((ConnectionSiteType)value);
                break;
            case 378:
                this.shadowOk = (bool)value;
                break;
            case 379:
                this.extrusionOk = (bool)value;
                break;
            case 380:
                this.strokeOk = (bool)value;
                break;
            case 381:
                this.textPathOk = (bool)value;
                break;
            case 382:
                this.gradientShapeOk = (bool)value;
                break;
            case 383:
                this.fillOk = (bool)value;
                break;
            case 507:
                this.insetPenOk = (bool)value;
                break;
        }
    }
      
    internal void WriteAttributeValues()
    {
        int key = 16;
        // RoundRectangle shapes write no adjust attribute at all.
        if (this.shape.ShapeType == ShapeType.RoundRectangle)
            return;
        if (this.shape.ShapeType == ShapeType.CustomShape)
        {
            // Custom shapes always get slots 0 and 2 filled with fixed text when they were not
            // set.
            if (this.adjustValues[0] == null)
                this.adjustValues[0] = BookmarkStart.b("", key);
            if (this.adjustValues[2] == null)
                this.adjustValues[2] = BookmarkStart.b("", key);
        }
        StringBuilder builder = new StringBuilder();
        // Every slot is followed by a comma. TrimEnd then strips the trailing run, so unset slots
        // at the end vanish. For example, slot 0 = "a", slot 2 = "b" and the rest null gives
        // "a,,b,,,,,,,," and then "a,,b". If every slot is null, an empty string is written.
        for (int index = 0; index <= 9; index++)
        {
            if (this.adjustValues[index] != null)
                builder.Append(this.adjustValues[index]);
            builder.Append(',');
        }
        this.writer.ᜀ(BookmarkStart.b("", key), (object)builder.ToString().TrimEnd(','));
    }
      
    /// <summary>
    /// Writes nothing unless both coordinates and guides are non-empty. The guides share one cursor
    /// into coordinates: each guide appends its EnumNames.ᜀ text, then consumes guide.ᜁ()
    /// coordinates in order as comma-joined operand pairs. Coordinates left over after the last
    /// guide are not written.
    /// </summary>
    internal void WriteGuidesAndCoordinates()
    {
        int key = 15;
        if (this.coordinates == null || this.coordinates.Length == 0)
            return;
        if (this.guides == null || this.guides.Length == 0)
            return;
        StringBuilder builder = new StringBuilder();
        int coordinateIndex = 0;
        for (int guideIndex = 0; guideIndex < this.guides.Length; guideIndex++)
        {
            Guide guide = this.guides[guideIndex];
            builder.Append(EnumNames.ᜀ(guide.ᜀ()));
            int count = guide.ᜁ();
            for (int point = 0; point < count; point++)
            {
                // Throws when the guides together ask for more coordinates than the array holds.
                if (coordinateIndex >= this.coordinates.Length)
                    throw new InvalidOperationException(BookmarkStart.b("", key));
                Coordinate coordinate = this.coordinates[coordinateIndex];
                builder.Append(this.FormatOperand(coordinate.ᜂ()));
                builder.Append(',');
                builder.Append(this.FormatOperand(coordinate.ᜁ()));
                builder.Append(',');
                coordinateIndex++;
            }
            // Drops the comma after the guide's last pair. A guide with a count of zero
            // contributes only its name.
            if (count > 0)
                builder.Remove(builder.Length - 1, 1);
        }
        this.writer.ᜃ(BookmarkStart.b("", key), builder.ToString());
    }
      
    /// <summary>
    /// When operand.ᜁ() is true, the raw ᜂ() value is prefixed with fixed text. Otherwise the value
    /// goes through sprầ.ᜇ.
    /// </summary>
    private string FormatOperand(Operand operand)
    {
        int key = 0;
        if (operand.ᜁ())
            return BookmarkStart.b("", key) + operand.ᜂ();
        return sprầ.ᜇ(operand.ᜂ());
    }
      
    internal void WriteFormulas()
    {
        int key = 3;
        // Only null skips the output. An empty array still writes the outer element with no
        // children.
        if (this.formulas == null)
            return;
        this.writer.ᜊ(BookmarkStart.b("", key));
        for (int index = 0; index < this.formulas.Length; index++)
        {
            Formula formula = this.formulas[index];
            // Each formula gets its own nested element holding one attribute with the
            // FormatFormula text.
            this.writer.ᜊ(BookmarkStart.b("", key));
            this.writer.ᜇ(BookmarkStart.b("", key), this.FormatFormula(formula));
            this.writer.ᜐ();
        }
        this.writer.ᜐ();
    }
      
    internal void WriteShape()
    {
        int key = 15;
        // Returns without writing when every flag still equals its default and no connection or
        // text-box data is set. A connectType equal to one fixed name also counts as a default.
        // Because this return skips WriteTextBoxRect, a text box's own rects are written only when
        // some other setting differs.
        if (!this.insetPenOk && this.fillOk && this.strokeOk && this.shadowOk && this.extrusionOk
            && !this.gradientShapeOk && !this.textPathOk
            && (this.connectType == null || this.connectType == BookmarkStart.b("", key))
            && (this.connectionLocations == null || this.connectionLocations.Length <= 0)
            && (this.connectionAngles == null || this.connectionAngles.Length <= 0)
            && this.textBoxRects == null)
            return;
        this.writer.ᜊ(BookmarkStart.b("", key));
        // The third argument passed to writer.ᜀ matches the field's default listed above.
        this.writer.ᜀ(BookmarkStart.b("", key), this.insetPenOk, false);
        this.writer.ᜀ(BookmarkStart.b("", key), this.fillOk, true);
        this.writer.ᜀ(BookmarkStart.b("", key), this.strokeOk, true);
        this.writer.ᜀ(BookmarkStart.b("", key), this.shadowOk, true);
        this.writer.ᜀ(BookmarkStart.b("", key), this.extrusionOk, true);
        this.writer.ᜀ(BookmarkStart.b("", key), this.gradientShapeOk, false);
        this.writer.ᜀ(BookmarkStart.b("", key), this.textPathOk, false);
        if (this.limoX != 0 || this.limoY != 0)
            this.writer.ᜃ(BookmarkStart.b("", key), string.Format(BookmarkStart.b("", key), this.limoX, this.limoY));
        // When locations exist but no connection type was set, fixed text is written in its place.
        // Otherwise connectType, which may be null, goes to writer.ᜀ together with a fallback
        // value.
        if (this.connectionLocations != null && this.connectionLocations.Length > 0 && this.connectType == null)
            this.writer.ᜃ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        else
            this.writer.ᜀ(BookmarkStart.b("", key), this.connectType, BookmarkStart.b("", key));
        // The child attributes are written in this fixed order, after the flags and before the
        // element is closed.
        this.WriteConnectionLocations();
        this.WriteConnectionAngles();
        this.WriteTextBoxRect();
        this.writer.ᜐ();
    }
      
    private void WriteConnectionLocations()
    {
        int key = 10;
        if (this.connectionLocations == null || this.connectionLocations.Length <= 0)
            return;
        // Passes ',' and ';' to CompressionUtil.ᜀ along with the location array.
        this.writer.ᜃ(BookmarkStart.b("", key), CompressionUtil.ᜀ(this.connectionLocations, ',', ';'));
    }
      
    private void WriteConnectionAngles()
    {
        int key = 13;
        if (this.connectionAngles == null || this.connectionAngles.Length <= 0)
            return;
        // For example, [90, 180] gives ᜂ(90), a comma and ᜂ(180). The length check above ensures
        // there is a trailing comma for Remove to drop.
        StringBuilder builder = new StringBuilder(32);
        for (int index = 0; index < this.connectionAngles.Length; index++)
        {
            int angle = this.connectionAngles[index];
            builder.Append(CompressionUtil.ᜂ(angle));
            builder.Append(',');
        }
        builder.Remove(builder.Length - 1, 1);
        this.writer.ᜃ(BookmarkStart.b("", key), builder.ToString());
    }
      
    private void WriteTextBoxRect()
    {
        int key = 16;
        // Rects set through id 343 take precedence over anything taken from the shape.
        if (this.textBoxRects != null)
        {
            string rects = this.FormatRects(this.textBoxRects);
            this.writer.ᜃ(BookmarkStart.b("", key), rects);
            return;
        }
        // Groups and shapes without child elements get no text-box attribute.
        if (this.shape.IsGroup || !this.shape.HasChildElements)
            return;
        if (this.shape.ShapeType == ShapeType.TextBox)
        {
            // The cast requires a TextBox-typed shape to be a ShapeObject, or InvalidCastException
            // is thrown.
            string rects = this.FormatRects(((ShapeObject)this.shape).TextBoxRects);
            this.writer.ᜃ(BookmarkStart.b("", key), rects);
        }
        else
        {
            this.writer.ᜃ(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
    }
      
    /// <summary>
    /// Each rect becomes its four fields joined by commas, and rects are separated by fixed text
    /// with none after the last. An empty array gives an empty string.
    /// </summary>
    private string FormatRects(sprẨ[] rects)
    {
        int key = 12;
        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < rects.Length; index++)
        {
            sprẨ rect = rects[index];
            builder.Append(CompressionUtil.ᜀ(rect.ᜀ));
            builder.Append(',');
            builder.Append(CompressionUtil.ᜀ(rect.ᜁ));
            builder.Append(',');
            builder.Append(CompressionUtil.ᜀ(rect.ᜂ));
            builder.Append(',');
            builder.Append(CompressionUtil.ᜀ(rect.ᜃ));
            if (index < rects.Length - 1)
                builder.Append(BookmarkStart.b("", key));
        }
        return builder.ToString();
    }
      
    internal void WriteHandles()
    {
        int key = 7;
        // A null or empty handle array writes nothing, not even the outer element.
        if (this.handles == null || this.handles.Length <= 0)
            return;
        this.writer.ᜊ(BookmarkStart.b("", key));
        for (int index = 0; index < this.handles.Length; index++)
        {
            Handle handle = this.handles[index];
            this.writer.ᜊ(BookmarkStart.b("", key));
            // The first position wraps handle.ᜇ.ᜁ() and handle.ᜈ.ᜁ() as operands whose flag is
            // true. FormatHandleOperand therefore renders them as named or offset references
            // rather than plain numbers.
            this.WritePosition(BookmarkStart.b("", key), new Operand(handle.ᜇ.ᜁ(), true), new Operand(handle.ᜈ.ᜁ(), true));
            if (handle.ᜄ)
                this.writer.ᜇ(BookmarkStart.b("", key), "");
            if (handle.ᜃ)
                this.WritePosition(BookmarkStart.b("", key), handle.ᜉ, handle.ᜊ);
            if (handle.ᜂ)
                this.WritePosition(BookmarkStart.b("", key), handle.ᜉ, handle.ᜊ);
            if (handle.hqk)
                this.WritePosition(BookmarkStart.b("", key), handle.ᜋ, handle.ᜌ);
            if (handle.ᜁ)
            {
                // A range pair is skipped when its lower value is int.MinValue and its upper value
                // is int.MaxValue.
                if (handle.ᜋ.ᜂ() != int.MinValue || handle.ᜌ.ᜂ() != int.MaxValue)
                    this.WritePosition(BookmarkStart.b("", key), handle.ᜋ, handle.ᜌ);
                if (handle.ᜍ.ᜂ() != int.MinValue || handle.ᜎ.ᜂ() != int.MaxValue)
                    this.WritePosition(BookmarkStart.b("", key), handle.ᜍ, handle.ᜎ);
            }
            this.writer.ᜐ();
        }
        this.writer.ᜐ();
    }
      
    /// <summary>
    /// Formats both operands, combines them into one string with FormatPair, and writes that string
    /// as the attribute named by name.
    /// </summary>
    private void WritePosition(string name, Operand first, Operand second)
    {
        this.writer.ᜇ(name, FormatPair(FormatHandleOperand(first), FormatHandleOperand(second)));
    }
      
    private static string FormatPair(string first, string second)
    {
        int key = 0;
        return string.Format(BookmarkStart.b("", key), first, second);
    }
      
    private static string FormatHandleOperand(Operand operand)
    {
        int key = 17;
        // Unflagged operands are written as plain decimal text.
        if (!operand.ᜁ())
            return operand.ᜂ().ToString();
        switch (operand.ᜂ())
        {
            case 0:
                return BookmarkStart.b("", key);
            case 1:
                return BookmarkStart.b("", key);
            case 2:
                return BookmarkStart.b("", key);
        }
        // Flagged values from 256 up give fixed text plus the value minus 256, so 258 gives suffix
        // 2. Values from 3 to 255 subtract 3, so 5 also gives 2. Negative flagged values fall to
        // the last branch, so -1 gives -4.
        if (operand.ᜂ() >= 256)
            return BookmarkStart.b("", key) + (operand.ᜂ() - 256);
        return BookmarkStart.b("", key) + (operand.ᜂ() - 3);
    }
      
    private string FormatFormula(Formula formula)
    {
        int key = 15;
        // A Sum whose second and third argument values are both zero is written in a one-argument
        // form under fixed text instead of the enum name.
        if (formula.efp == Operation.Sum && formula.ᜃ == 0 && formula.ᜄ == 0)
            return JoinWithSpaces(BookmarkStart.b("", key), this.FormatArgument(formula.efr, formula.ᜂ()));
        string name = EnumNames.ᜀ(formula.efp);
        // Abs and Sqrt take one argument, Mid through Cos take two, and every other operation
        // takes three. Each argument's bool, such as formula.ᜂ() for the first, is passed as
        // FormatArgument's isReference.
        switch (formula.efp)
        {
            case Operation.Abs:
            case Operation.Sqrt:
                return JoinWithSpaces(name, this.FormatArgument(formula.efr, formula.ᜂ()));
            case Operation.Mid:
            case Operation.Min:
            case Operation.Max:
            case Operation.Atan2:
            case Operation.Sin:
            case Operation.Cos:
                return JoinWithSpaces(name, this.FormatArgument(formula.efr, formula.ᜂ()), this.FormatArgument(formula.ᜃ, formula.ᜀ()));
            case Operation.If:
            case Operation.Mod:
            case Operation.CosAtan2:
            case Operation.SinAtan2:
            default:
                return JoinWithSpaces(name, this.FormatArgument(formula.efr, formula.ᜂ()), this.FormatArgument(formula.ᜃ, formula.ᜀ()), this.FormatArgument(formula.ᜄ, formula.ᜁ()));
        }
    }
      
    /// <summary>
    /// Joins the parts with single spaces, so ("a", "b", "c") gives "a b c". An empty array throws
    /// IndexOutOfRangeException at parts[0].
    /// </summary>
    private static string JoinWithSpaces(params string[] parts)
    {
        StringBuilder builder = new StringBuilder(32);
        builder.Append(parts[0]);
        for (int index = 1; index < parts.Length; index++)
        {
            builder.Append(' ');
            builder.Append(parts[index]);
        }
        return builder.ToString();
    }
      
    private string FormatArgument(int value, bool isReference)
    {
        int key = 7;
        // A literal argument is converted with sprầ.ᜍ, the same helper SetProperty uses for adjust
        // values.
        if (!isReference)
            return sprầ.ᜍ(value);
        // These listed ids are matched first, so 1271–1279 never reach the 1024 offset rule below.
        switch (value)
        {
            case 320:
                return BookmarkStart.b("", key);
            case 321:
                return BookmarkStart.b("", key);
            case 322:
                return BookmarkStart.b("", key);
            case 323:
                return BookmarkStart.b("", key);
            case 339:
                return BookmarkStart.b("", key);
            case 340:
                return BookmarkStart.b("", key);
            case 508:
                return BookmarkStart.b("", key);
            case 1271:
                return BookmarkStart.b("", key);
            case 1272:
                return BookmarkStart.b("", key);
            case 1273:
                return BookmarkStart.b("", key);
            case 1276:
                return BookmarkStart.b("", key);
            case 1277:
                return BookmarkStart.b("", key);
            case 1278:
                return BookmarkStart.b("", key);
            case 1279:
                return BookmarkStart.b("", key);
        }
        // A reference from 1024 up is fixed text plus the offset, so 1026 gives 2. A reference
        // from 327 to 334 is fixed text plus the value minus 327, so 330 gives 3. Any other
        // reference throws InvalidOperationException.
        if (value >= 1024)
            return BookmarkStart.b("", key) + (value - 1024);
        if (value < 327 || value > 334)
            throw new InvalidOperationException(BookmarkStart.b("", key));
        return BookmarkStart.b("", key) + (value - 327);
    }
}
