namespace ConvertSalariToJson.SelriBex.BusinessLogic.Paghe
{
	using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class DatiSintetico 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("TipoRecord")]
	    public string TipoRecord { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("AnnoCompetenza")]
	    public int AnnoCompetenza { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("TotaleRecordComplessivi")]
	    public int TotaleRecordComplessivi { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("TotaleRecordRetributivi")]
	    public int TotaleRecordRetributivi { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("TotaleRecordSupplementari")]
	    public int TotaleRecordSupplementari { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("TotaleQuadratura")]
	    public int TotaleQuadratura { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("NominativoRagioneSociale")]
	    public string NominativoRagioneSociale { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceFiscale")]
	    public string CodiceFiscale { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("Indirizzo")]
	    public string Indirizzo { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("Citta")]
	    public string Citta { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("CAP")]
	    public string CAP { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("Provincia")]
	    public string Provincia { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatoreFonte")]
	    public string IndicatoreFonte { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatoreMetodo")]
	    public string IndicatoreMetodo { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("SoftwareUtilizzato")]
	    public string SoftwareUtilizzato { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("SedePresentazione")]
	    public string SedePresentazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DataPresentazione")]
	    public string DataPresentazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("VersioneVsal")]
	    public string VersioneVsal { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class FoglioSalari 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("AnagraficaDitta")]
	    public AnagraficaDitta AnagraficaDitta { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ColonnaUno")]
	    public Colonna ColonnaUno { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ColonnaDue")]
	    public Colonna ColonnaDue { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DatiEsterni")]
	    public DatiEsterni DatiEsterni { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DatiFinali")]
	    public DatiFinali DatiFinali { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class AnagraficaDitta 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("TipoRecord")]
	    public string TipoRecord { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("AnnoCompetenza")]
	    public int AnnoCompetenza { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("SedeInail")]
	    public string SedeInail { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("RagioneSociale")]
	    public string RagioneSociale { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceDitta")]
	    public int CodiceDitta { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ControcodiceDitta")]
	    public string ControcodiceDitta { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceFiscale")]
	    public string CodiceFiscale { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatoreRichiestaRateazione")]
	    public string IndicatoreRichiestaRateazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatorePossessoBenefici296")]
	    public string IndicatorePossessoBenefici296 { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("PercentualeRiduzioneZoneMontane")]
	    public int? PercentualeRiduzioneZoneMontane { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("PercentualeRiduzioneZoneSvantaggiate")]
	    public int? PercentualeRiduzioneZoneSvantaggiate { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class Colonna 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("CodicePat")]
	    public int CodicePat { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ControcodicePat")]
	    public string ControcodicePat { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("VoceDiTariffa")]
	    public string VoceDiTariffa { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("GestioneInquadramento")]
	    public string GestioneInquadramento { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DataDal")]
	    public string DataDal { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DataAl")]
	    public string DataAl { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("RetribuzioniTotaliA")]
	    public int RetribuzioniTotaliA { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("QuoteParzialmenteEsentiB")]
	    public int? QuoteParzialmenteEsentiB { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ScontiRegolazione")]
	    public System.Collections.Generic.List<ScontoRegolazione> ScontiRegolazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("ScontiRata")]
	    public System.Collections.Generic.List<ScontoRata> ScontiRata { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("QuoteParzialmenteEsenti")]
	    public System.Collections.Generic.List<QuotaParzEsente> QuoteParzialmenteEsenti { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class DatiEsterni 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("NumeroProtocollo")]
	    public string NumeroProtocollo { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatoreFonte")]
	    public string IndicatoreFonte { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("IndicatoreMetodo")]
	    public string IndicatoreMetodo { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("SedePresentazione")]
	    public string SedePresentazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("DataPresentazione")]
	    public string DataPresentazione { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("VersioneVSAL")]
	    public string VersioneVSAL { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("SoftwareUtilizzato")]
	    public string SoftwareUtilizzato { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class DatiFinali 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("QuadraturaPerFoglio")]
	    public int QuadraturaPerFoglio { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class ScontoRegolazione 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceScontoReg")]
	    public string CodiceScontoReg { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("RetribuzioneScontoReg")]
	    public int RetribuzioneScontoReg { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class ScontoRata 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceScontoRat")]
	    public string CodiceScontoRat { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("RetribuzioneScontoRat")]
	    public int RetribuzioneScontoRat { get; set; }
	}

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class QuotaParzEsente 
	{
	    [Newtonsoft.Json.JsonPropertyAttribute("CodiceQuotaEsente")]
	    public string CodiceQuotaEsente { get; set; }

	    [Newtonsoft.Json.JsonPropertyAttribute("RetribuzioneQuotaEsente")]
	    public int RetribuzioneQuotaEsente { get; set; }
	}
}
