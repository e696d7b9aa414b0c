/*
 * Describes an HTTP request: base URI, method, HttpTask value and header dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Common.Network
{
    public interface IEndPoint
    {
        Uri BaseURI { get; }
        HttpMethod HttpMethod { get; }
        HttpTask Task { get; }
        Dictionary<string, string> Headers { get; }
    }
}
