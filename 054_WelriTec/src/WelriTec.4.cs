using System;
using System.Collections;
using System.Runtime.CompilerServices;

    /// <summary>
    /// Index-addressed store. TryGetItem returns void, so its only results are the key and value
    /// out parameters. Count is declared as a method, so C# callers must use Count().
    /// </summary>
    interface IIndexedStore
    {
        object GetItem(int index);
        [SpecialName]
        int Count();
        /// <summary>
        /// Despite the Try prefix, nothing is returned to signal failure. Callers read the outcome
        /// only from key and value.
        /// </summary>
        void TryGetItem(int index, out int key, out object value);
        object GetValue(int index);
        object GetLabel(int index);
        void SetItem(int index, object value);
        void RemoveItem(int index);
        void Clear();
    }
#if WELRITEC_UNNAMED_CLASSES // IStreamProvider: named by no file; its SourceDescriptor is declared nowhere
    /// <summary>
    /// Opens a stream for the given source. The returned Stream is handed to the caller.
    /// </summary>
    interface IStreamProvider
    {
        System.IO.Stream OpenStream(SourceDescriptor source);
    }
#endif
    /// <summary>
    /// The members mirror IIndexedStore, but the mutators are named SetItem2, RemoveItem2 and
    /// Clear2. A class implementing both interfaces can therefore keep separate mutation paths
    /// while sharing GetItem, Count, TryGetItem and GetValue.
    /// </summary>
    interface IValueStore
    {
        object GetItem(int index);
        [SpecialName]
        int Count();
        void TryGetItem(int index, out int key, out object value);
        object GetValue(int index);
        void SetItem2(int index, object value);
        void RemoveItem2(int index);
        void Clear2();
    }
#if WELRITEC_UNNAMED_CLASSES // Orientation: repeat of Runtime.cs Orientation; named by no file as a type
    /// <summary>
    /// Default shares the value 1 with Horizontal, so Enum.ToString and Enum.Parse round trips
    /// cannot tell the two names apart.
    /// </summary>
    enum Orientation
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Default = 1
    }
