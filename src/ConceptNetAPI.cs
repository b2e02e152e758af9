using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace cnapinet
{
    public class ConceptNetAPI
    {
        public ConceptNetAPI()
        {
            ;
        }

        public static string ConvertToJSON(XmlDocument xmldoc)
        {
            try
            {
                return JsonConvert.SerializeXmlNode(xmldoc);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Expects a body shaped as {"response": {"resource": [...]}}. On any parse failure it logs
        /// to the console and returns the assertions read so far, possibly none.
        /// </summary>
        public static List<AssertionObj> ConvertToCNObj( string json_str)
        {
            List<AssertionObj> Assertions = new List<AssertionObj>();
            try
            {
                // parse json string 
                JObject jObject = JObject.Parse(json_str);

                List <JToken> Assertions_to_find = jObject["response"]["resource"].Children().ToList();
                AssertionObj a;
                foreach (JToken assertion in Assertions_to_find)
                {
                    a = JsonConvert.DeserializeObject<AssertionObj>(assertion.ToString());
                    Assertions.Add(a );
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("cnapinet ConvertToCNObj: [" + e.Message + "] Check for valid json_str arg");
            }

            return Assertions;
        }

        /// <summary>
        /// Returns a Concept that is never null. A failed request or parse is only logged, leaving
        /// the Concept empty or partly filled.
        /// </summary>
        public Concept lookup_json(cnapinet.ReturnTYPE type,cnapinet.LANG language, string key)
        {
            List<AssertionObj> Assertions = new List<AssertionObj>();
            Concept con = new Concept("");
            string url = "";

            // Each path segment is escaped on its own so that the slashes stay as separators. For
            // "a/dog/x" the URL gets ".../a/dog/x/query.json", and the Concept's text is "dog".
            if (key.Contains('/'))
            {
                List<string> urlParts = new List<string>();
                foreach (string s in key.Split('/'))
                {
                    urlParts.Add(Uri.EscapeDataString(s));
                }
                // Split('/')[1] needs at least one slash, which the Contains check guarantees; a
                // leading slash gives an empty segment at index 0.
                con = new Concept(key.Split('/')[1]);
                // The enums turn into their member names here. For example LANG.en and
                // ReturnTYPE.concept give "/api/en/concept/...".
                url = Common.API_URL + language + "/" + type + "/" + (string.Join("/", urlParts.ToArray())) + Common.API_URL_SUFFIX_JSON;
            }

            else
            {
                url = Common.API_URL + language + "/" + type + "/"  + Uri.EscapeDataString(key) + Common.API_URL_SUFFIX_JSON;

                con = new Concept(key);
            }

            try
            {
                // Create the web request
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // User agents need to be identified or some requests will fail.
                request.UserAgent = "cnapinet sample";
                // Don't keep a persistent connection alive in this sample app.
                request.KeepAlive = false;
                // Timeout after 15 seconds
                request.Timeout = 15000;
                // Get response  
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (request.HaveResponse)
                {
                    if (response != null)
                    {
                        // Get the response stream  
                        using StreamReader reader = new StreamReader(response.GetResponseStream());

                        // ConceptNet's json object has no obvious identifier for embedded array
                        // so, stub a tag to nest the json and parse it out afterwards with
                        // Linq
                        string stubJSON = "{json: ";
                        stubJSON = stubJSON + reader.ReadToEnd();
                        stubJSON = stubJSON + "}";
                        // parse json string 
                        JObject jObject = JObject.Parse(stubJSON);
                       

                        List<JToken> Assertions_to_find = jObject["json"].Children().ToList();
                        AssertionObj a;
                        foreach (JToken assertion in Assertions_to_find)
                        {
                            a = JsonConvert.DeserializeObject<AssertionObj>(assertion.ToString());
                            Assertions.Add(a);
                        }
                    }
                }
                // If the response is missing, this runs with an empty list, so the result looks
                // the same as a concept that has no assertions.
                con.AddRange(Assertions.ToArray());
            }
            catch (Exception e)
            {
                System.Console.WriteLine("cnapinet lookup_json: [" + e.Message + "] Check for valid relationship key variable");
            }

            return con;
        }

        /// <summary>
        /// Returns an empty cn_concept, not null, when the request fails. Callers can check
        /// resource_uri for null to spot this.
        /// </summary>
        public cn_concept lookup_concept_raw(cnapinet.LANG language, string concept_name)
        {
           string url = "";
           cn_concept c = new cn_concept();

           if (concept_name.Contains('/'))
           {
               List<string> urlParts = new List<string>();
               foreach (string s in concept_name.Split('/'))
               {
                   urlParts.Add(Uri.EscapeDataString(s));
               }

               url = Common.API_URL + language + "/concept/" + (string.Join("/", urlParts.ToArray())) + Common.API_URL_SUFFIX_JSON;
           }

           else
           {
               url = Common.API_URL + language + "/concept/" + Uri.EscapeDataString(concept_name) + Common.API_URL_SUFFIX_JSON;
           }

            try
            {
                // Create the web request
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // User agents need to be identified or some requests will fail.
                request.UserAgent = "cnapinet sample";
                // Don't keep a persistent connection alive in this sample app.
                request.KeepAlive = false;
                // Timeout after 15 seconds
                request.Timeout = 15000;
                // Get response  
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (request.HaveResponse)
                {
                    if (response != null)
                    {
                        // Get the response stream  
                        using StreamReader reader = new StreamReader(response.GetResponseStream());
                        // --- ConceptNet's json object has no obvious identifier for embedded array
                        // so, stub a tag to nest the json and parse it out afterwards with
                        // Linq
                        string stubJSON = "{json: ";

                        stubJSON = stubJSON + reader.ReadToEnd();
                        stubJSON = stubJSON + "}";
                        JObject jObject = JObject.Parse(stubJSON);
                        

                        // The wrapped body here is a single object, so it is deserialized as a
                        // whole rather than item by item.
                        JToken o = jObject["json"];
                        c = JsonConvert.DeserializeObject<cn_concept>(o.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("cnapinet lookup_json: [" + e.Message + "] Check for valid relationship key variable");
            }
            return c;
        }


        /// <summary>
        /// Same failure contract as lookup_concept_raw: it returns an empty SurfaceFormObj and logs
        /// the error.
        /// </summary>
        public SurfaceFormObj lookup_concept_from_surface(cnapinet.LANG language, string surface_text)
        {
            string url = "";

            SurfaceFormObj sfObject = new SurfaceFormObj();

            if (surface_text.Contains('/'))
            {
                List<string> urlParts = new List<string>();
                foreach (string s in surface_text.Split('/'))
                {
                    urlParts.Add(Uri.EscapeDataString(s));
                }

                url = Common.API_URL + language + "/surface/" + (string.Join("/", urlParts.ToArray())) + Common.API_URL_SUFFIX_JSON;
            }

            else
            {
                url = Common.API_URL + language + "/surface/" + Uri.EscapeDataString(surface_text) + Common.API_URL_SUFFIX_JSON;
            }

            try
            {
                // Create the web request
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // User agents need to be identified or some requests will fail.
                request.UserAgent = "cnapinet sample";
                // Don't keep a persistent connection alive in this sample app.
                request.KeepAlive = false;
                // Timeout after 15 seconds
                request.Timeout = 15000;
                // Get response  
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (request.HaveResponse)
                {
                    if (response != null)
                    {
                        // Get the response stream  
                        using StreamReader reader = new StreamReader(response.GetResponseStream());
                        // --- ConceptNet's json object has no obvious identifier for embedded array
                        // so, stub a tag to nest the json and parse it out afterwards with
                        // Linq
                        string stubJSON = "{json: ";

                        stubJSON = stubJSON + reader.ReadToEnd();
                        stubJSON = stubJSON + "}";
                        JObject jObject = JObject.Parse(stubJSON);


                        JToken o = jObject["json"];
                        sfObject = JsonConvert.DeserializeObject<SurfaceFormObj>(o.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("cnapinet lookup_json: [" + e.Message + "] Check for valid relationship key variable");
            }
            return sfObject;

        }


        /// <summary>
        /// There is no try/catch here, so network and parse exceptions reach the caller. Only a
        /// missing resource_uri is logged.
        /// </summary>
        public List<SurfaceFormObj> surface_forms_for_concept(cn_concept concept, int limit = 20)
        {
            List<SurfaceFormObj> listDocs = new List<SurfaceFormObj>();
            
            if (concept.resource_uri != null)
            {
                // resource_uri is expected to start and end with "/" because it is appended
                // straight to SERVER_URL and the suffix follows it as it is.
                string url = Common.SERVER_URL + concept.resource_uri + "surfaceforms/limit:" + System.Convert.ToString(limit) + "/query.json";

                // Create the web request
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // User agents need to be identified or some requests will fail.
                request.UserAgent = "cnapinet sample";
                // Don't keep a persistent connection alive in this sample app.
                request.KeepAlive = false;
                // Timeout after 15 seconds
                request.Timeout = 15000;
                // Get response  
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (request.HaveResponse)
                {
                    if (response != null)
                    {
                        // Get the response stream  
                        using StreamReader reader = new StreamReader(response.GetResponseStream());
                        string wrapperTag = "json";
                        // --- ConceptNet's json object has no obvious identifier for embedded array
                        // so, stub a tag to nest the json and parse it out afterwards with
                        // Linq
                        string stubJSON = "{" + wrapperTag + ": ";

                        stubJSON = stubJSON + reader.ReadToEnd();
                        stubJSON = stubJSON + "}";
                        JObject jObject = JObject.Parse(stubJSON);
                        SurfaceFormObj sObj;

                        List<JToken> retrievedObjects = jObject[wrapperTag].Children().ToList();
                        foreach (JToken retrieved in retrievedObjects)
                        {
                            sObj = JsonConvert.DeserializeObject<SurfaceFormObj>(retrieved.ToString());
                            listDocs.Add(sObj);
                        }
                    }
                }

            }
            else
            {
                System.Console.WriteLine("Incoming concept may be null (concept.resource_uri) invalid. Check spelling on word.");
            }
            return listDocs;
        }

        /// <summary>
        /// XmlResolver is null, so no external entities or DTDs are fetched while loading. On
        /// failure it returns an empty document.
        /// </summary>
        public XmlDocument lookup_xml(cnapinet.ReturnTYPE type,cnapinet.LANG language, string key)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            string url = "";

            if (key.Contains('/'))
            {
                List<string> urlParts = new List<string>();
                foreach (string s in key.Split('/'))
                {
                    urlParts.Add(Uri.EscapeDataString(s));
                }
                 url = Common.API_URL + language + "/" + type + "/" + (string.Join("/", urlParts.ToArray())) + Common.API_URL_SUFFIX_XML;
            }

            else
            {
                 url = Common.API_URL + language + "/" + type + "/"+ Uri.EscapeDataString(key) + Common.API_URL_SUFFIX_XML;
            }

            try
            {
                // Create the web request
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                // User agents need to be identified or some requests will fail.
                request.UserAgent = "cnapinet sample";
                // Don't keep a persistent connection alive in this sample app.
                request.KeepAlive = false;
                // Timeout after 15 seconds
                request.Timeout = 15000;
                // Get response  
                using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                if (request.HaveResponse)
                {
                    if (response != null)
                    {
                        // Get the response stream  
                        using StreamReader reader = new StreamReader(response.GetResponseStream());
                        xmlDoc.LoadXml(reader.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("cnapinet lookup_xml: [" + e.Message + "] Check for valid relationship key variable");
            }
            return xmlDoc;
        }

        // traverse concept graph "around" current concept node
        // forward is left->right; backward is right->left, and all is as expressed
        public Concept assertions_for_concept(Concept concept, cnapinet.DIRECTION direction = DIRECTION.all, int limit = 20)
        {
            List<AssertionObj> assertions = new List<AssertionObj>();
            List<AssertionObj> filteredAssertions = new List<AssertionObj>();

            string[] urlParts = {"assertions", "limit:" + Convert.ToString(limit)} ;

            Concept tempcon = new Concept(concept.text);

            assertions = _refine_json(concept, urlParts);

            if (assertions != null)
            {
                foreach (AssertionObj a in assertions)
                {
                    // For "all", the whole list is taken on the first pass and the loop ends. An
                    // empty list leaves the result empty either way.
                    if (direction == DIRECTION.all)
                    {
                        filteredAssertions = assertions;
                        break;
                    }
                    if (direction == DIRECTION.forward)
                    {
                        // Both sides go through Convert.ToString because text is typed as object;
                        // comparing the objects directly would check reference equality.
                        if (Convert.ToString(a.concept1.text) == Convert.ToString(concept.text))
                        {
                            filteredAssertions.Add(a);
                        }
                    }
                    if (direction == DIRECTION.backward)
                    {
                        if (Convert.ToString(a.concept2.text) == Convert.ToString(concept.text))
                        {
                            filteredAssertions.Add(a);
                        }
                    }
                }

                tempcon.AddRange(filteredAssertions.ToArray());
            }

            return tempcon;
        }

        /// <summary>
        /// Every part is escaped, so "limit:20" sends its colon as %3A. The URL ends with a slash
        /// and has no query.json suffix. Exceptions are not caught here.
        /// </summary>
        private List<AssertionObj> _extend_url(string old_url, string[] url_parts)
        {
            List<AssertionObj> Assertions = new List<AssertionObj>();

            List<string> urlParts = new List<string>();

            foreach (string s in url_parts)
            {
                urlParts.Add(Uri.EscapeDataString(s));
            }

            string url = old_url + ((string.Join("/", urlParts.ToArray()))) + "/";

            // Create the web request
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            // User agents need to be identified or some requests will fail.
            request.UserAgent = "cnapinet sample";
            // Don't keep a persistent connection alive in this sample app.
            request.KeepAlive = false;
            // Timeout after 15 seconds
            request.Timeout = 15000;
            // Get response  
            using HttpWebResponse response = request.GetResponse() as HttpWebResponse;

            if (request.HaveResponse)
            {
                if (response != null)
                {
                    // Get the response stream  
                    using StreamReader reader = new StreamReader(response.GetResponseStream());
                        string wrapperTag = "json";
                        // --- ConceptNet's json object has no obvious identifier for embedded array
                        // so, stub a tag to nest the json and parse it out afterwards with
                        // Linq
                        string stubJSON = "{" + wrapperTag + ": ";

                        stubJSON = stubJSON + reader.ReadToEnd();
                        stubJSON = stubJSON + "}";
                        JObject jObject = JObject.Parse(stubJSON);
                        List<JToken> Assertions_to_find = jObject[wrapperTag].Children().ToList();
                       AssertionObj a;


                        foreach (JToken assertion in Assertions_to_find)
                        {
                            a = JsonConvert.DeserializeObject<AssertionObj>(assertion.ToString());
                            Assertions.Add(a);
                        }
                }

            }
            return Assertions;
        }

        private List<AssertionObj> _refine_json(List<AssertionObj> old_obj, string[] parts)
        {

            if (old_obj.Count > 0)
            {
                // Reads concept1 of the first entry only, so the whole list is assumed to share
                // that concept.
                return _extend_url(cnapinet.Common.SERVER_URL + old_obj[0].concept1.resource_uri, parts);
            }
            // A null return tells the caller there was no seed assertion to build a URL from.
            return null;
           
        }

    }


}
