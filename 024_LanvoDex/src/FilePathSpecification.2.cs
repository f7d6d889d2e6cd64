/*
 * Keeps a file path for a file specification and writes entries into its Dictionary. The
 * constructor hands its argument to the base class and starts the path empty. The FilePath setter
 * rejects null and zero-length strings, so any path it accepts is non-empty. Initialize runs base
 * setup and then adds one entry. Save later stores FileName, wrapped in sprᬿ, under a key from
 * PdfNamedAction.b.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General;

    /// <summary>
    /// Represents a file specification action.
    /// </summary>
    internal class FilePathSpecification : PdfFileSpecificationBase
    {
        private string filePath;

        public FilePathSpecification(string A_0)
            : base(A_0)
        {
            // Starting from an empty string means the getter never returns null before a path is
            // set.
            filePath = string.Empty;
        }

        public override string FilePath
        {
            get
            {
                return filePath;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(PdfNamedAction.b("ᘁ丯䕷㝉㽋࿍ᆏ䥑㍓ṕ䁗僙ࣛ\\㡝ⱟ㩡⡣㱥㉇劉᡹䵻㉽᡿\u3041㍃㑅⥇㉉ℋ喍⤏␑剓㩕␗呙⑛⅝㉟☡㈣㡥ㅧ㱩╫㍭Ɐⅱ⁳⑵㩷㑹㙻≽㙿⥁㝃❅㥇⥉㩋⍍⍏⑑⅓⥕⥗⥙⡛⥝㹟㭡⥣⑥⭧㙩⭫⩭␯㍱㙳⡵≷⪹㑻⭽␿⮁㮣ⱅ㵇㙉㭋㡍ÿÑÓĕŗÙĝğġģĥħĩīĭįıijĵķĹŻĿǁǃǅǇǉǋǍǏǑǓǕǗǙǛǝğǡǣǥǧǩǫǭǯǱڳڵڷٹڻ۽ۿ܁܃ܥܧܩܫܭܯܱܷܹܻܳܵܽܿݡݣݥݧݩݫݭݯݱݳݵݷݹݻݽݿ\u0869ࡥࡧࡩࡡࡣࡥࡧࡩࡵࡷࡹࡻࡽࡿअइणअउँअऍऍइएएऍरअगतरठवरऌरऐसअउснईॕईडنॣबॣ৯॥ক॥ગईୱैୱ|", 2));
                // Empty strings fail here, separately from null, with ArgumentException rather
                // than ArgumentNullException.
                if (value.Length == 0)
                    throw new ArgumentException(PdfNamedAction.b("", 2));
                if (filePath != value)
                    filePath = value;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The key and the sprḖ value come from identical PdfNamedAction.b calls.
            Dictionary.ᜁ(PdfNamedAction.b("♁❃ⱅⅇ⁉㡋⑍⑏◑⅕㉗㉙㕛㩝㹟ⱡ╣⹥⍧㙩Ⱬⅹ㙻╽⍿♁␃␅␇ₗ₉Ⰻ ⴾⰰ⁂ⱔ♆⍈ⱊ␌ⰎⰐⰒ␔␖␘␚├┞┠┢Ɽⱦ\u0bf8coucou", 5), 
                    new sprḖ(PdfNamedAction.b("♁❃ⱅⅇ⁉㡋⑍⑏◑⅕㉗㉙㕛㩝㹟ⱡ╣⹥⍧㙩Ⱬⅹ㙻╽⍿♁␃␅␇ₗ₉Ⰻ ⴾⰰ⁂ⱔ♆⍈ⱊ␌ⰎⰐⰒ␔␖␘␚├┞┠┢Ɽⱦ\u0bf8coucou", 5)));
        }

        /// <summary>
        /// Saves action elements.
        /// </summary>
        protected override void Save()
        {
            Dictionary.ᜁ(PdfNamedAction.b("╵⍷␹❻⩽✿⠁⥃㉅⇇=᱉2␍❏⚑㝓㑕㉗ㅙ㙛㑝ⱟ㩡㉣㩥", 13),
                            new sprᬿ(FileName));
        }
    }
