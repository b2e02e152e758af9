/*
 * Points the library at a server, runs its lookups on one word and prints each result. Some
 * results feed later calls: the concept from lookup_concept_raw goes to surface_forms_for_concept,
 * and the IsA answer of lookup_json goes to assertions_for_concept. The XML answer goes through
 * ConvertToJSON and then ConvertToCNObj.
 */
using System;
using System.Xml;

namespace cnapinet.sample
{
    // Makes each public call of ConceptNetAPI once on one word and prints what comes back.
    // Usage: [server address, default http://127.0.0.1:8084] [word, default dog]
    public class Program
    {
        public static void Main(string[] args)
        {
            Common.SERVER_URL = args.Length > 0 ? args[0] : "http://127.0.0.1:8084";
            Common.API_URL = Common.SERVER_URL + "/api/";
            string word = args.Length > 1 ? args[1] : "dog";
            ConceptNetAPI api = new ConceptNetAPI();

            Console.WriteLine("== lookup_concept_raw(en, " + word + ")");
            cn_concept concept = api.lookup_concept_raw(LANG.en, word);
            Console.WriteLine(concept.PPrint());

            Console.WriteLine("== surface_forms_for_concept");
            foreach (SurfaceFormObj form in api.surface_forms_for_concept(concept))
            {
                Console.WriteLine(form.PPrint());
            }

            Console.WriteLine("== lookup_concept_from_surface(en, " + word + ")");
            Console.WriteLine(api.lookup_concept_from_surface(LANG.en, word).PPrint());

            Console.WriteLine("== lookup_json(leftfeature, en, IsA/" + word + ")");
            Concept isA = api.lookup_json(ReturnTYPE.leftfeature, LANG.en, "IsA/" + word);
            Console.WriteLine(isA.PPrint());

            Console.WriteLine("== assertions_for_concept");
            Console.WriteLine(api.assertions_for_concept(isA).PPrint());

            Console.WriteLine("== lookup_xml(leftfeature, en, IsA/" + word + ")");
            XmlDocument xml = api.lookup_xml(ReturnTYPE.leftfeature, LANG.en, "IsA/" + word);
            Console.WriteLine(xml.OuterXml);

            Console.WriteLine("== ConvertToJSON");
            string json = ConceptNetAPI.ConvertToJSON(xml);
            Console.WriteLine(json);

            Console.WriteLine("== ConvertToCNObj");
            // ConvertToCNObj gives bare assertions, so they are added to a Concept named after the
            // word, which lets them print the way lookup_json's result prints.
            Concept converted = new Concept(word);
            converted.AddRange(ConceptNetAPI.ConvertToCNObj(json));
            Console.WriteLine(converted.PPrint());
        }
    }
}