#endif
    enum Placement
    {
        None = 0,
        Start = 1,
        End = 2
    }
    /// <summary>
    /// Members are declared out of numeric order. Enum.GetValues returns them sorted by value, not
    /// in declaration order, so no code should rely on declaration position. Values run from 0 up
    /// to 370, then jump to 4094 and 4095.
    /// </summary>
    enum RecordId
    {
        Id264 = 264,
        Id39 = 39,
        Id65 = 65,
        Id88 = 88,
        Id42 = 42,
        Id86 = 86,
        Id38 = 38,
        Id95 = 95,
        Id97 = 97,
        Id98 = 98,
        Id99 = 99,
        Id100 = 100,
        Id102 = 102,
        Id103 = 103,
        Id104 = 104,
        Id85 = 85,
        Id261 = 261,
        Id263 = 263,
        Id40 = 40,
        Id41 = 41,
        Id156 = 156,
        Id87 = 87,
        Id260 = 260,
        Id262 = 262,
        Id153 = 153,
        Id66 = 66,
        Id80 = 80,
        Id81 = 81,
        Id77 = 77,
        Id78 = 78,
        Id67 = 67,
        Id82 = 82,
        Id83 = 83,
        Id63 = 63,
        Id106 = 106,
        Id30 = 30,
        Id76 = 76,
        Id89 = 89,
        Id91 = 91,
        Id43 = 43,
        Id32 = 32,
        Id29 = 29,
        Id31 = 31,
        Id1 = 1,
        Id2 = 2,
        Id3 = 3,
        Id4 = 4,
        Id5 = 5,
        Id6 = 6,
        Id7 = 7,
        Id8 = 8,
        Id9 = 9,
        Id96 = 96,
        Id92 = 92,
        Id93 = 93,
        Id101 = 101,
        Id181 = 181,
        Id45 = 45,
        Id73 = 73,
        Id79 = 79,
        Id90 = 90,
        Id180 = 180,
        Id75 = 75,
        Id64 = 64,
        Id74 = 74,
        Id62 = 62,
        Id265 = 265,
        Id84 = 84,
        Id34 = 34,
        Id36 = 36,
        Id37 = 37,
        Id10 = 10,
        Id11 = 11,
        Id12 = 12,
        Id13 = 13,
        Id14 = 14,
        Id15 = 15,
        Id16 = 16,
        Id17 = 17,
        Id18 = 18,
        Id33 = 33,
        Id47 = 47,
        Id50 = 50,
        Id51 = 51,
        Id52 = 52,
        Id53 = 53,
        Id48 = 48,
        Id54 = 54,
        Id55 = 55,
        Id56 = 56,
        Id57 = 57,
        Id68 = 68,
        Id69 = 69,
        Id70 = 70,
        Id71 = 71,
        Id72 = 72,
        Id49 = 49,
        Id58 = 58,
        Id59 = 59,
        Id60 = 60,
        Id61 = 61,
        Id179 = 179,
        Id157 = 157,
        Id0 = 0,
        Id94 = 94,
        Id28 = 28,
        Id44 = 44,
        Id35 = 35,
        Id46 = 46,
        Id19 = 19,
        Id20 = 20,
        Id21 = 21,
        Id22 = 22,
        Id23 = 23,
        Id24 = 24,
        Id25 = 25,
        Id26 = 26,
        Id27 = 27,
        Id266 = 266,
        Id178 = 178,
        Id108 = 108,
        Id109 = 109,
        Id110 = 110,
        Id107 = 107,
        Id171 = 171,
        Id189 = 189,
        Id203 = 203,
        Id217 = 217,
        Id231 = 231,
        Id245 = 245,
        Id259 = 259,
        Id170 = 170,
        Id188 = 188,
        Id202 = 202,
        Id216 = 216,
        Id230 = 230,
        Id244 = 244,
        Id258 = 258,
        Id169 = 169,
        Id187 = 187,
        Id201 = 201,
        Id215 = 215,
        Id229 = 229,
        Id243 = 243,
        Id257 = 257,
        Id168 = 168,
        Id186 = 186,
        Id200 = 200,
        Id214 = 214,
        Id228 = 228,
        Id242 = 242,
        Id256 = 256,
        Id160 = 160,
        Id174 = 174,
        Id192 = 192,
        Id206 = 206,
        Id220 = 220,
        Id234 = 234,
        Id248 = 248,
        Id159 = 159,
        Id173 = 173,
        Id191 = 191,
        Id205 = 205,
        Id219 = 219,
        Id233 = 233,
        Id247 = 247,
        Id158 = 158,
        Id172 = 172,
        Id190 = 190,
        Id204 = 204,
        Id218 = 218,
        Id232 = 232,
        Id246 = 246,
        Id165 = 165,
        Id183 = 183,
        Id197 = 197,
        Id211 = 211,
        Id225 = 225,
        Id239 = 239,
        Id253 = 253,
        Id166 = 166,
        Id184 = 184,
        Id198 = 198,
        Id212 = 212,
        Id226 = 226,
        Id240 = 240,
        Id254 = 254,
        Id167 = 167,
        Id185 = 185,
        Id199 = 199,
        Id213 = 213,
        Id227 = 227,
        Id241 = 241,
        Id255 = 255,
        Id163 = 163,
        Id177 = 177,
        Id195 = 195,
        Id209 = 209,
        Id223 = 223,
        Id237 = 237,
        Id251 = 251,
        Id164 = 164,
        Id182 = 182,
        Id196 = 196,
        Id210 = 210,
        Id224 = 224,
        Id238 = 238,
        Id252 = 252,
        Id161 = 161,
        Id175 = 175,
        Id193 = 193,
        Id207 = 207,
        Id221 = 221,
        Id235 = 235,
        Id249 = 249,
        Id162 = 162,
        Id176 = 176,
        Id194 = 194,
        Id208 = 208,
        Id222 = 222,
        Id236 = 236,
        Id250 = 250,
        Id142 = 142,
        Id143 = 143,
        Id144 = 144,
        Id114 = 114,
        Id115 = 115,
        Id116 = 116,
        Id117 = 117,
        Id118 = 118,
        Id119 = 119,
        Id120 = 120,
        Id121 = 121,
        Id122 = 122,
        Id123 = 123,
        Id124 = 124,
        Id125 = 125,
        Id145 = 145,
        Id146 = 146,
        Id154 = 154,
        Id126 = 126,
        Id127 = 127,
        Id128 = 128,
        Id129 = 129,
        Id130 = 130,
        Id131 = 131,
        Id132 = 132,
        Id133 = 133,
        Id134 = 134,
        Id135 = 135,
        Id136 = 136,
        Id137 = 137,
        Id138 = 138,
        Id139 = 139,
        Id140 = 140,
        Id141 = 141,
        Id105 = 105,
        Id147 = 147,
        Id111 = 111,
        Id112 = 112,
        Id113 = 113,
        Id148 = 148,
        Id149 = 149,
        Id155 = 155,
        Id150 = 150,
        Id151 = 151,
        Id152 = 152,
        Id267 = 267,
        Id268 = 268,
        Id269 = 269,
        Id270 = 270,
        Id271 = 271,
        Id272 = 272,
        Id273 = 273,
        Id274 = 274,
        Id275 = 275,
        Id276 = 276,
        Id277 = 277,
        Id278 = 278,
        Id279 = 279,
        Id280 = 280,
        Id281 = 281,
        Id282 = 282,
        Id283 = 283,
        Id284 = 284,
        Id285 = 285,
        Id286 = 286,
        Id287 = 287,
        Id288 = 288,
        Id289 = 289,
        Id290 = 290,
        Id291 = 291,
        Id292 = 292,
        Id293 = 293,
        Id294 = 294,
        Id295 = 295,
        Id296 = 296,
        Id297 = 297,
        Id298 = 298,
        Id299 = 299,
        Id300 = 300,
        Id301 = 301,
        Id302 = 302,
        Id303 = 303,
        Id304 = 304,
        Id305 = 305,
        Id306 = 306,
        Id307 = 307,
        Id308 = 308,
        Id309 = 309,
        Id310 = 310,
        Id311 = 311,
        Id312 = 312,
        Id313 = 313,
        Id314 = 314,
        Id315 = 315,
        Id316 = 316,
        Id317 = 317,
        Id318 = 318,
        Id319 = 319,
        Id320 = 320,
        Id321 = 321,
        Id322 = 322,
        Id323 = 323,
        Id324 = 324,
        Id325 = 325,
        Id326 = 326,
        Id327 = 327,
        Id328 = 328,
        Id329 = 329,
        Id330 = 330,
        Id331 = 331,
        Id332 = 332,
        Id333 = 333,
        Id334 = 334,
        Id335 = 335,
        Id336 = 336,
        Id337 = 337,
        Id338 = 338,
        Id339 = 339,
        Id340 = 340,
        Id341 = 341,
        Id342 = 342,
        Id343 = 343,
        Id344 = 344,
        Id345 = 345,
        Id346 = 346,
        Id347 = 347,
        Id348 = 348,
        Id349 = 349,
        Id350 = 350,
        Id351 = 351,
        Id352 = 352,
        Id353 = 353,
        Id354 = 354,
        Id355 = 355,
        Id356 = 356,
        Id357 = 357,
        Id358 = 358,
        Id359 = 359,
        Id360 = 360,
        Id361 = 361,
        Id362 = 362,
        Id363 = 363,
        Id364 = 364,
        Id365 = 365,
        Id366 = 366,
        Id367 = 367,
        Id368 = 368,
        Id369 = 369,
        Id370 = 370,
        Id4094 = 4094,
        Id4095 = 4095
    }
    enum Level
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6
    }
    /// <summary>
    /// Default is an alias of Mode0 (both 0), so a zero-initialised field already reads as Default.
    /// </summary>
    enum Mode
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        Mode4 = 4,
        Default = 0
    }
    /// <summary>
    /// The codes form one unbroken run from 64 to 235, so a range check like code &gt;= Code64
    /// &amp;&amp; code &lt;= Code235 covers every member.
    /// </summary>
    enum KeyCode
    {
        Code64 = 64,
        Code65 = 65,
        Code66 = 66,
        Code67 = 67,
        Code68 = 68,
        Code69 = 69,
        Code70 = 70,
        Code71 = 71,
        Code72 = 72,
        Code73 = 73,
        Code74 = 74,
        Code75 = 75,
        Code76 = 76,
        Code77 = 77,
        Code78 = 78,
        Code79 = 79,
        Code80 = 80,
        Code81 = 81,
        Code82 = 82,
        Code83 = 83,
        Code84 = 84,
        Code85 = 85,
        Code86 = 86,
        Code87 = 87,
        Code88 = 88,
        Code89 = 89,
        Code90 = 90,
        Code91 = 91,
        Code92 = 92,
        Code93 = 93,
        Code94 = 94,
        Code95 = 95,
        Code96 = 96,
        Code97 = 97,
        Code98 = 98,
        Code99 = 99,
        Code100 = 100,
        Code101 = 101,
        Code102 = 102,
        Code103 = 103,
        Code104 = 104,
        Code105 = 105,
        Code106 = 106,
        Code107 = 107,
        Code108 = 108,
        Code109 = 109,
        Code110 = 110,
        Code111 = 111,
        Code112 = 112,
        Code113 = 113,
        Code114 = 114,
        Code115 = 115,
        Code116 = 116,
        Code117 = 117,
        Code118 = 118,
        Code119 = 119,
        Code120 = 120,
        Code121 = 121,
        Code122 = 122,
        Code123 = 123,
        Code124 = 124,
        Code125 = 125,
        Code126 = 126,
        Code127 = 127,
        Code128 = 128,
        Code129 = 129,
        Code130 = 130,
        Code131 = 131,
        Code132 = 132,
        Code133 = 133,
        Code134 = 134,
        Code135 = 135,
        Code136 = 136,
        Code137 = 137,
        Code138 = 138,
        Code139 = 139,
        Code140 = 140,
        Code141 = 141,
        Code142 = 142,
        Code143 = 143,
        Code144 = 144,
        Code145 = 145,
        Code146 = 146,
        Code147 = 147,
        Code148 = 148,
        Code149 = 149,
        Code150 = 150,
        Code151 = 151,
        Code152 = 152,
        Code153 = 153,
        Code154 = 154,
        Code155 = 155,
        Code156 = 156,
        Code157 = 157,
        Code158 = 158,
        Code159 = 159,
        Code160 = 160,
        Code161 = 161,
        Code162 = 162,
        Code163 = 163,
        Code164 = 164,
        Code165 = 165,
        Code166 = 166,
        Code167 = 167,
        Code168 = 168,
        Code169 = 169,
        Code170 = 170,
        Code171 = 171,
        Code172 = 172,
        Code173 = 173,
        Code174 = 174,
        Code175 = 175,
        Code176 = 176,
        Code177 = 177,
        Code178 = 178,
        Code179 = 179,
        Code180 = 180,
        Code181 = 181,
        Code182 = 182,
        Code183 = 183,
        Code184 = 184,
        Code185 = 185,
        Code186 = 186,
        Code187 = 187,
        Code188 = 188,
        Code189 = 189,
        Code190 = 190,
        Code191 = 191,
        Code192 = 192,
        Code193 = 193,
        Code194 = 194,
        Code195 = 195,
        Code196 = 196,
        Code197 = 197,
        Code198 = 198,
        Code199 = 199,
        Code200 = 200,
        Code201 = 201,
        Code202 = 202,
        Code203 = 203,
        Code204 = 204,
        Code205 = 205,
        Code206 = 206,
        Code207 = 207,
        Code208 = 208,
        Code209 = 209,
        Code210 = 210,
        Code211 = 211,
        Code212 = 212,
        Code213 = 213,
        Code214 = 214,
        Code215 = 215,
        Code216 = 216,
        Code217 = 217,
        Code218 = 218,
        Code219 = 219,
        Code220 = 220,
        Code221 = 221,
        Code222 = 222,
        Code223 = 223,
        Code224 = 224,
        Code225 = 225,
        Code226 = 226,
        Code227 = 227,
        Code228 = 228,
        Code229 = 229,
        Code230 = 230,
        Code231 = 231,
        Code232 = 232,
        Code233 = 233,
        Code234 = 234,
        Code235 = 235
    }
    enum Position
    {
        None = 0,
        Start = 1,
        End = 2
    }
    /// <summary>
    /// Default aliases Hidden (0), so a newly created struct or field starts hidden unless it is
    /// set explicitly.
    /// </summary>
    enum Visibility
    {
        Hidden = 0,
        Visible = 1,
        Default = 0
    }
    // Was "Emphasis": nothing names its members; the name hid WelriTec.Documents.Emphasis (Dot, CommaAbove, ...) from global-namespace callers.
    enum EmphasisLevel
    {
        None = 0,
        Light = 1,
        Strong = 2
    }
    enum Quadrant
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3
    }
    /// <summary>
    /// Every non-zero member is negative. Minus15 is declared after Minus16, so declaration order
    /// is not magnitude order.
    /// </summary>
    enum Adjustment
    {
        None = 0,
        Minus4 = -4,
        Minus8 = -8,
        Minus12 = -12,
        Minus16 = -16,
        Minus15 = -15
    }
    /// <summary>
    /// Default aliases None (0). The ordered values let Low through Fatal be compared with &lt; and
    /// &gt;.
    /// </summary>
    enum Severity
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Critical = 4,
        Fatal = 5,
        Default = 0
    }
    /// <summary>
    /// There is no Phase4. Casting 4 gives an unnamed value for which Enum.IsDefined returns false.
    /// </summary>
    enum Phase
    {
        Phase0 = 0,
        Phase1 = 1,
        Phase2 = 2,
        Phase3 = 3,
        Phase5 = 5,
        Phase6 = 6,
        Phase7 = 7
    }
    enum Stage
    {
        Stage0 = 0,
        Stage1 = 1,
        Stage2 = 2,
        Stage3 = 3,
        Stage4 = 4,
        Stage5 = 5,
        Stage6 = 6
    }
