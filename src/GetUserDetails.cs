/*
 * Empty GetUserDetails class in TCGServerClasses, declaring no members.
 */
namespace TCGServerClasses
{
    public class GetUserDetails
    {
    }
}
