// Stand-in for the game's HTTP server (not a rebuild): an HttpListener on loopback, state in memory,
// only the routes the client scripts call, answering JSON in the shapes they read.
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace GameServerStub
{
    public class GameServer : IDisposable
    {
        class User
        {
            public int id;
            public string wallet;
            public int points;
            public bool signedInBefore;
        }

        static readonly string[] LeagueNames =
            { "Trial League", "Bronze League", "Silver League", "Gold League", "Pink League", "Diamond League" };
        static readonly int[] LeagueMinPoints = { 0, 1000, 3000, 6000, 9000, 12300 };

        public int seasonId = 3;

        readonly object gate = new();
        HttpListener listener;
        readonly Dictionary<string, string> nonces = new();
        readonly Dictionary<string, User> users = new();
        readonly Dictionary<string, (string wallet, string device)> sessions = new();
        readonly List<(int userId, string eventName)> analyticsEvents = new();
        readonly List<(int userId, int seasonId, int cards)> cardCounts = new();
        readonly List<int> dailyRewardClaims = new();

        public string Url { get; private set; }

        public static GameServer Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://127.0.0.1:" + port + "/";
                var listener = new HttpListener();
                listener.Prefixes.Add(url);
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException) when (attempt < 20)
                {
                    listener.Close();
                    continue;
                }
                var server = new GameServer { listener = listener, Url = url };
                new Thread(server.Loop) { IsBackground = true }.Start();
                return server;
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Loop()
        {
            try
            {
                while (true)
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }
            catch (Exception)
            {
                // Stopped by Dispose.
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                string route = request.HttpMethod + " " + request.Url.AbsolutePath.Trim('/');
                var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                int status = 200;
                object answer;
                lock (gate)
                {
                    answer = Route(route, form, request.Headers["Authorization"], ref status);
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.Close(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)), false);
            }
            catch (ObjectDisposedException)
            {
                // Stopped by Dispose while answering.
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e.Message);
                context.Response.Abort();
            }
        }

        object Route(string route, NameValueCollection form, string token, ref int status)
        {
            switch (route)
            {
                case "POST auth/save-user-nonce":
                    if (string.IsNullOrEmpty(form["walletAddress"]) || string.IsNullOrEmpty(form["nonce"]))
                    {
                        return Fail("walletAddress and nonce are required");
                    }
                    nonces[form["nonce"]] = form["walletAddress"];
                    return new { success = true, data = new { nonce = form["nonce"] }, msg = "Nonce saved" };
                case "POST auth/v2/verify-signature":
                    return Verify(form, false);
                case "POST auth/v2/verify-signature-destroy-devices":
                    return Verify(form, true);
            }

            if (token == null || !sessions.TryGetValue(token, out var session))
            {
                status = 401;
                return Fail("Unauthorized");
            }
            User user = GetUser(session.wallet);

            switch (route)
            {
                case "GET seasons/latest":
                    return new { success = true, data = new { seasonId } };
                case "GET matching-time":
                    return new { success = true, data = new { LEAGUE = 20, FREE_MATCH = 15 } };
                case "GET users/details":
                    var details = new
                    {
                        userId = user.id, userName = "Player" + user.id, email = Email(user),
                        battle_data = new { leaguePoints = user.points },
                        league_data = new { leagueName = League(user.points) }
                    };
                    return new { success = true, data = details };
                case "GET leagues":
                    var leagues = LeagueNames.Select((name, i) => new { id = i + 1, name, minFuelReq = i * 5, fuelConsuption = i });
                    return new { success = true, data = leagues, msg = "ok" };
                case "GET series":
                    var rows = new[] { new { id = 1, name = "Genesis" }, new { id = 2, name = "Origins" } };
                    return new { success = true, data = new { count = 2, rows } };
                case "POST users/claim-daily-login-reward":
                    dailyRewardClaims.Add(user.id);
                    return new { success = true, data = new { userId = user.id }, msg = "Daily login reward claimed" };
                case "GET users/own-cards":
                    var cards = new[] { new { id = 1, name = "Ember Drake" }, new { id = 2, name = "Tide Warden" }, new { id = 3, name = "Stone Golem" } };
                    return new { success = true, data = cards };
                case "POST analytics/event":
                    analyticsEvents.Add((ToInt(form["userId"]), form["eventName"]));
                    return new { success = true };
                case "POST users/add-cards-count-to-user":
                    cardCounts.Add((ToInt(form["userId"]), ToInt(form["seasonId"]), ToInt(form["cards"])));
                    return new { success = true, msg = "Cards count added" };
            }

            status = 404;
            return Fail("Not found");
        }

        object Verify(NameValueCollection form, bool destroyDevices)
        {
            string nonce = form["nonce"] ?? "";
            string deviceId = form["deviceId"] ?? "";
            if (!nonces.TryGetValue(nonce, out string wallet))
            {
                return Fail("Unknown nonce");
            }
            if (string.IsNullOrEmpty(form["signature"]))
            {
                return Fail("Missing signature");
            }
            if (destroyDevices)
            {
                foreach (var t in sessions.Where(s => s.Value.wallet == wallet).Select(s => s.Key).ToList())
                {
                    sessions.Remove(t);
                }
            }
            else if (sessions.Values.Any(s => s.wallet == wallet && s.device != deviceId))
            {
                return Fail("Already signed in on another device");
            }
            nonces.Remove(nonce);
            User user = GetUser(wallet);
            bool newLogin = !user.signedInBefore;
            string token = SignIn(user, deviceId);
            var data = new
            {
                token,
                encryptedId = Guid.NewGuid().ToString("N"),
                user = new
                {
                    id = user.id, name = "Player" + user.id, username = "player" + user.id, walletAddress = user.wallet,
                    email = Email(user), phoneNumber = "", coins = "0", new_login = newLogin
                }
            };
            return new { success = true, data, msg = "Login successful" };
        }

        User GetUser(string wallet)
        {
            if (!users.TryGetValue(wallet, out User user))
            {
                user = new User { id = users.Count + 1, wallet = wallet };
                users[wallet] = user;
            }
            return user;
        }

        string SignIn(User user, string deviceId)
        {
            user.signedInBefore = true;
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = (user.wallet, deviceId);
            return token;
        }

        static object Fail(string msg) => new { success = false, msg };

        static string Email(User user) => "player" + user.id + "@example.test";

        static string League(int points) => LeagueNames[Math.Max(0, Array.FindLastIndex(LeagueMinPoints, min => points >= min))];

        static int ToInt(string text) => int.TryParse(text, out int value) ? value : 0;

        // Host calls for the start and the tests.

        /// <summary>Returns that session's token.</summary>
        public string SignInOnOtherDevice(string walletAddress)
        {
            lock (gate)
            {
                return SignIn(GetUser(walletAddress), "other-device");
            }
        }

        public void SetLeaguePoints(string walletAddress, int points)
        {
            lock (gate)
            {
                GetUser(walletAddress).points = points;
            }
        }

        public List<(int userId, string eventName)> AnalyticsEvents => Copy(analyticsEvents);
        public List<(int userId, int seasonId, int cards)> CardCounts => Copy(cardCounts);
        public List<int> DailyRewardClaims => Copy(dailyRewardClaims);

        List<T> Copy<T>(List<T> list)
        {
            lock (gate)
            {
                return list.ToList();
            }
        }
    }
}
