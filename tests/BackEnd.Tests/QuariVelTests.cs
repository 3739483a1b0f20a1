/*
 * Runs quariVel.exe under mono against the shared ServiziOnline process and judges each run by the
 * lines that process prints, and also calls the CcnlZenlario lookups directly. Each run uses a
 * fresh folder holding a copy of the executable, Newtonsoft.Json.dll and a config whose
 * UrlServizio is the service's URL, and only lines printed after the run started count. The third
 * argument is a contract code: a coded one leads to a CheckIsUtente call for the user named first,
 * and an uncoded one leads to the sign-in alone.
 */
using System.IO;
using System.Linq;
using System.Threading;
using mivoLia;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("ServiziOnline")]
    public class QuariVelTests
    {
        readonly ServiziOnlineInEsecuzione servizio;

        public QuariVelTests(ServiziOnlineInEsecuzione servizio)
        {
            this.servizio = servizio;
        }

        /// <summary>
        /// Starts quariVel.exe, copied with a config whose UrlServizio points at the stand-in, and
        /// waits for the sign-in of the program's own account; gives the stand-in's lines from then.
        /// </summary>
        string[] AvviaQuariVel(string argomenti, string attesa)
        {
            string cartella = Ambiente.CartellaNuova();
            foreach (string nome in new[] { "quariVel.exe", "Newtonsoft.Json.dll" })
                File.Copy(Ambiente.Eseguibile("002_quariVel", nome), Path.Combine(cartella, nome));
            File.WriteAllText(Path.Combine(cartella, "quariVel.exe.config"),
                "<configuration><appSettings><add key=\"UrlServizio\" value=\"" + servizio.Url + "\" /></appSettings></configuration>");
            // Counting first means both the waits and the final Skip ignore lines left by earlier
            // runs in the shared process.
            int prima = servizio.Righe.Length;
            var processo = Ambiente.AvviaMono(Path.Combine(cartella, "quariVel.exe"), argomenti);
            try
            {
                Assert.True(servizio.Attendi(prima, "token <API_USERNAME>"));
                // With nothing to wait for, three seconds give any later call time to appear, so
                // the test can check that none was made.
                if (attesa == null)
                    Thread.Sleep(3000);
                else
                    Assert.True(servizio.Attendi(prima, attesa));
            }
            finally
            {
                // The message box that ends every run here is ended with the process.
                processo.Kill();
            }
            return servizio.Righe.Skip(prima).ToArray();
        }

        [Fact]
        public void ChiedeAlServizioSeLUtenteEAbilitato()
        {
            var righe = AvviaQuariVel("mario segreta AB-AR 1", "CheckIsUtente mario");

            // The exact sequence is the sign-in followed by one CheckIsUtente call for the given
            // user.
            Assert.Equal(new[] { "token <API_USERNAME>", "CheckIsUtente mario" }, righe);
        }

        [Theory]
        [InlineData("XX-XX")]
        [InlineData("CR-AR")]
        public void ContrattoNonCodificatoNonInterrogaIlServizio(string contratto)
        {
            // Passing null waits three seconds, after which only the sign-in may be present.
            var righe = AvviaQuariVel("luigi segreta " + contratto + " 1", null);

            Assert.Equal(new[] { "token <API_USERNAME>" }, righe);
        }

        [Fact]
        public void CcnlCercatoPerLaSecondaColonna()
        {
            // Lookups are by contract key; an unknown or empty key gives an empty string, not
            // null.
            Assert.Equal("1025", CcnlZenlario.CercaCodiceCcnl("AB-AR"));
            Assert.Equal("1205", CcnlZenlario.CercaCodiceCcnl("ABALM"));
            Assert.Equal("abbigliamento-industria", CcnlZenlario.CercaDescCcnl("AB-IN"));
            Assert.Equal("", CcnlZenlario.CercaCodiceCcnl("XX-XX"));
            Assert.Equal("", CcnlZenlario.CercaDescCcnl("XX-XX"));
            Assert.Equal("", CcnlZenlario.CercaCodiceCcnl(""));
            Assert.Equal("", CcnlZenlario.CercaDescCcnl(""));
        }
    }
}
