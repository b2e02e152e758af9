/*
 * Shared static strings that request code joins into query addresses for the remote service.
 */
namespace cnapinet
{
	public class Common
	{
        public static string SERVER_URL = "http://openmind.media.mit.edu";

        /// <summary>
        /// Computed once when the type initializes, so reassigning SERVER_URL later leaves this
        /// value unchanged.
        /// </summary>
        public static string API_URL = SERVER_URL + "/api/";

        public static string RESTDOC_URL = "http://csc.media.mit.edu/docs/conceptnet/webapi.html#rest-requests";

        public static string CLIENT_VERSION = "1";

        public static string API_URL_SUFFIX_JSON = "/query.json";

        public static string API_URL_SUFFIX_XML = "/query.xml";
	}
}
