/*
 * Writes a parameter dictionary into a request; ref lets implementations replace the message.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Common.Network
{
    public interface IParameterEncoding
    {
        void Encode(ref HttpRequestMessage requestMessage, Dictionary<string, string> parameters);
    }
}
