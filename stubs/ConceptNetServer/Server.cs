// Stand-in for the ConceptNet 4 web API server, which no longer exists. It answers the GET
// requests that cnapinet sends, from the rows of a JSON data file, as JSON or XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ConceptNetServer
{
    public class Server
    {
        private readonly JObject data;

        private Server(JObject data)
        {
            this.data = data;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8084;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
            Start(port, dataFile);
            Console.WriteLine("ConceptNet stand-in listening on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts answering on http://127.0.0.1:{port}/ from the data file; stop the returned listener to end it.
        /// </summary>
        public static HttpListener Start(int port, string dataFile)
        {
            Server server = new Server(JObject.Parse(File.ReadAllText(dataFile)));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() => server.Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                {
                    if (context.Request.HttpMethod != "GET")
                    {
                        response.StatusCode = 405;
                        continue;
                    }
                    string path = context.Request.RawUrl.Split('?')[0];
                    List<string> segments = path.Split('/').Select(Uri.UnescapeDataString).Where(s => s != "").ToList();
                    bool xml = segments.Count > 0 && segments[segments.Count - 1] == "query.xml";
                    if (segments.Count > 0 && (xml || segments[segments.Count - 1] == "query.json"))
                    {
                        segments.RemoveAt(segments.Count - 1);
                    }
                    JToken answer = Answer(segments);
                    if (answer == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }
                    string body = xml ? ToXml("response", answer).ToString() : answer.ToString(Formatting.None);
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    response.ContentType = xml ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        // Segments are api/{lang}/{type}/...; null stands for 404, as does every look-up in a language with no rows.
        private JToken Answer(List<string> s)
        {
            if (s.Count < 4 || s[0] != "api")
            {
                return null;
            }
            string lang = s[1];
            switch (s[2])
            {
                case "concept":
                    if (!Concepts(lang).Contains(s[3]))
                    {
                        return null;
                    }
                    if (s.Count == 4)
                    {
                        return Concept(lang, s[3]);
                    }
                    if (s[4] == "assertions")
                    {
                        return List(Assertions(lang, a => (string)a["concept1"] == s[3] || (string)a["concept2"] == s[3]), s, 5);
                    }
                    if (s[4] == "surfaceforms")
                    {
                        return List(Rows("surfaceforms", lang).Where(r => (string)r["concept"] == s[3]).Select(r => SurfaceForm(lang, r)), s, 5);
                    }
                    return null;
                case "leftfeature":
                case "rightfeature":
                    string side = s[2] == "leftfeature" ? "concept1" : "concept2";
                    if (s.Count < 5 || !Concepts(lang).Contains(s[4]))
                    {
                        return null;
                    }
                    return List(Assertions(lang, a => (string)a["relation"] == s[3] && (string)a[side] == s[4]), s, 5);
                case "surface":
                    return One(s, SurfaceForm(lang, Row("surfaceforms", lang, "text", s[3])));
                case "assertion":
                    return One(s, Assertion(lang, Row("assertions", lang, "id", s[3])));
                case "frame":
                    return One(s, Frame(lang, Row("frames", lang, "id", s[3])));
                case "raw_assertion":
                    return One(s, RawAssertion(lang, Row("raw_assertions", lang, "id", s[3])));
                case "frequency":
                    return One(s, Frequency(lang, s[3]));
            }
            return null;
        }

        private static JToken One(List<string> s, JToken item)
        {
            return s.Count == 4 ? item : null;
        }

        // The first n items, n from an optional "limit:{n}" segment at index i: 20 by default, at most 100.
        private static JToken List(IEnumerable<JToken> items, List<string> s, int i)
        {
            int n = 20;
            if (s.Count > i + 1 || s.Count == i + 1 && !(s[i].StartsWith("limit:") && int.TryParse(s[i].Substring(6), out n)))
            {
                return null;
            }
            return new JArray(items.Take(Math.Min(n, 100)));
        }

        private IEnumerable<JObject> Rows(string table, string lang)
        {
            return (data[table] ?? new JArray()).Children<JObject>().Where(r => (string)r["language"] == lang);
        }

        private JObject Row(string table, string lang, string key, string value)
        {
            return Rows(table, lang).FirstOrDefault(r => (string)r[key] == value);
        }

        private HashSet<string> Concepts(string lang)
        {
            HashSet<string> texts = new HashSet<string>();
            foreach (JObject a in Rows("assertions", lang))
            {
                texts.Add((string)a["concept1"]);
                texts.Add((string)a["concept2"]);
            }
            foreach (JObject f in Rows("surfaceforms", lang))
            {
                texts.Add((string)f["concept"]);
            }
            return texts;
        }

        private static JObject Language(string lang)
        {
            return new JObject(new JProperty("id", lang));
        }

        private static string ResourceUri(string lang, string type, string key)
        {
            return "/api/" + lang + "/" + type + "/" + Uri.EscapeDataString(key) + "/";
        }

        private JObject Concept(string lang, string text)
        {
            JObject form = Row("surfaceforms", lang, "concept", text);
            return new JObject(
                new JProperty("canonical_name", form != null ? (string)form["text"] : text),
                new JProperty("language", Language(lang)),
                new JProperty("resource_uri", ResourceUri(lang, "concept", text)),
                new JProperty("text", text));
        }

        private JObject Frequency(string lang, string text)
        {
            JObject row = Row("frequencies", lang, "text", text);
            if (row == null)
            {
                return null;
            }
            return new JObject(
                new JProperty("language", Language(lang)),
                new JProperty("resource_uri", ResourceUri(lang, "frequency", text)),
                new JProperty("text", text),
                new JProperty("value", row["value"]));
        }

        private IEnumerable<JToken> Assertions(string lang, Func<JObject, bool> keep)
        {
            return Rows("assertions", lang).Where(keep).OrderByDescending(a => (double)a["score"]).Select(a => Assertion(lang, a));
        }

        private JObject Assertion(string lang, JObject row)
        {
            if (row == null)
            {
                return null;
            }
            return new JObject(
                new JProperty("concept1", Concept(lang, (string)row["concept1"])),
                new JProperty("concept2", Concept(lang, (string)row["concept2"])),
                new JProperty("frequency", Frequency(lang, (string)row["frequency"])),
                new JProperty("language", Language(lang)),
                new JProperty("relation", new JObject(new JProperty("name", row["relation"]))),
                new JProperty("resource_uri", ResourceUri(lang, "assertion", (string)row["id"])),
                new JProperty("score", row["score"]));
        }

        private JObject SurfaceForm(string lang, JObject row)
        {
            if (row == null)
            {
                return null;
            }
            return new JObject(
                new JProperty("concept", Concept(lang, (string)row["concept"])),
                new JProperty("language", Language(lang)),
                new JProperty("residue", row["residue"]),
                new JProperty("text", row["text"]));
        }

        private JObject Frame(string lang, JObject row)
        {
            if (row == null)
            {
                return null;
            }
            return new JObject(
                new JProperty("frequency", Frequency(lang, (string)row["frequency"])),
                new JProperty("goodness", row["goodness"]),
                new JProperty("language", Language(lang)),
                new JProperty("relation", new JObject(new JProperty("name", row["relation"]))),
                new JProperty("resource_uri", ResourceUri(lang, "frame", (string)row["id"])),
                new JProperty("text", row["text"]));
        }

        private JObject RawAssertion(string lang, JObject row)
        {
            if (row == null)
            {
                return null;
            }
            return new JObject(
                new JProperty("assertion", Assertion(lang, Row("assertions", lang, "id", (string)row["assertion"]))),
                new JProperty("frame", Frame(lang, Row("frames", lang, "id", (string)row["frame"]))),
                new JProperty("language", Language(lang)),
                new JProperty("resource_uri", ResourceUri(lang, "raw_assertion", (string)row["id"])),
                new JProperty("surface1", SurfaceForm(lang, Row("surfaceforms", lang, "text", (string)row["surface1"]))),
                new JProperty("surface2", SurfaceForm(lang, Row("surfaceforms", lang, "text", (string)row["surface2"]))));
        }

        // An object's fields become child elements of the same names, a list's items "resource" elements.
        private static XElement ToXml(string name, JToken token)
        {
            XElement element = new XElement(name);
            if (token is JArray)
            {
                foreach (JToken item in token)
                {
                    element.Add(ToXml("resource", item));
                }
            }
            else if (token is JObject)
            {
                foreach (JProperty field in ((JObject)token).Properties())
                {
                    element.Add(ToXml(field.Name, field.Value));
                }
            }
            else if (token.Type != JTokenType.Null)
            {
                element.Value = (string)token;
            }
            return element;
        }
    }
}
