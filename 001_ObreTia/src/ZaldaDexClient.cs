/*
 * Exchanges framed UTF-8 messages over a local named pipe. Each frame is a four-byte length from
 * BitConverter in host byte order, one type byte, one status byte and then the body, and
 * ReadMessage and WriteMessage share that layout. ConnectPipeServer must succeed before any read
 * or write, and errors come back as false with the message in LastError.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Pipes;

namespace ObreTia
{
    class ZaldaDexClient
    {
        NamedPipeClientStream pipeClient;

        string lastError;
        public string LastError
        {
            get { return lastError; }
        }

        public bool ConnectPipeServer(string pipeName)
        {
            try
            {
                // Connects to a pipe on the local machine for both directions, throwing
                // TimeoutException after 5000 ms.
                pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut);
                pipeClient.Connect(5000);
                // Message read mode is set only on Windows; elsewhere the length prefix alone
                // delimits frames.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) pipeClient.ReadMode = PipeTransmissionMode.Message;
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }

            return true;

        }

        /// <summary>
        /// Reads one frame and returns the type and body through the ref arguments; the status byte
        /// is consumed but not returned.
        /// </summary>
        public bool ReadMessage(ref emMsgType msgType, ref string msg)
        {
            try
            {
                int byteCount = ReadMessageLen();
                msgType = this.ReadMessageType();

                // The status byte must still be read so that the next read starts at the body.
                ReadMessageStatus();

                // The length is checked only after the six header bytes are consumed, so a
                // negative value still advances the stream before failing.
                if (byteCount < 0)
                {
                    throw new InvalidDataException("Invalid message length: " + byteCount);
                }

                using (MemoryStream body = new MemoryStream())
                {
                    byte[] chunk = new byte[4096];
                    int remaining = byteCount;

                    // Reads in pieces of at most 4096 bytes; e.g. a 10000-byte body needs at least
                    // three reads (4096, 4096, 1808). A zero-length read means the pipe closed
                    // mid-frame.
                    while (remaining > 0)
                    {
                        int count = pipeClient.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                        if (count <= 0)
                        {
                            throw new EndOfStreamException();
                        }

                        body.Write(chunk, 0, count);
                        remaining -= count;
                    }
                    msg = Encoding.UTF8.GetString(body.ToArray());
                }

            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            return true;

        }

        public bool WriteMessage(emMsgType emType, emMsgStatus emStatus, string msg)
        {
            try
            {

                byte[] buff = Encoding.UTF8.GetBytes(msg);
                // The prefix counts UTF-8 bytes, not characters; on a little-endian host "hi"
                // gives 02 00 00 00.
                byte[] lenBytes = BitConverter.GetBytes(buff.Length);

                byte[] typeBytes = new byte[1] { Convert.ToByte(emType) };
                byte[] statusBytes = new byte[1] { Convert.ToByte(emStatus) };

                byte[] headByte = UtilTools.concatBytes(lenBytes, typeBytes);
                headByte = UtilTools.concatBytes(headByte, statusBytes);

                headByte = UtilTools.concatBytes(headByte, buff);

                pipeClient.Write(headByte, 0, headByte.Length);

            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            return true;

        }

        public void Release()
        {
            pipeClient.Close();
        }

        /// <summary>
        /// Loops because a single Read may return fewer bytes than asked; end of stream throws
        /// EndOfStreamException.
        /// </summary>
        void ReadBytes(byte[] buff, int byteCount)
        {
            int readBytes = 0;

            while (readBytes < byteCount)
            {
                int count = pipeClient.Read(buff, readBytes, byteCount - readBytes);
                if (count <= 0)
                {
                    throw new EndOfStreamException();
                }
                readBytes += count;
            }

            return;
        }

        /// <summary>
        /// Decodes with BitConverter to match WriteMessage, not UtilTools.intToBytes.
        /// </summary>
        int ReadMessageLen()
        {
            int lenLen = sizeof(int);
            byte[] rc = new byte[lenLen];
            this.ReadBytes(rc, lenLen);
            return BitConverter.ToInt32(rc, 0);
        }

        emMsgType ReadMessageType()
        {
            int lenLen = sizeof(byte);
            byte[] rc = new byte[lenLen];
            this.ReadBytes(rc, lenLen);
            return (emMsgType)rc[0];
        }
        emMsgStatus ReadMessageStatus()
        {
            int lenLen = sizeof(byte);
            byte[] rc = new byte[lenLen];
            this.ReadBytes(rc, lenLen);
            return (emMsgStatus)rc[0];

        }


    }
}
