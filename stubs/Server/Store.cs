// Stand-in for the backends' databases: the seed's collections held as JSON objects in memory,
// with the issued tokens; plus the JSON and PDF helpers the routes share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Selnerex.Mobile.Server
{
    /// <summary>
    /// Named collections of JSON objects (seed.json's top-level arrays); what the app posts is
    /// added to them. Callers hold the store's lock.
    /// </summary>
    public class Store
    {
        public const int TokenSeconds = 36000;

        private readonly Dictionary<string, List<JsonObject>> _sets = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Guid> _tokens = new Dictionary<string, Guid>();
        private readonly Dictionary<string, Guid> _refreshTokens = new Dictionary<string, Guid>();

        public Store(string seedFile)
        {
            foreach (var set in Json.Parse(File.ReadAllText(seedFile)).AsObject())
            {
                _sets[set.Key] = set.Value.AsArray().Select(o => Json.Copy(o).AsObject()).ToList();
            }
        }

        public List<JsonObject> this[string set]
        {
            get
            {
                if (!_sets.TryGetValue(set, out var list))
                {
                    _sets[set] = list = new List<JsonObject>();
                }
                return list;
            }
        }

        public JsonObject Find(string set, string key, Guid id) => id == Guid.Empty ? null : this[set].FirstOrDefault(o => o.Id(key) == id);

        public IEnumerable<JsonObject> Where(string set, string key, Guid id) => this[set].Where(o => o.Id(key) == id);

        /// <summary>
        /// Stores a copy of o with a new id under key (when it has none) and returns the copy; a
        /// resend (same SyncId as a stored one) returns the stored one instead.
        /// </summary>
        public JsonObject Add(string set, string key, JsonNode o)
        {
            var stored = (Json.Copy(o) as JsonObject) ?? Json.Obj();
            var resent = stored.Id("SyncId") == Guid.Empty ? null : this[set].FirstOrDefault(x => x.Id("SyncId") == stored.Id("SyncId"));
            if (resent != null)
            {
                return resent;
            }
            if (stored.Id(key) == Guid.Empty)
            {
                stored[key] = Guid.NewGuid().ToString();
            }
            this[set].Add(stored);
            return stored;
        }

        public JsonObject Employee(Guid id) => Find("Employees", "EmployeeId", id);

        public JsonObject EmployeeOf(JsonObject user) => this["Employees"].FirstOrDefault(e => e.Id("IdentityId") == user.Id("Sub"));

        /// <summary>
        /// The seed user with this user name (any case) and exactly this password, or null.
        /// </summary>
        public JsonObject Login(string userName, string password)
        {
            lock (this)
            {
                return this["Users"].FirstOrDefault(u => string.Equals(u.Str("UserName"), userName, StringComparison.OrdinalIgnoreCase) && u.Str("Password") == password);
            }
        }

        /// <summary>
        /// A new access and refresh token pair for the user, as the token endpoint answers.
        /// </summary>
        public JsonObject Issue(JsonObject user)
        {
            lock (this)
            {
                var access = NewToken();
                var refresh = NewToken();
                _tokens[access] = user.Id("Sub");
                _refreshTokens[refresh] = user.Id("Sub");
                return new JsonObject { ["access_token"] = access, ["expires_in"] = TokenSeconds, ["token_type"] = "Bearer", ["refresh_token"] = refresh };
            }
        }

        /// <summary>
        /// Spends a refresh token: its user, or null when it is unknown or already used.
        /// </summary>
        public JsonObject Redeem(string refreshToken)
        {
            lock (this)
            {
                if (refreshToken == null || !_refreshTokens.Remove(refreshToken, out var sub))
                {
                    return null;
                }
                return this["Users"].FirstOrDefault(u => u.Id("Sub") == sub);
            }
        }

        public JsonObject UserByToken(string token)
        {
            lock (this)
            {
                return _tokens.TryGetValue(token, out var sub) ? this["Users"].FirstOrDefault(u => u.Id("Sub") == sub) : null;
            }
        }

        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    }

    /// <summary>
    /// JSON helpers: every node is case-insensitive like the client's Newtonsoft, and nodes are
    /// copied before they are attached elsewhere.
    /// </summary>
    public static class Json
    {
        public static readonly JsonNodeOptions Ci = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static JsonNode Parse(string text) => JsonNode.Parse(text, Ci);

        public static JsonObject Obj() => new JsonObject(Ci);

        public static JsonNode Copy(JsonNode node) => node == null ? null : Parse(node.ToJsonString());

        public static JsonArray Arr(IEnumerable<JsonNode> items) => new JsonArray(items.Select(Copy).ToArray());

        public static Guid Id(this JsonNode o, string key) => Guid.TryParse(o?[key]?.ToString(), out var id) ? id : Guid.Empty;

        public static string Str(this JsonNode o, string key) => o?[key]?.ToString();

        public static double Num(this JsonNode o, string key) => double.TryParse(o?[key]?.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) ? n : 0;

        public static int Int(this JsonNode o, string key) => (int)o.Num(key);

        public static bool Flag(this JsonNode o, string key) => string.Equals(o?[key]?.ToString(), "true", StringComparison.OrdinalIgnoreCase);

        public static DateTime Date(this JsonNode o, string key) => DateTime.TryParse(o?[key]?.ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind, out var d) ? d : DateTime.MinValue;

        public static IEnumerable<Guid> Ids(this JsonNode o, string key) => (o?[key] as JsonArray ?? new JsonArray()).Select(n => Guid.TryParse(n?.ToString(), out var id) ? id : Guid.Empty);

        public static IEnumerable<JsonObject> List(this JsonNode o, string key) => (o?[key] as JsonArray ?? new JsonArray()).OfType<JsonObject>();

        public static string Now() => DateTime.UtcNow.ToString("o");

        /// <summary>
        /// A filter value matches when it is Guid.Empty ("all") or equal.
        /// </summary>
        public static bool Is(this Guid filter, Guid value) => filter == Guid.Empty || filter == value;

        /// <summary>
        /// Applies JSON-patch style operations ({op, path, value}) to the target's top-level
        /// fields; a value keeps the kind (number, bool, text) of the field it replaces.
        /// </summary>
        public static void Patch(JsonObject target, JsonNode operations)
        {
            foreach (var op in operations as JsonArray ?? new JsonArray())
            {
                var key = op.Str("path")?.Trim('/') ?? "";
                var value = op.Str("value");
                if (string.Equals(op.Str("op"), "remove", StringComparison.OrdinalIgnoreCase) || value == null)
                {
                    target.Remove(key);
                }
                else if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var n) && target[key] is JsonValue old && old.GetValueKind() == System.Text.Json.JsonValueKind.Number)
                {
                    target[key] = n;
                }
                else
                {
                    target[key] = bool.TryParse(value, out var b) ? JsonValue.Create(b) : JsonValue.Create(value);
                }
            }
        }

        /// <summary>
        /// True when text is empty or found (any case) in one of the keys' values.
        /// </summary>
        public static bool Matches(this JsonNode o, string text, params string[] keys) =>
            string.IsNullOrWhiteSpace(text) || keys.Any(k => o.Str(k)?.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) == true);

        /// <summary>
        /// DtoPaginated: {"Dtos": page `page` (from 1) of `size` items, "QuantityItem": total}.
        /// </summary>
        public static JsonObject Page(IEnumerable<JsonNode> items, int page, int size)
        {
            var all = items.ToList();
            var take = size <= 0 ? all.Count : size;
            var skip = (long)(Math.Max(page, 1) - 1) * take;
            return new JsonObject { ["Dtos"] = Arr(all.Skip((int)Math.Min(skip, all.Count)).Take(take)), ["QuantityItem"] = all.Count };
        }
    }

    /// <summary>
    /// Writes a plain text PDF (Helvetica, WinAnsi, A4 pages) by hand, for the reports.
    /// </summary>
    public static class Pdf
    {
        public static byte[] Build(string title, IEnumerable<string> lines)
        {
            var pages = new[] { title, "" }.Concat(lines).Select((l, i) => (l, i)).GroupBy(x => x.i / 50, x => x.l).ToList();
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var kids = new List<string>();
            foreach (var page in pages)
            {
                var text = new StringBuilder("BT /F1 11 Tf 50 800 Td 15 TL\n");
                foreach (var line in page)
                {
                    text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                text.Append("ET");
                objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                kids.Add($"{objects.Count} 0 R");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
