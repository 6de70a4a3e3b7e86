// Stand-in for the contractor API that DataLib's ApiService calls; the real server cannot be had
// here. Every path is a POST of form fields under /api/contractor/ and answers
// {"error": bool, "status": "success" or a reason, "data": ...}. The state loads from seed.json
// and lives in memory; what a real server would send elsewhere is printed on the console.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Jalnorio.Server
{
    public static class ApiServer
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";
        const int StatePaid = 3, StateCompleted = 4, StateBeforeReturn = 6;
        static readonly string[] HiddenOrderFields = { "state", "pin", "price", "productPrices", "photos" };
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static WebApplication Build(string[] args, string seedPath = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var state = new ServerState(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(state);
            var app = builder.Build();

            Open(app, "account/login", form =>
            {
                var courier = state.Couriers.FirstOrDefault(c => (string)c["email"] == form["email"] && (string)c["password"] == form["password"]);
                if (courier == null) return Fail("Špatný e-mail nebo heslo");
                var key = new ApiKeyEntry((int)courier["id"], Guid.NewGuid().ToString("N"), DateTime.Now);
                lock (state) state.Keys[key.Key] = key;
                return Reply(new JsonObject
                {
                    ["accountId"] = key.AccountId,
                    ["apikey"] = key.Key,
                    ["expire"] = key.Expire.ToString(DateFormat),
                    ["created"] = key.Created.ToString(DateFormat),
                });
            });
            Open(app, "account/register", form =>
            {
                string email = form["email"], password = form["password"];
                string reason = string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) ? "Vyplňte e-mail a heslo"
                    : !email.Contains('@') ? "Neplatný e-mail"
                    : state.Couriers.Any(c => string.Equals((string)c["email"], email, StringComparison.OrdinalIgnoreCase)) ? "E-mail je již registrován"
                    : null;
                if (reason != null) return Fail(reason, new JsonObject { ["Error"] = reason });
                state.Couriers.Add(new JsonObject
                {
                    ["id"] = state.Couriers.Max(c => (int)c["id"]) + 1,
                    ["email"] = email,
                    ["password"] = password,
                    ["fullname"] = "",
                    ["bankNumber"] = null,
                    ["transactions"] = new JsonArray(),
                });
                return Reply(new JsonObject { ["Error"] = null });
            });

            Keyed(app, "account/iskeyvalid", (form, courier) => Reply(true), false);
            Keyed(app, "account/getprofile", (form, courier) => Reply(new JsonObject
            {
                ["id"] = courier["id"].DeepClone(),
                ["email"] = courier["email"].DeepClone(),
                ["fullname"] = courier["fullname"]?.DeepClone(),
                ["bankNumber"] = courier["bankNumber"]?.DeepClone(),
            }));
            Keyed(app, "account/gettransactions", (form, courier) =>
            {
                var transactions = courier["transactions"].AsArray();
                return Reply(new JsonObject
                {
                    ["transactions"] = transactions.DeepClone(),
                    ["total"] = transactions.Sum(t => (double)t["value"]),
                });
            });
            Keyed(app, "account/addsupportmessage", (form, courier) =>
            {
                if (string.IsNullOrWhiteSpace(form["text"])) return Fail("Vyplňte text zprávy", false);
                var files = KeepFiles(form);
                state.SupportMessages.Add(new SupportMessage((int)courier["id"], form["text"], files));
                Console.WriteLine($"support: {courier["email"]}: {form["text"]} ({files.Count} files)");
                return Reply(true);
            });

            Keyed(app, "requests/list", (form, courier) => Orders(state.Orders.Where(IsOpen)));
            Keyed(app, "requests/listindistance", (form, courier) =>
            {
                double lat = Number(form["lat"]), lon = Number(form["lon"]), distance = Number(form["distance"]);
                return Orders(state.Orders.Where(o => IsOpen(o) && DistanceMeters(lat, lon, (string)o["gps"]) <= distance));
            });
            Keyed(app, "requests/gettaken", (form, courier) =>
                Orders(OrdersOf(state, courier).Where(o => (int)o["state"] == StatePaid || (int)o["state"] == StateBeforeReturn)));
            Keyed(app, "requests/getcompleted", (form, courier) =>
                Orders(OrdersOf(state, courier).Where(o => (int)o["state"] == StateCompleted)));
            Keyed(app, "requests/take", (form, courier) =>
            {
                var order = state.Orders.FirstOrDefault(o => (string)form["requestId"] == o["id"].ToString());
                if (order == null || !IsOpen(order)) return Reply(false);
                order["contractorid"] = courier["id"].DeepClone();
                return Reply(true);
            });
            Keyed(app, "requests/getstate", (form, courier) =>
                Owned(state, courier, form, order => Reply(order["state"].DeepClone())));
            Keyed(app, "requests/setstate", (form, courier) => Owned(state, courier, form, order =>
            {
                order["state"] = int.Parse(form["state"], CultureInfo.InvariantCulture);
                return Reply(true);
            }));
            Keyed(app, "requests/getcoupons", (form, courier) =>
            {
                var ids = ((string)form["ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                return Reply(new JsonArray(state.Coupons.Where(c => ids.Length == 0 || ids.Contains(c["Id"].ToString())).Select(c => c.DeepClone()).ToArray()));
            });
            Keyed(app, "requests/getsmstmpl", (form, courier) => Reply(state.SmsTemplates.DeepClone()));
            Keyed(app, "requests/notifycustomer", (form, courier) => Owned(state, courier, form, order =>
            {
                var template = state.SmsTemplates.FirstOrDefault(t => t["Id"].ToString() == form["sms"]);
                if (template == null) return Fail("Šablona SMS nenalezena", false);
                Console.WriteLine($"sms: to {order["customername"]} (order {order["id"]}): {template["Text"]}");
                return Reply(true);
            }));
            Keyed(app, "requests/complete", (form, courier) => Owned(state, courier, form, order =>
            {
                if ((int)order["state"] != StateBeforeReturn) return Fail("Nákup není připraven k předání", false);
                if ((string)order["pin"] != form["pin"]) return Fail("Špatný PIN", false);
                if (!TryNumber(form["price"], out double price)) return Fail("Neplatná cena", false);
                order["state"] = StateCompleted;
                order["price"] = price;
                order["productPrices"] = (string)form["productPrices"];
                var transactions = courier["transactions"].AsArray();
                transactions.Add(new JsonObject
                {
                    ["id"] = state.Couriers.SelectMany(c => c["transactions"].AsArray()).Select(t => (int)t["id"]).DefaultIfEmpty(0).Max() + 1,
                    ["value"] = order["fee"].DeepClone(),
                    ["note"] = $"Odměna za nákup {order["id"]}",
                    ["date"] = DateTime.Now.ToString(DateFormat),
                });
                return Reply(true);
            }));
            Keyed(app, "requests/uploadphotos", (form, courier) => Owned(state, courier, form, order =>
            {
                if (form.Files.Count == 0) return Fail("Chybí fotografie", false);
                var files = KeepFiles(form);
                state.Photos.AddRange(files.Select(f => f with { OrderId = (int)order["id"] }));
                Console.WriteLine($"photos: order {order["id"]}: {files.Count} files");
                return Reply(true);
            }));
            return app;
        }

        static void Open(WebApplication app, string path, Func<IFormCollection, IResult> handler)
        {
            app.MapPost("/api/contractor/" + path, async (HttpRequest request, ServerState state) =>
            {
                var form = await request.ReadFormAsync();
                lock (state) return handler(form);
            });
        }

        /// <summary>A call that needs a known, unexpired apikey; an unknown one answers failData.</summary>
        static void Keyed(WebApplication app, string path, Func<IFormCollection, JsonObject, IResult> handler, JsonNode failData = null)
        {
            app.MapPost("/api/contractor/" + path, async (HttpRequest request, ServerState state) =>
            {
                var form = await request.ReadFormAsync();
                lock (state)
                {
                    if (!state.Keys.TryGetValue((string)form["apikey"] ?? "", out var key) || key.Expire < DateTime.Now)
                        return Fail("Neplatný klíč", failData?.DeepClone());
                    return handler(form, state.Couriers.First(c => (int)c["id"] == key.AccountId));
                }
            });
        }

        /// <summary>Runs the handler on the courier's order named by the id field.</summary>
        static IResult Owned(ServerState state, JsonObject courier, IFormCollection form, Func<JsonObject, IResult> handler)
        {
            var order = OrdersOf(state, courier).FirstOrDefault(o => o["id"].ToString() == form["id"]);
            return order == null ? Fail("Nákup nenalezen", false) : handler(order);
        }

        static IEnumerable<JsonObject> OrdersOf(ServerState state, JsonObject courier) =>
            state.Orders.Where(o => o["contractorid"]?.ToString() == courier["id"].ToString());

        static bool IsOpen(JsonObject order) => (int)order["state"] == StatePaid && order["contractorid"] == null;

        static IResult Orders(IEnumerable<JsonObject> orders)
        {
            var list = new JsonArray();
            foreach (var order in orders)
            {
                var copy = order.DeepClone().AsObject();
                foreach (var field in HiddenOrderFields) copy.Remove(field);
                list.Add(copy);
            }
            return Reply(list);
        }

        static List<KeptFile> KeepFiles(IFormCollection form) => form.Files.Select(f =>
        {
            using var memory = new MemoryStream();
            f.CopyTo(memory);
            return new KeptFile(0, f.FileName, memory.ToArray());
        }).ToList();

        static IResult Reply(JsonNode data) => Answer(false, "success", data);

        static IResult Fail(string reason, JsonNode data = null) => Answer(true, reason, data);

        static IResult Answer(bool error, string status, JsonNode data) => Results.Text(
            new JsonObject { ["error"] = error, ["status"] = status, ["data"] = data }.ToJsonString(Json), "application/json");

        /// <summary>Numbers are read with a decimal point, as the real server reads them.</summary>
        static bool TryNumber(string text, out double value) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        static double Number(string text) => TryNumber(text, out double value) ? value : double.NaN;

        /// <summary>Great-circle distance in metres from lat, lon to a "lat,lon" point.</summary>
        static double DistanceMeters(double lat, double lon, string gps)
        {
            var parts = gps.Split(',');
            double lat2 = Number(parts[0].Trim()), lon2 = Number(parts[1].Trim());
            double rad = Math.PI / 180, dLat = (lat2 - lat) * rad, dLon = (lon2 - lon) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }

    public record ApiKeyEntry(int AccountId, string Key, DateTime Created)
    {
        public DateTime Expire { get; init; } = Created.AddDays(30);
    }

    public record KeptFile(int OrderId, string Name, byte[] Content);

    public record SupportMessage(int CourierId, string Text, List<KeptFile> Files);

    /// <summary>The stand-in's data: the seed's couriers, orders, coupons and templates, plus what the calls add.</summary>
    public class ServerState
    {
        readonly string seedPath;

        public ServerState(string seedPath)
        {
            this.seedPath = seedPath;
            Reload();
        }

        /// <summary>Loads the seed again, dropping what the calls added.</summary>
        public void Reload()
        {
            var seed = JsonNode.Parse(File.ReadAllText(seedPath));
            Couriers = seed["couriers"].AsArray().Select(c => c.AsObject()).ToList();
            Orders = seed["orders"].AsArray().Select(o => o.AsObject()).ToList();
            Coupons = seed["coupons"].AsArray().Select(c => c.AsObject()).ToList();
            SmsTemplates = seed["smsTemplates"].AsArray();
            Keys.Clear();
            SupportMessages.Clear();
            Photos.Clear();
        }

        public List<JsonObject> Couriers { get; private set; }
        public List<JsonObject> Orders { get; private set; }
        public List<JsonObject> Coupons { get; private set; }
        public JsonArray SmsTemplates { get; private set; }
        public Dictionary<string, ApiKeyEntry> Keys { get; } = new();
        public List<SupportMessage> SupportMessages { get; } = new();
        public List<KeptFile> Photos { get; } = new();
    }
}
