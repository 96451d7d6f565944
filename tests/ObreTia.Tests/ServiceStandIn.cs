/*
 * Runs TranscribeService.exe as a child process on a loopback URL for one test and kills it on
 * Dispose. The constructor does not return until the service has printed its first line.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace ObreTia.Tests
{
    /// <summary>
    /// The transcription service stand-in on a free loopback port, with the default session and key
    /// that BelbeZaHttpClient holds.
    /// </summary>
    sealed class ServiceStandIn : IDisposable
    {
        public readonly string Url;
        readonly Process process;

        public ServiceStandIn()
        {
            Url = FreeUrl();
            process = Processes.Start("TranscribeService.exe", Url, "YOUR_SESSION_ID", "YOUR_REQUEST_KEY");
            // The service prints "listening" only after listener.Start, so no request is sent
            // before it can be served.
            Assert.Contains("listening", process.StandardOutput.ReadLine());
            // The rest of the output is drained so the service never blocks on a full output pipe.
            process.StandardOutput.ReadToEndAsync();
        }

        public static string FreeUrl()
        {
            // Binding port 0 lets the system choose a free port; the probe is stopped so that port
            // can be reused.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/DkhService/v1/";
        }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }
}
