/// <summary>
/// Groups integer identifier constants whose names repeat their own values, ranging from 320 to
/// 1279 with gaps, so callers can refer to them by name. Being const, each value is compiled into
/// the code that uses it, and the private constructor keeps the class from being instantiated.
/// </summary>
internal class OptionIds
    {
        internal const int Option320 = 320;

        internal const int Option321 = 321;

        internal const int Option322 = 322;

        internal const int Option323 = 323;

        internal const int Option327 = 327;

        internal const int Option328 = 328;

        internal const int Option329 = 329;

        internal const int Option330 = 330;

        internal const int Option331 = 331;

        internal const int Option332 = 332;

        internal const int Option333 = 333;

        internal const int Option334 = 334;

        internal const int Option339 = 339;

        internal const int Option340 = 340;

        internal const int Option508 = 508;

        internal const int Option1024 = 1024;

        internal const int Option1151 = 1151;

        internal const int Option1271 = 1271;

        internal const int Option1272 = 1272;

        internal const int Option1273 = 1273;

        internal const int Option1276 = 1276;

        internal const int Option1277 = 1277;

        internal const int Option1278 = 1278;

        internal const int Option1279 = 1279;

        private OptionIds() {
        }
    }
