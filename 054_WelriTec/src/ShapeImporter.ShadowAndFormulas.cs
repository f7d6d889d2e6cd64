/*
 * Reads shadow, extrusion and formula settings for a shape from a DocumentReader and stores each
 * one on the shape through __n5feceb66ffc86f38d952786c under a numeric attribute id. The option
 * readers loop over name/value pairs, turn each name into a small index through a lazily built
 * static table in LookupTables, and a switch picks the attribute id and the parser for the value.
 * ApplyFormulas collects equations, ParseFormula splits each into an operation and up to three
 * arguments, and ParseFormulaArgument turns non-numeric arguments into ids. The tables are static
 * and shared, so every call after the first reuses them.
 */
using WelriTec.Fields.Shape;
using WelriTec.Fields;
using WelriTec;
using System.Collections;
using System.Collections.Generic;
using System;

internal partial class ShapeImporter
{
    /// <summary>
    /// Handles shadow options: each known name maps to one attribute, and some values are split
    /// into two or more ids by the pair and range helpers.
    /// </summary>
    private static void ApplyShadowOptions(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        string value;
        string name;
        int index = 0;

        // The loop runs as long as reader.jhw() returns true; the value is read before the name,
        // and entries whose name is null are skipped without touching the shape.
        while (reader.jhw())
        {
            value = reader.jhn();
            if ((name = reader.jhl()) == null)
                continue;

            // The table is built on first use and kept in LookupTables, so later calls and other
            // shapes share the same instance.
            if (LookupTables.aibm == null)
                LookupTables.aibm = new Dictionary<string, int>(10) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 } };

