// Stand-in for the parent program that owns the named pipe and starts ObreTia.exe as its child. It does
// the parent's part and no more: asks for the order info, the upload progress and the order result in
// the frame format ObreTia's ZaldaDexClient speaks, then tells the child to quit.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace PipeParent
{
    // The same numeric values as ObreTia's emMsgType and emMsgStatus.
    enum emMsgType
    {
        emGetOrderInfo = 0,
        emGetUploadProgress = 1,
        emGetOrderResult = 2,
        emQuit = 99,
    }

    enum emMsgStatus
    {
        emSuccess = 0,
        emFailed = 1,
        emReady = 2,
    }

    class Program
    {
        // PipeParent.exe <path of ObreTia.exe> <url> <user> <pass> <sessionId> <aesKey> <audioFile> <durationSeconds> <resultMode>
        static int Main(string[] args)
        {
            if (args.Length != 9)
            {
                Console.WriteLine("PipeParent.exe obreTiaExe url user pass sessionId aesKey audioFile durationSeconds resultMode");
                return 1;
            }
            string pipeName = "ObreTia." + Process.GetCurrentProcess().Id;
            using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut))
            {
                string childArgs = "";
                for (int i = 1; i < args.Length; i++)
                {
                    childArgs += "\"" + args[i] + "\" ";
                }
                Process child = Process.Start(new ProcessStartInfo(Path.GetFullPath(args[0]), childArgs + pipeName) { UseShellExecute = false });
                pipe.WaitForConnection();

                emMsgStatus status;
                string body = Ask(pipe, emMsgType.emGetOrderInfo, out status);
                Console.WriteLine("order info: " + status + " " + body);

                if (status == emMsgStatus.emSuccess)
                {
                    double progress = 0;
                    do
                    {
                        Thread.Sleep(300);
                        body = Ask(pipe, emMsgType.emGetUploadProgress, out status);
                        Console.WriteLine("upload progress: " + status + " " + body);
                    } while (status != emMsgStatus.emFailed && double.TryParse(body, out progress) && progress < 100);

                    // The order is submitted right after the last block, so the result may not be
                    // ready at the first request.
                    for (int i = 0; i < 20; i++)
                    {
                        body = Ask(pipe, emMsgType.emGetOrderResult, out status);
                        if (status != emMsgStatus.emFailed)
                        {
                            break;
                        }
                        Thread.Sleep(300);
                    }
                    Console.WriteLine("order result: " + status);
                    Console.WriteLine(body);
                }

                Send(pipe, emMsgType.emQuit);
                child.WaitForExit();
                Console.WriteLine("child exit code: " + child.ExitCode);
                return 0;
            }
        }

        static void Send(Stream pipe, emMsgType type)
        {
            byte[] frame = new byte[6];
            BitConverter.GetBytes(0).CopyTo(frame, 0);
            frame[4] = (byte)type;
            frame[5] = (byte)emMsgStatus.emReady;
            pipe.Write(frame, 0, frame.Length);
            pipe.Flush();
        }

        static string Ask(Stream pipe, emMsgType type, out emMsgStatus status)
        {
            Send(pipe, type);
            byte[] head = Read(pipe, 6);
            status = (emMsgStatus)head[5];
            return Encoding.UTF8.GetString(Read(pipe, BitConverter.ToInt32(head, 0)));
        }

        static byte[] Read(Stream pipe, int count)
        {
            byte[] buff = new byte[count];
            for (int done = 0; done < count; )
            {
                int n = pipe.Read(buff, done, count - done);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                done += n;
            }
            return buff;
        }
    }
}
