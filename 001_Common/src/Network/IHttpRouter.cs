/*
 * Internal contract: asynchronously request an endpoint, yielding an HttpWebResponse.
 */
using System.Net;
using System.Threading.Tasks;

namespace Common.Network
{
    internal interface IHttpRouter
    {
        Task<HttpWebResponse> RequestAsync(IEndPoint endpoint);
    }
}