#if WELRITEC_UNNAMED_CLASSES // Step: repeat of global.cs Step; no file names its members
    /// <summary>
    /// There is no Step0 and no Step29. default(Step) is 0, which has no name.
    /// </summary>
    enum Step
    {
        Step1 = 1,
        Step2 = 2,
        Step3 = 3,
        Step4 = 4,
        Step5 = 5,
        Step6 = 6,
        Step7 = 7,
        Step8 = 8,
        Step9 = 9,
        Step10 = 10,
        Step11 = 11,
        Step12 = 12,
        Step13 = 13,
        Step14 = 14,
        Step15 = 15,
        Step16 = 16,
        Step17 = 17,
        Step18 = 18,
        Step19 = 19,
        Step20 = 20,
        Step21 = 21,
        Step22 = 22,
        Step23 = 23,
        Step24 = 24,
        Step25 = 25,
        Step26 = 26,
        Step27 = 27,
        Step28 = 28,
        Step30 = 30,
        Step31 = 31,
        Step32 = 32,
        Step33 = 33,
        Step34 = 34,
        Step35 = 35,
        Step36 = 36,
        Step37 = 37,
        Step38 = 38,
        Step39 = 39,
        Step40 = 40,
        Step41 = 41,
        Step42 = 42,
        Step43 = 43,
        Step44 = 44,
        Step45 = 45,
        Step46 = 46,
        Step47 = 47,
        Step48 = 48,
        Step49 = 49,
        Step50 = 50,
        Step51 = 51,
        Step52 = 52,
        Step53 = 53,
        Step54 = 54,
        Step55 = 55,
        Step56 = 56,
        Step57 = 57,
        Step58 = 58,
        Step59 = 59,
        Step60 = 60,
        Step61 = 61,
        Step62 = 62,
        Step63 = 63,
        Step64 = 64,
        Step65 = 65,
        Step66 = 66,
        Step67 = 67,
        Step68 = 68,
        Step69 = 69,
        Step70 = 70
    }
