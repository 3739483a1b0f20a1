/*
 * Runs as a hidden, minimized form that turns command-line arguments into one call to a document
 * archive API. When the form is shown, ParametriRigaComando reads the command word, server, user,
 * password and interface from args[0] to args[4], and loads a command string from the file named
 * in args[5]. ValorizzaCampiDaRigaComando then pulls fields out of that string by plain text
 * search into a DatiPost. MainForm_Shown builds an ApiWrapper from the UrlArchivio setting and the
 * parsed credentials, picks the send method from the Tipologia field, and closes the form, which
 * ends Application.Run. GestisciComando and its helpers send StringaComando over FTP or HTTP
 * instead, using NomeServer, NumeroPorta and NomeInterfaccia.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using quariVel;
using System.Windows.Forms;
using Studio_No_HBE;
using System.Security.Cryptography;
using System.Web;

namespace StudioWeb
{
    public class MainForm : Form
    {
        /// <summary>
        /// Selects the branch that GestisciComando runs; it is set only by ParametriRigaComando
        /// from args[0].
        /// </summary>
        enum CommandType
        {
            Upload,
            Post,
            Get,
        };

        // Stringhe comandi
        // UPLOAD = upload di un documento via FTP
        const string UPLOAD = "UPLOAD";
        // POST = comando trasmissione json
        const string POST = "POST";
        // GET = comando trasmissione verso interfaccia web
        const string GET = "GET";

        /// <summary>
        /// Filled by ValorizzaCampiDaRigaComando; it stays null when the command file yields no
        /// text, and MainForm_Shown then sends nothing.
        /// </summary>
        public DatiPost datiPost;

        private CommandType CurrentCommandType;

        private string NomeServer;
        private string NomeUtente;
        private string Password;
        /// <summary>
        /// Zero means no port suffix; any other value is appended as ":port" to the server name in
        /// the GET, POST and FTP paths.
        /// </summary>
        private int NumeroPorta;
        private string NomeInterfaccia;
        /// <summary>
        /// Text read from the file in args[5]: the first line for UPLOAD and GET, or the trimmed
        /// lines joined with no separator for POST; it is both the source parsed into datiPost and
        /// the payload sent by GET and POST.
        /// </summary>
        private string StringaComando;

        private string[] _args;

        private System.ComponentModel.IContainer components = null;
               
        /// <summary>
        /// Metodo di comodo per gestire i comandi sulla form 
        /// </summary>
        /// <param name="args">Argomenti della riga di comando</param>
        public MainForm(string[] args)
        {
            InitializeComponent();
      
            // Copies the arguments, so later changes to the caller's array do not reach the parse
            // done in MainForm_Shown.
            _args = new string[args.Length];
            args.CopyTo(_args, 0);
                     
        }

        /// <summary>
        /// Dispatches on CurrentCommandType, so ParametriRigaComando must have run first; whichever
        /// branch runs, the form closes at the end.
        /// </summary>
        void GestisciComando()
        { 
            if(CurrentCommandType == CommandType.Upload)
            {
                // Only the upload branch catches exceptions: errors from building the FileInfo or
                // from the FTP transfer are shown in a warning box and the form still closes.
                try
                {
                    // Comando UPLOAD di un documento
                    // Controllo esistenza del file
                    FileInfo Documento = new FileInfo(StringaComando);
                    // invio del documento tramite FTP
                    FtpUploadDocument(StringaComando);
                }
                catch (System.Security.SecurityException Sec)
                {
                    MessageBox.Show("Security Exception: " + Sec.Message, "Eccezione StudioNet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (System.UnauthorizedAccessException Unauth)
                {
                    MessageBox.Show("Unauthorized Access Exception: " + Unauth.Message, "Eccezione StudioNet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show("Exception: " + Ex.Message, "Eccezione StudioNet", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if(CurrentCommandType == CommandType.Post)
            {
                // Comando POST
                PostForDocument();
            }
            else if (CurrentCommandType == CommandType.Get)
            {
                ExecuteGet();
            }
           
            this.Close();
        }

        /// <summary>
        /// Esecuzione del comando HttpGET
        /// </summary>
        private void ExecuteGet()
        {
            // Esecuzione del comando HttpGET
            HTTPComm Http = new HTTPComm();
            Http.NomeServer = NomeServer;
            // Example: NomeServer "host" and NumeroPorta 8080 give "host:8080"; with port 0 the
            // name stays "host".
            if (NumeroPorta != 0)
            {
                // Aggiunta porta di comunicazione
                Http.NomeServer += ":" + String.Format("{0}", NumeroPorta);
            }
            // The interface path is appended with no separator, so "host:8080" plus "/api?x=1"
            // becomes "host:8080/api?x=1"; the GET sends StringaComando to that address.
            Http.NomeServer += this.NomeInterfaccia;
            Http.HttpGet(this.StringaComando);
        }

        /// <summary>
        /// Invio di un comando HttpPOST
        /// </summary>
        private void PostForDocument()
        {
            HTTPComm Http = new HTTPComm();
            Http.NomeServer = NomeServer;
            if (NumeroPorta != 0)
            {
                // Aggiunta porta di comunicazione
                Http.NomeServer += ":" + String.Format("{0}", NumeroPorta);
            }
            // The action query is appended right after NomeInterfaccia, so the interface value
            // must end with its own separator; for example "/api?" gives
            // "host/api?action=notifymultipleuploads".
            Http.NomeServer += this.NomeInterfaccia + "action=notifymultipleuploads";
            // Receives the JSON text gathered in ParametriRigaComando, not the path of the file it
            // came from.
            Http.FileJSON = this.StringaComando;
            Http.HttpPostJSON();
        }

        /// <summary>
        /// Upload di un documento tramite sessione FTP
        /// </summary>
        /// <param name="NomeDocumento">Nome completo del documento o dei documenti, indicandoli separati da ;</param>
        private void FtpUploadDocument(string NomeDocumento)
        {
            // Creazione del path per invio di FTP
            string PathPerFtp = CreaPercorso();
            // The same ":port" rule as for HTTP; NomeDocumento may hold several paths separated by
            // ";" and is passed through unchanged.
            if (NumeroPorta != 0)
            {
                // Specificata porta di comunicazione
                new FTPUploadDocument(NomeServer + ":" + String.Format("{0}", NumeroPorta), PathPerFtp, NomeDocumento);
            }
            else
            {
                new FTPUploadDocument(NomeServer, PathPerFtp, NomeDocumento);
            }
        }

        /// <summary>
        /// Creazione del percorso per accesso via FTP
        /// </summary>
        string CreaPercorso()
        {
            // Builds the FTP folder from NomeInterfaccia with every single quote removed.
            string Percorso = NomeInterfaccia;
            int Pos = 0;
            
            // Gestione dei campi speciali all'interno del percorso
            bool Finito = false;
            // Each pass removes the first "'" that is left; for example "'doc'/a" becomes
            // "doc'/a", then "doc/a", and the next search returns -1 and stops the loop.
            do
            {
                // Ricerca di "'"
                Pos = Percorso.IndexOf("'");
                if (Pos != -1)
                {
                    Percorso = Percorso.Remove(Pos, 1);
                }
                else
                {
                    Finito = true;
                }
            }
            while (Finito == false);

            return Percorso;
        }

        /// <summary>
        /// Caricamento delle variabili dagli argomenti della riga di comando
        /// </summary>
        /// <param name="args"> array dei parametri provenienti dall'esterno</param>
        private Boolean ParametriRigaComando(string[] args)
        {            
            // A null or empty argument array returns false with no message, so MainForm_Shown
            // sends nothing.
            if (args == null)
            {
                // Operazione non gestita
                return false;
            }
            if (args.Length == 0)
            {
                // Operazione non gestita
                return false;
            }

            #region "Predeterminazione del comando"
            // The command word is matched case-insensitively, so "upload", "Post" and "GET" are
            // all accepted.
            if (args[0].ToUpper().Equals(UPLOAD) == true)
            {
                CurrentCommandType = CommandType.Upload;
            }
            else if (args[0].ToUpper().Equals(POST) == true)
            {
                CurrentCommandType = CommandType.Post;
            }
            else if(args[0].ToUpper().Equals(GET))
            {
                CurrentCommandType = CommandType.Get;
            }
            else
            {
                MessageBox.Show("Comando non riconosciuto: " + args[0]);
                return false;
            }
            #endregion

            #region "Recupero riga di comandi"
            // Every command needs at least six arguments: the command, server, user, password,
            // interface and the path of the command file.
            if (args.Length < 6)
            {
                MessageBox.Show("Argomenti mancanti per il comando: " + args[0]);
                return false;
            }
            NomeServer = args[1];
            NomeUtente = args[2];
            Password = args[3];
            NomeInterfaccia = args[4];
            
            if(CurrentCommandType == CommandType.Post)
            {
                // Lines are read, trimmed and joined until the end of the file or the first line
                // that is blank after trimming; any lines after that blank line are ignored.
                using (StreamReader sr = new StreamReader(args[5]))
                {
                    String Riga = String.Empty;

                    do
                    {
                        // Lettura di tutti gli elementi specificati nel file
                        Riga = sr.ReadLine();

                        if (Riga != null)
                        {
                            // Eliminazione dei blank finali
                            Riga = Riga.Trim();
                        }

                        // At end of file Riga is null, and adding null to a string adds nothing,
                        // so the loop ends without changing StringaComando.
                        StringaComando += Riga;
                    }
                    while (String.IsNullOrEmpty(Riga) == false);
                }              
            }
            else
            {
                // Only the first line is kept; an empty file gives null, which the check below
                // treats as no command.
                using (StreamReader sr = new StreamReader(args[5]))
                {
                    // Lettura comando
                    // Nel caso di GET viene effettuata la lettura di una sola riga
                    StringaComando = sr.ReadLine();
                }

            }
            #endregion

            // Fields are parsed for any command type as soon as there is text, so a GET line also
            // has to carry the keys that ValorizzaCampiDaRigaComando looks for.
            if (String.IsNullOrEmpty(StringaComando) == false)
            {
                // Recupero dettagli comando
                ValorizzaCampiDaRigaComando();
            }

            return true;
        }

        /// <summary>
        /// Valorizzazione dei campi a partire dalla riga di comando
        /// </summary>
        private void ValorizzaCampiDaRigaComando()
        {
            // Replaces any earlier DatiPost, so fields from a previous parse cannot carry over.
            if(datiPost != null)
            {
                datiPost = null;
            }

            datiPost = new DatiPost();

            // Each field is found by its first occurrence of "key":" and ends at the next ","
            // sequence; if any key other than target_month is missing, IndexOf returns -1 and
            // Substring throws ArgumentOutOfRangeException.
            string Token = StringaComando.Substring(StringaComando.IndexOf("\"file_name\":\""));
            Token = Token.Substring("\"file_name\":\"".Length);
            string Valore = Token.Substring(0, Token.IndexOf("\",")); 
            datiPost.FileAllegato = Valore;

            // Aggiunta di ".pdf" nel caso sia assente
            if (String.IsNullOrEmpty(Path.GetExtension(datiPost.FileAllegato)) == true)
            {
                // Example: a file_name of "cedolino_01" has no extension and becomes
                // "cedolino_01.pdf", while "report.PDF" is kept as it is.
                datiPost.FileAllegato += ".pdf";
            }

            Token = StringaComando.Substring(StringaComando.IndexOf("\"file_type\":\""));
            Token = Token.Substring("\"file_type\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\",")); 

            Token = StringaComando.Substring(StringaComando.IndexOf("\"source_id\":\""));
            Token = Token.Substring("\"source_id\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.PartitaIvaStudio = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"source_name\":\""));
            Token = Token.Substring("\"source_name\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"speed_client_id\":\""));
            Token = Token.Substring("\"speed_client_id\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"source_archive\":\""));
            Token = Token.Substring("\"source_archive\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"doc_type\":\""));
            Token = Token.Substring("\"doc_type\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.Tipologia = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"copy_type\":\""));
            Token = Token.Substring("\"copy_type\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"customer_id\":\""));
            Token = Token.Substring("\"customer_id\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.PartitaIvaAzi = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"target_tax_code\":\""));
            Token = Token.Substring("\"target_tax_code\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.CodiceFiscaleDip = Valore;


            Token = StringaComando.Substring(StringaComando.IndexOf("\"description\":\""));
            Token = Token.Substring("\"description\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.Descrizione = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"target_section\":\""));
            Token = Token.Substring("\"target_section\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            // The match ignores case; any value other than "GPE" leaves BusinessUnit as it was
            // after construction.
            if (Valore.ToUpper().Equals("GPE") == true)
            {
                datiPost.BusinessUnit = "Paghe";
            }

            // target_month is the only key checked before it is read, so it may be absent and Mese
            // then keeps its initial value; the day is taken from the current date, not from the
            // file.
            if (StringaComando.IndexOf("\"target_month\":\"") != -1)
            {
                Token = StringaComando.Substring(StringaComando.IndexOf("\"target_month\":\""));
                Token = Token.Substring("\"target_month\":\"".Length);
                Valore = Token.Substring(0, Token.IndexOf("\","));
                datiPost.Mese = Valore;
            }

            Token = StringaComando.Substring(StringaComando.IndexOf("\"target_year\":\""));
            Token = Token.Substring("\"target_year\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.Anno = Valore;

            // Valorizzazione del giorno alla data corrente
            datiPost.Giorno = DateTime.Now.Day.ToString();

            Token = StringaComando.Substring(StringaComando.IndexOf("\"emission_date\":\""));
            Token = Token.Substring("\"emission_date\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"send_notify\":\""));
            Token = Token.Substring("\"send_notify\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));

            Token = StringaComando.Substring(StringaComando.IndexOf("\"progressive\":\""));
            Token = Token.Substring("\"progressive\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.Progressivo = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"tags\":\""));
            Token = Token.Substring("\"tags\":\"".Length);
            Valore = Token.Substring(0, Token.IndexOf("\","));
            datiPost.Tags = Valore;

            Token = StringaComando.Substring(StringaComando.IndexOf("\"mensdesc\":\""));
            Token = Token.Substring("\"mensdesc\":\"".Length);
            // mensdesc is read as the last field: its value ends at a quote followed by a space
            // and a closing brace, not at a comma.
            Valore = Token.Substring(0, Token.IndexOf("\" }"));
            datiPost.MensilitaDesc = Valore;
        }      

        /// <summary>
        /// URL-encodes the value between "customer_name=" and "&amp;customer_surname="; for example
        /// "Anna Maria" becomes "Anna+Maria", and the text before and after it is kept as it was.
        /// </summary>
        private void AdeguaName()
        {
            // Operazione di codifica del campo customer_name
            // Individuazione di "customer_name="
            string Inizio = StringaComando.Substring(0, StringaComando.IndexOf("customer_name="));
            Inizio += "customer_name=";
            string Resto = StringaComando.Substring(StringaComando.IndexOf("customer_name=") + "customer_name=".Length);
            int Pos = Resto.IndexOf("&customer_surname=");
            string Fine = Resto.Substring(Pos);
            Resto = Resto.Substring(0, Pos);
            // Codifica UTF-8 di Resto
            Resto = HttpUtility.UrlEncode(Resto);

            StringaComando = Inizio + Resto + Fine;
        }

        /// <summary>
        /// Works like AdeguaName, but on the value that runs from "customer_surname=" up to
        /// "&amp;target_company_id=".
        /// </summary>
        private void AdeguaSurname()
        {
            // Operazione di codifica del campo customer_surname
            // Individuazione di "customer_surname="
            string Inizio = StringaComando.Substring(0, StringaComando.IndexOf("customer_surname="));
            Inizio += "customer_surname=";
            string Resto = StringaComando.Substring(StringaComando.IndexOf("customer_surname=") + "customer_surname=".Length);
            int Pos = Resto.IndexOf("&target_company_id=");
            string Fine = Resto.Substring(Pos);
            Resto = Resto.Substring(0, Pos);
            // Codifica UTF-8 di Resto
            Resto = HttpUtility.UrlEncode(Resto);

            StringaComando = Inizio + Resto + Fine;
        }

        /// <summary>
        /// Replaces the first password value found with its MD5 digest; studio_password is looked
        /// for first, and customer_password only if it is absent.
        /// </summary>
        private void CifraturaPassword()
        {
            // Operazione di cifratura della password
            // Ricerca di "password="
            // Eventuale blocco in cifratura della stringa di query relativa alla password
            MD5CryptoServiceProvider MD5Provider = new MD5CryptoServiceProvider();
            String PwdRaw = String.Empty;
            // Individuazione di "password="
            int Pos = StringaComando.IndexOf("studio_password=");
            if (Pos != -1)
            {
                PwdRaw = StringaComando.Substring(Pos + "studio_password=".Length);
                // Remove cuts the string just after "=", so everything that followed the key is
                // taken as the password, and the digest becomes the new tail of StringaComando.
                StringaComando = StringaComando.Remove(Pos + "studio_password=".Length);
            }
            else
            {
                Pos = StringaComando.IndexOf("customer_password=");
                if (Pos != -1)
                {
                    PwdRaw = StringaComando.Substring(Pos + "customer_password=".Length);
                    StringaComando = StringaComando.Remove(Pos + "customer_password=".Length);
                }
            }
            // Eliminazione eventuali blank
            PwdRaw = PwdRaw.Trim();
            // Cifratura in MD5
            byte[] PwdMD5 = MD5Provider.ComputeHash(Encoding.UTF8.GetBytes(PwdRaw));

            // Conversione di MD5 in stringa
            String PasswordMD5 = String.Empty;
            // Each byte becomes two lowercase hex digits, so the 16-byte digest gives a
            // 32-character string; when neither key is found, the digest of the empty string is
            // still appended.
            foreach (byte MD5 in PwdMD5)
            {
                PasswordMD5 += MD5.ToString("x2");
            }

            StringaComando += PasswordMD5;
        }

        /// <summary>
        /// Runs once when the form is first shown; it hides the window, parses the arguments and
        /// sends at most one request before closing.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Form non visibile
            this.Visible = false;

            if (ParametriRigaComando(_args) == true && datiPost != null)
            {                
                // The archive address comes from application settings, while the user and password
                // come from args[2] and args[3].
                ApiWrapper Api = new ApiWrapper(Properties.Settings.Default.UrlArchivio, NomeUtente, Password);
                // Tipologia is compared case-insensitively; "CU", "DPE" and "DAZ" each have their
                // own call, and any other value goes to InviaCedolino.
                if (datiPost.Tipologia.ToUpper() == "CU")
                {
                    Api.InviaCertificazione(datiPost);
                }
                else if (datiPost.Tipologia.ToUpper() == "DPE")
                {
                    Api.InviaDocPersonali(datiPost);
                }
                else if (datiPost.Tipologia.ToUpper() == "DAZ")
                {
                    Api.InviaDocAziendali(datiPost);
                }
                else
                {
                    Api.InviaCedolino(datiPost);
                }
            }

            // Closing the only form ends Application.Run, and with it the process, whether or not
            // anything was sent.
            this.Close();
        }

        /// <summary>
        /// Standard Form cleanup: designer components are disposed only on an explicit dispose, and
        /// the base class always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up a tiny, fixed, minimized tool window with no icon or taskbar entry, and wires
        /// MainForm_Shown, which drives all the work.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(94, 18);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "StudioWeb";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResumeLayout(false);
        }
    }

}
