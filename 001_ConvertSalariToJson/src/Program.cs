/*
 * Converts a pipe-delimited payroll text file into a JSON document packed in a zip next to it.
 * Main reads the first line as one record 010 header and every later line as a record 100, and
 * stores them in the static fields. MoveToJsonModel maps those fields into an
 * AutoliquidazioneInailJson object, PulisciCampiVuoti replaces empty parts with null, and
 * CreaSupporto writes the zip and deletes the input. The decoders must run before MoveToJsonModel,
 * which reads only the static fields. Any exception along the way is printed to standard error and
 * sets exit code 1.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ConvertSalariToJson.SelriBex.BusinessLogic.Paghe;

namespace ConvertSalariToJson
{
    class Program
    {
        /// <summary>
        /// Input path after long-name expansion; CreaSupporto deletes this file once the zip has
        /// been written.
        /// </summary>
        public static string filePath;
        /// <summary>
        /// Header filled by DecodificaRiga010 from the first line; it stays null if the input is
        /// empty.
        /// </summary>
        public static Record010 record010;
        /// <summary>
        /// Holds one entry per line after the first, in file order; MoveToJsonModel turns each
        /// entry into one FoglioSalari.
        /// </summary>
        public static List<Record100> listaRec100;

        /// <summary>
        /// Win32 call that expands a short 8.3-style path into its long form and writes the result
        /// into the StringBuilder buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetLongPathName", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        static extern int GetLongPathName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
               string lpszShortPath,
               [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
               StringBuilder lpszLongPath,
               [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
               int cchBuffer);

        static void Main(string[] args)
        {
            // With any other argument count the program ends silently with exit code 0.
            if (args.Length != 1)
            {
                return;
            }

            filePath = args[0];
            // The same StringBuilder holds the input path and serves as the 255-character output
            // buffer; whatever it contains after the call becomes filePath.
            StringBuilder longpath = new StringBuilder(255);
            longpath.Append(filePath);
            GetLongPathName(longpath.ToString(), longpath, longpath.Capacity);
            filePath = longpath.ToString();

            try
            {
                listaRec100 = new List<Record100>();
                FileInfo fi = new FileInfo(filePath);

                using (StreamReader sr = new StreamReader(filePath))
                {
                    // Only the first line is treated as the 010 header, and an empty input skips
                    // both decoders.
                    if (!sr.EndOfStream)
                        DecodificaRiga010(sr.ReadLine());
                    // Every remaining line is decoded as a record 100. A blank line splits into a
                    // single token and throws on tokens[1], so no blank lines may follow the
                    // header.
                    while (!sr.EndOfStream)
                    {
                        DecodificaRiga100(sr.ReadLine());
                    }
                }

                // The order is fixed: the model is built from the static fields, then pruned, then
                // written.
                var jsonModel = MoveToJsonModel();
                PulisciCampiVuoti(jsonModel);

                CreaSupporto(jsonModel, fi.Directory.FullName);

            }
            catch (Exception ex)
            {
                // The input is deleted only as the last step of CreaSupporto, so after a failure
                // it stays in place.
                Console.Error.WriteLine(ex.Message);
                Environment.ExitCode = 1;
            }

        }

        /// <summary>
        /// Writes the model as indented JSON into a single entry named salari.json inside
        /// Salari.zip in the given directory, replacing any earlier zip, and then deletes the
        /// source. File.Delete does not throw when the file is absent, so the first run also works.
        /// </summary>
        private static void CreaSupporto(AutoliquidazioneInailJson jsonModel, string directory)
        {
            JsonSerializer js = new JsonSerializer();
            js.Formatting = Formatting.Indented;
            File.Delete(Path.Combine(directory, "Salari.zip"));
            using (var zipToOpen = new FileStream(Path.Combine(directory, "Salari.zip"), FileMode.Create))
            {
                using (ZipArchive archive = new ZipArchive(zipToOpen, ZipArchiveMode.Update))
                {
                    using (StreamWriter sw = new StreamWriter(archive.CreateEntry("salari.json").Open()))
                    using (JsonWriter writer = new JsonTextWriter(sw))
                    {
                        // Disposing sw flushes the entry before the archive is disposed, and
                        // disposing the archive writes the zip directory.
                        js.Serialize(sw, jsonModel);
                    }
                }
            }

            // Runs only after the zip has been closed, so a failed write leaves the source
            // available.
            File.Delete(filePath);
        }

        /// <summary>
        /// For each sheet, replaces parts that hold no data with null.
        /// </summary>
        private static void PulisciCampiVuoti(AutoliquidazioneInailJson _telematico)
        {
            foreach (var fs in _telematico.FogliSalari)
            {
                // Missing codes arrive here as "" because of string.Format and ToString on empty
                // nullables in ValorizzaColJson. So column two is dropped whenever its PAT code is
                // 0 or any of these three texts is empty.
                if (fs.ColonnaDue.CodicePat == 0 || string.IsNullOrEmpty(fs.ColonnaDue.ControcodicePat) || string.IsNullOrEmpty(fs.ColonnaDue.VoceDiTariffa) || string.IsNullOrEmpty(fs.ColonnaDue.GestioneInquadramento))
                {
                    fs.ColonnaDue = null;
                }

                // ColonnaUno is never nulled here, so its lists must exist. ValorizzaColJson
                // creates them for every sheet.
                if (fs.ColonnaUno.ScontiRegolazione.Count == 0)
                    fs.ColonnaUno.ScontiRegolazione = null;
                if (fs.ColonnaUno.ScontiRata.Count == 0)
                    fs.ColonnaUno.ScontiRata = null;
                if (fs.ColonnaUno.QuoteParzialmenteEsenti.Count == 0)
                    fs.ColonnaUno.QuoteParzialmenteEsenti = null;

                if (fs.ColonnaDue != null)
                {
                    if (fs.ColonnaDue.ScontiRegolazione.Count == 0)
                        fs.ColonnaDue.ScontiRegolazione = null;
                    if (fs.ColonnaDue.ScontiRata.Count == 0)
                        fs.ColonnaDue.ScontiRata = null;
                    if (fs.ColonnaDue.QuoteParzialmenteEsenti.Count == 0)
                        fs.ColonnaDue.QuoteParzialmenteEsenti = null;
                }
            }
        }

        /// <summary>
        /// Builds the output model from record010 and listaRec100: one DatiSintetico from the
        /// header and one FoglioSalari per record 100, in list order.
        /// </summary>
        private static AutoliquidazioneInailJson MoveToJsonModel()
        {
            // These parts make up the SoftwareUtilizzato tag written on every sheet, for example
            // "JALTERIO PAGHE VER1".
            string PrefissoSoftware = "JALTERIO";
            string tipologiaSoftware = "PAGHE";
            string ver = "VER";
            int valVer = 1;

            AutoliquidazioneInailJson _telematico = new AutoliquidazioneInailJson
            {
                FogliSalari = new List<FoglioSalari>()
            };
            // AnnoCompetenza uses a direct cast, so a header whose year is empty or non-numeric
            // throws InvalidOperationException, while the totals fall back to 0. The CAP is padded
            // to five digits, for example 123 becomes "00123", and a null CAP gives "".
            _telematico.DatiSintetico = new DatiSintetico()
            {
                TipoRecord = "010",
                AnnoCompetenza = (int)record010.Sal010Anno,
                TotaleRecordComplessivi = record010.Sal010TotaleRecCompl.GetValueOrDefault(),
                TotaleRecordRetributivi = record010.Sal010TotRecRetr.GetValueOrDefault(),
                TotaleRecordSupplementari = record010.Sal010TotRecSuppl.GetValueOrDefault(),
                TotaleQuadratura = record010.Sal010TotQuadraP1.GetValueOrDefault(),
                NominativoRagioneSociale = record010.Sal010NomeConsul,
                CodiceFiscale = record010.Sal010CodFisConsul,
                Indirizzo = record010.Sal010IndirConsul,
                Citta = record010.Sal010CittaConsul,
                CAP = string.Format("{0:00000}", record010.Sal010CapConsul),
                Provincia = record010.Sal010ProvConsul,
                IndicatoreFonte = record010.Sal010IndicatoreFonte,
                IndicatoreMetodo = record010.Sal010IndicatMetodo,
                SoftwareUtilizzato = record010.Sal010SoftwareUtilizz,
                SedePresentazione = "",
                DataPresentazione = "",
                VersioneVsal = ""
            };

            foreach (Record100 rec100 in listaRec100)
            {
                FoglioSalari foglioSalari = new FoglioSalari();

                // Zero reduction percentages are turned into null. SedeInail and ControcodiceDitta
                // become "" when missing, and a counterpart code of 5 is written as "05".
                foglioSalari.AnagraficaDitta = new AnagraficaDitta
                {
                    TipoRecord = "100",
                    AnnoCompetenza = rec100.Sal100Anno.GetValueOrDefault(),
                    SedeInail = rec100.Sal100SedeInail.ToString(),
                    RagioneSociale = rec100.Sal100RagioneSociale,
                    CodiceDitta = rec100.Sal100CodiceDitta.GetValueOrDefault(),
                    ControcodiceDitta = string.Format("{0:00}", rec100.Sal100ControCodDitta),
                    CodiceFiscale = rec100.Sal100CodiceFiscale,
                    IndicatoreRichiestaRateazione = rec100.Sal100IndicatRateazione,
                    IndicatorePossessoBenefici296 = rec100.Sal100IndicatLegge296,
                    PercentualeRiduzioneZoneMontane = (rec100.Sal100PercRidZoneMontane == 0 ? null : rec100.Sal100PercRidZoneMontane),
                    PercentualeRiduzioneZoneSvantaggiate = (rec100.Sal100PercRidZoneSvant == 0 ? null : rec100.Sal100PercRidZoneSvant)
                };

                foglioSalari.ColonnaUno = new Colonna();
                foglioSalari.ColonnaDue = new Colonna();

                // These values are fixed for every sheet and do not come from the input.
                // DataPresentazione is today's short date in the current culture with slashes
                // turned into dashes, so its shape depends on machine settings.
                foglioSalari.DatiEsterni = new DatiEsterni
                {
                    NumeroProtocollo = "",
                    IndicatoreFonte = "2",
                    IndicatoreMetodo = "1",
                    SedePresentazione = "",
                    DataPresentazione = DateTime.Now.ToShortDateString().Replace('/', '-'),
                    VersioneVSAL = "",
                    SoftwareUtilizzato = PrefissoSoftware + " " + tipologiaSoftware + " " + ver + valVer.ToString()
                };

                foglioSalari.DatiFinali = new DatiFinali
                {
                    QuadraturaPerFoglio = rec100.Sal100TotQuadraturaPi.GetValueOrDefault()
                };

                // DecodificaRiga100 always adds exactly two columns, so this branch runs for every
                // record and index 1 exists.
                if (rec100.Rec100Col.Count > 0)
                {
                    ValorizzaColJson(foglioSalari.ColonnaUno, rec100.Rec100Col[0]);//Colonna Uno

                    ValorizzaColJson(foglioSalari.ColonnaDue, rec100.Rec100Col[1]);//Colonna Due
                }

                _telematico.FogliSalari.Add(foglioSalari);
            }

            return _telematico;
        }

        /// <summary>
        /// Copies one decoded column into its JSON form and rebuilds the three lists from the fixed
        /// slots, leaving out slots that hold nothing.
        /// </summary>
        private static void ValorizzaColJson(Colonna colonnaJson, Record100Colonne col)
        {
            colonnaJson.CodicePat = col.Sal100CodicePat.GetValueOrDefault();
            // A missing counterpart code becomes "" rather than "00", which is what
            // PulisciCampiVuoti tests for.
            colonnaJson.ControcodicePat = string.Format("{0:00}", col.Sal100ControCodPat);
            colonnaJson.VoceDiTariffa = col.Sal100CodVoceTariffa.ToString();
            colonnaJson.GestioneInquadramento = col.Sal100Inquadramento.ToString();
            colonnaJson.DataDal = col.Sal100DataDal;
            colonnaJson.DataAl = col.Sal100DataAl;
            colonnaJson.RetribuzioniTotaliA = col.Sal100RetrTotCampoA.GetValueOrDefault();
            // A zero amount in field B is stored as null, the same as a missing one.
            colonnaJson.QuoteParzialmenteEsentiB = (col.Sal100QuoteEsenCampoB == 0 ? null : col.Sal100QuoteEsenCampoB);

            colonnaJson.ScontiRegolazione = new List<ScontoRegolazione>();
            colonnaJson.ScontiRata = new List<ScontoRata>();
            colonnaJson.QuoteParzialmenteEsenti = new List<QuotaParzEsente>();

            foreach (Record100ColonneScontoReg ScRegol in col.Rec100ColScontoReg)
            {
                // A slot is skipped only when both its type and its amount are null or zero. Type
                // 0 with amount 500 is kept with code "0", and a type with no amount is kept with
                // amount 0.
                if ((ScRegol.Sal100TipoScontoReg == 0 || ScRegol.Sal100TipoScontoReg == null) && (ScRegol.Sal100RetScontoRegPi == null || ScRegol.Sal100RetScontoRegPi == 0))
                    continue;

                colonnaJson.ScontiRegolazione.Add(new ScontoRegolazione
                {
                    CodiceScontoReg = ScRegol.Sal100TipoScontoReg.ToString(),
                    RetribuzioneScontoReg = ScRegol.Sal100RetScontoRegPi.GetValueOrDefault()
                });
            }

            foreach (Record100ColonneScontoRata ScRata in col.Rec100ColScontoRata)
            {
                if ((ScRata.Sal100TipoScontoRat == 0 || ScRata.Sal100TipoScontoRat == null) && (ScRata.Sal100RetScontoRatPi == null || ScRata.Sal100RetScontoRatPi == 0))
                    continue;

                colonnaJson.ScontiRata.Add(new ScontoRata
                {
                    CodiceScontoRat = ScRata.Sal100TipoScontoRat.ToString(),
                    RetribuzioneScontoRat = ScRata.Sal100RetScontoRatPi.GetValueOrDefault()
                });
            }

            foreach (Record100ColonneEsenz esenz in col.Rec100ColEsenz)
            {
                // The nested ifs skip a slot only when the code is blank or "0" and the amount is
                // null or 0. A code "A" with no amount is kept with amount 0.
                if (string.IsNullOrWhiteSpace(esenz.Sal100TipoQuoteEsenz) || esenz.Sal100TipoQuoteEsenz == "0")
                    if (esenz.Sal100RetQuoteEsenPi == null || esenz.Sal100RetQuoteEsenPi == 0)
                        continue;

                colonnaJson.QuoteParzialmenteEsenti.Add(new QuotaParzEsente
                {
                    CodiceQuotaEsente = esenz.Sal100TipoQuoteEsenz,
                    RetribuzioneQuotaEsente = esenz.Sal100RetQuoteEsenPi.GetValueOrDefault()
                });
            }
        }

        /// <summary>
        /// Fills record010 from a header line. Token 0 is not read, so fields start at token 1, and
        /// the line needs at least 16 tokens or it throws IndexOutOfRangeException.
        /// </summary>
        private static void DecodificaRiga010(string s)
        {
            string[] tokens = s.Split('|');

            record010 = new Record010();
            record010.Sal010TipoRecord = ConvertToInt(tokens[1]);
            record010.Sal010Anno = ConvertToInt(tokens[2]);
            record010.Sal010TotaleRecCompl = ConvertToInt(tokens[3]);
            record010.Sal010TotRecRetr = ConvertToInt(tokens[4]);
            record010.Sal010TotRecSuppl = ConvertToInt(tokens[5]);
            record010.Sal010TotQuadraP1 = ConvertToInt(tokens[6]);
            record010.Sal010NomeConsul = ConvertToString(tokens[7]);
            record010.Sal010CodFisConsul = ConvertToString(tokens[8]);
            record010.Sal010IndirConsul = ConvertToString(tokens[9]);
            record010.Sal010CittaConsul = ConvertToString(tokens[10]);
            record010.Sal010CapConsul = ConvertToInt(tokens[11]);
            record010.Sal010ProvConsul = ConvertToString(tokens[12]);
            record010.Sal010IndicatoreFonte = ConvertToString(tokens[13]);
            record010.Sal010IndicatMetodo = ConvertToString(tokens[14]);
            record010.Sal010SoftwareUtilizz = ConvertToString(tokens[15]);
        }

        /// <summary>
        /// Parses one sheet line and appends it to listaRec100. Tokens 1 to 11 hold the company
        /// fields, and the two column blocks follow.
        /// </summary>
        private static void DecodificaRiga100(string s)
        {
            string[] tokens = s.Split('|');

            Record100 rec100 = new Record100();
            rec100.Sal100TipoRecord = ConvertToInt(tokens[1]);
            rec100.Sal100Anno = ConvertToInt(tokens[2]);
            rec100.Sal100SedeInail = ConvertToInt(tokens[3]);
            rec100.Sal100RagioneSociale = ConvertToString(tokens[4]);
            rec100.Sal100CodiceDitta = ConvertToInt(tokens[5]);
            rec100.Sal100ControCodDitta = ConvertToInt(tokens[6]);
            rec100.Sal100CodiceFiscale = ConvertToString(tokens[7]);
            rec100.Sal100IndicatRateazione = ConvertToString(tokens[8]);
            rec100.Sal100IndicatLegge296 = ConvertToString(tokens[9]);
            rec100.Sal100PercRidZoneMontane = ConvertToInt(tokens[10]);
            rec100.Sal100PercRidZoneSvant = ConvertToInt(tokens[11]);

            // Order matters here: index 0 becomes ColonnaUno and index 1 becomes ColonnaDue in
            // MoveToJsonModel.
            rec100.Rec100Col = new List<Record100Colonne>();
            rec100.Rec100Col.Add(DecodificaColonne(tokens, 1));
            rec100.Rec100Col.Add(DecodificaColonne(tokens, 2));

            // This takes the total from a fixed position after both columns, so a record 100 line
            // must have at least 161 pipe-separated tokens. A shorter line throws
            // IndexOutOfRangeException, and Main reports it and exits with 1, so no zip is written.
            rec100.Sal100TotQuadraturaPi = ConvertToInt(tokens[160]);

            listaRec100.Add(rec100);
        }

        /// <summary>
        /// Reads one column block at a fixed offset, 12 for column 1 and 85 for column 2. Each
        /// block spans 68 tokens: 8 scalar fields, two regulation-discount pairs, two
        /// instalment-discount pairs and 26 exemption pairs. So column 1 covers tokens 13 to 80 and
        /// column 2 covers tokens 86 to 153.
        /// </summary>
        private static Record100Colonne DecodificaColonne(string[] campi, int occurs)
        {
            int offset = occurs == 1 ? 12 : 85;
            Record100Colonne col = new Record100Colonne();
            col.Sal100CodicePat = ConvertToInt(campi[offset + 1]);
            col.Sal100ControCodPat = ConvertToInt(campi[offset + 2]);
            col.Sal100CodVoceTariffa = ConvertToInt(campi[offset + 3]);
            col.Sal100Inquadramento = ConvertToInt(campi[offset + 4]);
            col.Sal100DataDal = ConvertToString(campi[offset + 5]);
            col.Sal100DataAl = ConvertToString(campi[offset + 6]);
            col.Sal100RetrTotCampoA = ConvertToInt(campi[offset + 7]);
            col.Sal100QuoteEsenCampoB = ConvertToInt(campi[offset + 8]);

            col.Rec100ColScontoReg = new List<Record100ColonneScontoReg>();

            col.Rec100ColScontoReg.Add(new Record100ColonneScontoReg
            {
                Sal100TipoScontoReg = ConvertToInt(campi[offset + 9]),
                Sal100RetScontoRegPi = ConvertToInt(campi[offset + 10])
            });

            col.Rec100ColScontoReg.Add(new Record100ColonneScontoReg
            {
                Sal100TipoScontoReg = ConvertToInt(campi[offset + 11]),
                Sal100RetScontoRegPi = ConvertToInt(campi[offset + 12])
            });

            col.Rec100ColScontoRata = new List<Record100ColonneScontoRata>();

            col.Rec100ColScontoRata.Add(new Record100ColonneScontoRata
            {
                Sal100TipoScontoRat = ConvertToInt(campi[offset + 13]),
                Sal100RetScontoRatPi = ConvertToInt(campi[offset + 14])
            });

            col.Rec100ColScontoRata.Add(new Record100ColonneScontoRata
            {
                Sal100TipoScontoRat = ConvertToInt(campi[offset + 15]),
                Sal100RetScontoRatPi = ConvertToInt(campi[offset + 16])
            });

            col.Rec100ColEsenz = new List<Record100ColonneEsenz>();

            int progCampo = 0;
            for (int i = 0; i < 26; i++)
            {
                // progCampo points at the token just before each pair. For column 1, i = 0 reads
                // tokens 29 and 30, and i = 25 reads tokens 79 and 80.
                progCampo = (offset + 16) + (i * 2);

                col.Rec100ColEsenz.Add(new Record100ColonneEsenz { Sal100TipoQuoteEsenz = ConvertToString(campi[progCampo + 1]), Sal100RetQuoteEsenPi = ConvertToInt(campi[progCampo + 2]) });

            }

            return col;
        }

        /// <summary>
        /// Returns null for null, empty or non-numeric text, so callers cannot tell a blank field
        /// from a bad one. Surrounding spaces are trimmed before parsing, so " 42 " gives 42.
        /// </summary>
        private static int? ConvertToInt(string campo)
        {
            if (campo == null || string.IsNullOrEmpty(campo))
                return null;

            int valInt = -1;
            if (int.TryParse(campo.Trim(), out valInt))
            {
                return valInt;
            }

            return null;
        }

        /// <summary>
        /// Whitespace-only fields become null, and other values are returned trimmed.
        /// </summary>
        private static string ConvertToString(string campo)
        {
            if (campo == null || string.IsNullOrEmpty(campo) || string.IsNullOrWhiteSpace(campo))
                return null;

            return campo.Trim();
        }
    }
}