#endif
    enum Scope
    {
        None = 0,
        Local = 1,
        Global = 2
    }
    /// <summary>
    /// The values are sparse and start at 1, so default(Layer) is an unnamed 0.
    /// </summary>
    enum Layer
    {
        Layer1 = 1,
        Layer2 = 2,
        Layer3 = 3,
        Layer8 = 8,
        Layer14 = 14
    }
#if WELRITEC_UNNAMED_CLASSES // Channel: repeat of global.cs Channel; no file names its members
    enum Channel
    {
        Channel0 = 0,
        Channel1 = 1,
        Channel2 = 2,
        Channel3 = 3,
        Channel4 = 4,
        Channel5 = 5
    }
#endif
#if WELRITEC_UNNAMED_CLASSES // Toggle: repeat of global.cs Toggle (Off/On)
    enum Toggle
    {
        Off = 0,
        On = 1
    }
#endif
    /// <summary>
    /// Combinations are expected here. ReadWrite is exactly Read | Write, so HasFlag(ReadWrite) is
    /// true only when both bits are set.
    /// </summary>
    [Flags]
    enum Permissions
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3
    }
    /// <summary>
    /// The values follow the Windows font character-set codes, from Ansi = 0 to Oem = 255. Each
    /// fits in one byte, and the gaps between them are unused codes.
    /// </summary>
    enum TokenKind2
    {
        Ansi = 0,
        Default = 1,
        Symbol = 2,
        Mac = 77,
        ShiftJis = 128,
        Hangeul = 129,
        Johab = 130,
        Gb2312 = 134,
        ChineseBig5 = 136,
        Greek = 161,
        Turkish = 162,
        Vietnamese = 163,
        Hebrew = 177,
        Arabic = 178,
        Baltic = 186,
        Russian = 204,
        Thai = 222,
        EastEurope = 238,
        Oem = 255
    }
    enum Tier
    {
        Lines = 0,
        LinesClosed = 1,
        Curves = 2,
        CurvesClosed = 3,
        Complex = 4,
        Tier5 = 5
    }
    enum Kind
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3
    }
    /// <summary>
    /// The zero value Idle is the state of a default-initialised field.
    /// </summary>
    enum Status
    {
        Idle = 0,
        Running = 1,
        Done = 2
    }
    /// <summary>
    /// The zero value None is different from both Success and Failure, so an unset outcome can be
    /// told apart.
    /// </summary>
    enum Outcome
    {
        None = 0,
        Success = 1,
        Failure = 2
    }
