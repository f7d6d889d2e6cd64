/*
 * Turns a set of gradient colour stops into PDF function objects, pairing this class's colors with
 * the Positions kept by the base blend. CreateSampledFunction walks the 0–1 input at a fixed step,
 * finds the stops around each sample and interpolates a colour, then packs the components into the
 * byte table of a SampledFunction. CreateStitchingFunction instead builds one exponential
 * interpolation function for each adjacent pair of colours and joins them at the inner positions.
 * Both paths read colors and Positions by the same index, so they expect the two arrays to line up
 * and the positions to be sorted ascending.
 */
namespace LanvoDex.Graphics
{
    using Functions;
    using LanvoDex.Actions;
    using System;

    public sealed class PdfColorBlend : PdfBlendBase
    {
        /// <summary>
        /// Colour stops, indexed in step with base.Positions.
        /// </summary>
        private PdfRGBColor[] colors;
        private PdfBrush brush;

        public PdfColorBlend()
        {
        }

        public PdfColorBlend(int count) : base(count)
        {
        }

        internal PdfColorBlend(PdfBrush brush)
        {
            this.brush = brush;
        }

        public PdfRGBColor[] Colors
        {
            get
            {
                return this.colors;
            }
            set
            {
                // Null is rejected before the base SetArray runs; its result is cast with as, so a
                // result that is not a PdfRGBColor[] would leave colors null.
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.b("經ࠩ䚫䴭瘯\x2db0䤲崴㐶萸㘺憼ᨾ\x2e40㸂鬄ꘆ봈㼊\x2dcc매⣏祑\x376b洕\x37d7鴙ᣛ渝坟㹡硣䒥蚧⎩㥫\x3ced섯ℱታ䮳婵耷䎹㚻\x2e7d\x31bf驁⧃\x5cc5瞇\x3649敋Ёᵓ츕㥗\x39d9튛驝瑟밡\x34a3呥䲧ꮩ\x3aeb嶭䶯䐱\u33f3皕빷蔹԰䷼竾瞀밂ꢄ箆耈姊蒌秎꒐渒桔꜖냘\x391a膜ꖞꆠ髢蒤०ꮨ칪剬㊮ᢰ䎲㲴䪶ㆸ䮺ꬼ쒾땀刂둄ᾆ툈铊Ṍ泎瞐㆒龔※꾖\x3598栚로굞颠쭢Ꞥ搦嶨兪莬糮㺰㶲蚴袶㠸⢺㠼몾끀ᔂࢄ⮆튈逊浌䞎䜐烒↔䦖㒘骚규厞쳠렢淤㶦量肬微⎰ꚲꤴꪶ؞᮸扺ꞽ쾿", 17));
                }
                this.colors = SetArray(value) as PdfRGBColor[];
            }
        }

        /// <summary>
        /// The sample count follows from the spacing of the stops. For example, positions {0, 0.25,
        /// 1} give intervals {0.25, 0.75}; if Gcd returns 0.25, step is 0.25 and the count is
        /// (int)(1 / 0.25) + 2 = 6. This samples inputs 0, 0.25, … 1.25, and the sample past the
        /// last stop takes the last colour.
        /// </summary>
        internal PdfFunction CreateSampledFunction(PdfColorSpace colorSpace)
        {
            float[] domain = new float[] { 0f, 1f };
            int componentCount = GetComponentCount(colorSpace);
            int maxComponentValue = this.GetMaxComponentValue(colorSpace);
            float[] range = CreateRange(componentCount, maxComponentValue);
            int[] sizes = new int[1];
            float step = 1f;
            int sampleCount;
            // With exactly two stops, only the two ends are sampled, at 0 and 1 with step 1.
            if (base.Positions.Length != 2)
            {
                float[] intervals = this.GetIntervals(base.Positions);
                float gcd = PdfBlendBase.Gcd(intervals);
                step = gcd;
                sampleCount = ((int) (1f / gcd)) + 2;
            }
            else
            {
                sampleCount = 2;
            }
            sizes[0] = sampleCount;
            byte[] samples = this.GetSamples(colorSpace, sampleCount, maxComponentValue, step);
            return new SampledFunction(domain, range, sizes, samples);
        }

        /// <summary>
        /// C0 and C1 are taken from each colour's ToRgb array. This gives a function that runs from
        /// color1 to color2 over the function's input.
        /// </summary>
        internal PdfFunction CreateInterpolationFunction(PdfRGBColor color1, PdfRGBColor color2)
        {
            PdfExponentialInterpolationFunction function = new PdfExponentialInterpolationFunction(true);
            function.C0 = this.ReadComponents(color1.ToRgb());
            function.C1 = this.ReadComponents(color2.ToRgb());
            return function;
        }

        /// <summary>
        /// Bounds are the inner positions only: {0, 0.4, 1} gives {0.4}. Each sub-function then
        /// gets a 0-to-1 pair, so three colours give {0, 1, 0, 1}. The method needs at least two
        /// positions and one more colour than there are bounds.
        /// </summary>
        internal PdfFunction CreateStitchingFunction(PdfRGBColor[] colors, float[] positions)
        {
            StitchingFunction stitching = new StitchingFunction();
            float[] values = new float[positions.Length - 2];
            for (int i = 1; i < positions.Length - 1; i++)
            {
                values[i - 1] = positions[i];
            }
            stitching.SetRange(values);

            int count = colors.Length;
            values = new float[(2 * count) - 2];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = (i % 2 != 0) ? 1f : 0f;
            }
            stitching.SetDomain(values);

            for (int i = 0; i < count - 1; i++)
            {
                PdfFunction function = this.CreateInterpolationFunction(colors[i], colors[i + 1]);
                stitching.GetFunctions().Add(new PdfItemHandle(function));
            }
            return stitching;
        }

        /// <summary>
        /// Each item is cast with as to PdfNumber, so an item that is not a number becomes null and
        /// the FloatValue call throws.
        /// </summary>
        internal float[] ReadComponents(PdfArray array)
        {
            float[] values = new float[array.ItemCount()];
            for (int i = 0; i < array.ItemCount(); i++)
            {
                values[i] = (array.GetItem(i) as PdfNumber).FloatValue();
            }
            return values;
        }

        /// <summary>
        /// MemberwiseClone shares the arrays, so colors and Positions are replaced with clones.
        /// Editing the copy's arrays then leaves the original alone. The brush reference is copied
        /// as it stands.
        /// </summary>
        internal PdfColorBlend DeepCopy()
        {
            PdfColorBlend copy = MemberwiseClone() as PdfColorBlend;
            if (this.colors != null)
            {
                copy.Colors = this.colors.Clone() as PdfRGBColor[];
            }
            if (base.Positions != null)
            {
                copy.Positions = base.Positions.Clone() as float[];
            }
            return copy;
        }

        /// <summary>
        /// Gives 2 × componentCount entries, with every component limited to 0..1; RGB yields {0,
        /// 1, 0, 1, 0, 1}.
        /// </summary>
        private static float[] CreateRange(int componentCount, float maxValue)
        {
            float[] range = new float[componentCount * 2];
            for (int i = 0; i < componentCount; i++)
            {
                range[i * 2] = 0f;
                range[(i * 2) + 1] = 1f;
            }
            return range;
        }

        /// <summary>
        /// Any colour space other than these three throws ArgumentException.
        /// </summary>
        private static int GetComponentCount(PdfColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return 3;

                case PdfColorSpace.CMYK:
                    return 4;

                case PdfColorSpace.GrayScale:
                    return 1;
            }
            throw new ArgumentException(PdfNamedAction.b("諂ࠫ丝㔭戯䘱㴳簵㠷鰹稻䠼㜾敀ᔂ顄瑆", 14) + colorSpace, PdfNamedAction.b("諂ࠫ丝㔭戯䘱㴳簵㠷鰹稻䠼㜾敀ᔂ顄瑆", 14));
        }

        /// <summary>
        /// Sends each colour space to its own byte layout. The layout must match the bit depth
        /// chosen by GetMaxComponentValue.
        /// </summary>
        private byte[] GetSamples(PdfColorSpace colorSpace, int sampleCount, int maxComponentValue, float step)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return this.GetRgbSamples(sampleCount, maxComponentValue, step);

                case PdfColorSpace.CMYK:
                    return this.GetCmykSamples(sampleCount, maxComponentValue, step);

                case PdfColorSpace.GrayScale:
                    return this.GetGraySamples(sampleCount, maxComponentValue, step);
            }
            throw new ArgumentException(PdfNamedAction.b("䮶䞸岺ᢼᒾ⚀ᶂ溄礆Ⴈ䪊欌\u2e4e⚐礒㮔ⶖ꒘椚࢜檞⎠浢㖤摦ި䆪❬问㖰\u0c72㦴秶⮸剺㮼敾막茂▄翆❈聊鎌\u08ce㖐㲒㖔楖╘⺚ݜ㢞㦠䆢㦤⢦礨螪⪬氮䪰垲㢴翶ᶸ傺⺼瞾㦀怂㞄櫆效ⲊⲌ撎坐梒͔⾖だ縚㪜⪞璠䮢诤䎦䢨凪牬惮為曰踲椴뚶׸⪺‼鶾噀檂沄㲆枈難㚎垐樒ݔ幖窘竚ꖜ꺞ⶠ嶢أ枦ⶨႪ鮬堮縰⪲ꖴ璶ỳ敹幻⪽ᮿ況씃룅͇争", 15) + colorSpace, PdfNamedAction.b("䮶䞸岺ᢼᒾ⚀ᶂ溄礆Ⴈ䪊欌\u2e4e⚐礒㮔ⶖ꒘椚࢜檞⎠浢㖤摦ި䆪❬问㖰\u0c72㦴秶⮸剺㮼敾막茂▄翆❈聊鎌\u08ce㖐㲒㖔楖╘⺚ݜ㢞㦠䆢㦤⢦礨螪⪬氮䪰垲㢴翶ᶸ傺⺼瞾㦀怂㞄櫆效ⲊⲌ撎坐梒͔⾖だ縚㪜⪞璠䮢诤䎦䢨凪牬惮為曰踲椴뚶׸⪺‼鶾噀檂沄㲆枈難㚎垐樒ݔ幖窘竚ꖜ꺞ⶠ嶢أ枦ⶨႪ鮬堮縰⪲ꖴ璶ỳ敹幻⪽ᮿ況씃룅͇争", 15));
        }

        /// <summary>
        /// Two bytes per sample: gray is scaled toward 0..65535 and truncated to a short.
        /// BitConverter then gives machine byte order, so gray 0.5 gives 32767, stored as 0xFF,
        /// 0x7F on a little-endian machine.
        /// </summary>
        private byte[] GetGraySamples(int sampleCount, int maxComponentValue, float step)
        {
            byte[] buffer = new byte[sampleCount * 2];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor color = this.GetColor(i, step, PdfColorSpace.GrayScale);
                int index = i * 2;
                byte[] bytes = BitConverter.GetBytes((short) (color.Gray * maxComponentValue));
                buffer[index] = bytes[0];
                buffer[index + 1] = bytes[1];
            }
            return buffer;
        }

        /// <summary>
        /// Four bytes per sample, each component scaled and truncated. With 255 as the maximum,
        /// cyan 0.5 becomes 127.
        /// </summary>
        private byte[] GetCmykSamples(int sampleCount, int maxComponentValue, float step)
        {
            byte[] buffer = new byte[sampleCount * 4];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor color = this.GetColor(i, step, PdfColorSpace.CMYK);
                int index = i * 4;
                buffer[index] = (byte) (color.Cyan * maxComponentValue);
                buffer[index + 1] = (byte) (color.Magenta * maxComponentValue);
                buffer[index + 2] = (byte) (color.Yellow * maxComponentValue);
                buffer[index + 3] = (byte) (color.Black * maxComponentValue);
            }
            return buffer;
        }

        /// <summary>
        /// Three bytes per sample, taken straight from the colour's byte properties.
        /// </summary>
        private byte[] GetRgbSamples(int sampleCount, int maxComponentValue, float step)
        {
            byte[] buffer = new byte[sampleCount * 3];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor color = this.GetColor(i, step, PdfColorSpace.RGB);
                int index = i * 3;
                buffer[index] = color.RedByte;
                buffer[index + 1] = color.GreenByte;
                buffer[index + 2] = color.BlueByte;
            }
            return buffer;
        }

        /// <summary>
        /// Finds the sample's input position and blends linearly between the stops that enclose it.
        /// For example, stops at 0.25 and 1 with position 0.5 give t = 0.25 / 0.75 ≈ 0.333. On an
        /// exact hit, or before the first or after the last stop, the stop colour is returned
        /// unchanged.
        /// </summary>
        private PdfRGBColor GetColor(int index, float step, PdfColorSpace colorSpace)
        {
            float position = step * index;
            int left;
            int right;
            this.FindPositions(position, out left, out right);
            if (left != right)
            {
                float start = base.Positions[left];
                float end = base.Positions[right];
                PdfRGBColor startColor = this.colors[left];
                PdfRGBColor endColor = this.colors[right];
                double t = (position - start) / (end - start);
                return PdfBlendBase.InterpolateColor(t, startColor, endColor, colorSpace);
            }
            return this.colors[left];
        }

        /// <summary>
        /// Scans the stops in order, using colors.Length as the bound, so Positions needs at least
        /// that many entries. An exact match sets both indices to that stop. The first stop greater
        /// than the position becomes right, and left stays on the previous stop. If the first stop
        /// is already greater, both stay 0. If the position is past every stop, both end on the
        /// last one.
        /// </summary>
        private void FindPositions(float position, out int left, out int right)
        {
            float[] positions = base.Positions;
            left = 0;
            right = 0;
            for (int i = 0; i < this.colors.Length; i++)
            {
                float current = positions[i];
                if (current == position)
                {
                    right = left = i;
                    return;
                }
                if (current > position)
                {
                    right = i;
                    return;
                }
                left = i;
                right = i;
            }
        }

        /// <summary>
        /// 8-bit samples for RGB and CMYK, and 16-bit for gray to match its two bytes per sample.
        /// Any other colour space throws ArgumentException.
        /// </summary>
        private int GetMaxComponentValue(PdfColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                case PdfColorSpace.CMYK:
                    return 0xff;

                case PdfColorSpace.GrayScale:
                    return 0xffff;
            }
            throw new ArgumentException(PdfNamedAction.b("䍿悁\u21c3ⱅデ᥉㉋ግ㩏勑㍓㱕㙗㱙ⵛ᝝ⱟ㽡⍣哥䍧఩Å㇭㝯⹱㱳扵⥷ᶹ㭻环⹿ㅁ✃㱅琇᱉㹋⥍罏㭑㕓㱕⅗務㭛剝灟⭡ㅣ⑥⍧❩㑫捭⍯⩱丳≵㵷≹ۻ↽♿䅁奃ᵅ㱇摉ㅋᑍᵏၶನ࿤ྠ", 19) + colorSpace, PdfNamedAction.b("䍿悁\u21c3ⱅデ᥉㉋ግ㩏勑㍓㱕㙗㱙ⵛ᝝ⱟ㽡⍣哥䍧఩Å㇭㝯⹱㱳扵⥷ᶹ㭻环⹿ㅁ✃㱅琇᱉㹋⥍罏㭑㕓㱕⅗務㭛剝灟⭡ㅣ⑥⍧❩㑫捭⍯⩱丳≵㵷≹ۻ↽♿䅁奃ᵅ㱇摉ㅋᑍᵏၶನ࿤ྠ", 19));
        }

        /// <summary>
        /// Returns the gaps between neighbouring values: {0, 0.25, 1} gives {0.25, 0.75}. The input
        /// needs at least one element.
        /// </summary>
        private float[] GetIntervals(float[] values)
        {
            int length = values.Length;
            float[] intervals = new float[length - 1];
            float previous = values[0];
            for (int i = 1; i < length; i++)
            {
                float current = values[i];
                intervals[i - 1] = current - previous;
                previous = current;
            }
            return intervals;
        }
    }
}
