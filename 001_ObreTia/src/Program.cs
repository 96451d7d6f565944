/*
 * Command-line entry point that drives a BelbeZaASRWorker in one of two modes chosen by the number
 * of arguments. With three arguments it fetches an existing order's result, prints it and waits
 * for Enter. With nine it configures the worker with a service address, credentials, session, key
 * and audio file, starts it, and then serves a named-pipe loop. In that loop a parent process asks
 * for the order id, the upload progress or the result, and each answer goes back as a type, a
 * status and a string. The enums supply the integer codes used on the command line and over the
 * pipe.
 */
using System;
using System.IO;
using System.Threading;
#pragma warning disable 0168

namespace ObreTia
{
    /// <summary>
    /// The resultMode argument goes through Convert.ToInt32 and a cast to this enum, so the command
    /// line passes 0 or 1; a non-numeric string throws FormatException, and other integers are cast
    /// unchecked.
    /// </summary>
    enum emResultMode
    {
        CommonResult = 0,//正常结果
        ArtificialResult = 1,//人工干预结果
    }
	
    enum emOrderType
    {
        emAudioTransfer = 0,
        emDocumentMark = 1,
        emSubtitleMark = 2
    }
    enum emTranserAccuracy
    {
        emProfile = 0,//沟通稿
        emWordForWord = 1//逐字稿

    }
    /// <summary>
    /// emUnknown is the value a message type has before ReadMessage fills it in.
    /// </summary>
    enum emMsgType
    {
        emGetOrderInfo = 0,
        emGetUploadProgress = 1,
        emGetOrderResult = 2,

        emQuit = 99,
        emUnknown = -1
    }

    /// <summary>
    /// emReady is only the starting value in each handler, and every branch replaces it before the
    /// reply is written.
    /// </summary>
    enum emMsgStatus
    {
        emSuccess = 0,
        emFailed = 1,
        emReady = 2,
        emUnknown = -1,
    }
    class Program
    {

