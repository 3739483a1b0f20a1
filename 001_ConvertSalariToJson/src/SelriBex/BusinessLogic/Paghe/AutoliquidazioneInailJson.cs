using System.Collections.Generic;

namespace ConvertSalariToJson.SelriBex.BusinessLogic.Paghe
{
	using System = global::System;
	using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "10.6.9.0 (Newtonsoft.Json v13.0.0.0)")]
    public class AutoliquidazioneInailJson 
	{
	    private System.Collections.Generic.IDictionary<string, object> _additionalProperties = new System.Collections.Generic.Dictionary<string, object>();
	
	
	    [Newtonsoft.Json.JsonPropertyAttribute("DatiSintetico", Required = Newtonsoft.Json.Required.Always)]
		[System.ComponentModel.DataAnnotations.Required]
	    /// <summary>El objeto 'DatiSintetico'.</summary>
	    
	    public DatiSintetico DatiSintetico { get; set; } = new DatiSintetico();
    
	
	
	    [Newtonsoft.Json.JsonPropertyAttribute("FogliSalari", Required = Newtonsoft.Json.Required.Always)]
		[System.ComponentModel.DataAnnotations.Required]
		[System.ComponentModel.DataAnnotations.MinLength(1)]
		[System.ComponentModel.DataAnnotations.MaxLength(2)]
	    /// <summary>Colonna contente la lista di fogli salari. </summary>
	    
	    public System.Collections.Generic.List<FoglioSalari> FogliSalari { get; set; } = new System.Collections.Generic.List<FoglioSalari>();
    
	
	    [Newtonsoft.Json.JsonExtensionDataAttribute] 
	    /// <summary>Obtiene o establece las propiedades adicionales. </summary>
	    
	    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
	    {
	        get { return _additionalProperties; }
	        set { _additionalProperties = value; }
	    }
	}
}
