/// <summary>
/// Gives callers access to the style sheet it provides.
/// </summary>
interface IStyleProvider
{
  StyleSheet StyleSheet { get;
  }
}
