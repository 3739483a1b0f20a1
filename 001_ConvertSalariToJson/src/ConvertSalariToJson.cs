/*
 * Models a wage declaration as nested classes that Json.NET can serialize. A top-level record
 * holds one header record, a list of company records and a set of totals. Each company record
 * holds wage columns, and each column holds fixed-size lists of discount and exemption entries.
 * Every constructor sets numeric fields to 0 and strings to "", and pre-sizes each child list, so
 * a new object serializes with every slot present instead of nulls. Lists marked with
 * ObjectCreationHandling.Replace are swapped out whole during deserialization, so incoming JSON
 * takes the place of the constructor defaults instead of being added to them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO.Compression;
using Newtonsoft.Json;

namespace ConvertSalariToJson
{
    /// <summary>
    /// Top-level container for one declaration. The totals, Calcolato and Anno are nullable but
    /// start at 0 or false. Nothing in these classes computes or assigns them, so they keep those
    /// defaults until other code sets them.
    /// </summary>
    public class RecordTelematico
    {
        public Record010 Rec010 { get; set; } = new Record010();
        /// <summary>
        /// Starts empty and has no Replace setting. With Json.NET's default handling, deserialized
        /// company records are added to this existing list, which gives the same result because
        /// there are no defaults to keep.
        /// </summary>
        public List<Record100> Rec100 { get; set; } = new List<Record100>();
        public int? TotaleRecordRetrib { get; set; } = 0;
        public int? TotaleRecordSupplem { get; set; } = 0;
        public int? TotaleRetrCompless { get; set; } = 0;
        public int? TotaleQuoteEsenti { get; set; } = 0;
        public int? TotaleQuoteEsentiPar { get; set; } = 0;
        public int? TotaleRetrSilicosi { get; set; } = 0;
        public int? TotaleRetrPerRiduz { get; set; } = 0;
        public int? TotaleQuadratura { get; set; } = 0;
        public bool? Calcolato { get; set; } = false;
        public int? Anno { get; set; } = 0;
    }

    public class Record010
    {
        public int? Sal010TipoRecord { get; set; }
        public int? Sal010Anno { get; set; }
        public int? Sal010TotaleRecCompl { get; set; }
        public int? Sal010TotRecRetr { get; set; }
        public int? Sal010TotRecSuppl { get; set; }
        public int? Sal010Filler1 { get; set; }
        public int? Sal010TotQuadraP1 { get; set; }
        public string Sal010NomeConsul { get; set; }
        public string Sal010CodFisConsul { get; set; }
        public string Sal010IndirConsul { get; set; }
        public string Sal010CittaConsul { get; set; }
        public int? Sal010CapConsul { get; set; }
        public string Sal010ProvConsul { get; set; }
        public string Sal010IndicatoreFonte { get; set; }
        public string Sal010IndicatMetodo { get; set; }
        public string Sal010SoftwareUtilizz { get; set; }
        public string Sal010Filler3 { get; set; }
        public string Sal010ICDollaro { get; set; }

        /// <summary>
        /// Zeroes every numeric field and empties every string, so a fresh header serializes as 0
        /// and "" rather than null.
        /// </summary>
        public Record010()
        {
            Sal010TipoRecord = 0;
            Sal010Anno = 0;
            Sal010TotaleRecCompl = 0;
            Sal010TotRecRetr = 0;
            Sal010TotRecSuppl = 0;
            Sal010Filler1 = 0;
            Sal010TotQuadraP1 = 0;
            Sal010NomeConsul = "";
            Sal010CodFisConsul = "";
            Sal010IndirConsul = "";
            Sal010CittaConsul = "";
            Sal010CapConsul = 0;
            Sal010ProvConsul = "";
            Sal010IndicatoreFonte = "";
            Sal010IndicatMetodo = "";
            Sal010SoftwareUtilizz = "";
            Sal010Filler3 = "";
            Sal010ICDollaro = "";
        }
    }

    public class Record100
    {
        public int? Sal100TipoRecord { get; set; }
        public int? Sal100Anno { get; set; }
        public int? Sal100SedeInail { get; set; }
        public string Sal100RagioneSociale { get; set; }
        public int? Sal100CodiceDitta { get; set; }
        public int? Sal100ControCodDitta { get; set; }
        public string Sal100CodiceFiscale { get; set; }
        public string Sal100IndicatRateazione { get; set; }
        public string Sal100IndicatLegge296 { get; set; }
        public int? Sal100PercRidZoneMontane { get; set; }
        public int? Sal100PercRidZoneSvant { get; set; }
        public string Sal100Filler { get; set; }
        /// <summary>
        /// Without this setting, Json.NET would reuse the two columns built by the constructor and
        /// append incoming ones. JSON carrying two columns would then deserialize to four.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Record100Colonne> Rec100Col { get; set; }
        public string Sal100Filler3 { get; set; }
        public int? Sal100TotQuadraturaPi { get; set; }
        public string Sal100Filler4 { get; set; }
        public string Sal100Dollaro { get; set; }

        /// <summary>
        /// Builds an empty company record whose scalar fields are 0 or "" and whose column list
        /// already holds two default columns.
        /// </summary>
        public Record100()
        {
            Sal100TipoRecord = 0;
            Sal100Anno = 0;
            Sal100SedeInail = 0;
            Sal100RagioneSociale = "";
            Sal100CodiceDitta = 0;
            Sal100ControCodDitta = 0;
            Sal100CodiceFiscale = "";
            Sal100IndicatRateazione = "";
            Sal100IndicatLegge296 = "";
            Sal100PercRidZoneMontane = 0;
            Sal100PercRidZoneSvant = 0;
            Sal100Filler = "";
            Rec100Col = new List<Record100Colonne>();
            // Every company record starts with exactly two wage columns, so the JSON always
            // carries both column slots even when only one is filled. Json.NET replaces this list
            // when it deserializes, so incoming columns take the place of these two defaults.
            for (int x = 0; x < 2; x++)
            {
                Rec100Col.Add(new Record100Colonne());
            }
            Sal100Filler3 = "";
            Sal100TotQuadraturaPi = 0;
            Sal100Filler4 = "";
            Sal100Dollaro = "";
        }
    }

    public class Record100Colonne
    {
        public int? Sal100CodicePat { get; set; }
        public int? Sal100ControCodPat { get; set; }
        public int? Sal100CodVoceTariffa { get; set; }
        public int? Sal100Inquadramento { get; set; }
        public string Sal100IndicatSilicosi { get; set; }
        public string Sal100DataDal { get; set; }
        public string Sal100DataAl { get; set; }
        public int? Sal100RetrTotCampoA { get; set; }
        public int? Sal100QuoteEsenCampoB { get; set; }
        public int? Sal100RetSilAsbCampoC { get; set; }
        /// <summary>
        /// Each of these four lists is pre-filled by the constructor. Replace keeps deserialization
        /// from appending to those defaults. For example, 26 incoming exemption entries would
        /// otherwise become 52.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Record100ColonneScontoReg> Rec100ColScontoReg { get; set; }
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Record100ColonneScontoRata> Rec100ColScontoRata { get; set; }
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Record100ColonneEsenz100> Rec100ColEsenz100 { get; set; }
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Record100ColonneEsenz> Rec100ColEsenz { get; set; }
        public string Sal100Filler1 { get; set; }

        /// <summary>
        /// Pre-sizes the nested lists at 3 regional discounts, 3 instalment discounts, 4 full
        /// exemptions and 26 exemption quotas. A new column therefore carries 36 zeroed entries,
        /// and a new company record with its two columns carries 72.
        /// </summary>
        public Record100Colonne()
        {
            Sal100CodicePat = 0;
            Sal100ControCodPat = 0;
            Sal100CodVoceTariffa = 0;
            Sal100Inquadramento = 0;
            Sal100IndicatSilicosi = "";
            Sal100DataDal = "";
            Sal100DataAl = "";
            Sal100RetrTotCampoA = 0;
            Sal100QuoteEsenCampoB = 0;
            Sal100RetSilAsbCampoC = 0;
            // Each list is created before it is filled, so the loops below always add to a new,
            // empty list.
            Rec100ColScontoReg = new List<Record100ColonneScontoReg>();
            for (int x = 0; x < 3; x++)
            {
                Rec100ColScontoReg.Add(new Record100ColonneScontoReg());
            }
            Rec100ColScontoRata = new List<Record100ColonneScontoRata>();
            for (int x = 0; x < 3; x++)
            {
                Rec100ColScontoRata.Add(new Record100ColonneScontoRata());
            }
            Rec100ColEsenz100 = new List<Record100ColonneEsenz100>();
            for (int x = 0; x < 4; x++)
            {
                Rec100ColEsenz100.Add(new Record100ColonneEsenz100());
            }
            Rec100ColEsenz = new List<Record100ColonneEsenz>();
            for (int x = 0; x < 26; x++)
            {
                Rec100ColEsenz.Add(new Record100ColonneEsenz());
            }
            Sal100Filler1 = "";
        }
    }

    /// <summary>
    /// Pairs a discount type code with its amount, both starting at 0.
    /// </summary>
    public class Record100ColonneScontoReg
    {
        public int? Sal100TipoScontoReg { get; set; }
        public int? Sal100RetScontoRegPi { get; set; }

        public Record100ColonneScontoReg()
        {
            Sal100TipoScontoReg = 0;
            Sal100RetScontoRegPi = 0;
        }
    }

    /// <summary>
    /// Same shape as Record100ColonneScontoReg: an integer type code and an amount, both 0 by
    /// default.
    /// </summary>
    public class Record100ColonneScontoRata
    {
        public int? Sal100TipoScontoRat { get; set; }
        public int? Sal100RetScontoRatPi { get; set; }

        public Record100ColonneScontoRata()
        {
            Sal100TipoScontoRat = 0;
            Sal100RetScontoRatPi = 0;
        }
    }

    /// <summary>
    /// Unlike the two discount classes, this type code is a string, so a default entry serializes
    /// its code as "" rather than 0.
    /// </summary>
    public class Record100ColonneEsenz100
    {
        public string Sal100TipoEsenz100 { get; set; }
        public int? Sal100RetEsenz100Pi { get; set; }

        public Record100ColonneEsenz100()
        {
            Sal100TipoEsenz100 = "";
            Sal100RetEsenz100Pi = 0;
        }
    }

    /// <summary>
    /// One exemption-quota entry: a string type code and an amount, defaulting to "" and 0. The
    /// 26-slot list in Record100Colonne is made of these.
    /// </summary>
    public class Record100ColonneEsenz
    {
        public string Sal100TipoQuoteEsenz { get; set; }
        public int? Sal100RetQuoteEsenPi { get; set; }

        public Record100ColonneEsenz()
        {
            Sal100TipoQuoteEsenz = "";
            Sal100RetQuoteEsenPi = 0;
        }
    }
}