#if WELRITEC_UNNAMED_CLASSES // StatusChangedHandler: named by no file; its StatusChangedEventArgs is declared nowhere
    /// <summary>
    /// Handler for status changes. It receives the sender and a StatusChangedEventArgs.
    /// </summary>
    delegate void StatusChangedHandler(object sender, StatusChangedEventArgs e);
#endif
    /// <summary>
    /// There is no Option2. The value 2 is undefined even though it falls inside the range.
    /// </summary>
    enum Arrangement
    {
        Option0 = 0,
        Option1 = 1,
        Option3 = 3,
        Option4 = 4,
        Option5 = 5,
        Option6 = 6
    }
#if WELRITEC_UNNAMED_CLASSES // Direction: repeat of ICharacterFormatOwner.cs Direction; no file names its members
    enum Direction
    {
        Forward = 0,
        Backward = 1,
        Both = 2
    }
#endif
    /// <summary>
    /// State is exposed as a method marked SpecialName, so in C# it is called as State().
    /// </summary>
    interface IStateSource
    {
        [SpecialName]
        StateKind State();
    }
#if WELRITEC_UNNAMED_CLASSES // StateKind: repeat of ICharacterFormatOwner.cs StateKind; no file names its members
    enum StateKind
    {
        None = 0,
        Pending = 1,
        Active = 2,
        Completed = 3,
        Failed = 4
    }
