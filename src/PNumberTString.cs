/// <summary>
/// Declares an empty public class that holds no fields or methods.
/// </summary>
public class PNumberTString
{
}
