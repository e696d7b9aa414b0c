/*
 * Sends an HTTP request described by an endpoint. The URL gets its query from the task's URL
 * parameters, and the method and endpoint headers are set. Any body parameters are then written as
 * a UTF-8 form body before the response is awaited.
 */
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Common.Network
{
    public class HttpRouter : IHttpRouter
    {
        

        /// <summary>
        /// The encoder is created on first use, which happens only when a request has URL
        /// parameters.
        /// </summary>
        System.Lazy<UrlEncoder> urlEncoder = new System.Lazy<UrlEncoder>();

        public async Task<HttpWebResponse> RequestAsync(IEndPoint endpoint)
        {
            var request = buildRequest(endpoint);
            if (endpoint.Task.BodyParams != null)
            {
                // The body parameters are joined as UrlEncoder joins the URL parameters.
                var body = Encoding.UTF8.GetBytes(string.Join("&", endpoint.Task.BodyParams.Select(p => p.Key + "=" + p.Value)));
                // The content type must be set before the request stream is opened, since headers
                // can no longer change after that.
                request.ContentType = "application/x-www-form-urlencoded";
                using (var stream = await request.GetRequestStreamAsync())
                {
                    await stream.WriteAsync(body, 0, body.Length);
                }
            }
            // For error status codes, GetResponseAsync throws WebException instead of returning
            // the response.
            var response = await request.GetResponseAsync();
            return (HttpWebResponse)response;
        }



        private HttpWebRequest buildRequest(IEndPoint endpoint)
        {
            string uri = endpoint.BaseURI.AbsoluteUri;

            if (endpoint.Task.UrlParams != null)
            {
                uri = urlEncoder.Value.Encode(endpoint.BaseURI, endpoint.Task.UrlParams).AbsoluteUri;
            }

            var httpWebRequest = (HttpWebRequest) HttpWebRequest.Create(uri);
            httpWebRequest.Method = endpoint.HttpMethod.Method;

            if (endpoint.Headers != null)
            {
                addHeaders(httpWebRequest, endpoint);
            }

            return httpWebRequest;
        }

        private void addHeaders(HttpWebRequest webRequest, IEndPoint endpoint)
        {         
            foreach (var p in endpoint.Headers)
            {
                webRequest.Headers.Add(p.Key, p.Value);
            }
        }
    }
}
