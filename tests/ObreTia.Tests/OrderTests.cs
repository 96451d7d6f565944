using System;
using System.IO;
using System.IO.Pipes;
using Xunit;

namespace ObreTia.Tests
{
    public class OrderTests
    {
        [Fact]
        public void NewOrderIsUploadedAndAnsweredOverTheParentsPipe()
        {
            using (ServiceStandIn service = new ServiceStandIn())
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "the quick brown fox\njumps over\nthe lazy dog\n");
                string output = Processes.Run("PipeParent.exe", Path.Combine(Processes.Dir, "ObreTia.exe"), service.Url,
                    "user", "pass", "YOUR_SESSION_ID", "YOUR_REQUEST_KEY", file, "6", "1");
                File.Delete(file);

                Assert.Matches("order info: emSuccess [0-9a-f]{32}", output);
                Assert.Contains("upload progress: emSuccess 100", output);
                Assert.Contains("order result: emSuccess", output);
                Assert.Contains("[ 00:00:00-00:00:02 ] : the quick brown fox\r\n[ 00:00:02-00:00:04 ] : jumps over\r\n"
                    + "[ 00:00:04-00:00:06 ] : the lazy dog\r\n", output);
                Assert.Contains("child exit code: 0", output);
            }
        }

        [Fact]
        public void ChildEndsWhenTheParentsPipeIsMissingOrCloses()
        {
            string pipeName = "ObreTia.Tests." + Guid.NewGuid().ToString("N");
            string[] args = { "http://127.0.0.1:1/", "user", "pass", "YOUR_SESSION_ID", "YOUR_REQUEST_KEY", "audio.wav", "6", "1", pipeName };
            // No server exists yet under this fresh name, so connecting fails.
            Assert.Contains("======connect pipe [ " + pipeName + " ] failed!", Processes.Run("ObreTia.exe", args));

            using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut))
            {
                // The server disposes the pipe as soon as the child connects, so the child's first
                // read fails.
                pipe.WaitForConnectionAsync().ContinueWith(t => pipe.Dispose());
                Assert.Contains("Read Pipe Message Failed!", Processes.Run("ObreTia.exe", args));
            }
        }
    }
}
