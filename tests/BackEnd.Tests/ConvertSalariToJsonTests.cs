/*
 * Runs ConvertSalariToJson.exe under mono on a salari.txt made of a header line and pipe-separated
 * company lines, then reads salari.json out of the Salari.zip written beside it and checks its
 * DatiSintetico header and FogliSalari array. Riga100 starts from a base of filled fields that
 * each test overrides, so a test changes only the fields it is about. The tests check that a
 * successful run removes the input, that zero or blank values come back as null or are left out,
 * that a second column missing certain fields is dropped, and that a short line or an extra
 * argument leaves the input and writes no zip. One test serializes and rereads Record100 in
 * process without running the program.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ConvertSalariToJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    public class ConvertSalariToJsonTests
    {
        /// <summary>
        /// The leading pipe makes field 0 empty, so field 1 is the record type "010"; field 6 is
        /// read back as TotaleQuadratura 12345, and the postal code 187 is expected back padded as
        /// "00187".
        /// </summary>
        const string Testata = "|010|2025|3|2|0|12345|STUDIO ROSSI|RSSMRA80A01H501U|VIA ROMA 1|ROMA|187|RM|2|1|PAGHE|";

        /// <summary>A company line of 161 fields, empty but for the given ones, with both columns' PAT set.</summary>
        static string Riga100(Dictionary<int, string> campi)
        {
            var token = new string[161];
            // Index 0 is never set, so the line starts with "|"; fields 86 to 89 fill the second
            // column (PAT 222, with "4" read back as "04") and field 160 is read back as
            // QuadraturaPerFoglio 80000.
            var completi = new Dictionary<int, string> { { 1, "100" }, { 2, "2025" }, { 3, "12" }, { 4, "DITTA" }, { 5, "1234567" }, { 6, "5" },
                { 13, "111" }, { 14, "3" }, { 15, "722" }, { 16, "1" }, { 86, "222" }, { 87, "4" }, { 88, "411" }, { 89, "2" }, { 160, "80000" } };
            // Given fields replace base ones, so "" blanks a base field rather than leaving it
            // set.
            foreach (var campo in campi)
                completi[campo.Key] = campo.Value;
            foreach (var campo in completi)
                token[campo.Key] = campo.Value;
            // Unset entries join as empty fields, and the trailing pipe adds one more empty field
            // after field 160.
            return string.Join("|", token) + "|";
        }

        /// <summary>Runs the program on a salari.txt of these lines; gives the folder it was in.</summary>
        static string Converti(string argomentiInPiu, params string[] righe)
        {
            string cartella = Ambiente.CartellaNuova();
            string input = Path.Combine(cartella, "salari.txt");
            File.WriteAllLines(input, righe);
            var processo = Ambiente.AvviaMono(Ambiente.Eseguibile("001_ConvertSalariToJson", "ConvertSalariToJson.exe"), "\"" + input + "\"" + argomentiInPiu);
            // Waits up to a minute; the exit code is not checked, since each test judges the run
            // by the files left in the folder.
            Assert.True(processo.WaitForExit(60000));
            return cartella;
        }

        static JObject LeggiJson(string cartella)
        {
            // A missing zip or entry makes the test fail with an exception rather than an
            // assertion.
            using (var zip = ZipFile.OpenRead(Path.Combine(cartella, "Salari.zip")))
            using (var reader = new StreamReader(zip.GetEntry("salari.json").Open()))
                return JObject.Parse(reader.ReadToEnd());
        }

        [Fact]
        public void ConverteLaDichiarazioneInSalariZip()
        {
            // The first line sets field 19, read back as ColonnaUno RetribuzioniTotaliA 50000; the
            // second blanks field 86, the second column's PAT, so its ColonnaDue is expected null.
            string cartella = Converti("", Testata,
                Riga100(new Dictionary<int, string> { { 4, "DITTA UNO" }, { 19, "50000" } }),
                Riga100(new Dictionary<int, string> { { 4, "DITTA DUE" }, { 86, "" } }));

            var json = LeggiJson(cartella);
            // After a successful conversion the input file is expected to be gone.
            Assert.False(File.Exists(Path.Combine(cartella, "salari.txt")));
            var sintetico = json["DatiSintetico"];
            Assert.Equal("010", (string)sintetico["TipoRecord"]);
            Assert.Equal(2025, (int)sintetico["AnnoCompetenza"]);
            Assert.Equal(12345, (int)sintetico["TotaleQuadratura"]);
            Assert.Equal("STUDIO ROSSI", (string)sintetico["NominativoRagioneSociale"]);
            Assert.Equal("00187", (string)sintetico["CAP"]);
            var fogli = (JArray)json["FogliSalari"];
            Assert.Equal(2, fogli.Count);
            Assert.Equal("DITTA UNO", (string)fogli[0]["AnagraficaDitta"]["RagioneSociale"]);
            Assert.Equal("05", (string)fogli[0]["AnagraficaDitta"]["ControcodiceDitta"]);
            Assert.Equal(50000, (int)fogli[0]["ColonnaUno"]["RetribuzioniTotaliA"]);
            Assert.Equal(222, (int)fogli[0]["ColonnaDue"]["CodicePat"]);
            Assert.Equal("04", (string)fogli[0]["ColonnaDue"]["ControcodicePat"]);
            Assert.Equal(80000, (int)fogli[0]["DatiFinali"]["QuadraturaPerFoglio"]);
            Assert.Equal("DITTA DUE", (string)fogli[1]["AnagraficaDitta"]["RagioneSociale"]);
            Assert.Equal(JTokenType.Null, fogli[1]["ColonnaDue"].Type);
            // No discount fields were given, so the list is expected as null rather than as an
            // empty array.
            Assert.Equal(JTokenType.Null, fogli[0]["ColonnaUno"]["ScontiRata"].Type);
        }

        [Fact]
        public void ColonnaDueSenzaControcodiceVoceOInquadramentoVieneScartata()
        {
            // Each line spoils one of fields 87 to 89: an empty controcodice, a voce of "x" and an
            // empty inquadramento; every ColonnaDue is expected null.
            var fogli = LeggiJson(Converti("", Testata,
                Riga100(new Dictionary<int, string> { { 87, "" } }),
                Riga100(new Dictionary<int, string> { { 88, "x" } }),
                Riga100(new Dictionary<int, string> { { 89, "" } })))["FogliSalari"];

            Assert.All(fogli, foglio => Assert.Equal(JTokenType.Null, foglio["ColonnaDue"].Type));
        }

        [Fact]
        public void ScontiEQuoteEsentiVuotiSonoSaltati()
        {
            // Of these eight code and amount pairs only those whose code is blank or "0" and whose
            // amount is blank or 0 are expected to be skipped, leaving 7 with 0, a blank code with
            // 500, B with 0 and a single-space code with 300; the expected strings show blank
            // codes as empty text.
            var colonna = LeggiJson(Converti("", Testata, Riga100(new Dictionary<int, string> {
                { 21, "0" }, { 22, "0" }, { 23, "7" }, { 24, "0" },
                { 25, "" }, { 26, "500" }, { 27, "0" }, { 28, "" },
                { 29, "" }, { 30, "" }, { 31, "0" }, { 32, "0" }, { 33, "B" }, { 34, "0" }, { 35, " " }, { 36, "300" } })))["FogliSalari"][0];

            var uno = colonna["ColonnaUno"];
            Assert.Equal(new[] { "7:0" }, uno["ScontiRegolazione"].Select(s => s["CodiceScontoReg"] + ":" + s["RetribuzioneScontoReg"]));
            Assert.Equal(new[] { ":500" }, uno["ScontiRata"].Select(s => s["CodiceScontoRat"] + ":" + s["RetribuzioneScontoRat"]));
            Assert.Equal(new[] { "B:0", ":300" }, uno["QuoteParzialmenteEsenti"].Select(s => s["CodiceQuotaEsente"] + ":" + s["RetribuzioneQuotaEsente"]));
            var due = colonna["ColonnaDue"];
            // Column two got none of these fields, so its lists are expected as null, not empty.
            Assert.Equal(JTokenType.Null, due["ScontiRegolazione"].Type);
            Assert.Equal(JTokenType.Null, due["ScontiRata"].Type);
            Assert.Equal(JTokenType.Null, due["QuoteParzialmenteEsenti"].Type);
        }

        [Fact]
        public void PercentualiEImportiAZeroSonoScrittiComeNull()
        {
            // Fields 10 and 11 are read back as the mountain and disadvantaged-zone percentages,
            // 20 and 93 as each column's QuoteParzialmenteEsentiB; zero becomes null while 15 and
            // 500 are kept.
            var foglio = LeggiJson(Converti("", Testata,
                Riga100(new Dictionary<int, string> { { 10, "0" }, { 11, "15" }, { 20, "0" }, { 93, "500" } })))["FogliSalari"][0];

            Assert.Equal(JTokenType.Null, foglio["AnagraficaDitta"]["PercentualeRiduzioneZoneMontane"].Type);
            Assert.Equal(15, (int)foglio["AnagraficaDitta"]["PercentualeRiduzioneZoneSvantaggiate"]);
            Assert.Equal(JTokenType.Null, foglio["ColonnaUno"]["QuoteParzialmenteEsentiB"].Type);
            Assert.Equal(500, (int)foglio["ColonnaDue"]["QuoteParzialmenteEsentiB"]);
        }

        [Fact]
        public void RecordRilettoDaJsonTieneColonneESlotSenzaDoppioni()
        {
            var record = new Record100();
            record.Rec100Col[0].Sal100CodicePat = 111;
            record.Rec100Col[1].Sal100CodicePat = 222;
            record.Rec100Col[0].Rec100ColEsenz[0].Sal100TipoQuoteEsenz = "B";

            // Newtonsoft reuses lists already created by a constructor and appends deserialized
            // items to them, so the counts of 2 columns and 3, 3, 4 and 26 slots check that the
            // reread record holds no doubled entries.
            var riletto = JsonConvert.DeserializeObject<Record100>(JsonConvert.SerializeObject(record));

            Assert.Equal(new int?[] { 111, 222 }, riletto.Rec100Col.Select(c => c.Sal100CodicePat));
            var colonna = riletto.Rec100Col[0];
            Assert.Equal(new[] { 3, 3, 4, 26 }, new[] { colonna.Rec100ColScontoReg.Count, colonna.Rec100ColScontoRata.Count, colonna.Rec100ColEsenz100.Count, colonna.Rec100ColEsenz.Count });
            Assert.Equal("B", colonna.Rec100ColEsenz[0].Sal100TipoQuoteEsenz);
        }

        [Theory]
        [InlineData(" altro", 161)]
        [InlineData("", 160)]
        public void ArgomentiSbagliatiORigaCortaLascianoLInput(string argomentiInPiu, int campi)
        {
            // Joining n values gives n fields with no trailing empty one; 160 is one field short
            // of a Riga100 line's 161, while the 161 case differs only by the extra argument.
            string riga = string.Join("|", Enumerable.Repeat("1", campi));

            string cartella = Converti(argomentiInPiu, Testata, riga);

            // Either failure must leave the input where it was and write no zip.
            Assert.True(File.Exists(Path.Combine(cartella, "salari.txt")));
            Assert.False(File.Exists(Path.Combine(cartella, "Salari.zip")));
        }
    }
}