        static void Main(string[] args)
        {


            BelbeZaASRWorker worker = new BelbeZaASRWorker();

            // With fewer than two arguments the usage text is printed and Main ends; any count
            // other than 3 or 9 just prints args[0] below and ends.
            if (args.Length < 2)
            {
                Console.WriteLine("The parameter is too less!");
                Console.WriteLine("to get order Result when parameter count is 4 ! Example: ");
                Console.WriteLine("ObreTia.exe url resultMode orderId 444");
                
                Console.WriteLine("To Create New Order When Parameter Count is 3 ! Example: ");
                Console.WriteLine("ObreTia.exe url audioFile audioFileDuration");
                return;
            }
            else if (args.Length == 3)
            {
                String httpServiceAddr = args[0];
                String resultMode = args[1];
                String orderId = args[2];
                worker.OrderId = orderId;
                worker.ServiceURL = httpServiceAddr;
                Console.WriteLine("ObreTia.exe httpServiceAddr[ {0} ] resultMode[{1}] orderId[{2}]!", httpServiceAddr, resultMode, orderId);
                String result = worker.GetResult((emResultMode)Convert.ToInt32(resultMode));
                if (null != result)
                {
                    Console.WriteLine(result);
                }
                else
                {
                    Console.WriteLine(worker.LastError);
                }
                Console.WriteLine("Input Any Quit!");
                Console.ReadLine();
            }


  
 
            Console.WriteLine(args[0]);
            if (args.Length == 9)
            {
                ZaldaDexClient pipeClient = new ZaldaDexClient();
				
				String HttpServiceAddr = args[0];
				String UserName = args[1];
				String UserPass = args[2];
				String SessionID = args[3];
				String AESKey = args[4];
				String AudioFile = args[5];
				String FileDuration = args[6];
				String ResultMode = args[7];
				String pipeName = args[8];
                

                String showMsg = "pipName=[  {4} ],httpServiceAddr[ {0} ] audioFile[{1}] audioFileDuration[{2}] resultMode[{3}]!";
            
                Console.WriteLine(showMsg, HttpServiceAddr,AudioFile,FileDuration,ResultMode,pipeName);

                Thread.Sleep(1500);
                // If the connection fails, Main returns before the worker is configured or
                // started.
                bool result = pipeClient.ConnectPipeServer(pipeName);
                if (false == result)
                {
                    Console.WriteLine("======connect pipe [ {0} ] failed!", pipeName);
                    return;
                }
				
				worker.ServiceURL = HttpServiceAddr;
                worker.ASRUser = UserName;
                worker.ASRPass = UserPass;
                worker.ASRTestAESKey = AESKey;
                worker.ASRTestSessionID = SessionID;
                worker.AudioFile = new FileInfo(AudioFile);
                worker.AudioFileDuration = Convert.ToInt64(FileDuration);
				
				// Start's result is kept rather than acted on: the loop runs either way and
				// reports success or LastError each time emGetOrderInfo is asked.
				bool startWorkResult = worker.Start();
				
                while (true)
                {
                    emMsgType type = emMsgType.emUnknown;
                    String info = null;
                    // A failed read means the parent closed or broke the pipe: it is logged, and
                    // the pipe is released and Main returns as on quit.
                    result = pipeClient.ReadMessage(ref type, ref info);
                    if (false == result)
                    {
                        Console.WriteLine("Read Pipe Message Failed!" + pipeClient.LastError);
                        pipeClient.Release();
                        return;
                    }
                    // On emQuit the pipe is released and Main returns without writing any reply to
                    // the parent.
                    if (type == emMsgType.emQuit)
                    {
                        pipeClient.Release();
                        return;
                    }

                    if (emMsgType.emGetOrderInfo == type)
                    {
                        String resultString = "";
                        emMsgStatus status = emMsgStatus.emReady;
                        if (true == startWorkResult)
                        {
                            resultString = worker.OrderId;
                            status = emMsgStatus.emSuccess;
                        }
                        else
                        {
                            resultString = worker.LastError;
                            status = emMsgStatus.emFailed;

                        }
                            pipeClient.WriteMessage(type, status, resultString);
                    }

                    if (type == emMsgType.emGetUploadProgress)
                    {
                        String resultString = "";
                        emMsgStatus status = emMsgStatus.emReady;
                        // A negative LastErrorCode counts as failure. Otherwise the progress
                        // Double is sent as ToString text, which follows the current culture's
                        // number format.
                        if (worker.LastErrorCode < 0)
                        {
                            resultString = worker.LastError;
                            status = emMsgStatus.emFailed;

                        }
                        else
                        {
                            Double progress = worker.GetUploadFileProgress();
                            resultString = progress.ToString();
                            status = emMsgStatus.emSuccess;
                        }
                        pipeClient.WriteMessage(type, status , resultString);
                    }

                    if (type == emMsgType.emGetOrderResult)
                    {
                        // GetResult is called again for every emGetOrderResult request, and
                        // ResultMode is parsed again each time. The reply counts as failed if
                        // GetResult returned null or the worker's error code is negative.
                        String resultString = worker.GetResult((emResultMode)Convert.ToInt32(ResultMode));
                        String showMessageResult = "";
                        emMsgStatus status = emMsgStatus.emReady;
                        if (null == resultString || worker.LastErrorCode < 0)
                        {
                            showMessageResult = worker.LastError;
                            status = emMsgStatus.emFailed;

                        }
                        else
                        {
                            showMessageResult = resultString;
                            status = emMsgStatus.emSuccess;
                        }
                        pipeClient.WriteMessage(type, status, showMessageResult);

                    }

                    if (type == emMsgType.emQuit)
                    {
                        String resultString = "";
                        emMsgStatus status = emMsgStatus.emSuccess;
                        pipeClient.WriteMessage(type, status, resultString);
                        Environment.Exit(0);
                        
                    }
                }

			}
        }
    }
}
