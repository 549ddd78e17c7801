/// <summary>
/// _CardViewImage is an empty class with no members.
/// </summary>
public class _CardViewImage
{
}
