/*
 * Holds mutable recognition settings: a mode, a float threshold, six boolean flags and a context
 * object, each read and written through plain get and set methods with no validation or side
 * effects.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;

class RecognitionSettings {
	private RecognitionMode recognitionMode;

	private bool flagA;

	/// <summary>
	/// Starts at 1.5 until set_Threshold replaces it.
	/// </summary>
	private float threshold = 1.5f;

	/// <summary>
	/// FlagD and FlagB default to true, and every other flag defaults to false.
	/// </summary>
	private bool flagD = true;

	private sprᰓ context;

	private bool flagC;

	private bool flagB = true;

	private bool flagE;

	private bool flagF;

	public bool get_FlagF() {
		return flagF;
	}

	public void set_FlagF(bool A_0) {
		flagF = A_0;
	}

	public RecognitionMode get_RecognitionMode() {
		return recognitionMode;
	}

	public void set_RecognitionMode(RecognitionMode A_0) {
		recognitionMode = A_0;
	}

	public bool get_FlagA() {
		return flagA;
	}

	public void set_FlagA(bool A_0) {
		flagA = A_0;
	}

	public bool get_FlagB() {
		return flagB;
	}

	public void set_FlagB(bool A_0) {
		flagB = A_0;
	}

	public object get_Context() {
		return context;
	}

	/// <summary>
	/// The explicit cast makes an argument of any other type throw InvalidCastException, while null
	/// is stored as is.
	/// </summary>
	public void set_Context(object A_0) {
		context = (sprᰓ)A_0;
	}

	public bool get_FlagC() {
		return flagC;
	}

	public void set_FlagC(bool A_0) {
		flagC = A_0;
	}

	public float get_Threshold() {
		return threshold;
	}

	public void set_Threshold(float A_0) {
		threshold = A_0;
	}

	public bool get_FlagD() {
		return flagD;
	}

	public void set_FlagD(bool A_0) {
		flagD = A_0;
	}

	public bool get_FlagE() {
		return flagE;
	}

	public void set_FlagE(bool A_0) {
		flagE = A_0;
	}
}
