using System.Collections.Generic;

namespace Common.Network
{
    /// <summary>
    /// Value type: default(HttpTask) leaves all four members null, and HttpRouter treats a null
    /// UrlParams as "no query string".
    /// </summary>
    public struct HttpTask
    {
        /// <summary>
        /// The dictionary containing the key-value pairs of the HTTP headers.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Headers { get; private set; }

        /// <summary>
        /// The dictionary containing the key-value pairs of the parameters appended to the URL.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> UrlParams { get; private set; }

        /// <summary>
        /// The dictionary containing the key-value pairs of the parameters appended to the body of the request.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> BodyParams { get; private set; }

        /// <summary>
        /// The object responsible for encoding the request URI with the provided parameters.
        /// </summary>
        public IParameterEncoding bodyEncoding { get; private set; }


        /// <summary>
        /// Every argument may be null. The dictionaries are stored as passed, so later changes by
        /// the caller show up in the task.
        /// </summary>
        public HttpTask(System.Collections.Generic.Dictionary<string, string> urlParameters = null, System.Collections.Generic.Dictionary<string, string> headers = null, System.Collections.Generic.Dictionary<string, string> bodyParameters = null, IParameterEncoding bodyEncoding = null)
        {
            Headers = headers;
            UrlParams = urlParameters;
            BodyParams = bodyParameters;
            this.bodyEncoding = bodyEncoding;
        }
    }
}
