/*
 * Checks that the server payload classes deserialize through JsonUtility, which fills only those
 * fields whose names match the JSON keys exactly.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PayloadTests
{
    [Fact]
    public void CreateFromJSON_FillsMatchingKeysAndLeavesAnAbsentOneNull()
    {
        // The JSON has no country_calling_code key, so that field keeps its default value, null.
        IpApiData data = IpApiData.CreateFromJSON("{\"country_name\":\"India\",\"country_code\":\"IN\"}");

        Assert.Equal("India", data.country_name);
        Assert.Null(data.country_calling_code);
    }

    [Fact]
    public void PayloadClasses_ReadTheServersJson()
    {
        QuoteResult quote = JsonUtility.FromJson<QuoteResult>("{\"Success\":true,\"data\":{\"id\":4,\"quote\":\"Draw wisely\"},\"msg\":\"ok\"}");
        Assert.True(quote.Success);
        Assert.Equal("Draw wisely", quote.data.quote);

        // Success binds only to a key of that exact case.
        Assert.False(JsonUtility.FromJson<TipResult>("{\"success\":true,\"data\":{\"id\":1,\"tips\":\"t\"}}").Success);
        TipResult tip = JsonUtility.FromJson<TipResult>("{\"Success\":true,\"data\":{\"id\":2,\"tips\":\"Block early\"}}");
        Assert.True(tip.Success);
        Assert.Equal("Block early", tip.data.tips);

        GetVersion version = JsonUtility.FromJson<GetVersion>("{\"success\":true,\"data\":{\"version\":[{\"id\":1,\"name\":\"1.2.0\",\"forceUpdateRestricted\":true,\"isMaintenance\":false}]}}");
        Assert.Equal("1.2.0", version.data.version[0].name);
        Assert.True(version.data.version[0].forceUpdateRestricted);

        LoginRoot login = JsonUtility.FromJson<LoginRoot>("{\"success\":true,\"data\":{\"token\":\"tk\",\"user\":{\"id\":9,\"name\":\"Ann\",\"coins\":\"120\"}}}");
        Assert.Equal("tk", login.data.token);
        // Coins arrives as a JSON string, so the test parses it before comparing it to a number.
        Assert.Equal(120, int.Parse(login.data.user.coins));

        // Two empty objects in the data array still produce two list entries.
        DeckData decks = JsonUtility.FromJson<DeckData>("{\"success\":true,\"data\":[{},{}],\"message\":\"2 decks\"}");
        Assert.Equal(2, decks.data.Count);
        Assert.Equal("Ann", JsonUtility.FromJson<SignInRoot>("{\"name\":\"Ann\"}").name);

        // A freshly created ProjectConfig reports the default value of the ServerType enum.
        Assert.Equal(default(ServerType), ScriptableObject.CreateInstance<ProjectConfig>().ServerStatus);
    }
}
