// Stand-in for the game's backend server (stubs/GameServer): the HTTP side — loopback listener, routes, bearer
// auth, the client's clock (X-Client-Time), JSON errors and the stage thumbnails (blank PNGs, as other art is).
// The game rules are in UserState.cs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly GameData data = new GameData(Path.Combine(AppContext.BaseDirectory, "Data"));
        private readonly Dictionary<string, User> users = new Dictionary<string, User>();
        private readonly Dictionary<string, string> socialLinks = new Dictionary<string, string>(); // "NETWORK:socialId" -> user id
        private readonly List<Route> routes = new List<Route>();
        private readonly Random rng = new Random();
        private readonly object gate = new object();
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string stateFile;

        private Server(int port, string stateFile)
        {
            Port = port;
            this.stateFile = stateFile;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            AddRoutes();
            if (stateFile == null || !File.Exists(stateFile)) return;
            var saved = JsonNode.Parse(File.ReadAllText(stateFile));
            foreach (var user in (JsonArray)saved["users"]) users[J.Str(user["id"])] = User.Load(data, rng, (JsonObject)user);
            foreach (var link in (JsonObject)saved["socialLinks"]) socialLinks[link.Key] = J.Str(link.Value);
        }

        public int Port { get; }

        /// <summary>Whether an app store's purchase claim was paid: the stand-in can ask no store, so none was.</summary>
        public Func<JsonObject, bool> AppStorePaid { get; set; } = claim => false;

        /// <summary>
        /// Starts listening on http://127.0.0.1:{port}/ and returns; requests are served in the background.
        /// With a state file, the users are read from it and written to it after each request, so they outlive the server.
        /// </summary>
        public static Server Start(int port, string stateFile = null)
        {
            var server = new Server(port, stateFile);
            server.listener.Start();
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            try
            {
                if (listener.IsListening) listener.Stop();
                listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose() => Stop();

        private async Task Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        // ---- routes ----

        private sealed class Request
        {
            public Dictionary<string, string> P = new Dictionary<string, string>();
            public JsonObject Body;
            public NameValueCollection Query;
            public long Now;
            public string Origin; // the address the client reached this server by, for the URLs it is given
            public User U;
            public string this[string key] => P[key];
        }

        private sealed class Route
        {
            public string Method;
            public string[] Parts;
            public Func<Request, JsonNode> Run;
        }

        private void Map(string method, string pattern, Func<Request, JsonNode> run)
        {
            routes.Add(new Route { Method = method, Parts = pattern.Split('/'), Run = run });
        }

        private void AddRoutes()
        {
            // accounts
            Map("POST", "signup/guest", r => Credentials(NewUser(r.Now)));
            Map("POST", "v2_signup/social", r => SignUpSocial(r));
            Map("PUT", "users/{u}/social/v2_link", r => LinkSocial(r));
            // player
            Map("GET", "users/{u}/state", r => r.U.State(r.Now, r.Origin));
            Map("POST", "users/{u}/pendent-ads", r => r.U.ChangePendingAds(+1));
            Map("PUT", "users/{u}/pendent-ads", r => r.U.ChangePendingAds(-1));
            Map("PUT", "users/{u}/state/model-removed", r => r.U.SetFlag("hasEverRemovedModel"));
            Map("PUT", "users/{u}/state/model-replaced", r => r.U.SetFlag("hasEverReplacedModel"));
            Map("PUT", "users/{u}/state/time-skipped", r => r.U.SetFlag("hasEverTimeSkipped"));
            Map("PUT", "users/{u}/state/free-mode-accessed", r => r.U.SetFlag("hasEverPlayedFreeMode"));
            Map("PUT", "users/{u}/preferences", r => r.U.SetPreference(r.Body));
            Map("PUT", "users/{u}/profile", r => r.U.SetProfile(r.Body));
            Map("POST", "users/{u}/devices", r => r.U.AddDevice(r.Body));
            Map("GET", "features", r => data.Features.DeepClone());
            Map("GET", "products", r => data.Products.DeepClone());
            Map("GET", "users/{u}/presets/{id}", r => r.U.PresetStatus(r["id"]));
            // A preset is chosen before any sign-up: it makes a new user, prepared by the recipe.
            Map("PUT", "presets/{id}", r => { var user = NewUser(r.Now); user.ApplyPreset(r["id"], r.Now); return Credentials(user); });
            Map("POST", "users/{u}/cheats/addFunds", r => r.U.AddFundsCheat(r.Body));
            // base
            Map("PUT", "users/{u}/lots/{id}/activate", r => r.U.ActivateLot(r["id"]));
            Map("PUT", "users/{u}/patches/{id}/activate", r => r.U.ActivatePatch(r["id"]));
            Map("PUT", "users/{u}/spots/collect", r => r.U.CollectAllSpots(r.Now));
            Map("PUT", "users/{u}/spots/accelerate", r => r.U.AccelerateSpots(r.Now));
            Map("PUT", "users/{u}/spots/{id}/start/{type}/{model}", r => r.U.StartSpot(r["id"], r["type"], r["model"], r.Now));
            Map("PUT", "users/{u}/spots/{id}/stop", r => r.U.StopSpot(r["id"]));
            Map("PUT", "users/{u}/spots/{id}/collect", r => r.U.CollectSpot(r["id"], r.Now));
            // blueprints
            Map("GET", "blueprints/{id}", r => CatalogueBlueprint(r["id"]));
            Map("GET", "blueprints", r => new JsonArray(Ids(r).Where(data.Blueprints.ContainsKey).Select(id => data.Blueprints[id].DeepClone()).ToArray()));
            Map("GET", "users/{u}/blueprint/{id}", r => r.U.GetBlueprint(r["id"]));
            Map("GET", "users/{u}/blueprint", r => r.U.GetBlueprints(Ids(r)));
            Map("GET", "users/{u}/models", r => r.U.PersonalModelsPage(r.Query["token"]));
            Map("POST", "users/{u}/blueprint", r => r.U.CreateBlueprint(r.Body));
            Map("PUT", "users/{u}/blueprint/{id}", r => r.U.UpdateBlueprint(r["id"], r.Body));
            Map("PUT", "users/{u}/blueprint/{id}/name", r => r.U.RenameBlueprint(r["id"], r.Body));
            Map("DELETE", "users/{u}/blueprint/{id}", r => r.U.DeleteBlueprint(r["id"]));
            Map("PUT", "users/{u}/blueprint/{id}/rate", r => r.U.Rate(r["id"], r.Body));
            // challenges
            Map("GET", "users/{u}/challenge", r => r.U.NextChallenge()?.DeepClone());
            Map("PUT", "users/{u}/challenge", r => r.U.CompleteChallenge(r.Body));
            Map("POST", "users/{u}/challenge/extendTime", r => r.U.ExtendChallengeTime());
            Map("GET", "game-modes", r => data.GameModes.DeepClone());
            Map("GET", "users/{u}/custom-challenge/{model}", r => r.U.CustomChallenge(r["model"]));
            // story map
            Map("PUT", "users/{u}/stages/complete", r => r.U.CompleteNextStages(J.Int(r.Body["count"])));
            Map("PUT", "users/{u}/stages/{id}/activate", r => r.U.ActivateStage(r["id"]));
            Map("PUT", "users/{u}/stages/{id}/complete", r => r.U.CompleteStage(r["id"], r.Body));
            Map("GET", "users/{u}/stages/{id}/stats", r => r.U.StageStats(r["id"]));
            // inventory
            Map("PUT", "users/{u}/inventory/{model}/sell", r => r.U.Sell(r["model"]));
            Map("POST", "users/{u}/purchases", r => r.U.ClaimPurchase(r.Body, AppStorePaid(r.Body)));
        }

        private static IEnumerable<string> Ids(Request r) => r.Query.GetValues("id") ?? Array.Empty<string>();

        private JsonNode CatalogueBlueprint(string id)
        {
            if (!data.Blueprints.TryGetValue(id, out var bp)) throw ApiError.Reject("ItemNotFound", $"no blueprint '{id}'");
            return bp.DeepClone();
        }

        // ---- accounts ----

        private static JsonObject Credentials(User user) => new JsonObject { ["id"] = user.Id, ["accessToken"] = user.Token };

        private User NewUser(long now)
        {
            var user = new User(data, rng, "u" + Guid.NewGuid().ToString("N").Substring(0, 12), Guid.NewGuid().ToString("N"), now);
            users[user.Id] = user;
            return user;
        }

        private static string SocialKey(JsonObject body)
        {
            var network = J.Str(body["network"]);
            var socialId = J.Str(J.Get(body["data"], "socialId"));
            if (string.IsNullOrEmpty(network) || string.IsNullOrEmpty(socialId)) throw ApiError.BadRequest("missing network or data.socialId");
            return network + ":" + socialId;
        }

        private JsonObject SignUpSocial(Request r)
        {
            var key = SocialKey(r.Body);
            if (!socialLinks.TryGetValue(key, out var userId) || !users.ContainsKey(userId))
            {
                socialLinks[key] = userId = NewUser(r.Now).Id;
            }
            return Credentials(users[userId]);
        }

        /// <summary>Links the social id to this user; when it already belongs to another user, answers that
        /// user's credentials instead (the client then switches to that account).</summary>
        private JsonObject LinkSocial(Request r)
        {
            var key = SocialKey(r.Body);
            if (socialLinks.TryGetValue(key, out var userId) && users.TryGetValue(userId, out var owner)) return Credentials(owner);
            socialLinks[key] = r.U.Id;
            return Credentials(r.U);
        }

        // ---- HTTP ----

        private void Save()
        {
            var saved = new JsonObject
            {
                ["users"] = new JsonArray(users.Values.Select(u => (JsonNode)u.Save()).ToArray()),
                ["socialLinks"] = new JsonObject(socialLinks.Select(l => KeyValuePair.Create(l.Key, (JsonNode)l.Value))),
            };
            File.WriteAllText(stateFile, saved.ToJsonString());
        }

        /// <summary>A blank 256x256 PNG (transparent RGBA), as the engine stand-in encodes a blank texture: every stage thumbnail.</summary>
        private static readonly byte[] BlankThumbnail = new UnityEngine.Texture2D(256, 256).EncodeToPNG();

        /// <summary>GET thumbnails/{blueprintId}.png: the thumbnail of a catalogue blueprint, 404 for others.</summary>
        private void ServeThumbnail(HttpListenerContext context, string file)
        {
            bool known = file.EndsWith(".png") && data.Blueprints.ContainsKey(file.Substring(0, file.Length - 4));
            context.Response.StatusCode = known ? 200 : 404;
            if (known)
            {
                context.Response.ContentType = "image/png";
                context.Response.ContentLength64 = BlankThumbnail.Length;
                context.Response.OutputStream.Write(BlankThumbnail, 0, BlankThumbnail.Length);
            }
            context.Response.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            if (request.HttpMethod == "GET" && path.Length == 2 && path[0] == "thumbnails")
            {
                ServeThumbnail(context, path[1]);
                return;
            }
            int status = 200;
            JsonNode result;
            try
            {
                var body = ReadBody(request);
                var headerTime = request.Headers["X-Client-Time"];
                long now = long.TryParse(headerTime, out var t) ? t : DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                lock (gate)
                {
                    result = Dispatch(request.HttpMethod, path, body, request.QueryString, now, request.Url.GetLeftPart(UriPartial.Authority) + "/", request.Headers["Authorization"]) ?? new JsonObject();
                    if (stateFile != null) Save();
                }
            }
            catch (ApiError e)
            {
                status = e.Status;
                result = new JsonObject { ["code"] = e.Code, ["message"] = e.Message };
            }
            catch (Exception e)
            {
                status = 500;
                result = new JsonObject { ["code"] = "ServerError", ["message"] = e.GetType().Name + ": " + e.Message };
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(result.ToJsonString(JsonOptions));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // client went away or the server stopped
            }
        }

        private static JsonObject ReadBody(HttpListenerRequest request)
        {
            string text;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
            if (string.IsNullOrWhiteSpace(text)) return new JsonObject();
            try
            {
                return JsonNode.Parse(text) as JsonObject ?? throw ApiError.BadRequest("the body must be a JSON object");
            }
            catch (JsonException e)
            {
                throw ApiError.BadRequest("bad JSON body: " + e.Message);
            }
        }

        private JsonNode Dispatch(string method, string[] parts, JsonObject body, NameValueCollection query, long now, string origin, string authorization)
        {
            bool pathKnown = false;
            foreach (var route in routes)
            {
                var r = new Request { Body = body, Query = query, Now = now, Origin = origin };
                if (!Match(route.Parts, parts, r.P)) continue;
                pathKnown = true;
                if (route.Method != method) continue;
                if (r.P.TryGetValue("u", out var userId))
                {
                    const string bearer = "Bearer ";
                    var token = authorization != null && authorization.StartsWith(bearer, StringComparison.OrdinalIgnoreCase)
                        ? authorization.Substring(bearer.Length).Trim() : null;
                    if (!users.TryGetValue(userId, out var user) || token != user.Token)
                    {
                        throw new ApiError(401, "Unauthorized", "missing or wrong access token");
                    }
                    r.U = user;
                }
                return route.Run(r);
            }
            throw new ApiError(404, "NotFound", pathKnown ? $"{method} not allowed here" : "no such endpoint");
        }

        private static bool Match(string[] pattern, string[] parts, Dictionary<string, string> values)
        {
            if (pattern.Length != parts.Length) return false;
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i].StartsWith("{")) values[pattern[i].Trim('{', '}')] = parts[i];
                else if (pattern[i] != parts[i]) return false;
            }
            return true;
        }
    }
}
