using System.Net;
using System.Text;

namespace Studio_No_HBE
{
    /// <summary>
    /// HTTP calls of the GET and POST commands towards NomeServer.
    /// </summary>
    public class HTTPComm
    {
        public string NomeServer { get; set; }

        public string FileJSON { get; set; }

        /// <summary>
        /// GET of NomeServer followed by the query.
        /// </summary>
        public void HttpGet(string query)
        {
            using (var client = new WebClient())
            {
                client.DownloadString(NomeServer + query);
            }
        }

        /// <summary>
        /// FileJSON posted as application/json to NomeServer.
        /// </summary>
        public void HttpPostJSON()
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                client.UploadString(NomeServer, FileJSON);
            }
        }
    }
}
