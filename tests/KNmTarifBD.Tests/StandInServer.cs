using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using KNmTarifBD;

namespace KNmTarifBD.Tests
{
    /// <summary>Runs stubs/KactusServer under Mono on a free port, with a data folder of two providers.</summary>
    public sealed class StandInServer : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Collects the server's console lines; the read handler runs on another thread, so readers
        /// lock it.
        /// </summary>
        public readonly StringBuilder Output = new StringBuilder();
        public readonly int Port;
        private Process process;

        public StandInServer()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "EMPLEADOS.txt"), "1;Ana\n2;Luis\n");
            File.WriteAllText(Path.Combine(Folder, "CENTROS.txt"), "C1;Centro\n");
            // Binding to port 0 lets the OS pick a free port, which is kept and reused for every
            // Start.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Start();
        }

        public void Start()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KactusServer.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " \"" + Folder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            ManualResetEventSlim listening = new ManualResetEventSlim();
            // The first line the server prints, its listening message, releases the wait below;
            // Start returns after that line or after 30 seconds.
            process.OutputDataReceived += (sender, e) => { lock (Output) Output.AppendLine(e.Data); listening.Set(); };
            process.BeginOutputReadLine();
            listening.Wait(TimeSpan.FromSeconds(30));
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        public KNmTarif Connect(string password, out int result, out object data, out string error)
        {
            KNmTarif server = new KNmTarif();
            server.Set_Appserver("localhost", Port.ToString());
            result = server.ProgramLogin(new object[] { "ana", password }, out data, out error);
            // The client is returned even when login fails; result carries the outcome.
            return server;
        }

        public KNmTarif Connect()
        {
            int result;
            object data;
            string error;
            return Connect("secreto", out result, out data, out error);
        }

        public void Dispose()
        {
            Stop();
            Directory.Delete(Folder, true);
        }
    }
}
