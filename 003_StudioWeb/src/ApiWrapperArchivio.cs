using Newtonsoft.Json.Linq;
using Studio_No_HBE;
using System;
using System.IO;
using System.Windows.Forms;

namespace quariVel
{
    /// <summary>
    /// The online archive's calls made by StudioWeb: each sends one document, with the fields of
    /// its DatiPost, to its own endpoint.
    /// </summary>
    partial class ApiWrapper
    {
        internal void InviaCertificazione(DatiPost datiPost)
        {
            InviaDocumento("/api/documenti/certificazioni", datiPost);
        }

        internal void InviaDocPersonali(DatiPost datiPost)
        {
            InviaDocumento("/api/documenti/personali", datiPost);
        }

        internal void InviaDocAziendali(DatiPost datiPost)
        {
            InviaDocumento("/api/documenti/aziendali", datiPost);
        }

        internal void InviaCedolino(DatiPost datiPost)
        {
            InviaDocumento("/api/documenti/cedolini", datiPost);
        }

        /// <summary>
        /// Sends the bytes of FileAllegato (base64, as Contenuto) with the DatiPost fields. A failed
        /// send shows a message box, as the constructor's failures do, so no exception escapes.
        /// </summary>
        private void InviaDocumento(string url, DatiPost datiPost)
        {
            try
            {
                var documento = JObject.FromObject(datiPost);
                documento["Contenuto"] = Convert.ToBase64String(File.ReadAllBytes(datiPost.FileAllegato));
                var risposta = (ResponseDto)InvokeUrl<ResponseDto>(url, documento);
                if (!risposta.Esito)
                {
                    MessageBox.Show("Invio non riuscito: " + risposta.ErrorMessage, "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Invio non riuscito: " + ex.Message, "Esempio Software", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
