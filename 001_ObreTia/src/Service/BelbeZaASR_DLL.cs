/*
 * Holds the serializable request and response shapes for a remote transcription service, a static
 * HTTP helper that frames and posts encrypted JSON, and a worker that drives one audio file
 * through the service. A caller sets the worker's credentials and file, then calls Start, which
 * creates an order and an audio record synchronously and launches a background thread. That thread
 * uploads the file in numbered blocks and then submits the order. Progress and the latest status
 * message are read from worker fields while the thread runs, and Stop sets a volatile flag and
 * joins the thread. GetResult afterwards fetches either plain order results or word-level lattices
 * and flattens them into text, while session, URL and key live in static fields shared by every
 * caller.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using ObreTia.Service;

namespace ObreTia.Service
{


    /// <summary>
    /// Request body for fetching word-level results of one order; only the orderId field takes part
    /// in data-contract serialization, and the property merely wraps it.
    /// </summary>
    [DataContract]
    class ServiceGetArtificialResult
    {
        [DataMember]
        String orderId;
        public String OrderId { get { return orderId; } set { orderId = value; } }




    }

    /// <summary>
    /// One candidate word: w holds its text, which getSentence appends for every candidate in
    /// order, and wc holds its confidence as a string.
    /// </summary>
    [DataContract]
    class Json_1Best_ST_RT_WS_CW
    {
        [DataMember]
        public String w;
        [DataMember]
        public String wc; // sc：词置信度

    }
    /// <summary>
    /// One word slot with its start and end frame offsets and the candidate array that getSentence
    /// walks in index order.
    /// </summary>
    [DataContract]
    class Json_1Best_ST_RT_WS_Item
    {
        [DataMember]
        public int wb;//bg: 词语起点的帧偏移值；仅在 rt_pgs 设置为 rpl 时返回
        [DataMember]
        public int we;//:ed 词语终点的帧偏移值；仅在 rt_pgs 设置为 rpl 时返回 
        [DataMember]
        public Json_1Best_ST_RT_WS_CW[] cw; //	一个词语（cw）可能是一个字符串或一个候选词数组；数组中的每一项都代表一个候选结果。数组用于支持替换功能；用数组中的最后一个候选结果替换当前字符串中所有相同起点或终点的结果。

    }

    /// <summary>
    /// One recognized sentence as a list of word slots; getSentence concatenates it into plain
    /// text.
    /// </summary>
    [DataContract]
    class Json_1Best_ST_RT
    {
        [DataMember]
        public Json_1Best_ST_RT_WS_Item[] ws;
        // WS------The object of WS contains one or more CW object.
        //CW----Specific content and score of the calculated word.
    }
    /// <summary>
    /// Segment level of a parsed result; FormatLatticeItem writes one output line per entry of rt.
    /// </summary>
    [DataContract()]
    class Json_1Best_ST
    {
        [DataMember]
        public Json_1Best_ST_RT[] rt;
        // RT------Real-time identification results	
    }
    /// <summary>
    /// Root of a parsed one-best result, reached as sentence.st.rt when a lattice is formatted.
    /// </summary>
    [DataContract()]
    class Json_1Best
    {
        [DataMember]
        public Json_1Best_ST st;
        // ST::Segment-level recognition results,Include: bg ed rt
        //bg：The start and end time of the sentence,Unit: ms
        //ed：The start and end time of the sentence,Unit: ms


    }


    /// <summary>
    /// One time-stamped segment of a result; begin and end are numeric strings that
    /// FormatLatticeItem parses with Convert.ToInt32 and reads as milliseconds, so text outside int
    /// range throws there.
    /// </summary>
    [DataContract]
    class Lattice
    {


        [DataMember]
        public int lid { get; set; }
        [DataMember]
        public String begin { get; set; }
        [DataMember]
        public String end { get; set; }
        [DataMember]
        public String spk { get; set; }
        [DataMember]
        public String json_1best { get; set; }
        /// <summary>
        /// Has no DataMember attribute, so contract serialization never fills it; it must be
        /// assigned before FormatLatticeItem dereferences sentence.st.rt, or a
        /// NullReferenceException follows.
        /// </summary>
        public Json_1Best sentence { get; set; }
    }


    /// <summary>
    /// Group of lattices; GetArtificialResult formats them in array order.
    /// </summary>
    [DataContract]
    class ArtificialResultItem
    {
        [DataMember]
        public Lattice[] lattice;
    }

    /// <summary>
    /// Order id paired with a result string, as returned inside the word-level result response.
    /// </summary>
    [DataContract]
    class ArtificialResult
    {
        [DataMember]
        String orderId;

        [DataMember]
        String result;

        public String OrderId { get { return this.orderId; } set { orderId = value; } }
        public String Result { get { return this.result; } set { result = value; } }

    }


    /// <summary>
    /// Common base of service responses: a status code string and a description that callers copy
    /// into their error messages when isSuccess is false.
    /// </summary>
    [Serializable]
    class ServiceResult
    {
        /// <summary>
        /// The only status value isSuccess accepts; any other string, including one differing only
        /// in whitespace, counts as failure.
        /// </summary>
        static string SUCCESS = "000000";

        string status;
        string descInfo;

        public string Status { get { return status; } set { status = value; } }
        public string DescInfo { get { return descInfo; } set { descInfo = value; } }

        /// <summary>
        /// Uses an exact ordinal comparison on status, so Status must be set before this is called;
        /// a null status throws instead of returning false.
        /// </summary>
        public bool isSuccess()
        {
            return this.status.Equals(SUCCESS);
        }

    }


    /// <summary>
    /// Response to the word-level result request; Content carries per-order entries, while
    /// LatticeList is what GetArtificialResult actually reads.
    /// </summary>
    [DataContract]
    class ServiceGetArtificialResultResult : ServiceResult
    {

        [DataMember]
        ArtificialResult[] content;

        public ArtificialResult[] Content
        {
            get
            {
                return this.content;
            }
            set
            {
                content = value;
            }
        }

        /// <summary>
        /// Not a data member, so it holds only what code assigns to it; GetArtificialResult reports
        /// an empty result when it is null and skips entries that are not ArtificialResultItem.
        /// </summary>
        public ArrayList LatticeList;
    }





    /// <summary>
    /// Request that registers an audio file under an order before upload; CreateAudio fills every
    /// field from the worker's FileInfo and duration.
    /// </summary>
    [DataContract]
    class ServiceCreateAudio
    {

        [DataMember]
        String orderId;

        [DataMember]
        String fileName;

        [DataMember]
        long fileSize;

        /// <summary>
        /// Set by CreateAudio to AudioFileDuration multiplied by 1000, e.g. 90 becomes 90000.
        /// </summary>
        [DataMember]
        long duration;

        public String OrderId { get { return this.orderId; } set { orderId = value; } }
        public String FileName { get { return this.fileName; } set { fileName = value; } }
        public long FileSize { get { return this.fileSize; } set { fileSize = value; } }
        public long Duration { get { return this.duration; } set { duration = value; } }





    }

    /// <summary>
    /// Response to audio creation; Content is the audio id that the worker stores and stamps on
    /// every uploaded block.
    /// </summary>
    [DataContract]
    class ServiceCreateAudioResult : ServiceResult
    {
        [DataMember]
        long content;

        public long Content
        {
            get
            {
                return this.content;
            }
            set
            {
                content = value;
            }
        }



    }


}

namespace ObreTia
{

    /// <summary>
    /// Static HTTP transport: every field is shared process-wide, so changing Url, SessionId or
    /// RequestKey affects all later requests from any thread, and LastError reflects whichever
    /// request failed most recently.
    /// </summary>
    class BelbeZaHttpClient
    {

        static string sessionId = "YOUR_SESSION_ID";
        static string url = "http://transcribe-service.example:81/DkhService/v1/";
        static string requestKey = "YOUR_REQUEST_KEY";
        static string lastError;


        public static string SessionId { get { return BelbeZaHttpClient.sessionId; } set { BelbeZaHttpClient.sessionId = value; } }
        public static string Url { get { return BelbeZaHttpClient.url; } set { BelbeZaHttpClient.url = value; } }
        public static string RequestKey { get { return BelbeZaHttpClient.requestKey; } set { BelbeZaHttpClient.requestKey = value; } }


        public static string RefreshSession(String userName, String password)
        {

            return null;


        }
        public static string LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// Posts one encrypted request and returns the decrypted UTF-8 reply, or null with
        /// lastError set. The body is a four-byte big-endian length of the encrypted JSON, then the
        /// encrypted JSON, then uploadData unchanged if given; e.g. a 48-byte ciphertext gives the
        /// prefix 00 00 00 30. The calling thread blocks until the reply is read.
        /// </summary>
        public static String RequestSync(String service, String serviceJson, byte[] uploadData = null)
        {


            byte[] encryptedJson = ObreTia.AES.AESEncrypt(serviceJson, requestKey);


            int jsonLen = encryptedJson.Length;
            // The prefix counts only the encrypted JSON, not uploadData, so the boundary between
            // the two is recoverable from the first four bytes.
            byte[] jsonLenByte = UtilTools.intToBytes(jsonLen);



            byte[] totalByte = UtilTools.concatBytes(jsonLenByte, encryptedJson);
            if (uploadData != null)
            {
                totalByte = UtilTools.concatBytes(totalByte, uploadData);
            }




            // Stays empty unless a 200 reply decrypts successfully; every other path returns null
            // before it is used.
            byte[] responseBytes = new byte[0];

            try
            {

                System.Net.Http.HttpResponseMessage response = null;
                // A new HttpClient is made for each request, and the session id travels as a
                // custom header on it.
                System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();

                httpClient.DefaultRequestHeaders.Add("Session-Id", BelbeZaHttpClient.sessionId);

                System.IO.Stream requestStream = new System.IO.MemoryStream(
                       totalByte);

                System.Net.Http.HttpContent hcontent = new System.Net.Http.StreamContent(requestStream);

                // The service name is appended directly to url, so url must already end with the
                // separator the endpoints expect.
                response = httpClient.PostAsync(BelbeZaHttpClient.url + service, hcontent).Result;

                if (response == null)
                {
                    lastError = service + " Failed!! ERROR: HTTP response is null";
                    return null;
                }


                // Only 200 OK counts as success; any other status, including other 2xx codes,
                // returns null with the numeric code and reason phrase in lastError.
                System.Net.HttpStatusCode code = response.StatusCode;

                if (code == System.Net.HttpStatusCode.OK)
                {

                    byte[] data = response.Content.ReadAsByteArrayAsync().Result;

                    try
                    {
                        // The reply is decrypted with the same requestKey used for the request; a
                        // decryption failure is reported through lastError and console output
                        // rather than thrown.
                        responseBytes = AES.AESDecrypt(data, BelbeZaHttpClient.requestKey);

                    }
                    catch (Exception ex1)
                    {
                        Console.WriteLine(ex1.Message);
                        lastError = service + " Failed!! ERROR: " + ex1.Message;
                        return null;
                    }


                }
                else
                {
                    lastError = service + " Failed!! ERROR: HTTP " + (int)code + " " + response.ReasonPhrase;
                    return null;
                }




            }
            catch (Exception ex2)
            {
                // Exceptions raised while sending or reading, surfaced through the blocking
                // .Result calls, end here as null with the message kept.
                lastError = service + " Failed!! ERROR: " + ex2.Message;
                return null;
            }





            // An empty decrypted reply yields an empty string, not null, so callers can tell a
            // failure from a blank answer.
            String rtResponse = Encoding.UTF8.GetString(responseBytes);


            return rtResponse;



        }




    }



}

namespace ObreTia.Service
{
    /// <summary>
    /// Order-id request marked only [Serializable], without data-contract attributes; its id is set
    /// through the constructor.
    /// </summary>
    [Serializable]
    class ServiceGetOrder
    {

        String orderId;



        public ServiceGetOrder(String id)
        {
            this.orderId = id;
        }

        public string OrderId { get { return this.orderId; } set { orderId = value; } }


    }
}


namespace ObreTia
{




    /// <summary>
    /// Order description sent when an order is created; CreateOrder sets every field, and
    /// GetOrderResultContent inherits these members when order details come back.
    /// </summary>
    [Serializable()]//需要序列化的类这个属性必须要加
    [DataContract]//序列化标记
    public class ServiceCreateOrder
    {



        [DataMember]
        int orderType;
        [DataMember]
        String orderName;
        [DataMember]
        int needMarkRole;
        [DataMember]
        int needTimeline;
        [DataMember]
        int accuracy;
        [DataMember]
        String description;
        [DataMember]
        String customSpec;
        /// <summary>
        /// Carried as text; CreateOrder formats it as yyyy-MM-dd HH:mm:ss one day after the local
        /// current time.
        /// </summary>
        [DataMember]
        String deadline;
        [DataMember]
        String callbackUrl;




        public int OrderType { get { return this.orderType; } set { orderType = value; } }
        public String OrderName { get { return this.orderName; } set { orderName = value; } }
        public int NeedMarkRole { get { return this.needMarkRole; } set { needMarkRole = value; } }
        public int NeedTimeline { get { return this.needTimeline; } set { needTimeline = value; } }
        public int Accuracy { get { return this.accuracy; } set { accuracy = value; } }
        public String Description { get { return this.description; } set { description = value; } }
        public String CustomSpec { get { return this.customSpec; } set { customSpec = value; } }
        public String Deadline { get { return this.deadline; } set { deadline = value; } }
        public String CallbackUrl { get { return this.callbackUrl; } set { callbackUrl = value; } }






    }

}

namespace ObreTia.Service
{

    [Serializable()]//需要序列化的类这个属性必须要加

    public class OrderMetaData
    {
        String customSpec;
        public string CustomSpec { get { return this.customSpec; } set { customSpec = value; } }
    }

    /// <summary>
    /// Order details returned by the service, extending the creation fields with ids, timestamps,
    /// metadata and loosely typed audio and promotion arrays.
    /// </summary>
    [Serializable()]//需要序列化的类这个属性必须要加
    [DataContract]//序列化标记
    public class GetOrderResultContent : ServiceCreateOrder
    {
        [DataMember]
        Array audios;
        [DataMember]
        String completeTime;
        [DataMember]
        String expectedTime;
        [DataMember]
        String submitTimeg;
        [DataMember]
        String id;
        [DataMember]
        String userId;
        [DataMember]
        String metaData;
        [DataMember]
        Array promotionList;



        public Array Audios { get { return this.audios; } set { audios = value; } }
        public String CompleteTime { get { return this.completeTime; } set { completeTime = value; } }
        public String ExpectedTime { get { return this.expectedTime; } set { expectedTime = value; } }
        public String SubmitTimeg { get { return this.submitTimeg; } set { submitTimeg = value; } }

        public String Id { get { return this.id; } set { id = value; } }
        public String UserId { get { return this.userId; } set { userId = value; } }
        public String MetaData { get { return this.metaData; } set { metaData = value; } }
        public Array PromotionList { get { return this.promotionList; } set { promotionList = value; } }


    }

    /// <summary>
    /// Response wrapping one order's details under Content.
    /// </summary>
    [Serializable()]//需要序列化的类这个属性必须要加
    class ServiceGetOrderResult : ServiceResult
    {
        [DataMember]
        GetOrderResultContent content;

        public GetOrderResultContent Content
        {
            get
            {
                return this.content;
            }
            set
            {
                content = value;
            }
        }


    }



    /// <summary>
    /// Request for the plain results of one order, built by GetOrderResult from the worker's
    /// orderId.
    /// </summary>
    [DataContract]
    class ServiceGetOrderResultRequest
    {
        [DataMember]
        String orderId;
        public string OrderId { get { return this.orderId; } set { orderId = value; } }




    }


    /// <summary>
    /// One piece of plain result text; GetOrderResult concatenates Result across Content in array
    /// order with no separator.
    /// </summary>
    [DataContract]
    class OrderResult
    {
        [DataMember]
        String orderId;

        [DataMember]
        String result;

        public String OrderId { get { return this.orderId; } set { orderId = value; } }
        public String Result { get { return this.result; } set { result = value; } }

    }


    /// <summary>
    /// Response to the plain result request; an empty Content makes GetOrderResult return an empty
    /// string.
    /// </summary>
    [DataContract]
    class ServiceGetOrderResultRequestResult : ServiceResult
    {

        [DataMember]
        OrderResult[] content;

        public OrderResult[] Content
        {
            get
            {
                return this.content;
            }
            set
            {
                content = value;
            }
        }




    }


}

namespace ObreTia.Service
{
    /// <summary>
    /// Shape of an upload request carrying an audio id, an encryption flag and raw bytes; the
    /// worker itself sends ServiceUploadFilePart instead.
    /// </summary>
    [DataContract]
    class ServiceUploadFile
    {
        [DataMember]
        long audioId;

        [DataMember]
        int encrypt;

        [DataMember]
        byte[] content;






    }

    /// <summary>
    /// Request that finalizes an order; UploadThreadMethod sends it only after every block has
    /// uploaded without a stop request.
    /// </summary>
    [DataContract]
    class ServiceSubmitOrder
    {
        [DataMember]

        String orderId;

        public String OrderId { get { return this.orderId; } set { orderId = value; } }

    }








}

namespace ObreTia
{
    /// <summary>
    /// Drives one audio file through the service in the order Start, optional Stop, then GetResult.
    /// The ASR* setters and ServiceURL write static fields on BelbeZaASRClient, so they apply to
    /// every worker in the process.
    /// </summary>
    class BelbeZaASRWorker
    {







        FileInfo audioFile;
        long audioFileSize;
        long audioFileDuration;


        String serviceURL = "http://transcribe-service.example:81/DkhService/v1/";



        /// <summary>
        /// Volatile so that a Stop call on another thread is seen by the upload loop at its next
        /// block boundary.
        /// </summary>
        volatile bool stopUploadFile;

        String orderId;
        /// <summary>
        /// Assigned by CreateAudio and copied into every upload block; it stays 0 until then.
        /// </summary>
        long audioId;
        /// <summary>
        /// Holds success messages as well as failures, so its text alone does not show whether the
        /// last step worked; the upload thread and result methods set lastErrorCode to -1 on
        /// failure, but CreateOrder and CreateAudio leave it unchanged.
        /// </summary>
        String lastError;
        int lastErrorCode;

        /// <summary>
        /// Bytes per uploaded block; each block is read in one ReadBytes call after a cast to int,
        /// so the value must stay within int range.
        /// </summary>
        long  uploadBlockSize = 2 * 1024 * 1024;//2MB

        Thread threadUploadFile;

        /// <summary>
        /// Percentage of blocks acknowledged, written by the upload thread and read by
        /// GetUploadFileProgress.
        /// </summary>
        double uploadFileProgress;




        public System.IO.FileInfo AudioFile { get { return this.audioFile; } set { audioFile = value; } }
        public long AudioFileSize { get { return this.audioFileSize; } set { audioFileSize = value; } }
        public long AudioFileDuration { get { return this.audioFileDuration; } set { audioFileDuration = value; } }
        /// <summary>
        /// Setting this also replaces the static BelbeZaASRClient.ServiceURL, so the new endpoint
        /// applies to every worker.
        /// </summary>
        public String ServiceURL { get { return this.serviceURL; } set { serviceURL = value; BelbeZaASRClient.ServiceURL = value; } }



        public String ASRUser { set { BelbeZaASRClient.ASRUser = value; } }
        public String ASRPass { set { BelbeZaASRClient.ASRPass = value; } }
        public String ASRTestSessionID { set { BelbeZaASRClient.SessionId = value; } }
        public String ASRTestAESKey { set { BelbeZaASRClient.AESKey = value; } }
        public long UploadBlockSize { set { this.uploadBlockSize = value; } get { return this.uploadBlockSize; } }

        public String OrderId { get { return this.orderId; } set { orderId = value; } }
        public long AudioId { get { return this.audioId; } }
        public String LastError { get { return this.lastError; } }
        public int LastErrorCode { get { return this.lastErrorCode; } }


        /// <summary>
        /// Returns false without starting a thread if order or audio creation fails, with the
        /// reason in LastError. On success the upload runs in the background and this returns at
        /// once; upload and submit failures show up later in LastError and LastErrorCode.
        /// </summary>
        public bool Start()
        {


            bool rc = CreateOrder();
            if (rc == false)
            {
                return rc;
            }


            rc = CreateAudio();
            if (rc == false)
            {
                return rc;
            }



            // The flag is cleared before the thread starts, so a Stop from an earlier run cannot
            // cancel the new upload.
            this.stopUploadFile = false;
            this.threadUploadFile = new Thread(new ThreadStart(UploadThreadMethod));
            this.threadUploadFile.Start();

            return true;

        }

        /// <summary>
        /// Requests cancellation and waits for the upload thread to finish; a block already being
        /// sent completes first, because the flag is checked only between blocks.
        /// </summary>
        public bool Stop()
        {
            stopUploadFile = true;

            if (this.threadUploadFile != null)
            {

                this.threadUploadFile.Join();
            }

            return true;
        }


        /// <summary>
        /// ArtificialResult selects the word-level lattice text, and any other mode falls back to
        /// the plain order result; both return null on failure.
        /// </summary>
        public String GetResult(emResultMode mode)
        {

            if (mode == emResultMode.ArtificialResult)
            {

                return this.GetArtificialResult();
            }
            else
            {
                return this.GetOrderResult();

            }


        }

        public double GetUploadFileProgress()
        {
            return uploadFileProgress;
        }




        /// <summary>
        /// Clears the error fields, asks the service for this order's plain results and
        /// concatenates every Result. A null response or a non-success status yields null, with the
        /// client's LastError or the service's description recorded.
        /// </summary>
        String GetOrderResult()
        {
            lastErrorCode = 0;
            lastError = "";

            ServiceGetOrderResultRequest getOrderResultRequest = new ServiceGetOrderResultRequest();
            getOrderResultRequest.OrderId = this.orderId;


            ServiceGetOrderResultRequestResult rsp = BelbeZaASRClient.GetOrderResult(getOrderResultRequest);

            if (rsp == null || !rsp.isSuccess())
            {
                this.lastError = "GetOrderResult Failed ! Error: [ " + (rsp == null ? BelbeZaASRClient.LastError : rsp.DescInfo) + " ]";
                this.lastErrorCode = -1;

                return null;
            }

            String total_result = "";
            for (int i = 0; i < rsp.Content.Length; i++)
            {
                OrderResult orderResult = rsp.Content[i];
                total_result += orderResult.Result;

            }

            return total_result;

        }

        /// <summary>
        /// Fetches word-level results and formats each lattice as a time-ranged block of lines. A
        /// failed request or a missing LatticeList returns null, while an empty list gives an empty
        /// string.
        /// </summary>
        String GetArtificialResult()
        {

            lastErrorCode = 0;
            lastError = "";

            ServiceGetArtificialResult artReq = new ServiceGetArtificialResult();
            artReq.OrderId = this.orderId;


            ServiceGetArtificialResultResult rsp = BelbeZaASRClient.GetArtificialResult(artReq);

            if (rsp == null || !rsp.isSuccess())
            {
                this.lastError = "GetArtificialResult Failed! Error: [ " + (rsp == null ? BelbeZaASRClient.LastError : rsp.DescInfo) + " ]";
                this.lastErrorCode = -1;
                Console.WriteLine(this.lastError);

                return null;
            }

            if (rsp.LatticeList == null)
            {
                this.lastError = "Get ASR Result Is Empty!";
                this.lastErrorCode = -1;
                Console.WriteLine(this.lastError);

                return null;


            }





            String total_result = "";
            // Lattices are appended in list order, then array order, after skipping entries that
            // are not ArtificialResultItem.
            for (int i = 0; i < rsp.LatticeList.Count; i++)
            {
                ArtificialResultItem item = rsp.LatticeList[i] as ArtificialResultItem;
                if (item != null)
                {
                    for (int j = 0; j < item.lattice.Length; j++)
                    {
                        Lattice latticeItem = item.lattice[j];
                        total_result += FormatLatticeItem(latticeItem);
                    }

                }

            }


            return total_result;




        }
        /// <summary>
        /// Produces a header such as [ 00:01:05-00:01:09 ] : followed by one line per entry of
        /// sentence.st.rt, each ending with CRLF; e.g. begin 65000 and end 69500 give 00:01:05 and
        /// 00:01:09.
        /// </summary>
        String FormatLatticeItem(Lattice latticeItem)
        {

            String rtString = "";

            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text.
            String beginTime = millisecond2TimeString(Convert.ToInt32(latticeItem.begin));
            String endTime = millisecond2TimeString(Convert.ToInt32(latticeItem.end));

            rtString = "[ " + beginTime + "-" + endTime + " ] : ";



            for (int i = 0; i < latticeItem.sentence.st.rt.Length; i++)
            {
                String s = this.getSentence(latticeItem.sentence.st.rt[i]);
                rtString = rtString + s;
                rtString += "\r\n";
            }

            return rtString;

        }
        /// <summary>
        /// Renders a millisecond count as a time of day by adding it to midnight; e.g. 3725000
        /// becomes 01:02:05. Whole days drop out, so 90000000 (25 hours) prints as 01:00:00, and
        /// fractions of a second are cut off.
        /// </summary>
        String millisecond2TimeString(long ms)
        {
            DateTime d = new DateTime(1970, 1, 1, 0, 0, 0);
            d = d.AddMilliseconds(ms);

            return d.ToString("HH:mm:ss");


        }

        /// <summary>
        /// Joins the w text of every candidate in every word slot with no separators, so a slot
        /// with several candidates contributes all of them.
        /// </summary>
        String getSentence(Json_1Best_ST_RT rtItem)
        {
            String s = "";
            for (int i = 0; i < rtItem.ws.Length; i++)
            {
                for (int j = 0; j < rtItem.ws[i].cw.Length; j++)
                {
                    s += rtItem.ws[i].cw[j].w;
                }
            }

            return s;





        }



        /// <summary>
        /// Builds an order named after the audio file, due one day from now, and sends it; on
        /// success BelbeZaASRClient.CreateOrder has written the new id into orderId through the ref
        /// argument. Failures leave a message in lastError and return false.
        /// </summary>
        bool CreateOrder()
        {

            DateTime dt = DateTime.Now;

            DateTime lastDay = dt.AddDays(1);

            ServiceCreateOrder createOrder = new ServiceCreateOrder();


            createOrder.OrderType = (int)emOrderType.emDocumentMark;
            createOrder.OrderName = audioFile.Name;
            createOrder.NeedMarkRole = 0;
            createOrder.NeedTimeline = 0;
            createOrder.Accuracy = (int)emTranserAccuracy.emWordForWord;
            createOrder.Description = "";
            createOrder.CustomSpec = "";
            createOrder.Deadline = lastDay.ToString("yyyy-MM-dd HH:mm:ss");
            createOrder.CallbackUrl = "http://localhost/";


            ServiceResult rsp = BelbeZaASRClient.CreateOrder(createOrder, ref orderId);


            if (rsp == null)
            {

                lastError = "Create Order Failed! ERROR:" + BelbeZaASRClient.LastError;


                return false;
            }

            if (!rsp.isSuccess())
            {
                this.lastError = "Create Order Failed! Error: [ " + rsp.DescInfo + " ]";

                return false;
            }

            this.lastError = "Create Order Success!  OrderID [ " + orderId + " ] ; OrderName: [ " + createOrder.OrderName + " ]";





            return true;
        }

        /// <summary>
        /// Registers the file under the current order and keeps the returned audio id; it must run
        /// after CreateOrder because it sends orderId.
        /// </summary>
        bool CreateAudio()
        {
            ServiceCreateAudio createAudio = new ServiceCreateAudio();

            createAudio.OrderId = orderId;
            createAudio.FileName = audioFile.Name;
            createAudio.FileSize = audioFile.Length;
            createAudio.Duration = this.AudioFileDuration * 1000;




            ServiceCreateAudioResult rsp = BelbeZaASRClient.CreateAudio(createAudio);

            if (rsp == null)
            {
                lastError = "Create Audio Failed! ERROR:" + BelbeZaASRClient.LastError;


                return false;
            }

            if (!rsp.isSuccess())
            {
                this.lastError = "Create Audio Failed! OrderID [ " + orderId + " ] ！！Error: [ " + rsp.DescInfo + " ]";

                return false;
            }

            this.audioId = rsp.Content;
            this.lastError = "Create Audio Success!  OrderID [ " + orderId + " ] ; AudioID: [ " + audioId + " ]";


            return true;

        }

        /// <summary>
        /// Runs on the upload thread: opens the file, sends it in numbered blocks, updates progress
        /// after each acknowledged block and, unless stopped, submits the order. Each failure sets
        /// lastError and lastErrorCode to -1 and ends the thread, and nothing is thrown to the
        /// caller.
        /// </summary>
        void UploadThreadMethod()
        {

            Stream strm = null;

            try
            {
                // A missing or unopenable file ends the thread here, before any block is sent.
                strm = new FileStream(audioFile.FullName, System.IO.FileMode.Open);
            }
            catch (Exception ex)
            {
                this.lastError = "Open audio File [ " + this.audioFile.FullName + " ] Failed! Error: [" + ex.Message + "]";
                this.lastErrorCode = -1;

                return;

            }

            BinaryReader reader = new BinaryReader(strm);






            // Ceiling division: a 5 MB file with 2 MB blocks gives 2 full blocks plus a 1 MB
            // remainder, so 3 blocks, while exactly 4 MB gives 2 blocks. An empty file gives 0
            // blocks, so the loop is skipped and the order is still submitted.
            long blockNum = this.audioFile.Length / this.uploadBlockSize;
            long lastBlock = this.audioFile.Length % this.uploadBlockSize;

            blockNum = blockNum + (lastBlock > 0 ? 1 : 0);


            for (int i = 0; i < blockNum; i++)
            {

                if (this.stopUploadFile)
                {
                    break;
                }


                ServiceUploadFilePart uploadFilePart = new ServiceUploadFilePart();

                uploadFilePart.AudioId = this.AudioId;
                // Block indexes sent to the service are 1-based, while i and the progress
                // calculation are 0-based.
                uploadFilePart.BlockIndex = i + 1;
                uploadFilePart.Encrypt = 0;
                // Only the final index is flagged; with a single-block file the first block is
                // also the last.
                uploadFilePart.IsLastBlock = (i == (blockNum - 1)) ? 1 : 0;

                try
                {

                    // Only a last block with a nonzero remainder is shortened; when the size
                    // divides evenly, the last block is a full uploadBlockSize.
                    long blockSize = this.uploadBlockSize;
                    if (uploadFilePart.IsLastBlock == 1 && lastBlock > 0)
                    {
                        blockSize = lastBlock;
                    }

                    // The bytes read are copied into a fresh array of blockSize, so Content's
                    // length equals the planned block size.
                    byte[] bytesBlock = reader.ReadBytes((int)blockSize);
                    uploadFilePart.Content = new Byte[blockSize];
                    bytesBlock.CopyTo(uploadFilePart.Content, 0);
                }
                catch (Exception ex1)
                {
                    this.lastError = "Upload audio File [ " + audioFile.FullName + " ] Failed! Error: [" + ex1.Message + "]";
                    this.lastErrorCode = -1;

                    strm.Close();
                    return;

                }



                // Blocks are sent strictly in order on this thread, each waiting for its response,
                // and any failed block ends the upload without submitting the order.
                ServiceUploadFilePartResult rsp = BelbeZaASRClient.UploadFilePart(uploadFilePart);

                if (rsp == null)
                {
                    lastError = "Upload Audio File Failed! ERROR:" + BelbeZaASRClient.LastError;
                    lastErrorCode = -1;
                    strm.Close();
                    return;

                }


                if (!rsp.isSuccess())
                {
                    this.lastError = "Upload audio File Failed! ！Part: " + i + "; Error: [ " + rsp.DescInfo + "]";
                    this.lastErrorCode = -1;

                    strm.Close();
                    return;

                }

                // Progress after block i is (i+1)/blockNum as a percentage; e.g. after the second
                // of three blocks it is 66.67.
                this.uploadFileProgress = 100.0 * ((i + 1) * 1.0 / blockNum);

            }

            strm.Close();

            // Submission happens only when the loop ran to its end; a Stop seen at a block
            // boundary records a cancellation instead.
            if (!this.stopUploadFile)
            {

                ServiceSubmitOrder submitOrder = new ServiceSubmitOrder();

                submitOrder.OrderId = this.OrderId;

                ServiceResult rsp = BelbeZaASRClient.SubmitOrder(submitOrder);

                if (rsp == null)
                {
                    lastError = "Submit Order Failed! ERROR:" + BelbeZaASRClient.LastError;
                    lastErrorCode = -1;

                    return;
                }

                if (!rsp.isSuccess())
                {
                    this.lastError = "Submit Order Failed！OrderID: " + this.OrderId + "; Error: [ " + rsp.DescInfo + "]";
                    this.lastErrorCode = -1;

                    return;


                }

                this.lastError = "Submit Order Success！OrderID: " + this.OrderId;


            }
            else
            {
                lastError = "Upload File is Canceled!";
                lastErrorCode = -1;

            }

            return;



        }



    }

}

namespace ObreTia
{

    /// <summary>
    /// Byte helpers used by both the HTTP framing and the pipe client.
    /// </summary>
    class UtilTools
    {

        /// <summary>
        /// Encodes big-endian, most significant byte first; e.g. 300 becomes 00 00 01 2C. The pipe
        /// client instead uses BitConverter for its own length prefix.
        /// </summary>
        public static byte[] intToBytes(int value)
        {

            byte[] ret = new byte[4];

            ret[0] = (byte)((value >> 24) & 0xFF);
            ret[1] = (byte)((value >> 16) & 0xFF);
            ret[2] = (byte)((value >> 8) & 0xFF);
            ret[3] = (byte)((value) & 0xFF);

            return ret;


        }

        /// <summary>
        /// Returns a new array holding a followed by b without modifying either input; each call
        /// copies both, so chained concatenation copies the growing prefix every time.
        /// </summary>
        public static byte[]  concatBytes(byte[] a, byte[] b)
        {

            byte[] ret = new byte[a.Length + b.Length];

            a.CopyTo(ret, 0);
            b.CopyTo(ret, a.Length);



            return ret;

        }

    }



}
