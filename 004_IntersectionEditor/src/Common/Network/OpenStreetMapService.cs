/*
 * Looks up places by street name and returns the JSON reply as a list of OSMData. GetOSMDatas
 * builds an OpenStreetMapEndPoint with format=json and q set to the name, and sends it through
 * HttpRouter. On a 200 reply it reads the UTF-8 body and deserializes it. For any other status it
 * returns an empty list.
 */
using Common.Config;
using Common.Network;
using IntersectionEditor.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Common.Network
{
    public class OpenStreetMapService
    {
        private readonly Byte[] ssap;
        private readonly Byte[] tlas;

        public OpenStreetMapService(Byte[] ssap, Byte[] tlas)
        {
            this.ssap = ssap;
            this.tlas = tlas;
        }

        public async Task<List<OSMData>> GetOSMDatas(string streetName)
        {
            HttpRouter router = new HttpRouter();
            OpenStreetMapEndPoint openStreetMapEndpoint = new OpenStreetMapEndPoint(OpenStreetMapEndPoint.OpenStreetMapPath.GetStreetGeoLocation, new Dictionary<string, string>() { { "format", "json" }, { "q", streetName } }, ssap, tlas);
            // Exceptions thrown by RequestAsync are not caught here and reach the caller.
            HttpWebResponse response = await router.RequestAsync(openStreetMapEndpoint);

            // Stays empty and is returned as-is unless the status is OK.
            List<OSMData> ret = new List<OSMData>();

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Reading and parsing run through Task.Factory.StartNew, and awaiting that task
                // hands back the parsed list.
                ret = await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        string json = null;
                        using (StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                        {
                            json = reader.ReadToEnd();
                        }
                        return json != null ? JsonConvert.DeserializeObject<List<OSMData>>(json) : null;
                    }
                    catch (Exception ex)
                    {
                        // Any read or JSON failure is logged and turned into an empty list, so
                        // parse errors never reach the caller.
                        string msg = $"GetOSMDatas: {ex.Message}";
                        Logger.GetLog().Error(msg, ex);
                        return new List<OSMData>();
                    }
                });
            }

            return ret;
        }
    }
}
