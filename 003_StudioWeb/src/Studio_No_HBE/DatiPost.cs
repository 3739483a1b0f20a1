namespace Studio_No_HBE
{
    /// <summary>
    /// The document and its description, as MainForm takes them from the description file and
    /// the archive receives them.
    /// </summary>
    public class DatiPost
    {
        public string FileAllegato { get; set; }
        public string PartitaIvaStudio { get; set; }
        public string Tipologia { get; set; }
        public string PartitaIvaAzi { get; set; }
        public string CodiceFiscaleDip { get; set; }
        public string Descrizione { get; set; }
        public string BusinessUnit { get; set; }
        public string Mese { get; set; }
        public string Anno { get; set; }
        public string Giorno { get; set; }
        public string Progressivo { get; set; }
        public string Tags { get; set; }
        public string MensilitaDesc { get; set; }
    }
}
