/*
 * Tests that drive StudioWeb's MainForm end to end. Each test writes a JSON description and a
 * document into a new folder, runs the form with POST arguments, and then reads back the files the
 * running ServiziOnline service stored in that user's archive folder. The constructor points the
 * UrlArchivio setting at that service before any test starts the form.
 */
using System;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using StudioWeb;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the fixture instance and do not run in parallel, so
    /// changes to CurrentDirectory and the settings do not overlap.
    /// </summary>
    [Collection("ServiziOnline")]
    public class StudioWebTests
    {
        /// <summary>
        /// The tests derive their variants with exact string Replace calls on this text, so the
        /// substrings "CED", "GPE", "cedolino_01" and the target_month pair must stay spelled as
        /// they are.
        /// </summary>
        const string Descrizione = "{ \"file_name\":\"cedolino_01\", \"file_type\":\"pdf\", \"source_id\":\"01234567890\", \"source_name\":\"Studio Rossi\", " +
            "\"speed_client_id\":\"42\", \"source_archive\":\"PAGHE\", \"doc_type\":\"CED\", \"copy_type\":\"1\", \"customer_id\":\"09876543210\", " +
            "\"target_tax_code\":\"RSSMRA80A01H501U\", \"description\":\"Cedolino gennaio\", \"target_section\":\"GPE\", \"target_month\":\"01\", " +
            "\"target_year\":\"2025\", \"emission_date\":\"2025-01-31\", \"send_notify\":\"1\", \"progressive\":\"1\", \"tags\":\"cedolini\", \"mensdesc\":\"Gennaio\" }";

        readonly ServiziOnlineInEsecuzione servizio;

        public StudioWebTests(ServiziOnlineInEsecuzione servizio)
        {
            this.servizio = servizio;
            // UrlArchivio, read from StudioWeb's settings, points at the stand-in.
            var impostazioni = (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("StudioWeb.Properties.Settings").GetProperty("Default").GetValue(null);
            // The indexer changes only the in-memory value. TrimEnd turns a URL ending in "/" into
            // the same URL without it.
            impostazioni["UrlArchivio"] = servizio.Url.TrimEnd('/');
        }

        /// <summary>
        /// Runs MainForm as Program does, with POST, for a user of its own, on this description and a
        /// document of that name in the current folder; gives the archive folder of that user.
        /// </summary>
        string Invia(string descrizione, string documento)
        {
            string cartella = Ambiente.CartellaNuova();
            File.WriteAllText(Path.Combine(cartella, "desc.txt"), descrizione + Environment.NewLine);
            File.WriteAllText(Path.Combine(cartella, documento), "contenuto di " + documento);
            // The user name is the folder's last segment, so the archive path returned below is
            // keyed by this folder.
            string utente = Path.GetFileName(cartella);
            // The "desc.txt" argument is relative, so it resolves against this directory.
            Environment.CurrentDirectory = cartella;
            // Application.Run blocks until the form closes, so the archive is only read after the
            // upload has finished.
            Application.Run(new MainForm(new[] { "POST", "studio.local", utente, "segreta", "/api?", "desc.txt" }));
            return Path.Combine(servizio.Archivio, utente);
        }

        [Fact]
        public void ArchiviaIlCedolinoDescritto()
        {
            string archivio = Invia(Descrizione, "cedolino_01.pdf");

            // The "tags" value "cedolini" names the subfolder, and file_name plus file_type gives
            // "cedolino_01.pdf".
            Assert.Equal("contenuto di cedolino_01.pdf", File.ReadAllText(Path.Combine(archivio, "cedolini", "cedolino_01.pdf")));
            var campi = JObject.Parse(File.ReadAllText(Path.Combine(archivio, "cedolini", "cedolino_01.pdf.json")));
            Assert.Equal("cedolino_01.pdf", (string)campi["FileAllegato"]);
            Assert.Equal("CED", (string)campi["Tipologia"]);
            Assert.Equal("01234567890", (string)campi["PartitaIvaStudio"]);
            Assert.Equal("09876543210", (string)campi["PartitaIvaAzi"]);
            Assert.Equal("RSSMRA80A01H501U", (string)campi["CodiceFiscaleDip"]);
            // This value follows target_section "GPE": the third test replaces it with "AMM" and
            // expects null.
            Assert.Equal("Paghe", (string)campi["BusinessUnit"]);
            Assert.Equal("01", (string)campi["Mese"]);
            Assert.Equal("2025", (string)campi["Anno"]);
            Assert.Equal("Gennaio", (string)campi["MensilitaDesc"]);
        }

        [Theory]
        [InlineData("cu", "certificazioni")]
        [InlineData("DPE", "personali")]
        [InlineData("DAZ", "aziendali")]
        public void IlTipoDocumentoSceglieLArchivio(string tipo, string cartella)
        {
            string archivio = Invia(Descrizione.Replace("\"CED\"", "\"" + tipo + "\""), "cedolino_01.pdf");

            // Exactly one subfolder is expected, so for these types the tag folder "cedolini" is
            // not created.
            Assert.Equal(new[] { cartella }, Array.ConvertAll(Directory.GetDirectories(archivio), Path.GetFileName));
            Assert.True(File.Exists(Path.Combine(archivio, cartella, "cedolino_01.pdf")));
        }

        [Fact]
        public void EstensioneMeseESezioneFacoltativi()
        {
            // The file name already carries ".txt", and the month pair is removed entirely.
            string descrizione = Descrizione.Replace("\"cedolino_01\"", "\"nota.txt\"").Replace("\"GPE\"", "\"AMM\"").Replace("\"target_month\":\"01\", ", "");

            string archivio = Invia(descrizione, "nota.txt");

            var campi = JObject.Parse(File.ReadAllText(Path.Combine(archivio, "cedolini", "nota.txt.json")));
            Assert.Equal("nota.txt", (string)campi["FileAllegato"]);
            Assert.Equal(JTokenType.Null, campi["Mese"].Type);
            Assert.Equal(JTokenType.Null, campi["BusinessUnit"].Type);
            Assert.Equal("2025", (string)campi["Anno"]);
        }
    }
}
