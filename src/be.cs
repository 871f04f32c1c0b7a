/// <summary>
/// Declares an internal class that has no fields or methods.
/// </summary>
internal class be
{
}
