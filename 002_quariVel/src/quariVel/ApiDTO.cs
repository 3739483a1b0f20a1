/*
 * Plain data holders with public properties and no behaviour of their own. PagedResult carries one
 * page of items together with its paging counts: the constructor sets all five values, after which
 * only TotalItems can still be changed from outside.
 */
using System;
using System.Collections.Generic;

namespace quariVel
{
    //Scadenza
    public class ScadenzaApiDto
    {
        public string Id { get; set; }
        public string Area { get; set; }
        public DateTime DataCreazione { get; set; }
        public DateTime DataScadenza { get; set; }
        public string Testo { get; set; }
        public string Soggetti { get; set; }
        public string Modalita { get; set; }
        public string Codice { get; set; }
        public string Ricorrenze { get; set; }
        /// <summary>
        /// A numeric identifier kept alongside the string Id. Neither value is derived from the
        /// other here, so whoever fills the object must set both.
        /// </summary>
        public int IdNumeric { get; set; }
        public string LinkContrattoSuite { get; set; }
        public string Oggetto { get; set; }
        public string LastUpdate { get; set; }
    }

    public class ArticoloSmartApiDto
    {

        public string Id { get; set; }
        public string Oggetto { get; set; }
        public string OggettoSeo { get; set; }
        public string Corpo { get; set; }
        public string Firma { get; set; }
    }
    
    public class AbbonamentoApiDto
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string FriendlyUrl { get; set; }
        public string Codice { get; set; }
    }

    public class ProdottoSmallDto
    {
        public string Id { get; set; }
        public string Nome { get; set; }
        public string FriendlyUrl { get; set; }
    }

    public class InserisciAbbonamentoApiDto
    {
        public string Username { get; set; }
        public ProdottoSmallDto Prodotto { get; set; }
        /// <summary>
        /// Both period bounds are plain strings rather than DateTime, so their text format is
        /// decided entirely by whoever fills them.
        /// </summary>
        public string DataDa{ get; set; }
        public string DataA { get; set; }
        public string ModalitaErogazione { get; set; }
    }

    public class ResponseDto
    {
        public string ErrorMessage { get; set; }
        public bool Esito { get; set; }
    }

    public class AggiornamentoRetribuzioneDto
    {
        public string Id { get; set; }
        public string IdRivenditore { get; set; }
        public DateTime DataCaricamento { get; set; }
        public string NomeLogico { get; set; }
        public string NomeFisico { get; set; }
        public string Note { get; set; }
        public string IdFile { get; set; }
        public string NomeSeo { get; set; }
    }

    public class PagedResult<T>
    {
        public int PageSize { get; private set; }

        public int Pages { get; private set; }

        public int CurrentPageIndex { get; private set; }

        public IEnumerable<T> Data { get; private set; }
        /// <summary>
        /// Unlike the other counts, this one has a public setter and is a long, so it can be
        /// corrected after construction and can exceed the int range of Pages.
        /// </summary>
        public long TotalItems { get; set; }

        /// <summary>
        /// Stores the values exactly as given. Pages is not computed from totalItems and pageSize,
        /// so the caller must keep them consistent: for example, 45 items with a page size of 20
        /// means 3 pages.
        /// </summary>
        public PagedResult(IEnumerable<T> data, long totalItems, int pages, int pageSize, int currentPageIndex)
        {
            this.Data = data;
            this.TotalItems = totalItems;
            this.Pages = pages;
            this.PageSize = pageSize;
            this.CurrentPageIndex = currentPageIndex;
        }
    }


    #region Smart
    
    public class RedazionaleMobileDto
    {
        public String Firma { get; set; }
        public String Id { get; set; }
        public String Oggetto { get; set; }
        public String OggettoSeo { get; set; }
        public byte[] ImageData { get; set; }
    }
    #endregion
}
