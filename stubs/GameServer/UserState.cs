// Stand-in for the game's backend server (stubs/GameServer): the data files, one player's state kept in the
// JSON form the client parses, and the game rules applied to it (each currency/xp/model change is also an effect).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>An error answer: status 400/401/404 with {"code", "message"}.</summary>
    public class ApiError : Exception
    {
        public ApiError(int status, string code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }

        public int Status { get; }
        public string Code { get; }

        /// <summary>A RejectCause (NotAllowed, InvalidState, Locked, ItemNotFound, CantAfford); ItemNotFound is a 404.</summary>
        public static ApiError Reject(string cause, string message)
        {
            return new ApiError(cause == "ItemNotFound" ? 404 : 400, cause, message);
        }

        public static ApiError BadRequest(string message)
        {
            return new ApiError(400, "BadRequest", message);
        }
    }

    /// <summary>Lenient readers for JSON nodes (numbers may come as numbers or strings).</summary>
    public static class J
    {
        public static decimal Dec(JsonNode n)
        {
            if (n == null) return 0;
            switch (n.GetValueKind())
            {
                case JsonValueKind.Number:
                    return decimal.Parse(n.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    return decimal.TryParse(n.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
                case JsonValueKind.True:
                    return 1;
                default:
                    return 0;
            }
        }

        public static int Int(JsonNode n) => (int)Dec(n);
        public static long Long(JsonNode n) => (long)Dec(n);

        public static string Str(JsonNode n)
        {
            if (n == null) return null;
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        public static bool Bool(JsonNode n)
        {
            if (n == null) return false;
            var kind = n.GetValueKind();
            return kind == JsonValueKind.True || (kind == JsonValueKind.String && bool.TryParse(n.GetValue<string>(), out var b) && b);
        }

        public static JsonNode Get(JsonNode n, string key) => (n as JsonObject)?[key];
        public static JsonArray Arr(JsonNode n) => n as JsonArray ?? new JsonArray();
        public static List<JsonObject> Objs(JsonNode n) => Arr(n).OfType<JsonObject>().ToList();
        public static JsonObject Load(string path) => JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    /// <summary>The data files under Data/, read once per server.</summary>
    public class GameData
    {
        public GameData(string dir)
        {
            Dir = dir;
            NewUser = J.Load(Path.Combine(dir, "new-user.json"));
            Blueprints = J.Objs(J.Load(Path.Combine(dir, "blueprints.json"))["blueprints"]).ToDictionary(b => J.Str(b["id"]));
            Challenges = J.Load(Path.Combine(dir, "challenges.json"));
            GameModes = J.Load(Path.Combine(dir, "game-modes.json"));
            Features = J.Load(Path.Combine(dir, "features.json"));
            Products = J.Load(Path.Combine(dir, "products.json"));
            Levels = J.Objs(J.Load(Path.Combine(dir, "levels.json"))["levels"])
                .Select(l => (Level: J.Int(l["level"]), MaxXp: J.Int(l["maxXp"]))).OrderBy(l => l.Level).ToList();
        }

        public string Dir { get; }
        public JsonObject NewUser { get; }
        public Dictionary<string, JsonObject> Blueprints { get; }
        public JsonObject Challenges { get; }
        public JsonObject GameModes { get; }
        public JsonObject Features { get; }
        public JsonObject Products { get; }
        public List<(int Level, int MaxXp)> Levels { get; }

        /// <summary>Level for a total xp: the first level whose maxXp (total xp that ends it) is above it.</summary>
        public (int Level, int MaxXp) LevelFor(int xp)
        {
            foreach (var l in Levels)
            {
                if (xp < l.MaxXp) return l;
            }
            return Levels[Levels.Count - 1];
        }

        /// <summary>Data/presets/{id}.json, or null.</summary>
        public JsonObject Preset(string id)
        {
            if (string.IsNullOrEmpty(id) || !id.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-')) return null;
            var path = Path.Combine(Dir, "presets", id + ".json");
            return File.Exists(path) ? J.Load(path) : null;
        }
    }

    /// <summary>One player. S holds the client-visible parts (profile, wallet, inventory, map, base, stats,
    /// preferences, xp, campaignTag, legacyUser) in the JSON form the client's constructors read.</summary>
    public class User
    {
        private static readonly string[] Rarities = { "COMMON", "RARE", "EXCEPTIONAL", "PERSONAL" };
        private readonly GameData data;
        private readonly Random rng;
        private int blueprintSeq;
        private int challengeSeq;

        public User(GameData data, Random rng, string id, string token, long now)
        {
            this.data = data;
            this.rng = rng;
            Id = id;
            Token = token;
            Reset(now);
        }

        public string Id { get; }
        public string Token { get; }

        /// <summary>What outlives a restart of the server: the state, own models and devices.</summary>
        public JsonObject Save() => new JsonObject
        {
            ["id"] = Id, ["token"] = Token, ["state"] = S.DeepClone(), ["devices"] = Devices.DeepClone(),
            ["blueprints"] = new JsonObject(Blueprints.Select(b => KeyValuePair.Create(b.Key, (JsonNode)b.Value.DeepClone()))),
            ["blueprintSeq"] = blueprintSeq, ["challengeSeq"] = challengeSeq,
        };

        public static User Load(GameData data, Random rng, JsonObject saved)
        {
            var user = new User(data, rng, J.Str(saved["id"]), J.Str(saved["token"]), 0)
            {
                S = (JsonObject)saved["state"].DeepClone(),
                blueprintSeq = J.Int(saved["blueprintSeq"]),
                challengeSeq = J.Int(saved["challengeSeq"]),
            };
            foreach (var pair in (JsonObject)saved["blueprints"]) user.Blueprints[pair.Key] = (JsonObject)pair.Value.DeepClone();
            foreach (var device in (JsonArray)saved["devices"]) user.Devices.Add(device.DeepClone());
            return user;
        }

        public JsonObject S { get; private set; }
        public Dictionary<string, JsonObject> Blueprints { get; } = new Dictionary<string, JsonObject>();
        public JsonObject Challenge { get; private set; }
        public string AppliedPreset { get; private set; }
        public JsonArray Ratings { get; } = new JsonArray();
        public JsonArray Devices { get; } = new JsonArray();

        public void Reset(long now)
        {
            S = (JsonObject)data.NewUser.DeepClone();
            S["stats"]["creationDate"] = now;
            Blueprints.Clear();
            Challenge = null;
            AppliedPreset = null;
        }

        private static JsonObject Fx(JsonArray fx) => new JsonObject { ["effects"] = fx };
        private static JsonObject NotFound(string what, string id) => throw ApiError.Reject("ItemNotFound", $"no {what} '{id}'");

        // ---- whole state ----

        /// <summary>The player's state; the stages' thumbnailUrls, relative in the data, are made absolute under origin.</summary>
        public JsonObject State(long now, string origin)
        {
            RefreshLocks();
            var (level, maxXp) = data.LevelFor(Xp);
            var o = new JsonObject { ["serverTime"] = now };
            foreach (var key in new[] { "profile", "wallet", "inventory", "map", "base", "stats", "preferences" })
            {
                o[key] = S[key]?.DeepClone() ?? new JsonObject();
            }
            foreach (var stage in J.Objs(o["map"]["islands"]).SelectMany(StagesOf)) stage["thumbnailUrl"] = new Uri(new Uri(origin), J.Str(stage["thumbnailUrl"])).AbsoluteUri;
            o["xp"] = Xp;
            o["level"] = level;
            o["levelMaxXp"] = maxXp;
            o["campaignTag"] = J.Str(S["campaignTag"]) ?? "";
            o["legacyUser"] = J.Bool(S["legacyUser"]);
            o["challenge"] = NextChallenge().DeepClone();
            return o;
        }

        // ---- wallet, xp, stats ----

        private JsonObject Fund(string currency)
        {
            var funds = S["wallet"]["funds"].AsArray();
            var fund = J.Objs(funds).FirstOrDefault(f => J.Str(f["currency"]) == currency);
            if (fund == null) funds.Add(fund = new JsonObject { ["currency"] = currency, ["quantity"] = 0 });
            return fund;
        }

        public int Funds(string currency) => J.Int(Fund(currency)["quantity"]);

        private void ChangeFunds(string currency, int delta, JsonArray fx)
        {
            if (delta == 0) return;
            var fund = Fund(currency);
            fund["quantity"] = J.Int(fund["quantity"]) + delta;
            fx.Add(new JsonObject
            {
                ["type"] = (delta > 0 ? "Add" : "Remove") + (currency == "SC" ? "Soft" : "Hard") + "Currency",
                ["quantity"] = Math.Abs(delta)
            });
        }

        /// <summary>A cost {"sc": n} and/or {"hc": n}; CantAfford when short of either.</summary>
        private void Pay(JsonNode cost, JsonArray fx)
        {
            int sc = J.Int(J.Get(cost, "sc")), hc = J.Int(J.Get(cost, "hc"));
            if (Funds("SC") < sc || Funds("HC") < hc)
            {
                throw ApiError.Reject("CantAfford", $"costs {cost?.ToJsonString()}, wallet has sc {Funds("SC")} hc {Funds("HC")}");
            }
            ChangeFunds("SC", -sc, fx);
            ChangeFunds("HC", -hc, fx);
        }

        private void Give(JsonNode reward, JsonArray fx)
        {
            ChangeFunds("SC", J.Int(J.Get(reward, "sc")), fx);
            ChangeFunds("HC", J.Int(J.Get(reward, "hc")), fx);
        }

        public int Xp => J.Int(S["xp"]);
        public int Level => data.LevelFor(Xp).Level;

        private void AddXp(int xp, JsonArray fx)
        {
            if (xp <= 0) return;
            S["xp"] = Xp + xp;
            var (level, maxXp) = data.LevelFor(Xp);
            fx.Add(new JsonObject { ["type"] = "SetLevel", ["xp"] = Xp, ["level"] = level, ["levelMaxXp"] = maxXp });
            RefreshLocks();
        }

        /// <summary>As the client's LockService: no lock is open, a lock without conditions is shut, a "level"
        /// condition needs that level; other condition names are the client's to check, so they count as met.</summary>
        private bool LockMet(JsonNode lockNode)
        {
            if (!(lockNode is JsonObject o)) return true;
            var conditions = J.Objs(o["conditions"]);
            return conditions.Count > 0 && conditions.All(c => J.Str(c["name"]) != "level" || Level >= J.Int(c["level"]));
        }

        /// <summary>Lots whose required level is reached go from Locked to Idle, and so do spots whose lock is met (the
        /// client takes only an Idle spot as free, and learns of a change at its next state fetch).</summary>
        private void RefreshLocks()
        {
            foreach (var lot in Lots)
            {
                if (J.Str(lot["state"]) == "Locked" && Level >= J.Int(lot["requiredLevel"])) lot["state"] = "Idle";
            }
            foreach (var (_, _, spot) in Spots)
            {
                if (J.Str(spot["state"]["id"]) == "Locked" && LockMet(spot["state"]["lock"])) SetSpotIdle(spot);
            }
        }

        private JsonObject Stats => S["stats"].AsObject();

        private void Inc(string key, int delta = 1) => Stats[key] = Math.Max(0, J.Int(Stats[key]) + delta);

        public JsonObject SetFlag(string key)
        {
            Stats[key] = true;
            return new JsonObject();
        }

        /// <summary>Same as the client's PlayerStats: adding only when none is pending, removing not below 0.</summary>
        public JsonObject ChangePendingAds(int delta)
        {
            int count = J.Int(Stats["cumulativePendentAds"]);
            if (delta > 0 && count == 0) Stats["cumulativePendentAds"] = 1;
            if (delta < 0 && count > 0) Stats["cumulativePendentAds"] = count - 1;
            return new JsonObject();
        }

        public JsonObject AddFundsCheat(JsonObject body)
        {
            var fx = new JsonArray();
            foreach (var fund in J.Objs(body["funds"]))
            {
                var type = (J.Str(fund["type"]) ?? "").ToUpperInvariant();
                if (type != "SC" && type != "HC") throw ApiError.BadRequest($"unknown fund type '{type}'");
                ChangeFunds(type, J.Int(fund["quantity"]), fx);
            }
            return Fx(fx);
        }

        // ---- player ----

        public JsonObject SetPreference(JsonObject body)
        {
            var key = J.Str(body["key"]);
            if (string.IsNullOrEmpty(key)) throw ApiError.BadRequest("missing key");
            S["preferences"][key] = J.Str(body["value"]) ?? "";
            return new JsonObject();
        }

        public JsonObject SetProfile(JsonObject body)
        {
            var profile = S["profile"].AsObject();
            foreach (var key in new[] { "name", "gender", "avatar" })
            {
                if (body[key] != null) profile[key] = J.Str(body[key]);
            }
            if (body["age"] != null) profile["age"] = J.Int(body["age"]);
            return new JsonObject();
        }

        public JsonObject AddDevice(JsonObject body)
        {
            var deviceId = J.Str(body["deviceId"]);
            if (string.IsNullOrEmpty(deviceId)) throw ApiError.BadRequest("missing deviceId");
            foreach (var old in J.Objs(Devices).Where(d => J.Str(d["deviceId"]) == deviceId)) Devices.Remove(old);
            Devices.Add(new JsonObject { ["deviceId"] = deviceId, ["token"] = J.Str(body["token"]) });
            return new JsonObject();
        }

        public JsonObject PresetStatus(string id)
        {
            var status = data.Preset(id) == null ? "ERROR" : AppliedPreset == id ? "SUCCESS" : "NOT_APPLIED";
            return new JsonObject { ["status"] = status };
        }

        /// <summary>A preset is a recipe applied to a fresh user: {"xp": n, "completeStages": n, "funds": [...]}.</summary>
        public void ApplyPreset(string id, long now)
        {
            var preset = data.Preset(id);
            if (preset == null) NotFound("preset", id);
            Reset(now);
            var fx = new JsonArray();
            AddXp(J.Int(preset["xp"]), fx);
            CompleteNextStages(J.Int(preset["completeStages"]));
            if (preset["funds"] != null) AddFundsCheat(new JsonObject { ["funds"] = preset["funds"].DeepClone() });
            foreach (var preference in preset["preferences"]?.AsObject() ?? new JsonObject()) S["preferences"][preference.Key] = preference.Value?.DeepClone();
            AppliedPreset = id;
        }

        // ---- inventory ----

        private JsonArray InventoryList(string key)
        {
            var inventory = S["inventory"].AsObject();
            if (!(inventory[key] is JsonArray list)) inventory[key] = list = new JsonArray();
            return list;
        }

        private JsonArray Models => InventoryList("models");
        private JsonArray PersonalModels => InventoryList("personalModels");

        private const int ModelsPageSize = 20;

        /// <summary>A page of the player's own models; the token is where the next page starts.</summary>
        public JsonObject PersonalModelsPage(string token)
        {
            int.TryParse(token, out var start);
            var page = PersonalModels.Skip(start).Take(ModelsPageSize).Select(m => new JsonObject
            {
                ["blueprintId"] = m["blueprintId"]?.DeepClone(),
                ["blueprintVersion"] = m["blueprintVersion"]?.DeepClone(),
                ["displayName"] = m["displayName"]?.DeepClone(),
                ["available"] = m["available"]?.DeepClone()
            }).ToArray();
            var next = start + page.Length;
            var last = next >= PersonalModels.Count;
            return new JsonObject { ["models"] = new JsonArray(page), ["nextToken"] = last ? null : next.ToString(), ["isLast"] = last };
        }
        private JsonObject HypercubeItem(string id) => J.Objs(Models).FirstOrDefault(m => J.Str(m["id"]) == id);
        private JsonObject PersonalItem(string id) => J.Objs(PersonalModels).FirstOrDefault(m => J.Str(m["id"]) == id);

        /// <summary>As the client's TakePersonalItem: the model is no longer available and the count goes down.</summary>
        private void TakePersonal(JsonObject item)
        {
            item["available"] = false;
            item["quantity"] = 0;
            Inc("personalModelsCount", -1);
        }

        /// <summary>Hypercube models are keyed by their blueprint id (the client rebuilds them that way).</summary>
        private void AddModel(string blueprintId, string displayName, int version, string rarity, JsonArray fx)
        {
            var item = HypercubeItem(blueprintId);
            if (item == null)
            {
                Models.Add(item = new JsonObject
                {
                    ["id"] = blueprintId, ["displayName"] = displayName, ["blueprintId"] = blueprintId,
                    ["blueprintVersion"] = version, ["rarity"] = rarity, ["quantity"] = 0
                });
            }
            item["quantity"] = J.Int(item["quantity"]) + 1;
            fx.Add(new JsonObject
            {
                ["type"] = "AddModel",
                ["model"] = new JsonObject
                {
                    ["id"] = blueprintId, ["displayName"] = displayName, ["blueprintId"] = blueprintId,
                    ["blueprintVersion"] = version, ["rarity"] = J.Str(item["rarity"]), ["quantity"] = 1
                }
            });
        }

        public JsonObject Sell(string modelId)
        {
            var fx = new JsonArray();
            string rarity;
            var item = HypercubeItem(modelId);
            if (item != null)
            {
                if (J.Int(item["quantity"]) < 1) throw ApiError.Reject("ItemNotFound", $"no '{modelId}' left to sell");
                item["quantity"] = J.Int(item["quantity"]) - 1;
                rarity = J.Str(item["rarity"]);
            }
            else
            {
                var personal = PersonalItem(modelId);
                if (personal == null || !J.Bool(personal["available"])) NotFound("model", modelId);
                TakePersonal(personal);
                rarity = "PERSONAL";
            }
            Inc("soldModelsCount");
            Give(J.Get(S["inventory"]["rewards"], rarity), fx);
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        // ---- shop ----

        /// <summary>A bought product: the gem store's price is paid here in gems; an app store's purchase is delivered only when paid.</summary>
        public JsonObject ClaimPurchase(JsonObject body, bool appStorePaid)
        {
            var product = J.Objs(data.Products["products"]).FirstOrDefault(p => J.Str(p["id"]) == J.Str(body["productId"]));
            if (product == null) NotFound("product", J.Str(body["productId"]));
            bool gemStore = J.Str(product["market"]) == "IN_GAME_STORE";
            if (!gemStore && !appStorePaid) throw ApiError.Reject("NotAllowed", "receipt not verified");
            var fx = new JsonArray();
            if (gemStore) Pay(new JsonObject { ["hc"] = J.Int(product["cost"]["value"]) }, fx);
            Give(product["reward"], fx);
            Inc("purchasesCount");
            return Fx(fx);
        }

        // ---- personal blueprints ----

        public JsonObject GetBlueprint(string id)
        {
            return Blueprints.TryGetValue(id, out var bp) ? (JsonObject)bp.DeepClone() : NotFound("blueprint", id);
        }

        public JsonObject GetBlueprints(IEnumerable<string> ids)
        {
            var list = new JsonArray();
            foreach (var id in ids)
            {
                if (Blueprints.TryGetValue(id, out var bp)) list.Add(bp.DeepClone());
            }
            return new JsonObject { ["blueprints"] = list };
        }

        public JsonObject CreateBlueprint(JsonObject body)
        {
            var id = $"{Id}-bp{++blueprintSeq}";
            var bp = (JsonObject)body.DeepClone();
            var name = J.Str(bp["displayName"]);
            if (string.IsNullOrEmpty(name)) name = $"Model {blueprintSeq}";
            bp["id"] = id;
            bp["displayName"] = name;
            bp["version"] = 1;
            Blueprints[id] = bp;
            PersonalModels.Add(new JsonObject
            {
                ["id"] = id, ["displayName"] = name, ["blueprintId"] = id, ["blueprintVersion"] = 1,
                ["rarity"] = "PERSONAL", ["available"] = true, ["quantity"] = 1
            });
            Inc("personalModelsCount");
            return new JsonObject { ["id"] = id };
        }

        public JsonObject UpdateBlueprint(string id, JsonObject body)
        {
            if (!Blueprints.TryGetValue(id, out var old)) NotFound("blueprint", id);
            int version = J.Int(old["version"]) + 1;
            var bp = (JsonObject)body.DeepClone();
            bp["id"] = id;
            bp["version"] = version;
            if (string.IsNullOrEmpty(J.Str(bp["displayName"]))) bp["displayName"] = J.Str(old["displayName"]);
            Blueprints[id] = bp;
            PersonalItem(id)?.Set("blueprintVersion", version);
            foreach (var model in PlacedModels(id)) model["blueprintVersion"] = version;
            return new JsonObject { ["version"] = version };
        }

        public JsonObject RenameBlueprint(string id, JsonObject body)
        {
            if (!Blueprints.TryGetValue(id, out var bp)) NotFound("blueprint", id);
            var name = J.Str(body["name"]);
            if (string.IsNullOrEmpty(name)) throw ApiError.BadRequest("missing name");
            bp["displayName"] = name;
            PersonalItem(id)?.Set("displayName", name);
            foreach (var model in PlacedModels(id)) model["displayName"] = name;
            return new JsonObject { ["version"] = J.Int(bp["version"]) };
        }

        public JsonObject DeleteBlueprint(string id)
        {
            if (!Blueprints.Remove(id)) NotFound("blueprint", id);
            var item = PersonalItem(id);
            if (item != null) PersonalModels.Remove(item);
            if (J.Bool(item?["available"])) Inc("personalModelsCount", -1);
            foreach (var (_, _, spot) in Spots.Where(s => J.Str(J.Get(s.spot["state"]["model"], "blueprintId")) == id).ToList())
            {
                SetSpotIdle(spot);
            }
            return new JsonObject();
        }

        public JsonObject Rate(string id, JsonObject body)
        {
            var valuation = J.Str(body["valuation"]);
            if (valuation != "Like" && valuation != "Dislike" && valuation != "Skip") throw ApiError.BadRequest($"bad valuation '{valuation}'");
            Ratings.Add(new JsonObject { ["blueprintId"] = id, ["valuation"] = valuation });
            return new JsonObject();
        }

        // ---- challenges ----

        public JsonObject NextChallenge() => Challenge ??= RandomChallenge(null);

        private JsonObject RandomChallenge(string avoidBlueprintId)
        {
            var pool = J.Objs(data.Challenges["pool"]).Where(p => data.Blueprints.ContainsKey(J.Str(p["blueprintId"]) ?? "")).ToList();
            if (pool.Count == 0) return null;
            var choices = pool.Where(p => J.Str(p["blueprintId"]) != avoidBlueprintId).ToList();
            if (choices.Count == 0) choices = pool;
            var pick = choices[rng.Next(choices.Count)];
            return BuildChallenge(data.Blueprints[J.Str(pick["blueprintId"])], J.Str(pick["rarity"]) ?? "COMMON",
                J.Int(Stats["playedRandomCount"]) == 0);
        }

        /// <summary>A challenge in the form RandomChallengeDefinition reads, plus its prize: a TIME_TRIAL rule
        /// (baseSeconds + secondsPerVoxel * voxels, with the data's extension), the data's extra rules, and the
        /// rarity's reward and xp.</summary>
        private JsonObject BuildChallenge(JsonObject bp, string rarity, bool firstTime)
        {
            var config = data.Challenges;
            var timeLimit = config["timeLimit"];
            int seconds = J.Int(J.Get(timeLimit, "baseSeconds")) + J.Int(J.Get(timeLimit, "secondsPerVoxel")) * J.Arr(bp["voxels"]).Count;
            var properties = new JsonObject { ["seconds"] = seconds };
            if (J.Get(timeLimit, "extension") != null) properties["extension"] = timeLimit["extension"].DeepClone();
            var rules = new JsonArray { new JsonObject { ["id"] = "TIME_TRIAL", ["properties"] = properties } };
            foreach (var rule in J.Arr(config["extraRules"])) rules.Add(rule?.DeepClone());
            var prize = J.Get(config["rewards"], rarity);
            return new JsonObject
            {
                ["id"] = $"challenge-{++challengeSeq}",
                ["displayName"] = J.Str(bp["displayName"]),
                ["blueprintId"] = J.Str(bp["id"]),
                ["blueprintVersion"] = J.Int(bp["version"]),
                ["rarity"] = rarity,
                ["firstTime"] = firstTime,
                ["reward"] = new JsonObject { ["sc"] = J.Int(J.Get(prize, "sc")) },
                ["xp"] = J.Int(J.Get(prize, "xp")),
                ["rules"] = rules
            };
        }

        public JsonObject CompleteChallenge(JsonObject body)
        {
            var challenge = NextChallenge();
            if (challenge == null) throw ApiError.Reject("InvalidState", "no challenge");
            bool success = J.Bool(body["success"]), quit = J.Bool(body["quit"]);
            Inc("playedRandomCount");
            Inc(quit ? "quitRandomCount" : success ? "wonRandomCount" : "lostRandomCount");
            var fx = new JsonArray();
            if (success && !quit)
            {
                var blueprintId = J.Str(challenge["blueprintId"]);
                AddModel(blueprintId, J.Str(challenge["displayName"]), J.Int(challenge["blueprintVersion"]), J.Str(challenge["rarity"]), fx);
                Give(challenge["reward"], fx);
                AddXp(J.Int(challenge["xp"]), fx);
                Challenge = RandomChallenge(blueprintId);
            }
            return Fx(fx);
        }

        public JsonObject ExtendChallengeTime()
        {
            var extension = J.Objs(NextChallenge()?["rules"])
                .Where(r => J.Str(r["id"]) == "TIME_TRIAL")
                .Select(r => J.Get(r["properties"], "extension"))
                .FirstOrDefault(e => e != null);
            if (extension == null) throw ApiError.Reject("NotAllowed", "the challenge has no time extension");
            var fx = new JsonArray();
            Pay(extension["cost"], fx);
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        public JsonObject CustomChallenge(string modelId)
        {
            if (Blueprints.TryGetValue(modelId, out var personal)) return BuildChallenge(personal, "PERSONAL", false);
            if (!data.Blueprints.TryGetValue(modelId, out var bp)) NotFound("model", modelId);
            var rarity = J.Str(J.Objs(data.Challenges["pool"]).FirstOrDefault(p => J.Str(p["blueprintId"]) == modelId)?["rarity"])
                         ?? J.Str(HypercubeItem(modelId)?["rarity"]) ?? "COMMON";
            return BuildChallenge(bp, rarity, false);
        }

        // ---- story map ----

        private List<JsonObject> Islands => J.Objs(S["map"]["islands"]);
        private static List<JsonObject> StagesOf(JsonObject island) => J.Objs(island["stages"]);

        private bool IslandLocked(JsonObject island)
        {
            return J.Str(island["state"]["id"]) == "Locked" && !LockMet(island["state"]["lock"]);
        }

        private (int Island, int Stage) FindStage(string id)
        {
            var islands = Islands;
            for (int i = 0; i < islands.Count; i++)
            {
                int s = StagesOf(islands[i]).FindIndex(st => J.Str(st["id"]) == id);
                if (s >= 0) return (i, s);
            }
            NotFound("stage", id);
            return default;
        }

        public JsonObject ActivateStage(string id)
        {
            var (i, s) = FindStage(id);
            var island = Islands[i];
            var stage = StagesOf(island)[s];
            var state = J.Str(stage["state"]);
            if (state == "Locked" || IslandLocked(island)) throw ApiError.Reject("Locked", $"stage '{id}' is locked");
            if (state != "Deactivated") throw ApiError.Reject("InvalidState", $"stage '{id}' is {state}");
            var fx = new JsonArray();
            Pay(stage["cost"], fx);
            stage["state"] = "Activated";
            island["state"]["id"] = "Activated";
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        public JsonObject CompleteStage(string id, JsonObject body)
        {
            var (i, s) = FindStage(id);
            var island = Islands[i];
            var state = J.Str(StagesOf(island)[s]["state"]);
            if (state == "Locked" || IslandLocked(island)) throw ApiError.Reject("Locked", $"stage '{id}' is locked");
            if (state == "Deactivated") throw ApiError.Reject("InvalidState", $"stage '{id}' is not bought");
            var stats = new JsonObject();
            foreach (var key in new[] { "seconds", "glitches", "missed", "totalVoxels", "maxStreak", "builtCount" })
            {
                stats[key] = J.Int(body[key]);
            }
            var fx = new JsonArray();
            Complete(i, s, Math.Clamp(J.Int(body["grade"]), 0, 3), stats, fx);
            return Fx(fx);
        }

        /// <summary>Cheat: completes (grade 3, no stats) the next n stages not yet completed, in map order.</summary>
        public JsonObject CompleteNextStages(int count)
        {
            var fx = new JsonArray();
            for (int n = 0; n < count; n++)
            {
                var islands = Islands;
                int i = islands.FindIndex(isl => StagesOf(isl).Any(st => J.Str(st["state"]) != "Completed"));
                if (i < 0) break;
                int s = StagesOf(islands[i]).FindIndex(st => J.Str(st["state"]) != "Completed");
                Complete(i, s, 3, new JsonObject(), fx);
            }
            return Fx(fx);
        }

        /// <summary>Marks the stage Completed keeping the best grade (and the stats of the best run), makes the
        /// next stage of the island, or the next island's first stage, Deactivated (buyable), and gives the
        /// stage's "reward" coins and "xp".</summary>
        private void Complete(int i, int s, int grade, JsonObject stats, JsonArray fx)
        {
            var islands = Islands;
            var island = islands[i];
            var stages = StagesOf(island);
            var stage = stages[s];
            int oldGrade = J.Int(stage["grade"]);
            var oldStats = stage["stats"] as JsonObject;
            bool better = J.Str(stage["state"]) != "Completed" || oldStats == null || oldStats.Count == 0 || grade > oldGrade
                          || (grade == oldGrade && J.Int(stats["seconds"]) < J.Int(oldStats["seconds"]));
            stage["state"] = "Completed";
            stage["grade"] = Math.Max(grade, oldGrade);
            if (better && stats.Count > 0) stage["stats"] = stats;
            island["state"]["id"] = "Activated";
            if (s + 1 < stages.Count)
            {
                var next = stages[s + 1];
                if (J.Str(next["state"]) == "Locked") next["state"] = "Deactivated";
            }
            else if (i + 1 < islands.Count)
            {
                var first = StagesOf(islands[i + 1]).FirstOrDefault();
                if (first != null && J.Str(first["state"]) == "Locked") first["state"] = "Deactivated";
            }
            Give(stage["reward"], fx);
            AddXp(J.Int(stage["xp"]), fx);
        }

        public JsonObject StageStats(string id)
        {
            var (i, s) = FindStage(id);
            return (StagesOf(Islands[i])[s]["stats"] as JsonObject)?.DeepClone().AsObject() ?? new JsonObject();
        }

        // ---- base ----

        private List<JsonObject> Lots => J.Objs(S["base"]["lots"]);

        private IEnumerable<(JsonObject lot, JsonObject patch)> Patches =>
            from lot in Lots from patch in J.Objs(lot["patches"]) select (lot, patch);

        private IEnumerable<(JsonObject lot, JsonObject patch, JsonObject spot)> Spots =>
            from lp in Patches from spot in J.Objs(lp.patch["spots"]) select (lp.lot, lp.patch, spot);

        private (JsonObject lot, JsonObject patch, JsonObject spot) FindSpot(string id)
        {
            var found = Spots.FirstOrDefault(x => J.Str(x.spot["id"]) == id);
            if (found.spot == null) NotFound("spot", id);
            return found;
        }

        private IEnumerable<JsonObject> PlacedModels(string blueprintId)
        {
            return Spots.Select(x => J.Get(x.spot["state"], "model") as JsonObject)
                .Where(m => m != null && J.Str(m["blueprintId"]) == blueprintId && J.Str(m["type"]) == "PERSONAL")
                .ToList();
        }

        public JsonObject ActivateLot(string id)
        {
            var lot = Lots.FirstOrDefault(l => J.Str(l["id"]) == id) ?? NotFound("lot", id);
            RefreshLocks();
            var state = J.Str(lot["state"]);
            if (state == "Active") throw ApiError.Reject("InvalidState", $"lot '{id}' is already active");
            if (state == "Locked" || Level < J.Int(lot["requiredLevel"]))
            {
                throw ApiError.Reject("Locked", $"lot '{id}' needs level {J.Int(lot["requiredLevel"])}");
            }
            lot["state"] = "Active";
            return Fx(new JsonArray());
        }

        public JsonObject ActivatePatch(string id)
        {
            var (lot, patch) = Patches.FirstOrDefault(x => J.Str(x.patch["id"]) == id);
            if (patch == null) NotFound("patch", id);
            var state = J.Str(patch["state"]);
            if (state == "Active") throw ApiError.Reject("InvalidState", $"patch '{id}' is already active");
            if (state == "Locked" || Level < J.Int(lot["requiredLevel"])) throw ApiError.Reject("Locked", $"patch '{id}' is locked");
            var fx = new JsonArray();
            Pay(patch["cost"], fx);
            patch["state"] = "Active";
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        /// <summary>The spot's reward and duration for a rarity; the first collect uses tutorialTime when set.</summary>
        private static JsonObject Performance(JsonObject spot, string rarity)
        {
            var performance = J.Get(spot["performances"], rarity)?.DeepClone() as JsonObject ?? new JsonObject { ["duration"] = 0 };
            if (J.Int(spot["collects"]) < 1 && spot["tutorialTime"] != null) performance["duration"] = J.Int(spot["tutorialTime"]);
            return performance;
        }

        private static bool IsReady(JsonObject spot, long now)
        {
            var state = spot["state"];
            return J.Str(state["id"]) == "Productive"
                   && now >= J.Long(state["startedTime"]) + (long)(J.Dec(J.Get(state["performance"], "duration")) * 1000);
        }

        private static void SetSpotIdle(JsonObject spot)
        {
            spot["state"] = new JsonObject { ["id"] = "Idle", ["lock"] = spot["state"]["lock"]?.DeepClone() };
        }

        /// <summary>Puts a spot's model back: a hypercube (or base) model into its inventory entry, a personal one
        /// becomes available again.</summary>
        private void ReturnModel(JsonNode model)
        {
            var blueprintId = J.Str(model["blueprintId"]);
            if (J.Str(model["type"]) == "PERSONAL")
            {
                var personal = PersonalItem(blueprintId);
                if (personal == null) return;
                personal["available"] = true;
                personal["quantity"] = 1;
                Inc("personalModelsCount");
                return;
            }
            var item = HypercubeItem(blueprintId);
            if (item == null)
            {
                Models.Add(item = new JsonObject
                {
                    ["id"] = blueprintId, ["displayName"] = J.Str(model["displayName"]), ["blueprintId"] = blueprintId,
                    ["blueprintVersion"] = J.Int(model["blueprintVersion"]), ["rarity"] = J.Str(model["rarity"]), ["quantity"] = 0
                });
            }
            item["quantity"] = J.Int(item["quantity"]) + 1;
        }

        public JsonObject StartSpot(string id, string type, string modelId, long now)
        {
            var (_, _, spot) = FindSpot(id);
            var state = spot["state"].AsObject();
            if (J.Str(state["id"]) == "Locked" && !LockMet(state["lock"])) throw ApiError.Reject("Locked", $"spot '{id}' is locked");
            type = (type ?? "").ToUpperInvariant();
            if (type != "HYPERCUBE" && type != "PERSONAL" && type != "BASE") throw ApiError.BadRequest($"unknown model type '{type}'");
            var item = type == "PERSONAL" ? PersonalItem(modelId) : HypercubeItem(modelId);
            bool available = type == "PERSONAL" ? item != null && J.Bool(item["available"]) : J.Int(item?["quantity"]) >= 1;
            if (!available) NotFound("model in the inventory", modelId);
            if (J.Str(state["id"]) == "Productive") ReturnModel(state["model"]);
            if (type == "PERSONAL")
            {
                TakePersonal(item);
            }
            else
            {
                item["quantity"] = J.Int(item["quantity"]) - 1;
            }
            var rarity = type == "PERSONAL" ? "PERSONAL" : J.Str(item["rarity"]) ?? "COMMON";
            spot["state"] = new JsonObject
            {
                ["id"] = "Productive",
                ["lock"] = state["lock"]?.DeepClone(),
                ["model"] = new JsonObject
                {
                    ["displayName"] = J.Str(item["displayName"]), ["blueprintId"] = J.Str(item["blueprintId"]),
                    ["blueprintVersion"] = J.Int(item["blueprintVersion"]), ["rarity"] = rarity, ["type"] = type
                },
                ["startedTime"] = now,
                ["performance"] = Performance(spot, rarity)
            };
            return Fx(new JsonArray());
        }

        public JsonObject StopSpot(string id)
        {
            var (_, _, spot) = FindSpot(id);
            if (J.Str(spot["state"]["id"]) != "Productive") throw ApiError.Reject("InvalidState", $"spot '{id}' has no model");
            ReturnModel(spot["state"]["model"]);
            SetSpotIdle(spot);
            return Fx(new JsonArray());
        }

        private void Collect(JsonObject spot, long now, JsonArray fx)
        {
            var state = spot["state"];
            Give(state["performance"], fx);
            spot["collects"] = J.Int(spot["collects"]) + 1;
            state["startedTime"] = now;
            state["performance"] = Performance(spot, J.Str(state["model"]["rarity"]));
        }

        public JsonObject CollectSpot(string id, long now)
        {
            var (_, _, spot) = FindSpot(id);
            if (!IsReady(spot, now)) throw ApiError.Reject("InvalidState", $"spot '{id}' is not ready");
            var fx = new JsonArray();
            Collect(spot, now, fx);
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        public JsonObject CollectAllSpots(long now)
        {
            var ready = Spots.Select(x => x.spot).Where(spot => IsReady(spot, now)).ToList();
            if (ready.Count == 0) throw ApiError.Reject("InvalidState", "no spot is ready");
            var fx = new JsonArray();
            foreach (var spot in ready) Collect(spot, now, fx);
            return Fx(new JsonArray()); // the client pays or rewards this itself (its command's PreProcess)
        }

        /// <summary>Moves every productive spot's start back by the time skipper's accelerationTime (minutes).</summary>
        public JsonObject AccelerateSpots(long now)
        {
            var skipper = S["base"]["timeSkipper"];
            if (!J.Bool(J.Get(skipper, "enabled"))) throw ApiError.Reject("NotAllowed", "the time skipper is disabled");
            var productive = Spots.Select(x => x.spot).Where(spot => J.Str(spot["state"]["id"]) == "Productive").ToList();
            if (!productive.Any(spot => !IsReady(spot, now))) throw ApiError.Reject("InvalidState", "no spot is producing");
            long shift = (long)(J.Dec(skipper["accelerationTime"]) * 60000);
            foreach (var spot in productive) spot["state"]["startedTime"] = J.Long(spot["state"]["startedTime"]) - shift;
            return Fx(new JsonArray());
        }
    }

    internal static class JsonObjectExtensions
    {
        public static void Set(this JsonObject o, string key, JsonNode value) => o[key] = value;
    }
}
