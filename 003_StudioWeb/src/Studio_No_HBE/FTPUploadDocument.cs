using System;
using System.IO;
using System.Net;

namespace Studio_No_HBE
{
    /// <summary>
    /// Upload via FTP of one or more documents.
    /// </summary>
    public class FTPUploadDocument
    {
        /// <param name="documents">Nomi completi dei documenti, separati da ;</param>
        public FTPUploadDocument(string server, string path, string documents)
        {
            using (var client = new WebClient())
            {
                foreach (string documento in documents.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each document keeps its own name in ftp://server/path/.
                    client.UploadFile("ftp://" + server + "/" + path + "/" + Path.GetFileName(documento), documento);
                }
            }
        }
    }
}
