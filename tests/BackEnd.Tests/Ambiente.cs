/*
 * Finds the solution folder by walking up from the test binaries to BackEnd.sln, builds paths to
 * the built net48 programs, makes fresh temporary folders and starts programs under mono with
 * their standard output passed line by line to a callback. ServiziOnlineInEsecuzione uses these to
 * run the ServiziOnline program on a free loopback port with its own archive folder, keeps every
 * printed line under a lock and lets tests wait for a given line. The xunit collection shares one
 * such process among the tests of the collection and kills it when disposed. Test parallelization
 * is turned off for the whole assembly, so the tests that share that process and its line log run
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests
{
    /// <summary>
    /// Paths of the built programs, temporary folders and programs started under mono.
    /// </summary>
    static class Ambiente
    {
        public static readonly string Radice = TrovaRadice(AppDomain.CurrentDomain.BaseDirectory);

        static string TrovaRadice(string cartella)
        {
            // The trailing separator is trimmed first because BaseDirectory ends with one, and
            // GetDirectoryName of "/a/b/" only drops the separator instead of moving up to "/a".
            while (!File.Exists(Path.Combine(cartella, "BackEnd.sln")))
                cartella = Path.GetDirectoryName(cartella.TrimEnd(Path.DirectorySeparatorChar));
            return cartella;
        }

        public static string Eseguibile(string progetto, string nome)
        {
            // Expects the Debug build for net48; for example Eseguibile("stubs/ServiziOnline",
            // "ServiziOnline.exe") gives
            // Radice/stubs/ServiziOnline/bin/Debug/net48/ServiziOnline.exe.
            return Path.Combine(Radice, progetto, "bin", "Debug", "net48", nome);
        }

        public static string CartellaNuova()
        {
            // A new GUID in the name keeps each call's folder distinct; nothing here deletes these
            // folders.
            string cartella = Path.Combine(Path.GetTempPath(), "backend-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cartella);
            return cartella;
        }

        public static Process AvviaMono(string eseguibile, string argomenti, Action<string> riga = null)
        {
            // Only the executable path is quoted here, so callers must quote any argument that may
            // contain spaces, as the folder paths passed by the callers are.
            var info = new ProcessStartInfo("mono", "\"" + eseguibile + "\" " + argomenti)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(eseguibile)
            };
            var processo = new Process { StartInfo = info };
            // The end of the stream arrives as a null line, which is skipped; the handler runs on
            // another thread, which is why callers lock what they collect.
            processo.OutputDataReceived += (s, e) => { if (e.Data != null && riga != null) riga(e.Data); };
            processo.Start();
            // Reading can only begin after Start; without it no lines would be delivered.
            processo.BeginOutputReadLine();
            return processo;
        }
    }

    /// <summary>
    /// The stand-in ServiziOnline, started on a free loopback port for the tests that need it.
    /// </summary>
    public sealed class ServiziOnlineInEsecuzione : IDisposable
    {
        /// <summary>
        /// Written by the output callback and read by tests on other threads, so every access locks
        /// this list.
        /// </summary>
        readonly List<string> righe = new List<string>();
        readonly Process processo;

        public string Url { get; }
        public string Archivio { get; } = Ambiente.CartellaNuova();

        public ServiziOnlineInEsecuzione()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // ServiziOnline process can bind that port itself.
            var libera = new TcpListener(IPAddress.Loopback, 0);
            libera.Start();
            int porta = ((IPEndPoint)libera.LocalEndpoint).Port;
            libera.Stop();
            Url = "http://127.0.0.1:" + porta + "/";
            processo = Ambiente.AvviaMono(Ambiente.Eseguibile("stubs/ServiziOnline", "ServiziOnline.exe"), porta + " \"" + Archivio + "\"",
                riga => { lock (righe) righe.Add(riga); });
            // A fixture whose process never prints "in ascolto" within a minute fails here,
            // failing the tests that use it.
            Assert.True(Attendi(0, "in ascolto"), "ServiziOnline non partito");
        }

        /// <summary>The calls the stand-in has printed so far.</summary>
        public string[] Righe
        {
            // Returns a copy, so callers can enumerate it while new lines keep arriving.
            get { lock (righe) return righe.ToArray(); }
        }

        /// <summary>Waits up to a minute for the line among those printed after the first ones.</summary>
        public bool Attendi(int dopo, string riga)
        {
            // 600 checks 100 ms apart give the one-minute limit; skipping the first dopo lines
            // ignores what earlier runs printed in the shared process.
            for (int i = 0; i < 600; i++)
            {
                if (Righe.Skip(dopo).Contains(riga))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public void Dispose()
        {
            // The process is killed without waiting for it to exit; the archive folder is left on
            // disk.
            processo.Kill();
        }
    }

    /// <summary>
    /// Ties the name used by [Collection("ServiziOnline")] to one fixture instance, created once
    /// for all test classes in that collection.
    /// </summary>
    [CollectionDefinition("ServiziOnline")]
    public class ServiziOnlineCollection : ICollectionFixture<ServiziOnlineInEsecuzione>
    {
    }
}
