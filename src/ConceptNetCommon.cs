/*
 * Data classes that Json.NET fills from the service's JSON replies. An assertion links two
 * concepts through a relation and carries frequency, language and score, while a surface form ties
 * text to a concept. Many fields are typed object, so whatever JSON value arrives is stored
 * without conversion to a fixed type. Concept pairs a keyword with a list of assertions, and the
 * PPrint methods render these for display.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace cnapinet
    {
        public class cn_language
            {
                public object id { get; set; }
            }
        public class cn_relation
            {
                public object name { get; set; }
            }
        public class cn_frequency
            {
                public cn_language language { get; set; }
                public object resource_uri { get; set; }
                public Object text { get; set; }
                public int value { get; set; }
            }
        public class cn_concept
            {
                public Object canonical_name { get; set; }
                public cn_language language { get; set; }
                public Object resource_uri { get; set; }
                public Object text { get; set; }
                /// <summary>
                /// Renders the concept with its nested language object as indented JSON;
                /// SurfaceFormObj uses the same pattern below.
                /// </summary>
                public string PPrint()
                {
                    return (this != null ? JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented) : "null");
                }
            }
        public class AssertionObj
            {
                public cn_concept concept1 { get; set; }
                public cn_concept concept2 { get; set; }
                public cn_frequency frequency { get; set; }
                public cn_language language { get; set; }
                public cn_relation relation { get; set; }
                public object resource_uri { get; set; }
                public int score{get;set;}
            }
        public class SurfaceFormObj
            {
                public string residue { get; set; }
                public string text { get; set; }
                public cn_concept concept { get; set; }
                public cn_language language { get; set; }
                public string PPrint()
                {
                    return (this != null ? JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented) : "null");
                }
            }

        /// <summary>
        /// Inherits List, so callers fill it with AddRange and iterate it directly, while text
        /// keeps the keyword given to the constructor.
        /// </summary>
        public class Concept : List<AssertionObj>
        {
            private string _text = "";
            public string text
            {
                get { return _text; }
                set { _text = value; }
            }
            public Concept(string keyword)
            {
                _text = keyword;
            }
            /// <summary>
            /// Writes one line per assertion as relation, first concept, arrow, second concept and
            /// bracketed score; for keyword dog and one IsA assertion from dog to animal scored 3
            /// it yields "dog : {", then " IsA dog -&gt; animal [3]", then "} ". Every relation
            /// name and concept text must be non-null or ToString throws.
            /// </summary>
            public string PPrint()
            {
                string sOut = text + " : { " + System.Environment.NewLine;
                if (this != null)
                {
                    foreach (AssertionObj a in this)
                    {
                        sOut = sOut + " " + a.relation.name.ToString() + " " + a.concept1.text.ToString() + " -> " + a.concept2.text.ToString() + " ";
                        sOut = sOut + "[" + a.score.ToString() + "]";
                        sOut += System.Environment.NewLine;
                    }
                }
                else
                {
                    sOut = sOut + "null" + System.Environment.NewLine;
                }
                sOut += "} ";
                return sOut;
            }
        }
    }
