/// <summary>
/// Server choice: Development is value 0 and Production is value 1.
/// </summary>
public enum ServerType
{
    Development,
    Production
}