#endif
    enum Precision
    {
        Low = 0,
        Normal = 1,
        High = 2
    }
    enum Category
    {
        Category0 = 0,
        Category1 = 1,
        Category2 = 2,
        Category3 = 3,
        Category4 = 4,
        Category5 = 5
    }
    // Was "Shape": nothing names its members; the name hid the namespace WelriTec.Fields.Shape (PrId, TextOrientation, PathType, ...)
    // from global-namespace callers that import WelriTec.Fields.
    enum ShapeVariant
    {
        Shape0 = 0,
        Shape1 = 1,
        Shape2 = 2,
        Shape3 = 3
    }
#if WELRITEC_UNNAMED_CLASSES // Switch: repeat of global.cs Switch; no file names its members
    enum Switch
    {
        No = 0,
        Yes = 1
    }
#endif
#if WELRITEC_UNNAMED_CLASSES // IResolver: repeat of global.cs IResolver; its LookupRequest/LookupResult are declared nowhere
    /// <summary>
    /// Has the same shape as ILookupResolver but a different method name, so one class can
    /// implement both with separate behaviour.
    /// </summary>
    interface IResolver
    {
        LookupResult Resolve(LookupRequest request);
    }
#endif
    enum Sorting
    {
        None = 0,
        Ascending = 1,
        Descending = 2
    }
    enum Weight
    {
        Weight0 = 0,
        Weight1 = 1,
        Weight2 = 2,
        Weight3 = 3,
        Weight4 = 4,
        Weight5 = 5
    }
    /// <summary>
    /// Only None and the listed codes are defined. Any other record type cast into this enum fails
    /// Enum.IsDefined.
    /// </summary>
    enum RecordType2
    {
        None = 0,
        Type101 = 101,
        Type356 = 356,
        Type529 = 529,
        Type530 = 530,
        Type531 = 531,
        Type532 = 532,
        Type533 = 533,
        Type534 = 534,
        Type535 = 535,
        Type536 = 536,
        Type546 = 546,
        Type547 = 547,
        Type548 = 548,
        Type555 = 555
    }
    enum Sequence
    {
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
        Item5 = 5,
        Item6 = 6
    }
    /// <summary>
    /// Bits 64 and 128 have no members, and there is no zero member, so default(Capabilities) and
    /// an empty set both print as "0".
    /// </summary>
    [Flags]
