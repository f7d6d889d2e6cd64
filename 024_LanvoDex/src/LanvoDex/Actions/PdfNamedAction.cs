/*
 * Holds a predefined named action whose destination is an enum value, writing that value's text
 * into the action's dictionary when the property changes and again in Initialize; DecodeString
 * turns coded string literals into the text used as dictionary keys and names here and by the
 * other action classes.
 */
namespace LanvoDex.Actions
{
    /// <summary>
    /// Represents a predefiend actions defined by the systems.
    /// </summary>
    public class PdfNamedAction : PdfAction
    {
        #region Propertys
        /// <summary>
        /// Gets or Sets the system defined destinations.
        /// </summary>
        public PdfActionDestination Destination
        {
            get
            {
                return destination;
            }
            set
            {
                // Skips the dictionary write when the value is unchanged; because the field starts
                // as NextPage, a constructor call with NextPage writes nothing here.
                if (destination != value)
                {
                    destination = value;
                    Dictionary.SetName(DecodeString("化漢簊簬紮", 6), destination.ToString());
                }
            }
        }
        private PdfActionDestination destination = PdfActionDestination.NextPage;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the PdfNamedAction.
        /// </summary>
        /// <param name="destination">The system defined destination.</param>
        public PdfNamedAction(PdfActionDestination destination)
        {
            Destination = destination;

        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the Dictionary
        /// </summary>
        protected override void Initialize()
        {
            const int num = 3;
            base.Initialize();
            Dictionary.SetOrRemove(DecodeString("☓⒕␗♙∛● ╟❣㌥┧┩㬫㔭⬯㰱ⰳㄵ〷⁹╻⤽㔿≁\u09c3ಅݧᝉᙋ♍≏❑㬓⼕ ㌗〙㨛㜝⸟㜡\u2e63✥⍧㔩㨫㴭⠯㰱⬳㜵", num), new PdfName(DecodeString("☓⒕␗♙∛● ╟❣㌥┧┩㬫㔭⬯㰱ⰳㄵ〷⁹╻⤽㔿≁\u09c3ಅݧᝉᙋ♍≏❑㬓⼕ ㌗〙㨛㜝⸟㜡\u2e63✥⍧㔩㨫㴭⠯㰱⬳㜵", num)));
            Dictionary.SetOrRemove(DecodeString("☓⒕␗♙∛● ╟❣㌥┧┩㬫㔭⬯", num), new PdfName(Destination.ToString()));
        }

        internal static string DecodeString(string encoded, int seed)
        {
            char[] array = encoded.ToCharArray();
            int key = 18483906 + seed;
            for (int i = 0; i < array.Length; i++)
            {
                short value = (short)array[i];
                // Each character uses two key values: the low byte is XORed with the key, the high
                // byte with the next one, then the two bytes swap places, and the key keeps rising
                // across characters.
                byte low = (byte)((value & 255) ^ key++);
                byte high = (byte)((value >> 8) ^ key++);
                array[i] = (char)((low << 8) | high);
            }
            // Interning returns one shared instance for equal text.
            return string.Intern(new string(array));
        }
        #endregion
    }
}
