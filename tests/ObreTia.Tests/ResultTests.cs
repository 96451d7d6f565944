using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace ObreTia.Tests
{
    public class ResultTests
    {
        [Fact]
        public void ResultOfAnUploadedOrderIsPrintedInBothModesAndAnUnknownOrderIsRefused()
        {
            using (ServiceStandIn service = new ServiceStandIn())
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "hello world\n\nsecond line here\n");
                BelbeZaASRWorker worker = new BelbeZaASRWorker();
                worker.ServiceURL = service.Url;
                worker.AudioFile = new FileInfo(file);
                worker.AudioFileDuration = 4;
                // Small blocks, the last one short: the stand-in refuses blocks out of order and
                // an order whose bytes did not all arrive.
                worker.UploadBlockSize = 8;
                Assert.True(worker.Start(), worker.LastError);
                // The order is submitted on the upload thread after the last block.
                string result = null;
                // Polls while GetResult gives null, up to 100 tries of 100 ms each, about ten
                // seconds.
                for (int i = 0; i < 100 && result == null; i++)
                {
                    Thread.Sleep(100);
                    result = worker.GetResult(emResultMode.CommonResult);
                }
                Assert.Equal("hello world\nsecond line here\n", result);

                Assert.Contains("hello world\nsecond line here\n",
                    Processes.Run("ObreTia.exe", service.Url, "0", worker.OrderId));
                Assert.Contains("[ 00:00:00-00:00:02 ] : hello world\r\n[ 00:00:02-00:00:04 ] : second line here\r\n",
                    Processes.Run("ObreTia.exe", service.Url, "1", worker.OrderId));
                Assert.Contains("GetOrderResult Failed ! Error: [ order not found: no-such-order ]",
                    Processes.Run("ObreTia.exe", service.Url, "0", "no-such-order"));
                File.Delete(file);
            }
        }

        [Fact]
        public void AnEmptyArtificialResultAndAnHttpErrorStatusAreFailures()
        {
            // A success status with an empty content array in mode 1 still counts as a failure.
            Assert.Contains("Get ASR Result Is Empty!", ResultFromReply(HttpStatusCode.OK,
                "{\"status\":\"000000\",\"descInfo\":\"success\",\"content\":[]}", "1"));
            // The body is well formed, so the failure can only come from the 500 status.
            Assert.Contains("GetOrderResult Failed ! Error: [ getOrderResult Failed!! ERROR: HTTP 500", ResultFromReply(HttpStatusCode.InternalServerError,
                "{\"status\":\"000000\",\"descInfo\":\"success\",\"content\":[{\"orderId\":\"order1\",\"result\":\"not a result\"}]}", "0"));
        }

        // Runs ObreTia.exe against a service that sends this one reply, encrypted, under this status.
        static string ResultFromReply(HttpStatusCode status, string reply, string resultMode)
        {
            string url = ServiceStandIn.FreeUrl();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // Only the first request gets this reply; the listener is disposed once Run
                // returns.
                listener.GetContextAsync().ContinueWith(t =>
                {
                    // Encrypted with the same default key the client holds, so the client can
                    // decrypt it.
                    byte[] body = AES.AESEncrypt(reply, "YOUR_REQUEST_KEY");
                    t.Result.Response.StatusCode = (int)status;
                    t.Result.Response.OutputStream.Write(body, 0, body.Length);
                    t.Result.Response.Close();
                });
                return Processes.Run("ObreTia.exe", url, resultMode, "order1");
            }
        }
    }
}
