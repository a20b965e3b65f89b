/// <summary>
/// An empty public class: it declares no fields, properties or methods.
/// </summary>
public class UClass
{
}