            // Names missing from the table are ignored rather than reported, so unknown options
            // never stop the import.
            if (!LookupTables.aibm.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    SetBooleanAttribute(shape, 574, value);
                    break;
                case 1:
                    shape.__n5feceb66ffc86f38d952786c(512, ShapeEnumConverter.ParseShadowType(value));
                    break;
                case 2:
                    shape.__n5feceb66ffc86f38d952786c(513, CssColorCodec.ParseColor(value));
                    break;
                case 3:
                    shape.__n5feceb66ffc86f38d952786c(514, CssColorCodec.ParseColor(value));
                    break;
                case 4:
                    SetParsedAttribute(shape, 516, value);
                    break;
                case 5:
                    // The pair helpers receive two attribute ids because one value fills both, for
                    // example 528 and 529 here.
                    ApplyPairList(shape, 528, 529, value);
                    break;
                case 6:
                    ApplyPairMapping(shape, 517, 518, value);
                    break;
                case 7:
                    ApplyPairMapping(shape, 519, 520, value);
                    break;
                case 8:
                    ApplyRangeList(shape, value);
                    break;
                case 9:
                    SetBooleanAttribute(shape, 575, value);
                    break;
            }
        }
    }
    /// <summary>
    /// Handles extrusion options the same way as shadow options, but over a larger table whose
    /// indexes run from 0 to 32.
    /// </summary>
    private static void ApplyExtrusionOptions(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        string value;
        string name;
        int index = 0;

        while (reader.jhw())
        {
            value = reader.jhn();
            if ((name = reader.jhl()) == null)
                continue;

            if (LookupTables.aibn == null)
                LookupTables.aibn = new Dictionary<string, int>(33) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 }, { "", 10 }, { "", 11 }, { "", 12 }, { "", 13 }, { "", 14 }, { "", 15 }, { "", 16 }, { "", 17 }, { "", 18 }, { "", 19 }, { "", 20 }, { "", 21 }, { "", 22 }, { "", 23 }, { "", 24 }, { "", 25 }, { "", 26 }, { "", 27 }, { "", 28 }, { "", 29 }, { "", 30 }, { "", 31 }, { "", 32 } };

            if (!LookupTables.aibn.TryGetValue(name, out index))
                continue;

            // Indexes 0 and 27 have no case, so names that map to them are read and then dropped
            // with no attribute set.
            switch (index)
            {
                case 1:
                    SetParsedAttribute(shape, 640, value);
                    break;
                case 2:
                    SetParsedAttribute(shape, 641, value);
                    break;
                case 3:
                    // Unlike the other cases, this one stores reader.jho() and not the value
                    // string already read for this entry.
                    shape.__n5feceb66ffc86f38d952786c(642, reader.jho());
                    break;
                case 4:
                    SetTextAttribute(shape, 643, value);
                    break;
                case 5:
                    SetTextAttribute(shape, 644, value);
                    break;
                case 6:
                    SetTextAttribute(shape, 645, value);
                    break;
                case 7:
                    shape.__n5feceb66ffc86f38d952786c(646, ShapeEnumConverter.ParsePlaneType(value));
                    break;
                case 8:
                    shape.__n5feceb66ffc86f38d952786c(647, CssColorCodec.ParseColor(value));
                    break;
                case 9:
                    SetBooleanAttribute(shape, 700, value);
                    break;
                case 10:
                    SetBooleanAttribute(shape, 701, value);
                    break;
                case 11:
                    SetBooleanAttribute(shape, 703, value);
                    break;
                case 12:
                    // The id order here is 705 then 704, the reverse of the other pair calls; the
                    // helper's parameter order decides which part of the value lands in which id.
                    ApplyPairList(shape, 705, 704, value);
                    break;
                case 13:
                    ApplyTripleMapping(shape, 706, 707, 708, value);
                    break;
                case 14:
                    SetParsedAttribute(shape, 709, value);
                    break;
                case 15:
                    // ApplyThreeValues gets no attribute ids, so the ids it writes are chosen
                    // inside that helper.
                    ApplyThreeValues(shape, value);
                    break;
                case 16:
                    shape.__n5feceb66ffc86f38d952786c(713, ShapeEnumConverter.ParseThreeDRenderMode(value));
                    break;
                case 17:
                    SetParsedAttribute(shape, 714, value);
                    break;
                case 18:
                    ApplyTripleList(shape, 715, 716, 717, value);
                    break;
                case 19:
                    ApplyPairList(shape, 718, 719, value);
                    break;
                case 20:
                    SetParsedAttribute(shape, 720, value);
                    break;
                case 21:
                    SetAlternateAttribute(shape, 721, value);
                    break;
                case 22:
                    SetParsedAttribute(shape, 722, value);
                    break;
                case 23:
                    ApplyTripleMapping(shape, 723, 724, 725, value);
                    break;
                case 24:
                    SetParsedAttribute(shape, 726, value);
                    break;
                case 25:
                    ApplyTripleMapping(shape, 727, 728, 729, value);
                    break;
                case 26:
                    SetParsedAttribute(shape, 730, value);
                    break;
                case 28:
                    SetBooleanAttribute(shape, 763, value);
                    break;
                case 29:
                    SetBooleanAttribute(shape, 764, value);
                    break;
                case 30:
                    // Attribute 765 is set to false only when the value equals the literal
                    // compared here; any other value leaves the attribute as it was, and it is
                    // never set to true.
                    if (value == "")
                        shape.__n5feceb66ffc86f38d952786c(765, false);
                    break;
                case 31:
                    SetBooleanAttribute(shape, 766, value);
                    break;
                case 32:
                    SetBooleanAttribute(shape, 767, value);
                    break;
            }
        }
    }
    /// <summary>
    /// Walks child elements while reader.jht("") returns true, keeps the parsed equations in order,
    /// and stores them as one array under attribute 342 after the loop ends.
    /// </summary>
    private static void ApplyFormulas(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        string equation;
        string name;
        System.Collections.ArrayList formulas = new System.Collections.ArrayList();
        while (reader.jht(""))
        {
            name = reader.jhl();
            // Only elements with the matching name give an equation; all others are passed over by
            // the argument-less jht call, so the reader moves past them.
            if (name == "")
            {
                equation = reader.jhm("", "");
                // Equations that Utilities.IsNonEmptyString rejects are dropped, so the stored
                // array can hold fewer items than there were matching elements.
                if (Utilities.IsNonEmptyString(equation))
                    formulas.Add(ParseFormula(equation));
            }
            else
                reader.jht();
        }
        // The untyped list is turned into a ShapeOptions array, and an empty array is still stored
        // when no equation survived.
        ShapeOptions[] items = (ShapeOptions[])formulas.ToArray(typeof(ShapeOptions));
        shape.__n5feceb66ffc86f38d952786c(342, items);
    }
    /// <summary>
    /// The first space-separated token becomes the operation and up to three further tokens fill
    /// Index, Length and Order; tokens beyond the fourth are ignored.
    /// </summary>
    private static ShapeOptions ParseFormula(string equation)
    {
        string first, second, third;
        // Splitting on single spaces means two spaces in a row give an empty token, and that token
        // goes through the same numeric test.
        string[] parts = equation.Split(' ');
        ShapeOptions formula = new ShapeOptions();
        formula.PendingOperation = ShapeEnumConverter.ParseOperation(parts[0]);
        if (parts.Length > 1)
        {
            first = parts[1];
            // A token that passes the NumberParser test is stored as a number; any other token is
            // mapped to an id, and a flag bit records that the slot holds an id.
            if (NumberParser.adfr(first))
                formula.Index = NumberParser.adfn(first);
            else
            {
                // Each slot has its own bit, 32 for Index, 64 for Length and 128 for Order, so "op
                // 5 x" leaves Index as a number and sets only bit 64; the cast is needed because
                // the OR produces an int.
                formula.Flags = (ushort)(formula.Flags | 32);
                formula.Index = ParseFormulaArgument(first);
            }
        }
        if (parts.Length > 2)
        {
            second = parts[2];
            if (NumberParser.adfr(second))
                formula.Length = NumberParser.adfn(second);
            else
            {
                formula.Flags = (ushort)(formula.Flags | 64);
                formula.Length = ParseFormulaArgument(second);
            }
        }
        if (parts.Length > 3)
        {
            third = parts[3];
            if (NumberParser.adfr(third))
                formula.Order = NumberParser.adfn(third);
            else
            {
                formula.Flags = (ushort)(formula.Flags | 128);
                formula.Order = ParseFormulaArgument(third);
            }
        }
        // Slots with no matching token keep the defaults of a new ShapeOptions.
        return formula;
    }
    /// <summary>
    /// Lower-cases the argument, then tries the fixed table before the prefixed number forms, so a
    /// table name always wins over a prefix.
    /// </summary>
    private static int ParseFormulaArgument(string argument)
    {
        argument = argument.ToLower();

        int index = 0;
        if (LookupTables.aibo == null)
            LookupTables.aibo = new Dictionary<string, int>(14) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 }, { "", 10 }, { "", 11 }, { "", 12 }, { "", 13 } };

        // Each table index returns one fixed id from a sparse set, so ids cannot be worked out
        // from the index and the switch is the only mapping.
        if (LookupTables.aibo.TryGetValue(argument, out index))
        {
            switch (index)
            {
                case 0:
                    return 320;
                case 1:
                    return 321;
                case 2:
                    return 322;
                case 3:
                    return 323;
                case 4:
                    return 339;
                case 5:
                    return 340;
                case 6:
                    return 508;
                case 7:
                    return 1271;
                case 8:
                    return 1272;
                case 9:
                    return 1273;
                case 10:
                    return 1276;
                case 11:
                    return 1277;
                case 12:
                    return 1278;
                case 13:
                    return 1279;
            }
        }

        // For the '@' form the leading '@' characters are trimmed and the number is offset by
        // 1024, so a number that parses to 2 gives 1026; the '#' form is offset by 327.
        if (argument.StartsWith(""))
            return NumberParser.adfw(argument.TrimStart('@')) + 1024;
        else if (argument.StartsWith(""))
            return NumberParser.adfw(argument.TrimStart('#')) + 327;

        // This exception passes up through ParseFormula and ApplyFormulas, and because attribute
        // 342 is written only after the loop, no formula array is stored for that shape.
        throw new System.InvalidOperationException("");
    }
}
