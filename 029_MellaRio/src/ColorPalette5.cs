internal partial class ColorPalette5 {
    /// <summary>
    /// Twelve palette slots, indexed 0 to 11; GetColorIndex maps names onto these indices and each
    /// Swatch accessor reads one fixed slot.
    /// </summary>
    private System.Drawing.Color[] colors = new System.Drawing.Color[12];
    public ColorPalette5() {
        // Fills every slot with its default before any caller can read one, so accessors return
        // parsed defaults until FillPalette replaces them.
        InitializeColors();
    }
    private void InitializeColors() {
        for (int i = 0; i < colors.Length; i++){
            colors[i] = GetDefaultColor(i);
        }
    }
    /// <summary>
    /// Each index from 0 to 11 has its own case, and any other index falls through to the final
    /// return. The callers shown only pass indices in that range.
    /// </summary>
    private System.Drawing.Color GetDefaultColor(int index) {
        switch(index){
            case 0:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 1:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 2:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 3:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 4:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 5:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 6:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 7:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 8:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 9:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 10:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            case 11:
                return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
        }
        return ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
    }
    /// <summary>
    /// int.Parse with HexNumber and InvariantCulture reads the text as a hex integer; FromArgb(int)
    /// treats it as 0xAARRGGBB. A six-digit value such as FF8000 would therefore get alpha 0, so
    /// the second FromArgb forces alpha to 255. Text that is not hex throws FormatException, and
    /// more than eight hex digits throws OverflowException.
    /// </summary>
    private static System.Drawing.Color ParseHexColor(string hex) {
        System.Drawing.Color result;
        int num = int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
        result = System.Drawing.Color.FromArgb(num);
        result = System.Drawing.Color.FromArgb(255, result);
        return result;
    }
    /// <summary>
    /// A null or zero-length array leaves the palette unchanged. Otherwise slots are taken from
    /// newColors in order, and entries beyond the twelfth are ignored. For example, five input
    /// colors set slots 0 to 4, and slots 5 to 11 are reset to their defaults rather than kept.
    /// </summary>
    public void FillPalette(System.Drawing.Color[] newColors) {
        int i = 0;
        if(newColors != null){
            if(newColors.Length != 0){
                i = 0;
                while(i < newColors.Length && i < colors.Length){
                    // An entry that ColorHelper reports as empty restores that slot's default
                    // instead of storing it.
                    if(ColorHelper.IsEmptyColor(newColors[i])){
                        colors[i] = GetDefaultColor(i);
                    }
                    else{
                        // Only R, G and B are copied, so the input's alpha is dropped and every
                        // stored color is opaque.
                        colors[i] = System.Drawing.Color.FromArgb(255, (int)newColors[i].R, (int)newColors[i].G, (int)newColors[i].B);
                    }
                    i++;
                }
                while(i < colors.Length){
                    colors[i] = GetDefaultColor(i);
                    i++;
                }
            }
        }
    }
    /// <summary>
    /// GetColorIndex never returns a value outside 0 to 11, so this indexing cannot go out of
    /// range. A null name throws from name.Equals.
    /// </summary>
    internal System.Drawing.Color GetColorByName(string name) {
        int num = GetColorIndex(name);
        return colors[num];
    }
    /// <summary>
    /// The comparisons use string.Equals, which is ordinal and case-sensitive. Indices 0 to 3 each
    /// accept either of two names, and 4 to 10 accept one. Any unmatched name, including a
    /// misspelling, silently resolves to index 11.
    /// </summary>
    private int GetColorIndex(string name) {
        int result;
        if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 0;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 1;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 2;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) || name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 3;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 4;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 5;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 6;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 7;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 8;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 9;
        }
        else if(name.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))){
            result = 10;
        }
        else{
            result = 11;
        }
        return result;
    }
    /// <summary>
    /// Returns null when count is zero or negative. Otherwise it builds count colors from the six
    /// accent slots or from one base color, as chosen by style, and then makes every entry opaque.
    /// </summary>
    public System.Drawing.Color[] CreateColorScheme(int style, int count) {
        System.Drawing.Color[] result;
        if(count <= 0){
            return null;
        }
        System.Drawing.Color[] accents = new System.Drawing.Color[6];
        for(int i = 1; i < 7; i++){
            // The six accent names are a fixed prefix followed by the digits 1 to 6, which fills
            // accents[0] to accents[5].
            accents[i - 1] = GetColorByName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + i);
        }
        // C# remainder keeps the sign of style, so a negative style gives a value from -7 to -1
        // and lands in the default case. There BuildShades returns null for any negative variant.
        int num = style % 8;
        switch(num){
            case 0:
                result = BuildShades(new System.Drawing.Color[1]{accents[5]}, num, count);
                break;
            case 1:
                // Variant 1 ignores the accents and derives six tints from one base color with
                // Lighten. A factor near 1 keeps the base color, and a factor near 0 moves it
                // toward white.
                System.Drawing.Color baseColor = GetColorByName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                // 41 % 8 is 1, so style 41 takes this branch. It uses much smaller first and
                // fourth factors (0.05 and 0.15 instead of 0.88 and 0.92), making those two tints
                // almost white.
                if(style == 41){
                    double[] array = new double[6];
                    array[0] = 0.05;
                    array[1] = 0.55;
                    array[2] = 0.78;
                    array[3] = 0.15;
                    array[4] = 0.7;
                    array[5] = 0.3;
                    for(int i = 0; i < 6; i++){
                        accents[i] = Lighten(baseColor, array[i]);
                    }
                    return BuildShades(accents, num, count);
                }
                double[] array2 = new double[6];
                array2[0] = 0.88;
                array2[1] = 0.55;
                array2[2] = 0.78;
                array2[3] = 0.92;
                array2[4] = 0.7;
                array2[5] = 0.3;
                for(int i = 0; i < 6; i++){
                    accents[i] = Lighten(baseColor, array2[i]);
                }
                result = BuildShades(accents, num, count);
                break;
            case 2:
                result = BuildShades(accents, num, count);
                break;
            case 3:
                // Variants 3 to 7 each shade a single accent, accents[0] to accents[4] in turn,
                // while variant 0 uses accents[5].
                result = BuildShades(new System.Drawing.Color[1]{accents[0]}, num, count);
                break;
            case 4:
                result = BuildShades(new System.Drawing.Color[1]{accents[1]}, num, count);
                break;
            case 5:
                result = BuildShades(new System.Drawing.Color[1]{accents[2]}, num, count);
                break;
            case 6:
                result = BuildShades(new System.Drawing.Color[1]{accents[3]}, num, count);
                break;
            case 7:
                result = BuildShades(new System.Drawing.Color[1]{accents[4]}, num, count);
                break;
            default:
                result = BuildShades(accents, num, count);
                break;
        }
        // NormalizeAlpha skips a null result, so the null returns from BuildShades pass through to
        // the caller.
        NormalizeAlpha(result);
        return result;
    }
    /// <summary>
    /// Variants 1 and 2 need exactly six base colors, while variant 0 and variants above 2 need
    /// exactly one; a wrong length or a negative variant returns null. The output runs from
    /// darkened copies to lightened copies of the bases. With one base, steps equals count. For
    /// example, with count 4 the darken factors are 0.58 and 0.86, and the lighten factors are 0.86
    /// and 0.58.
    /// </summary>
    private System.Drawing.Color[] BuildShades(System.Drawing.Color[] baseColors, int variant, int count) {
        System.Drawing.Color[] array = new System.Drawing.Color[count];
        int num = 0;
        if(variant == 1 || variant == 2){
            if(baseColors.Length != 6){
                return null;
            }
            // When fewer colors than bases are requested, the first count bases are returned
            // unshaded.
            if(count < baseColors.Length){
                while(num < count){
                    array[num] = baseColors[num];
                    num++;
                }
                return array;
            }
        }
        else if(variant == 0 || variant > 2){
            if(baseColors.Length != 1){
                return null;
            }
            // Variant 0 with count 1 does not stop here. It goes through the loop with steps 1,
            // and its single darken factor, floor(100)/100 = 1.0, leaves the color unchanged.
            if(variant > 2 && count == 1){
                array[0] = baseColors[0];
                return array;
            }
        }
        else{
            return null;
        }
        int steps;
        if(baseColors.Length == 6){
            // With six bases, each step emits up to six colors. steps = count/6 + 1 makes steps*6
            // exceed count, so the array is always filled. For example, count 8 gives 2 steps: six
            // colors darkened by 0.76, then two lightened by 0.77.
            steps = count / 6 + 1;
        }
        else{
            steps = count;
        }
        // This rounds half of steps up. Three steps give two darkening steps and one lightening
        // step.
        int half = (int)(steps / 2.0 + 0.5);
        int step = 1;
        for(; step <= half && num < count; step++){
            // The darken factor rises with step from just above 0.30 toward 1.70 in proportion;
            // the half limit keeps it at 1.0 or below. floor then takes whole hundredths.
            double num4 = System.Math.Floor(30.0 + 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
            if(baseColors.Length == 6){
                for(int r = 0; r < 6 && num < count; r++){
                    System.Drawing.Color color2 = Darken(baseColors[r], num4);
                    array[num] = color2;
                    num++;
                }
            }
            else{
                array[num] = Darken(baseColors[0], num4);
                num++;
            }
        }
        // Counting continues from the step where the darken loop stopped, so the lighten factors
        // mirror the darken ones in reverse order.
        for(; step < steps + 1 && num < count; step++){
            // The lighten factor falls as step grows, so later entries sit closer to white.
            // Ceiling keeps each value symmetric with its floored darken counterpart.
            double num3 = System.Math.Ceiling(170.0 - 140.0 * (double)step / ((double)steps + 1.0)) / 100.0;
            if(baseColors.Length == 6){
                for(int j = 0; j < 6 && num < count; j++){
                    System.Drawing.Color color = Lighten(baseColors[j], num3);
                    array[num] = color;
                    num++;
                }
            }
            else{
                array[num] = Lighten(baseColors[0], num3);
                num++;
            }
        }
        return array;
    }
    /// <summary>
    /// Works per channel in linear light. A positive factor f gives linear*f + (1 - f), a blend
    /// toward white: a linear 0.2 with f 0.3 becomes 0.76. A zero or negative factor scales by (1 +
    /// factor) toward black instead. The result is opaque because FromArgb(r, g, b) sets alpha 255.
    /// </summary>
    internal System.Drawing.Color Lighten(System.Drawing.Color color, double factor) {
        int[] array = new int[3];
        array[0] = color.R;
        array[1] = color.G;
        array[2] = color.B;
        for(int i = 0; i < 3; i++){
            double num = ToLinear(array[i]);
            double num2;
            if(factor > 0.0){
                num2 = num * (1.0 - (1.0 - factor)) + (1.0 - factor);
            }
            else{
                num2 = num * (1.0 + factor);
            }
            array[i] = ToSrgb(num2);
        }
        return System.Drawing.Color.FromArgb(array[0], array[1], array[2]);
    }
    /// <summary>
    /// Multiplies each linear channel by factor, clamped to the range 0 to 1. For example, channel
    /// 255 is linear 1.0, which factor 0.5 takes to 0.5 and ToSrgb encodes as about 187.5, rounded
    /// to 188. Alpha is 255.
    /// </summary>
    internal System.Drawing.Color Darken(System.Drawing.Color color, double factor) {
        int[] array = new int[3];
        array[0] = color.R;
        array[1] = color.G;
        array[2] = color.B;
        for(int i = 0; i < 3; i++){
            double num = ToLinear(array[i]);
            double num2 = num * factor;
            if(num2 > 1.0){
                num2 = 1.0;
            }
            else if(num2 < 0.0){
                num2 = 0.0;
            }
            array[i] = ToSrgb(num2);
        }
        return System.Drawing.Color.FromArgb(array[0], array[1], array[2]);
    }
    /// <summary>
    /// Standard sRGB decoding, with a linear segment below 0.04045 and a 2.4 power curve above it.
    /// Color channels are 0 to 255, so the clamps at 0 and 1 only guard other callers.
    /// </summary>
    private double ToLinear(int value) {
        double result;
        double num = value / 255.0;
        if(num < 0.0){
            result = 0.0;
        }
        else if(num <= 0.04045){
            result = num / 12.92;
        }
        else if(num <= 1.0){
            result = System.Math.Pow((num + 0.055) / 1.055, 2.4);
        }
        else{
            result = 1.0;
        }
        return result;
    }
    /// <summary>
    /// The inverse sRGB encoding. Out-of-range linear values are clamped, so the returned byte
    /// value is always between 0 and 255. Midpoints round away from zero.
    /// </summary>
    private int ToSrgb(double value) {
        double num;
        if(value < 0.0){
            num = 0.0;
        }
        else if(value <= 0.0031308){
            num = value * 12.92;
        }
        else if(value < 1.0){
            num = 1.055 * System.Math.Pow(value, 1.0 / 2.4) - 0.055;
        }
        else{
            num = 1.0;
        }
        return (int)System.Math.Round(num * 255.0, 0, System.MidpointRounding.AwayFromZero);
    }
    /// <summary>
    /// Rewrites the array in place with alpha 255, keeping R, G and B.
    /// </summary>
    private void NormalizeAlpha(System.Drawing.Color[] palette) {
        if(palette != null){
            for(int i = 0; i < palette.Length; i++){
                System.Drawing.Color color = palette[i];
                palette[i] = System.Drawing.Color.FromArgb(255, color);
            }
        }
    }
    /// <summary>
    /// For slots 0 to 3, the Swatch and Shade accessors read the same slot, so they always return
    /// identical colors.
    /// </summary>
    internal System.Drawing.Color PrimarySwatch() {
        return colors[0];
    }
    internal System.Drawing.Color PrimaryShade() {
        return colors[0];
    }
    internal System.Drawing.Color Swatch1() {
        return colors[1];
    }
    internal System.Drawing.Color Swatch1Shade() {
        return colors[1];
    }
    internal System.Drawing.Color Swatch2() {
        return colors[2];
    }
    internal System.Drawing.Color Swatch2Shade() {
        return colors[2];
    }
    internal System.Drawing.Color Swatch3() {
        return colors[3];
    }
    internal System.Drawing.Color Swatch3Shade() {
        return colors[3];
    }
    /// <summary>
    /// Slots 4 to 11 each have a single accessor, one per index.
    /// </summary>
    internal System.Drawing.Color Swatch4() {
        return colors[4];
    }
    internal System.Drawing.Color Swatch5() {
        return colors[5];
    }
    internal System.Drawing.Color Swatch6() {
        return colors[6];
    }
    internal System.Drawing.Color Swatch7() {
        return colors[7];
    }
    internal System.Drawing.Color Swatch8() {
        return colors[8];
    }
    internal System.Drawing.Color Swatch9() {
        return colors[9];
    }
    internal System.Drawing.Color Swatch10() {
        return colors[10];
    }
    internal System.Drawing.Color Swatch11() {
        return colors[11];
    }
}
