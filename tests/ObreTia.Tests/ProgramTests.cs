/*
 * Checks that ObreTia.exe prints its usage lines when given no arguments. Also checks that the
 * Base64 helper encodes text as UTF-8, round-trips text and bytes, and throws FormatException on
 * invalid input.
 */
using System;
using System.Text;
using Xunit;

namespace ObreTia.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void NoArgumentPrintsUsage()
        {
            string output = Processes.Run("ObreTia.exe");
            Assert.Contains("The parameter is too less!", output);
            Assert.Contains("ObreTia.exe url resultMode orderId", output);
            Assert.Contains("ObreTia.exe url audioFile audioFileDuration", output);
        }

        [Fact]
        public void Base64RoundTripsTextAndBytesAndRejectsInvalidInput()
        {
            // Non-ASCII characters make the test show that text is encoded as UTF-8 bytes.
            string encoded = Base64.String2Base64String("转写 text");
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("转写 text")), encoded);
            Assert.Equal("转写 text", Base64.Base64String2String(encoded));

            byte[] bytes = { 0, 1, 2, 250, 255 };
            Assert.Equal(bytes, Base64.Base64String2Bytes(Base64.Bytes2Base64String(bytes)));

            Assert.Throws<FormatException>(() => Base64.Base64String2Bytes("not base64!"));
        }
    }
}
