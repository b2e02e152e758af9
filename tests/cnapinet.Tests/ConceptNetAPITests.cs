/*
 * Checks the public calls of ConceptNetAPI against the loopback server that ServerFixture starts,
 * with expected values taken from that server's data file. Expected orders follow the server:
 * assertions come highest score first and surface forms in file order. A word with no rows gets a
 * 404, which the last test expects to come back as empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Xunit;

namespace cnapinet.Tests
{
    /// <summary>
    /// xUnit builds one ServerFixture for every test in this class, so the server is started and
    /// Common points at it before the first test, and it is closed after the last.
    /// </summary>
    public class ConceptNetAPITests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own ConceptNetAPI.
        /// </summary>
        private readonly ConceptNetAPI api = new ConceptNetAPI();

        private static string[] Concept2Texts(IEnumerable<AssertionObj> assertions)
        {
            // Reduces assertions to their concept2 texts in order, so Assert.Equal checks both
            // which targets came back and how they are ranked.
            return assertions.Select(a => Convert.ToString(a.concept2.text)).ToArray();
        }

        [Fact]
        public void lookup_json_gives_the_features_of_the_word_highest_score_first()
        {
            Concept dog = api.lookup_json(ReturnTYPE.leftfeature, LANG.en, "IsA/dog");

            Assert.Equal("dog", dog.text);
            Assert.Equal(new[] { "pet", "animal" }, Concept2Texts(dog));
            string nl = Environment.NewLine;
            // Environment.NewLine keeps the expected PPrint text right on any platform; the
            // bracketed 8 and 5 are the scores that put pet before animal.
            Assert.Equal("dog : { " + nl + " IsA dog -> pet [8]" + nl + " IsA dog -> animal [5]" + nl + "} ", dog.PPrint());
        }

        [Fact]
        public void lookup_xml_gives_the_document_of_the_resource()
        {
            XmlDocument doc = api.lookup_xml(ReturnTYPE.concept, LANG.en, "dog");

            // The server names the root element response and gives each field of the concept
            // object its own child element, which is what these XPath paths select.
            Assert.Equal("dog", doc.SelectSingleNode("/response/text").InnerText);
            Assert.Equal("/api/en/concept/dog/", doc.SelectSingleNode("/response/resource_uri").InnerText);
        }

        [Fact]
        public void ConvertToCNObj_reads_the_assertions_of_an_xml_answer_through_ConvertToJSON()
        {
            string json = ConceptNetAPI.ConvertToJSON(api.lookup_xml(ReturnTYPE.leftfeature, LANG.en, "IsA/dog"));

            var assertions = ConceptNetAPI.ConvertToCNObj(json);

            Assert.Equal(new[] { "pet", "animal" }, Concept2Texts(assertions));
            // The XML route must give the same assertions and scores as the JSON route of the
            // first test.
            Assert.Equal(new[] { 8, 5 }, assertions.Select(a => a.score));
            Assert.All(assertions, a => Assert.Equal("IsA", Convert.ToString(a.relation.name)));
        }

        [Fact]
        public void lookup_concept_raw_gives_the_concept()
        {
            cn_concept dog = api.lookup_concept_raw(LANG.en, "dog");

            Assert.Equal("dog", Convert.ToString(dog.text));
            Assert.Equal("/api/en/concept/dog/", Convert.ToString(dog.resource_uri));
        }

        [Fact]
        public void lookup_concept_from_surface_gives_the_surface_form_with_its_concept()
        {
            SurfaceFormObj dogs = api.lookup_concept_from_surface(LANG.en, "dogs");

            Assert.Equal("dogs", dogs.text);
            Assert.Equal("1s", dogs.residue);
            Assert.Equal("dog", Convert.ToString(dogs.concept.text));
        }

        [Fact]
        public void surface_forms_for_concept_gives_the_concepts_forms_up_to_the_limit()
        {
            cn_concept dog = api.lookup_concept_raw(LANG.en, "dog");

            // The three forms come back in data file order, and a limit of 2 keeps the first two.
            Assert.Equal(new[] { "dog", "dogs", "a dog" }, api.surface_forms_for_concept(dog).Select(f => f.text));
            Assert.Equal(new[] { "dog", "dogs" }, api.surface_forms_for_concept(dog, 2).Select(f => f.text));
        }

        [Fact]
        public void assertions_for_concept_keeps_the_assertions_of_the_direction_up_to_the_limit()
        {
            Concept dog = api.lookup_json(ReturnTYPE.leftfeature, LANG.en, "IsA/dog");

            // With all, the word's assertions are sorted by score whichever side the word is on,
            // so the one from puppy, whose concept2 is dog, comes last; forward drops it and
            // backward keeps only it.
            Assert.Equal(new[] { "pet", "animal", "bark", "dog" }, Concept2Texts(api.assertions_for_concept(dog, DIRECTION.all)));
            Assert.Equal(new[] { "pet", "animal", "bark" }, Concept2Texts(api.assertions_for_concept(dog, DIRECTION.forward)));
            Concept backward = api.assertions_for_concept(dog, DIRECTION.backward);
            Assert.Equal("puppy", Convert.ToString(backward.Single().concept1.text));
            Assert.Equal(new[] { "pet", "animal" }, Concept2Texts(api.assertions_for_concept(dog, DIRECTION.all, 2)));
            Assert.Equal("dog", api.assertions_for_concept(dog).text);
        }

        [Fact]
        public void unknown_words_and_bad_json_give_empty_results()
        {
            cn_concept unknown = api.lookup_concept_raw(LANG.en, "zzz");
            Assert.Null(unknown.resource_uri);
            Assert.Empty(api.surface_forms_for_concept(unknown));

            Concept none = api.lookup_json(ReturnTYPE.leftfeature, LANG.en, "IsA/zzz");
            Assert.Equal("zzz", none.text);
            Assert.Empty(none);

            Assert.Empty(ConceptNetAPI.ConvertToCNObj("not json"));
        }
    }
}
