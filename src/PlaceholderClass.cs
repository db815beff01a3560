/// <summary>
/// Holds no state and has only an empty public constructor, so it does nothing.
/// </summary>
class PlaceholderClass
{
    public PlaceholderClass()
    {
    }
}
