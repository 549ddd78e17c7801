/*
 * Selection priority values; None, value 0, is the only one.
 */
namespace CCGKit
{
    public enum SelectingPriority
    {
        None
    }
}
