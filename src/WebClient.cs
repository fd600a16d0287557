/*
 * Blocking HTTP calls to the CMS server, each url taken relative to the base address from
 * MTTA_SERVER_URL or a local default. Both calls give the reply body, with POST sending the bytes
 * as a form. Any failure, an error status included, gives an empty string.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MalariaTreatmentTrackingApp
{
    public class WebClient
    {
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Keep the trailing slash: relative to base path /api/, CMSImport_V3.php resolves to
        /// /api/CMSImport_V3.php, but relative to /api it resolves to /CMSImport_V3.php.
        /// </summary>
        string baseAddress = Environment.GetEnvironmentVariable("MTTA_SERVER_URL") ?? "http://localhost:5000/";

        public string GetDataFromRestService(string url)
        {
            try
            {
                return client.GetStringAsync(new Uri(new Uri(baseAddress), url)).Result;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public string PostDataToRestService(string url, byte[] content)
        {
            try
            {
                ByteArrayContent body = new ByteArrayContent(content);
                body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                using (HttpResponseMessage response = client.PostAsync(new Uri(new Uri(baseAddress), url), body).Result)
                {
                    response.EnsureSuccessStatusCode();
                    return response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
    }
}
