/// <summary>
/// Scans a run-length bar pattern for short symbols built from a leading element, three bars and
/// four spaces, decodes each one from its wide and narrow spaces, and passes every hit to the
/// layout. RenderSymbols drives the loop: FindSymbol tests eight-element windows in turn, then
/// ApplyOrientation sets the symbol's angle from where the region's four corner points fall
/// relative to the image centre. ApplyOrientation may also call ApplyMirroredName, which can swap
/// the symbol's name for its partner in NamePairs. WidthPatterns and SymbolTexts are parallel
/// read-only arrays matched by index.
/// </summary>
internal class BarcodeRenderer2 {
    /// <summary>
    /// Each entry links two names; ApplyMirroredName looks a symbol's name up on either side of a
    /// pair and replaces it with the other side.
    /// </summary>
    private static readonly ScanResult<string, string>[] NamePairs = new ScanResult<string, string>[]{new ScanResult<string, string>(GaldeVik.BarCodeFormatException.b("ە", 9), GaldeVik.BarCodeFormatException.b("۸", 9)), new ScanResult<string, string>(GaldeVik.BarCodeFormatException.b("۾", 9), GaldeVik.BarCodeFormatException.b("ۤ", 9)), new ScanResult<string, string>(GaldeVik.BarCodeFormatException.b("۞", 9), GaldeVik.BarCodeFormatException.b("ۨ", 9))};
    /// <summary>
    /// Kept in step with WidthPatterns: the text at index j is used when the space code built by
    /// FindSymbol equals WidthPatterns[j], so both arrays must keep the same order and length.
    /// </summary>
    private static readonly string[] SymbolTexts = new string[]{GaldeVik.BarCodeFormatException.b("ۭ", 9), GaldeVik.BarCodeFormatException.b("ۮ", 9), GaldeVik.BarCodeFormatException.b("ۿ", 9), GaldeVik.BarCodeFormatException.b("۽", 9), GaldeVik.BarCodeFormatException.b("۰", 9), GaldeVik.BarCodeFormatException.b("ۼ", 9)};
    /// <summary>
    /// Codes compared against the '0'/'1' string that FindSymbol builds from the four spaces of a
    /// window.
    /// </summary>
    private static readonly string[] WidthPatterns = new string[]{GaldeVik.BarCodeFormatException.b("ۡ", 9), GaldeVik.BarCodeFormatException.b("ۢ", 9), GaldeVik.BarCodeFormatException.b("ۣ", 9), GaldeVik.BarCodeFormatException.b("ۖ", 9), GaldeVik.BarCodeFormatException.b("ە", 9), GaldeVik.BarCodeFormatException.b("ۇ", 9)};

    internal static int RenderSymbols(BarcodeLayout layout) {
        BarPattern pattern = layout.__ndaa8f60f065c43639695d66b(layout.__n6235e2d6b703075f237d6e78());
        int count = 0;
        int start = 0;
        // The loop ends only when FindSymbol returns null, which happens at once for patterns
        // longer than 17 elements; patterns shorter than 6 elements are never tried.
        while (pattern.Count >= 6) {
            Barcode2 symbol = FindSymbol(layout, start, pattern);
            if (symbol == null) {
                break;
            }
            // FindSymbol receives start by value, so the next search position is set here from the
            // found symbol's zl rather than by FindSymbol's own loop.
            start = symbol.zl + 1;
            // Angle and name are settled before the symbol reaches layout.ᜐ, and count only counts
            // symbols passed there.
            ApplyOrientation(layout, symbol);
            layout.ᜐ(symbol);
            count++;
        }
        return count;
    }

