/*
 * Calls a remote HTTP service as one authenticated user. The constructor exchanges username and
 * password for a bearer token at BaseUrl plus "/token". InvokeUrl then reuses the shared BaseUrl
 * and Token state to POST JSON and deserialize the reply. The constructor must run first, because
 * a failed login leaves Token null instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace quariVel
{
    partial class ApiWrapper
    {
        public string Username { get; private set; }

        public string BaseUrl { get; private set; }

        public string Token { get; private set; }

        public ApiWrapper(string baseUrl, string username, string password)
        {
            BaseUrl = baseUrl;
            Username = username;
            var request = WebRequest.Create(baseUrl + "/token") as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = new CookieContainer();
            // Escaping keeps characters such as '&' or '=' in the password from splitting the form
            // fields. A null username or password is sent as an empty value.
            var body = string.Format("grant_type=password&userName={0}&password={1}", Uri.EscapeDataString(username ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty));
            var bytes = Encoding.UTF8.GetBytes(body);
            // The length must be the UTF-8 byte count, not the character count: "è" is one
            // character but two bytes.
            request.ContentLength = bytes.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            // Only the response phase is guarded. A failure while opening the request stream above
            // propagates to the caller, while any error from here on shows a message box and
            // leaves Token null.
            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                var enc = Encoding.GetEncoding(response.CharacterSet);
                using (var read = new StreamReader(response.GetResponseStream(), enc))
                {
                    try
                    {
                        var result = JsonConvert.DeserializeObject<JObject>(read.ReadToEnd());
                        // If the reply has no access_token, the indexer returns null and ToString
                        // throws. The inner catch then turns this into a message.
                        Token = result["access_token"].ToString();
                    }
                    catch (System.Exception)
                    {
                        MessageBox.Show("Deserialize Token " , "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("Get Response " , "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Go on specified url on current basic url.
        /// </summary>
        /// <param name="url">page url, for example /api/scadenze/getlist</param>
        internal object InvokeUrl<T>(string url, object parameters = null)
        {
            // The url is appended to BaseUrl as given, with no separator added.
            var request = WebRequest.Create(BaseUrl + url) as HttpWebRequest;
            request.Method = "POST";
            // When login failed, Token is null and this header becomes just "Bearer ".
            request.Headers.Add("Authorization", "Bearer " + Token);
            request.ContentType = "application/json";
            request.Expect = "application/json";
            // Zero length is the default, so a call without parameters posts an empty body.
            request.ContentLength = 0;
            var body = JsonConvert.SerializeObject(parameters);
            if (parameters != null)
            {
                request.ContentLength = Encoding.UTF8.GetByteCount(body);
                using (var write = new StreamWriter(request.GetRequestStream()))
                {
                    write.Write(body);
                }
            }
            // There is no catch here: a failing or non-success reply surfaces as an exception in
            // the caller.
            var response = (request.GetResponse()) as HttpWebResponse;

            var enc = Encoding.GetEncoding(response.CharacterSet);
            using (var read = new StreamReader(response.GetResponseStream(), enc))
            {
                // The result is returned as object. For example, with T as bool and the body
                // "true", a boxed true comes back and the caller must cast it.
                return JsonConvert.DeserializeObject<T>(read.ReadToEnd());
            }
        }
    }
}
