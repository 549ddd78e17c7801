/// <summary>
/// Global static slots for wallet address, user token, user and web2 flag.
/// </summary>
public static class UserStatics
{
    public static string walletAddress;
    public static string userToken;
    public static User user;
    public static bool isWeb2User;
}
