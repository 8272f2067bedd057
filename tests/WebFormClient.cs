// Test helper: drives ASP.NET Web Forms pages over HTTP (cookies, the page's form fields, postbacks).
using System.Net;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BillingSite.Tests
{
    public class WebFormClient : IDisposable
    {
        /// <summary>
        /// The default ends in a slash, so relative paths resolve under the site root instead of
        /// replacing its last segment.
        /// </summary>
        public static readonly Uri Site = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/");
        public static readonly string RepoRoot = Environment.GetEnvironmentVariable("REPO_ROOT") ?? FindRoot();
        /// <summary>
        /// Singleline lets . span line breaks in multi-line tags and comments.
        /// </summary>
        const RegexOptions O = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        readonly HttpClient http;
        /// <summary>
        /// One container for every request keeps the sign-in session cookies.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        /// <summary>
        /// Off by default, so tests see the 302 status and its Location.
        /// </summary>
        public bool FollowRedirects { get; set; }
        public HttpStatusCode Status { get; private set; }
        public string Location { get; private set; }
        public string Html { get; private set; } = "";
        public Uri Url { get; private set; } = Site;
        Dictionary<string, string> headers = new();

        // A header of the last response (content headers included), or null.
        public string Header(string name) => headers.TryGetValue(name, out var v) ? v : null;

        public WebFormClient()
        {
            // Automatic redirects are off so that Send decides whether to follow them.
            var handler = new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false };
            http = new HttpClient(handler) { Timeout = TimeSpan.FromMinutes(5) };
        }

        public void Dispose() => http.Dispose();

        // path is relative to the site root.
        public string Get(string path) => Send(HttpMethod.Get, new Uri(Site, path), null);

        /// <summary>
        /// Needs a Location from the last response; a null Location makes the Uri constructor
        /// throw.
        /// </summary>
        public string Follow() => Send(HttpMethod.Get, new Uri(Location), null);

        // Posts the last page's form fields, overridden by fields (a null value removes one); path null = the form's action.
        public string Post(string path, IDictionary<string, string> fields = null)
        {
            var form = Fields();
            foreach (var f in fields ?? new Dictionary<string, string>())
            {
                // Removes every pair with that name, such as all selected options of a list,
                // before adding the override. For example, {"txtPayAmt": "150"} replaces the
                // page's value, and a null value only removes it.
                form.RemoveAll(p => p.Key == f.Key);
                if (f.Value != null) form.Add(f);
            }
            // Takes the first form tag; with no form, Attr gets an empty string and returns null.
            var action = Attr(Regex.Match(Html, @"<form\b[^>]*>", O).Value, "action");
            // An explicit path resolves against Site; otherwise the action resolves against the
            // last URL, or the same URL is reused.
            var uri = path != null ? new Uri(Site, path) : new Uri(Url, action ?? Url.ToString());
            return Send(HttpMethod.Post, uri, new FormUrlEncodedContent(form));
        }

        public string Click(string button, IDictionary<string, string> fields = null) =>
            Post(null, With(fields, button, Input(button, "value") ?? button));

        public string ClickImage(string name, IDictionary<string, string> fields = null) =>
            Post(null, With(With(fields, name + ".x", "1"), name + ".y", "1"));

        public string PostBack(string eventTarget, string eventArgument = "", IDictionary<string, string> fields = null) =>
            Post(null, With(With(fields, "__EVENTTARGET", eventTarget), "__EVENTARGUMENT", eventArgument));

        // Signs in through Login.aspx; true when the site redirects away from it.
        public bool SignIn(string user, string password)
        {
            Get("Login.aspx");
            Click("Login", new Dictionary<string, string> { ["UserName"] = user, ["Password"] = password });
            // Succeeds only on a 302 whose target is not Login.aspx again.
            return Status == HttpStatusCode.Found && Location != null && !Location.Contains("Login.aspx", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// First value with that name, or null if the page has none.
        /// </summary>
        public string Field(string name) => Fields().FirstOrDefault(p => p.Key == name).Value;

        // The fields a browser would send from the last page (no buttons).
        public List<KeyValuePair<string, string>> Fields()
        {
            var list = new List<KeyValuePair<string, string>>();
            // Removes HTML comments first so commented-out inputs are not sent.
            var html = Regex.Replace(Html, @"<!--.*?-->", "", O);
            foreach (Match m in Regex.Matches(html, @"<input\b[^>]*>|<textarea\b([^>]*)>(.*?)</textarea>|<select\b([^>]*)>(.*?)</select>", O))
            {
                // Groups 1 and 2 match a textarea, groups 3 and 4 a select, and an input has
                // neither.
                string tag = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Value;
                string name = Attr(tag, "name");
                // Skips fields with no name and disabled fields, as a browser does.
                if (name == null || Has(tag, "disabled")) continue;
                if (m.Groups[1].Success)
                {
                    // Drops one leading newline, as HTML parsing of a textarea does.
                    list.Add(new(name, WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, @"^\r?\n", ""))));
                }
                else if (m.Groups[3].Success)
                {
                    // Option text runs to the next </option>, the next <option or the end, so
                    // unclosed options still parse; the value is the attribute, or the trimmed
                    // decoded text.
                    var options = Regex.Matches(m.Groups[4].Value, @"<option\b([^>]*)>(.*?)(?=</option>|<option\b|$)", O).Cast<Match>()
                        .Select(o => (tag: o.Groups[1].Value, value: Attr(o.Groups[1].Value, "value") ?? WebUtility.HtmlDecode(o.Groups[2].Value.Trim()))).ToList();
                    var chosen = options.Where(o => Has(o.tag, "selected")).ToList();
                    // A single select with nothing selected sends its first option; a multiple
                    // select sends nothing.
                    if (chosen.Count == 0 && options.Count > 0 && !Has(tag, "multiple")) chosen.Add(options[0]);
                    list.AddRange(chosen.Select(o => new KeyValuePair<string, string>(name, o.value)));
                }
                else
                {
                    string type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
                    if (type is "submit" or "image" or "button" or "reset" or "file") continue;
                    if ((type is "checkbox" or "radio") && !Has(tag, "checked")) continue;
                    // A checked box or radio without a value attribute sends "on".
                    list.Add(new(name, Attr(tag, "value") ?? (type is "checkbox" or "radio" ? "on" : "")));
                }
            }
            return list;
        }

        // An attribute of the last page's input with that name.
        public string Input(string name, string attribute) =>
            Regex.Matches(Html, @"<input\b[^>]*>", O).Cast<Match>().Select(m => m.Value)
                .Where(t => Attr(t, "name") == name).Select(t => Attr(t, attribute)).FirstOrDefault();

        string Send(HttpMethod method, Uri uri, HttpContent content)
        {
            for (int hops = 0; ; hops++)
            {
                // Each pass sends synchronously and overwrites Url, Status, Location, Html and the
                // headers.
                using var response = http.Send(new HttpRequestMessage(method, uri) { Content = content });
                Url = uri;
                Status = response.StatusCode;
                // Location is made absolute against the request URI.
                Location = response.Headers.Location == null ? null : new Uri(uri, response.Headers.Location).ToString();
                Html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                headers = response.Headers.Concat(response.Content.Headers)
                    .ToDictionary(h => h.Key, h => string.Join(", ", h.Value), StringComparer.OrdinalIgnoreCase);
                // Follows redirects only when asked, at most ten times, each as a GET without a
                // body.
                if (!FollowRedirects || Location == null || hops >= 10) return Html;
                (method, content, uri) = (HttpMethod.Get, null, new Uri(Location));
            }
        }

        static Dictionary<string, string> With(IDictionary<string, string> fields, string name, string value) =>
            new Dictionary<string, string>(fields ?? new Dictionary<string, string>()) { [name] = value };

        static string Attr(string tag, string name)
        {
            // Accepts double-quoted, single-quoted or unquoted values; the leading \s keeps name
            // from matching data-name.
            var m = Regex.Match(tag, @"\s" + name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", O);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
        }

        /// <summary>
        /// Quoted values are removed first, so value="disabled" does not count as the disabled
        /// attribute.
        /// </summary>
        static bool Has(string tag, string name) => Regex.IsMatch(Regex.Replace(tag, @"""[^""]*""|'[^']*'", ""), @"\s" + name + @"\b", O);

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "start.sh"))) d = d.Parent;
            return d?.FullName ?? Directory.GetCurrentDirectory();
        }
    }
}