#if WELRITEC_UNNAMED_CLASSES // Capabilities: repeat of global.cs Capabilities; no file names its members
    enum Capabilities
    {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit8 = 256,
        Bit9 = 512,
        Bit10 = 1024,
        Bit11 = 2048,
        Bit12 = 4096,
        Bit13 = 8192,
        Bit14 = 16384
    }
#endif
#if WELRITEC_UNNAMED_CLASSES // ILookupResolver: named by no file; its LookupRequest/LookupResult are declared nowhere
    interface ILookupResolver
    {
        LookupResult Lookup(LookupRequest request);
    }
#endif
#if WELRITEC_UNNAMED_CLASSES // ILogSink: named by no file; its LogCategory is declared nowhere
    /// <summary>
    /// Two overloads exist: the second adds one argument object alongside the message.
    /// </summary>
    interface ILogSink
    {
        void Write(LogLevel2 level, LogCategory category, string message);
        void Write(LogLevel2 level, LogCategory category, string message, object argument);
    }
#endif
    /// <summary>
    /// The levels rise from Trace = 0 to Error = 4, so a threshold filter can compare them
    /// numerically.
    /// </summary>
    enum LogLevel2
    {
        Trace = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4
    }
    /// <summary>
    /// Enumeration comes from the non-generic IEnumerable, so the items come back as object. Add
    /// and Remove return bool to report whether the collection changed.
    /// </summary>
    interface IItemCollection : IEnumerable
    {
        [SpecialName]
        int Count();
        bool Contains(object item);
        void Clear();
        bool Add(object item);
        bool Remove(object item);
    }
    enum Format
    {
        Format0 = 0,
        Format1 = 1,
        Format2 = 2,
        Format3 = 3,
        Format4 = 4,
        Format5 = 5
    }
    enum Choice
    {
        First = 0,
        Second = 1
    }
    enum Rank
    {
        Rank0 = 0,
        Rank1 = 1,
        Rank2 = 2,
        Rank3 = 3,
        Rank4 = 4
    }
    enum Polarity
    {
        Positive = 0,
        Negative = 1
    }
    enum StyleNumber
    {
        Style0 = 0,
        Style1 = 1,
        Style2 = 2,
        Style3 = 3,
        Style4 = 4
    }
#if WELRITEC_UNNAMED_CLASSES // ResourceEntry: repeat of the built class ResourceEntry (HyperlinkInfo.cs)
    /// <summary>
    /// This is a value type, so assigning it copies all three fields. In default(ResourceEntry),
    /// Name and Location are null and Priority is 0.
    /// </summary>
    struct ResourceEntry
    {
        public string Name;
        public string Location;
        public int Priority;
    }
#endif
    enum Strategy
    {
        Strategy0 = 0,
        Strategy1 = 1,
        Strategy2 = 2
    }
    /// <summary>
    /// The values are sparse (1–4, 16–18, 64) and there is no zero member. The enum is not marked
    /// [Flags], so combined values have no name.
    /// </summary>
    enum Reason
    {
        Reason1 = 1,
        Reason2 = 2,
        Reason3 = 3,
        Reason4 = 4,
        Reason16 = 16,
        Reason17 = 17,
        Reason18 = 18,
        Reason64 = 64
    }
    /// <summary>
    /// Feature1536 is 1024 | 512 and Feature672 is 512 | 128 | 32. HasFlag on either composite is
    /// true only when all of its bits are present, and the two composites overlap on 512.
    /// </summary>
    [Flags]
#if WELRITEC_UNNAMED_CLASSES // Features: repeat of global.cs Features; no file names its members
    enum Features
    {
        None = 0,
        Feature32 = 32,
        Feature64 = 64,
        Feature128 = 128,
        Feature256 = 256,
        Feature512 = 512,
        Feature1024 = 1024,
        Feature1536 = 1536,
        Feature672 = 672
    }
#endif
    enum Grade
    {
        Grade0 = 0,
        Grade1 = 1,
        Grade2 = 2,
        Grade3 = 3,
        Grade4 = 4,
        Grade5 = 5
    }
