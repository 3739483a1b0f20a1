/*
 * Launches a browser session for a user from command-line arguments: username, password, a
 * contract request and a theme digit. The contract request is resolved to a code through
 * CcnlZenlario. A service account then checks whether the user is enabled, after which a second
 * ApiWrapper logs in as that user. Its token, a timestamp and an MD5 hash go into the LoginExt URL
 * that Process.Start opens. Any exception, including fewer than four arguments, ends in a single
 * generic message box.
 */
using mivoLia;
using System;
using System.Configuration;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;

namespace quariVel
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string urlServizio = ConfigurationManager.AppSettings["UrlServizio"];
                ApiWrapper apiWrapper = new ApiWrapper(urlServizio, "<API_USERNAME>", "<API_PASSWORD>");
                string username = args[0];
                string temaUI;
                // Digits "1" to "9" each select a theme code, and any other value means no theme
                // parameter. For example, "2" gives "s11", so the path becomes
                // "/raccoltaCcnl?idc=" plus the code plus "&t[]=s11".
                if (args[3] == "1")
                {
                    temaUI = "s06";
                }
                else if (args[3] == "2")
                {
                    temaUI = "s11";
                }
                else if (args[3] == "3")
                {
                    temaUI = "s07";
                }
                else if (args[3] == "4")
                {
                    temaUI = "s09";
                }
                else if (args[3] == "5")
                {
                    temaUI = "s04";
                }
                else if (args[3] == "6")
                {
                    temaUI = "s02";
                }
                else if (args[3] == "7")
                {
                    temaUI = "s03";
                }
                else if (args[3] == "8")
                {
                    temaUI = "s15";
                }
                else if (args[3] == "9")
                {
                    temaUI = "s08";
                }
                else { temaUI = "noTema"; }

                string request = args[2];
                CcnlZenlario.CercaDescCcnl(request);
                string ccnlZenlario = CcnlZenlario.CercaCodiceCcnl(request);

                // An empty or whitespace-only code stops the flow here, before any user check or
                // second login.
                if (string.IsNullOrEmpty(ccnlZenlario) || String.IsNullOrWhiteSpace(ccnlZenlario))
                {
                    MessageBox.Show("Contratto non codificato in Suite Ccnl", "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    if (TestaUser(apiWrapper, username))
                    {
                        string password = args[1];
                        // This second login uses the user's own credentials, so the token and
                        // Username placed in the redirect belong to that user, not to the service
                        // account.
                        ApiWrapper apiWrapperUser = new ApiWrapper(urlServizio, username, password);

                        string raccCcnlTema = "/raccoltaCcnl?idc=" + ccnlZenlario;
                        if (temaUI != "noTema")
                        {
                            raccCcnlTema += "&t[]=" + temaUI;
                        }

                        LoginAutomaticaRedirectCcnl(apiWrapperUser, raccCcnlTema);
                    }
                    else
                    {
                        MessageBox.Show("Utente non abilitato alla Suite Ccnl", "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Funzione Suite Ccnl non attiva ", "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private static bool TestaUser(ApiWrapper apiWrapper, string usernameUser)
        {
            // The boxed result from InvokeUrl is unboxed to bool. A failing call throws instead
            // and is caught in Main.
            return (bool)apiWrapper.InvokeUrl<bool>("api/user/CheckIsUtente", new { UsernameUser = usernameUser });
        }

        private static void LoginAutomaticaRedirectCcnl(ApiWrapper apiWrapper, string raccCcnl)
        {


            // This gives a 12-digit local timestamp, precise to the minute.
            var date = DateTime.Now.ToString("yyyyMMddHHmm");


            // Encoding the path keeps its '?', '&' and '=' inside the single redirectUrl value
            // rather than letting them become parameters of the outer URL.
            var escapedRedirectUrl = HttpUtility.UrlEncode(raccCcnl);

            // The hash input is the key, username, token and timestamp concatenated in that order.
            // The query below sends the same date string as d.
            var hashemail = CalculateMd5Hash("<HASH_KEY>" + apiWrapper.Username + apiWrapper.Token + date);


            // The base URL plus "LoginExt" is passed through Decode before the query is appended.
            // The token is appended without URL encoding.
            System.Diagnostics.Process.Start(Decode(apiWrapper.BaseUrl + "LoginExt") + "?t=" + hashemail + "&u=" + HttpUtility.UrlEncode(apiWrapper.Username) + "&d=" + date + "&token=" + apiWrapper.Token + "&redirectUrl=" + escapedRedirectUrl);

        }

        /// <summary>
        /// Converts hex char to unicode char
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private static string DecodeEvaluator(Match match)
        {
            // The leading '%' is dropped and the remaining two characters are read as hex: "%41"
            // becomes 0x41, which is 65, which gives "A".
            return Convert.ToChar(int.Parse(match.Value.Substring(1), NumberStyles.HexNumber)).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts percent encoded unicode string to string
        /// </summary>
        /// <param name="str">Encoded string</param>
        /// <returns>Decoded string</returns>
        private static string Decode(string str)
        {
            // '+' characters become spaces before escapes are expanded, so "a+b%2Bc" decodes to "a
            // b+c".
            return Regex.Replace(str.Replace('+', ' '), "%[0-9a-zA-Z][0-9a-zA-Z]", DecodeEvaluator);
        }

        private static string CalculateMd5Hash(string strInput)
        {
            // ASCII encoding turns any non-ASCII character into '?' before hashing.
            var inputBytes = Encoding.ASCII.GetBytes(strInput);
            var hash = MD5.Create().ComputeHash(inputBytes);
            var sb = new StringBuilder();
            foreach (var hashByte in hash)
            {
                // Each byte becomes two lowercase hex digits, so the 16-byte MD5 digest yields a
                // 32-character string.
                sb.Append(hashByte.ToString("x2"));
            }
            return sb.ToString();
        }


    }
}