    private static void ApplyOrientation(BarcodeLayout layout, Barcode2 symbol) {
        sprᤧ region = layout as sprᤧ;
        // Layouts that are not sprᤧ supply no corner points or image, so the symbol keeps the
        // angle and name FindSymbol gave it.
        if (region == null) {
            return;
        }
        // When the name is one of these two, every keepName argument below becomes true, so such a
        // name is never swapped.
        bool paired = symbol.ᜁ() == GaldeVik.BarCodeFormatException.b("۞", 10) || symbol.ᜁ() == GaldeVik.BarCodeFormatException.b("ۨ", 10);
        GrayImage image = region.ru;
        int centerX = image.__n401a3a798fde9aa075a5f331() / 2;
        int centerY = image.__n51dcb49d1382d4ef769380f0() / 2;
        System.Drawing.Point first = region.ᜃ();
        System.Drawing.Point second = region.ᜅ();
        System.Drawing.Point third = region.ᜀ();
        System.Drawing.Point fourth = region.ᜁ();

        // All comparisons are strict, so a corner lying exactly on either centre line fits no
        // quadrant, and the early returns then leave the symbol untouched.
        bool firstTopLeft = first.X < centerX && first.Y < centerY;
        bool firstTopRight = first.X > centerX && first.Y < centerY;
        bool firstBottomRight = first.X > centerX && first.Y > centerY;
        bool firstBottomLeft = first.X < centerX && first.Y > centerY;
        if (!firstTopLeft && !firstTopRight && !firstBottomRight && !firstBottomLeft) {
            return;
        }
        bool secondTopLeft = second.X < centerX && second.Y < centerY;
        bool secondTopRight = second.X > centerX && second.Y < centerY;
        bool secondBottomRight = second.X > centerX && second.Y > centerY;
        bool secondBottomLeft = second.X < centerX && second.Y > centerY;
        if (!secondTopLeft && !secondTopRight && !secondBottomRight && !secondBottomLeft) {
            return;
        }
        bool fourthTopLeft = fourth.X < centerX && fourth.Y < centerY;
        bool fourthTopRight = fourth.X > centerX && fourth.Y < centerY;
        bool fourthBottomRight = fourth.X > centerX && fourth.Y > centerY;
        bool fourthBottomLeft = fourth.X < centerX && fourth.Y > centerY;
        if (!fourthTopLeft && !fourthTopRight && !fourthBottomRight && !fourthBottomLeft) {
            return;
        }
        bool thirdTopLeft = third.X < centerX && third.Y < centerY;
        bool thirdTopRight = third.X > centerX && third.Y < centerY;
        bool thirdBottomRight = third.X > centerX && third.Y > centerY;
        bool thirdBottomLeft = third.X < centerX && third.Y > centerY;
        if (!thirdTopLeft && !thirdTopRight && !thirdBottomRight && !thirdBottomLeft) {
            return;
        }

        // Each rotation test accepts four corner arrangements; every upright one has all four
        // corners in the top half, for example first top-left, second top-right, third top-right
        // and fourth top-left.
        bool upright = (firstTopLeft && secondTopRight && thirdTopRight && fourthTopLeft)
            || (firstTopRight && secondTopRight && thirdTopLeft && fourthTopLeft)
            || (firstTopRight && secondTopLeft && thirdTopLeft && fourthTopRight)
            || (firstTopLeft && secondTopLeft && thirdTopRight && fourthTopRight);
        if (upright) {
            symbol.ᜀ(0f);
            // At 0 and 270 degrees the name is kept when region.ᜂ() is false, while at 90 and 180
            // degrees it is kept when region.ᜂ() is true.
            ApplyMirroredName(!region.ᜂ() || paired, symbol);
            return;
        }
        bool turnedRight = (firstTopRight && secondBottomRight && thirdBottomRight && fourthTopRight)
            || (firstBottomRight && secondBottomRight && thirdTopRight && fourthTopRight)
            || (firstBottomRight && secondTopRight && thirdTopRight && fourthBottomRight)
            || (firstTopRight && secondTopRight && thirdBottomRight && fourthBottomRight);
        if (turnedRight) {
            symbol.ᜀ(90f);
            ApplyMirroredName(region.ᜂ() || paired, symbol);
            return;
        }
        bool upsideDown = (firstBottomRight && secondBottomLeft && thirdBottomLeft && fourthBottomRight)
            || (firstBottomLeft && secondBottomLeft && thirdBottomRight && fourthBottomRight)
            || (firstBottomLeft && secondBottomRight && thirdBottomRight && fourthBottomLeft)
            || (firstBottomRight && secondBottomRight && thirdBottomLeft && fourthBottomLeft);
        if (upsideDown) {
            symbol.ᜀ(180f);
            ApplyMirroredName(region.ᜂ() || paired, symbol);
            return;
        }
        bool turnedLeft = (firstBottomLeft && secondTopLeft && thirdTopLeft && fourthBottomLeft)
            || (firstTopLeft && secondTopLeft && thirdBottomLeft && fourthBottomLeft)
            || (firstTopLeft && secondBottomLeft && thirdBottomLeft && fourthTopLeft)
            || (firstBottomLeft && secondBottomLeft && thirdTopLeft && fourthTopLeft);
        if (turnedLeft) {
            symbol.ᜀ(270f);
            ApplyMirroredName(!region.ᜂ() || paired, symbol);
            return;
        }

        // Fallback for when all four corners share one quadrant: wider compares the
        // first-to-second horizontal distance with the first-to-fourth vertical distance to choose
        // between a side angle and 0 or 180, and region.ᜂ() flips that choice. Corners spread over
        // quadrants in any arrangement not listed above get no angle at all.
        bool wider = System.Math.Abs(first.X - second.X) > System.Math.Abs(first.Y - fourth.Y);
        if (firstTopLeft && secondTopLeft && thirdTopLeft && fourthTopLeft) {
            if (wider) {
                symbol.ᜀ(!region.ᜂ() ? 270f : 90f);
            } else {
                symbol.ᜀ(!region.ᜂ() ? 0f : 180f);
            }
            ApplyMirroredName(!region.ᜂ() || paired, symbol);
        } else if (firstTopRight && secondTopRight && thirdTopRight && fourthTopRight) {
            if (wider) {
                symbol.ᜀ(!region.ᜂ() ? 90f : 270f);
            } else {
                symbol.ᜀ(!region.ᜂ() ? 0f : 180f);
            }
            ApplyMirroredName(region.ᜂ() || paired, symbol);
        } else if (firstBottomRight && secondBottomRight && thirdBottomRight && fourthBottomRight) {
            if (wider) {
                symbol.ᜀ(!region.ᜂ() ? 90f : 270f);
            } else {
                symbol.ᜀ(!region.ᜂ() ? 180f : 0f);
            }
            ApplyMirroredName(region.ᜂ() || paired, symbol);
        } else if (firstBottomLeft && secondBottomLeft && thirdBottomLeft && fourthBottomLeft) {
            if (wider) {
                symbol.ᜀ(!region.ᜂ() ? 270f : 90f);
            } else {
                symbol.ᜀ(!region.ᜂ() ? 180f : 0f);
            }
            ApplyMirroredName(region.ᜂ() || paired, symbol);
        }
    }

