/*
 * Builds a query string by joining each parameter as key=value with '&' and sets it on a URI,
 * replacing any query already there. One overload updates a request message in place; the other
 * returns a new Uri.
 */
using System;
using System.Collections.Generic;

namespace Common.Network
{
    public class UrlEncoder : IParameterEncoding
    {
        public void Encode(ref System.Net.Http.HttpRequestMessage requestMessage, System.Collections.Generic.Dictionary<string, string> parameters)
        {
            UriBuilder uriBuilder = new UriBuilder(requestMessage.RequestUri);

            string urlParameters = "";

            foreach (KeyValuePair<string, string> p in parameters)
            {
                // For {a:1, b:2} the loop builds a=1&b=2& and the trailing '&' is then cut, giving
                // a=1&b=2.
                urlParameters += (p.Key + "=" + p.Value + "&");
            }

            // An empty dictionary leaves an empty query, which clears the existing one.
            if (urlParameters.Length > 0)
                urlParameters = urlParameters.Substring(0, urlParameters.Length-1);

            uriBuilder.Query = urlParameters.ToString();

            requestMessage.RequestUri = new Uri(uriBuilder.ToString());
        }




        public Uri Encode(Uri baseRequestUri, System.Collections.Generic.Dictionary<string, string> parameters)
        {
            UriBuilder uriBuilder = new UriBuilder(baseRequestUri);

            System.String urlParameters = "";

            foreach (System.Collections.Generic.KeyValuePair<string, string> p in parameters)
            {
                urlParameters += (p.Key + "=" + p.Value + "&");
            }

            if (urlParameters.Length > 0)
                urlParameters = urlParameters.Substring(0, urlParameters.Length - 1);

            uriBuilder.Query = urlParameters.ToString();

            return new Uri(uriBuilder.ToString());
        }
    }
}
