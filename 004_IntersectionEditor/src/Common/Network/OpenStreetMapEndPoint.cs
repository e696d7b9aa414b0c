/*
 * Describes the one HTTP request used for the OpenStreetMap street lookup as an IEndPoint, built
 * from a path value, query parameters and two byte arrays. The base URI comes from
 * ConfigConstants.GetOSMServer, the method is GET, the parameters travel inside an HttpTask, and
 * no headers are supplied. The path enum has a single member, so every instance describes the same
 * lookup.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using Common.Config;

namespace Common.Network
{
    public class OpenStreetMapEndPoint : IEndPoint
    {
        private const string OSM0 = "6J6Wx59UX34dSCa5gyqCnkCn1sKaq4Tmrmo9IEITfWtmhZwMMlzQ=";

        private readonly OpenStreetMapPath urlPath;
        private readonly Dictionary<String, String> urlParams;
        private Byte[] ssap;
        private Byte[] tlas;

        public OpenStreetMapEndPoint(OpenStreetMapPath path, Dictionary<string, string> urlParams, byte[] ssap, Byte[] tlas)
        {
            urlPath = path;
            this.urlParams = urlParams;
            this.ssap = ssap;
            this.tlas = tlas;
        }

        /// <summary>
        /// Rebuilt on every read from whatever GetOSMServer returns for the stored ssap and tlas
        /// arrays and the fixed string ending in OSM0.
        /// </summary>
        public Uri BaseURI => new Uri(ConfigConstants.GetOSMServer(ssap, tlas, $"eLAVK3YPcYSu7w4r6k56pLwdu/4kUO1Vj29UYntTsK3yI9TKPe1GcY/{OSM0}"));

        public HttpMethod HttpMethod
        {
            get
            {
                switch (urlPath)
                {
                    case OpenStreetMapPath.GetStreetGeoLocation:
                        return HttpMethod.Get;
                }
                // Every path yields GET, so the switch does not change the result.
                return HttpMethod.Get;
            }
        }

		public HttpTask Task
        {
            get
            {
                switch (urlPath)
                {
                    case OpenStreetMapPath.GetStreetGeoLocation:
                        return new HttpTask(urlParams);
                }
                // Reached only for a path value outside the declared enum member, giving a default
                // HttpTask.
                return default(HttpTask);
            }
        }

        /// <summary>
        /// Explicit interface member, so it is visible only through IEndPoint, and it returns null
        /// for every path.
        /// </summary>
        Dictionary<string, string> IEndPoint.Headers => null;

        public enum OpenStreetMapPath
        {
            GetStreetGeoLocation
        }
    }
}