    private static void ApplyMirroredName(bool keepName, Barcode2 symbol) {
        if (keepName) {
            return;
        }
        string text = null;
        // Both sides of each pair are checked and the search stops at the first match; a name
        // found in no pair is left unchanged.
        for (int i = 0; i < BarcodeRenderer2.NamePairs.Length; i++) {
            if (BarcodeRenderer2.NamePairs[i].ᜁ() == symbol.ᜁ()) {
                text = BarcodeRenderer2.NamePairs[i].ᜀ();
                break;
            }
            if (BarcodeRenderer2.NamePairs[i].ᜀ() == symbol.ᜁ()) {
                text = BarcodeRenderer2.NamePairs[i].ᜁ();
                break;
            }
        }
        if (text != null) {
            symbol.ᜁ(text);
        }
    }

    private static Barcode2 FindSymbol(BarcodeLayout layout, int start, BarPattern pattern) {
        if (pattern.Count > 17) {
            return null;
        }
        // A window is pattern[start] to pattern[start+7]: the leading element at start, spaces at
        // odd offsets 1, 3, 5 and 7, and bars at even offsets 2, 4 and 6, so at least eight
        // elements are needed.
        for (; start + 7 < pattern.Count; start++) {
            int leading = pattern[start];
            int[] bars = new int[]{pattern[start + 2], pattern[start + 4], pattern[start + 6]};
            int[] spaces = new int[]{pattern[start + 1], pattern[start + 3], pattern[start + 5], pattern[start + 7]};
            // narrowSpace becomes the smallest of the four spaces and narrowBar the smallest of
            // the three bars; every later threshold is scaled from these two widths.
            int narrowSpace = spaces[0];
            for (int i = 1; i < spaces.Length; i++) {
                if (narrowSpace >= spaces[i]) {
                    narrowSpace = spaces[i];
                }
            }
            int narrowBar = bars[0];
            for (int i = 0; i < bars.Length; i++) {
                if (narrowBar >= bars[i]) {
                    narrowBar = bars[i];
                }
            }
            char[] code = new char[4];
            // Both narrow widths must be at least 2, and the narrow bar must lie between half the
            // narrow space and the narrow space itself; with narrowSpace 4, narrowBar may be 2 to
            // 4.
            bool valid = narrowSpace >= 2 && narrowBar >= 2;
            if (narrowBar * 2 < narrowSpace || narrowBar > narrowSpace) {
                valid = false;
            }
            for (int i = 0; i < bars.Length; i++) {
                // Every bar must be close to the narrowest one: with narrowBar 2 the limit is 2.5,
                // so a bar of 3 rejects the window.
                if (bars[i] > narrowBar * 1.25) {
                    valid = false;
                }
            }
            int wideCount = 0;
            int narrowCount = 0;
            // A space becomes '1' when its excess over narrowSpace, times 1.1, exceeds
            // narrowSpace, and '0' when the excess is below narrowSpace/1.9; anything else rejects
            // the window. With narrowSpace 4, an excess of 0 or 2 gives '0' (2 < 2.1), 3 fits
            // neither band (3.3 ≤ 4 and 3 ≥ 2.1) and rejects, and 4 gives '1' (4.4 > 4).
            for (int i = 0; i < spaces.Length; i++) {
                int difference = System.Math.Abs(spaces[i] - narrowSpace);
                code[i] = 'F';
                if (difference * 1.1f > narrowSpace) {
                    code[i] = '1';
                    wideCount++;
                } else if (difference < narrowSpace / 1.9f) {
                    code[i] = '0';
                    narrowCount++;
                } else {
                    valid = false;
                    break;
                }
            }
            if (valid) {
                for (int i = 0; i < bars.Length; i++) {
                    // Each bar may differ from narrowSpace by at most narrowSpace, for example by
                    // up to 4 when narrowSpace is 4.
                    if (System.Math.Abs(bars[i] - narrowSpace) > narrowSpace) {
                        valid = false;
                    }
                }
            }
            // Exactly two wide and two narrow spaces are required.
            if (!valid || wideCount != 2 || narrowCount != 2) {
                continue;
            }
            int[] wideSpaces = new int[2];
            int wideTotal = 0;
            int wideIndex = 0;
            for (int i = 0; i < 4; i++) {
                if (code[i] == '1') {
                    wideSpaces[wideIndex] = spaces[i];
                    wideTotal += spaces[i];
                    wideIndex++;
                }
            }
            // The two wide spaces must agree to within half the narrow space: with narrowSpace 4,
            // widths 9 and 10 pass (1 < 2) but 8 and 10 fail.
            if (!(System.Math.Abs(wideSpaces[0] - wideSpaces[1]) < narrowSpace / 2f)) {
                continue;
            }
            string text = null;
            for (int j = 0; j < BarcodeRenderer2.WidthPatterns.Length; j++) {
                if (BarcodeRenderer2.WidthPatterns[j].Equals(new string(code))) {
                    text = BarcodeRenderer2.SymbolTexts[j];
                    break;
                }
            }
            // A well-formed code that is missing from WidthPatterns does not stop the scan; the
            // next window is tried.
            if (text == null) {
                continue;
            }
            // Quiet zones: the element before the first space and the one after the last must each
            // exceed twice the sum of the wide spaces, unless the window touches the start or end
            // of the pattern. With wide spaces 9 and 10 the threshold is 38.
            bool quietBefore = start <= 0 || leading > wideTotal * 2;
            bool quietAfter = start + 8 >= pattern.Count || pattern[start + 8] > wideTotal * 2;
            if (!quietBefore || !quietAfter) {
                continue;
            }
            // The two positions passed are the window's first and last space indices, start+1 and
            // start+7.
            Barcode2 symbol = new Barcode2(text.ToCharArray(), start + 1, start + 7, '\u0080', '\u0081', CodeTable2.ᜮ);
            symbol.ᜀ(layout is sprᤧ);
            if (layout is sprᤧ) {
                symbol.ᜁ((layout as sprᤧ).ᜄ());
            }
            symbol.ᜁ(100f);
            return symbol;
        }
        // Reaching this point means no remaining window matched, which ends the loop in
        // RenderSymbols.
        return null;
    }
}
