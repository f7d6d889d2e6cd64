/*
 * Holds one key and value string pair; the constructor takes the key first.
 */
namespace MellaRio {
    internal class AttributePair {
		internal string Value;
		internal string Key;

		internal AttributePair(string A_0, string A_1)
        {
            this.Key = A_0;
            this.Value = A_1;
        }

    }
}
