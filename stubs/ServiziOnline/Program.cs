// Stand-in for the online services that quariVel and StudioWeb call; it is not the real service.
// It listens on 127.0.0.1:PORT only, signs in any non-empty user and password (no real accounts),
// answers CheckIsUtente with false for every user, always (a licence check: the stand-in refuses),
// and keeps the archive's documents under FOLDER/USER/KIND/. Each call it takes is printed on a line.
// Usage: ServiziOnline.exe PORT FOLDER
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServiziOnline
{
    static class Program
    {
        static readonly ConcurrentDictionary<string, string> utentiPerToken = new ConcurrentDictionary<string, string>();
        static readonly string[] archivi = { "api/documenti/certificazioni", "api/documenti/personali", "api/documenti/aziendali", "api/documenti/cedolini" };
        static string cartella;

        static void Main(string[] args)
        {
            cartella = args[1];
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("in ascolto");
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Gestisci(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("errore " + ex.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Gestisci(HttpListenerContext context)
        {
            string percorso = context.Request.RawUrl.Split('?')[0].Trim('/');
            string corpo;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                corpo = reader.ReadToEnd();
            }
            if (context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 404;
                return;
            }

            if (percorso == "token")
            {
                var campi = HttpUtility.ParseQueryString(corpo);
                string utente = campi["userName"];
                Console.WriteLine("token " + utente);
                if (campi["grant_type"] != "password" || string.IsNullOrEmpty(utente) || string.IsNullOrEmpty(campi["password"]))
                {
                    context.Response.StatusCode = 400;
                    return;
                }
                string token = Guid.NewGuid().ToString("N");
                utentiPerToken[token] = utente;
                Rispondi(context, new JObject { ["access_token"] = token });
                return;
            }

            string autorizzazione = context.Request.Headers["Authorization"] ?? "";
            string utenteToken;
            if (!autorizzazione.StartsWith("Bearer ") || !utentiPerToken.TryGetValue(autorizzazione.Substring("Bearer ".Length), out utenteToken))
            {
                Console.WriteLine("rifiutato " + percorso);
                context.Response.StatusCode = 401;
                return;
            }

            var dati = JObject.Parse(corpo);
            if (percorso == "api/user/CheckIsUtente")
            {
                Console.WriteLine("CheckIsUtente " + dati["UsernameUser"]);
                Rispondi(context, false);
            }
            else if (Array.IndexOf(archivi, percorso) != -1)
            {
                string tipo = percorso.Substring(percorso.LastIndexOf('/') + 1);
                string destinazione = Path.Combine(cartella, utenteToken, tipo);
                string nomeFile = Path.GetFileName((string)dati["FileAllegato"]);
                Directory.CreateDirectory(destinazione);
                File.WriteAllBytes(Path.Combine(destinazione, nomeFile), Convert.FromBase64String((string)dati["Contenuto"]));
                dati.Remove("Contenuto");
                File.WriteAllText(Path.Combine(destinazione, nomeFile + ".json"), dati.ToString());
                Console.WriteLine("documento " + utenteToken + "/" + tipo + "/" + nomeFile);
                Rispondi(context, new JObject { ["Esito"] = true });
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        static void Rispondi(HttpListenerContext context, object risposta)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(risposta));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
