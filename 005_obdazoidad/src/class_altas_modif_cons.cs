
/// <summary>
/// Holds the functions that the generic add/modify and lookup forms (lib_altas_modif,
/// lib_consultas) call by name, through reflection on this global class, when a field changes.
/// Each such function takes (int, string).
/// </summary>
public class class_altas_modif_cons
{
}
