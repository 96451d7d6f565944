/*
 * Each service action is a static method that turns a request object into JSON with JSONConvert,
 * sends it through BelbeZaHttpClient.RequestSync under a fixed action name, and parses the reply
 * into the matching result type. The connection settings are static and most of them forward to
 * BelbeZaHttpClient, so they must be set before the first call and apply to every later call. A
 * parsed reply is returned even when the server reports an error inside it, so callers check
 * isSuccess themselves. Only CreateOrder and GetArtificialResult do more than parse the reply.
 */
using System;
using System.Collections;

using System.Runtime.Serialization.Json;
#pragma warning disable 0219   // 变量被赋值了，但是从来没有使用过它的值

namespace ObreTia {
    /// <summary>
    /// Static facade over BelbeZaHttpClient: each call serializes a request to JSON, posts it
    /// under an action name, and parses the reply; on a transport failure it returns null and
    /// copies the HTTP client's error into LastError.
    /// </summary>
    class BelbeZaASRClient {

        // 参数配置
        static private string lastError;

        /// <summary>
        /// 会话ID，通过服务端管理后台创建
        /// </summary>
        static public String SessionId {
            // Stored on BelbeZaHttpClient, so the value is shared by every request made
            // afterwards, not held by this class.
            set { BelbeZaHttpClient.SessionId = value; }
            get { return BelbeZaHttpClient.SessionId; }
        }

        /// <summary>
        /// AES密钥，通过服务端管理后台创建
        /// </summary>
        static public String AESKey {
            // Forwarded to BelbeZaHttpClient.RequestKey; set it before the first request, since
            // RequestSync reads it from there.
            set { BelbeZaHttpClient.RequestKey = value; }
            get { return BelbeZaHttpClient.RequestKey; }
        }

        /// <summary>
        /// 转写服务地址
        /// </summary>
        static public String ServiceURL {
            // Like SessionId and AESKey, the address lives on BelbeZaHttpClient, so changing it
            // here redirects every later action, not just calls made through this class.
            set { BelbeZaHttpClient.Url = value; }
            get { return BelbeZaHttpClient.Url; }
        }

        /// <summary>
        /// Kept here only, never passed to BelbeZaHttpClient; the empty defaults stay until a
        /// caller sets them.
        /// </summary>
        static private String asrUser = "";
        static private String asrPass = "";
        static public String ASRUser {
            set { asrUser = value; }
            get { return asrUser; }
        }

        static public String ASRPass {
            set { asrPass = value; }
            get { return asrPass; }
        }

        /// <summary>
        /// Only the null-reply branches assign lastError, and nothing clears it, so after a later
        /// successful call it can still hold the message of an earlier failure.
        /// </summary>
        public static String LastError {
            get { return lastError; }
        }

        static private String MARK_RESULT = "这是标注自动测试文档标注结果";


        private static String globalOrderId = "";
        private static long globalAudioId = 0;
        /**
         * @brief 创建订单
         * @param  createOrder   订单信息
         * @retval 服务端返回结果，请求失败时为null
         */
        public static ObreTia.Service.ServiceResult
        CreateOrder(ServiceCreateOrder createOrder, ref String orderId) {
            // The third RequestSync argument is null for every action except uploadFilePart, which
            // is the only one that sends a binary body alongside the JSON.
            String requestJson = JSONConvert.ToJson<ServiceCreateOrder>(createOrder);
            String responseJson = BelbeZaHttpClient.RequestSync("createOrder", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            } else {
                ServiceCreateOrderResult result = JSONConvert.FromJson<ServiceCreateOrderResult>(responseJson);
                // orderId is written only when isSuccess holds, taking the server's Content
                // string; after a server-side failure or a null reply the caller's variable keeps
                // whatever value it had before the call.
                if (result.isSuccess()) {
                    orderId = result.Content;
                }
                return result;
            }
        }

        public static ObreTia.Service.ServiceResult
        GetOrder(ObreTia.Service.ServiceGetOrder getOrder) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceGetOrder>(getOrder);
            String responseJson = BelbeZaHttpClient.RequestSync("getOrder", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            }
            // The reply is parsed as ServiceGetOrderResult but returned typed as ServiceResult, so
            // a caller must cast it back to reach the order fields.
            ObreTia.Service.ServiceResult result = JSONConvert.FromJson<ObreTia.Service.ServiceGetOrderResult>(responseJson);
            return result;
        }

        public static ObreTia.Service.ServiceCreateAudioResult
        CreateAudio(ObreTia.Service.ServiceCreateAudio createAudio) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceCreateAudio>(createAudio);
            String responseJson = BelbeZaHttpClient.RequestSync("createAudio", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            }
            ObreTia.Service.ServiceCreateAudioResult result = JSONConvert.FromJson<ObreTia.Service.ServiceCreateAudioResult>(responseJson);
            return result;
        }

        public static ObreTia.Service.ServiceGetAudioResult
        GetAudio(ObreTia.Service.ServiceGetAudio getAudio) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceGetAudio>(getAudio);
            String responseJson = BelbeZaHttpClient.RequestSync("getAudio", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            } else {
                ObreTia.Service.ServiceGetAudioResult result = JSONConvert.FromJson<ObreTia.Service.ServiceGetAudioResult>(responseJson);
                return result;
            }
        }

        public static ObreTia.Service.ServiceUploadFilePartResult
        UploadFilePart(ObreTia.Service.ServiceUploadFilePart uploadFilePart) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceUploadFilePart>(uploadFilePart);
            // Content is not a DataMember, so the block bytes are left out of requestJson and
            // reach the server only through this third argument.
            String responseJson = BelbeZaHttpClient.RequestSync("uploadFilePart", requestJson, uploadFilePart.Content);

            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            }

            ObreTia.Service.ServiceUploadFilePartResult result = JSONConvert.FromJson<ObreTia.Service.ServiceUploadFilePartResult>(responseJson);
            return result;
        }

        public static ObreTia.Service.ServiceResult
        SubmitOrder(ObreTia.Service.ServiceSubmitOrder submitOrder) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceSubmitOrder>(submitOrder);
            String responseJson = BelbeZaHttpClient.RequestSync("submitOrder", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            } else {
                // Only the base ServiceResult fields are read from the submitOrder reply; any
                // other keys in it are ignored.
                ObreTia.Service.ServiceResult result = JSONConvert.FromJson<ObreTia.Service.ServiceResult>(responseJson);
                return result;
            }
        }

        public static ObreTia.Service.ServiceGetOrderResultRequestResult
        GetOrderResult(ObreTia.Service.ServiceGetOrderResultRequest getOrderResult) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceGetOrderResultRequest>(getOrderResult);
            String responseJson = BelbeZaHttpClient.RequestSync("getOrderResult", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            } else {
                ObreTia.Service.ServiceGetOrderResultRequestResult result = JSONConvert.FromJson<ObreTia.Service.ServiceGetOrderResultRequestResult>(responseJson);
                return result;
            }
        }

        public static ObreTia.Service.ServiceGetArtificialResultResult
        GetArtificialResult(ObreTia.Service.ServiceGetArtificialResult getArtificialResult) {
            String requestJson = JSONConvert.ToJson<ObreTia.Service.ServiceGetArtificialResult>(getArtificialResult);
            String responseJson = BelbeZaHttpClient.RequestSync("getArtificialResult", requestJson, null);
            if (responseJson == null) {
                lastError = BelbeZaHttpClient.LastError;
                return null;
            } else {
                ObreTia.Service.ServiceGetArtificialResultResult
                    result = JSONConvert.FromJson<ObreTia.Service.ServiceGetArtificialResultResult>(responseJson);
                // The reply nests JSON inside JSON: each Content entry's Result is itself a JSON
                // string, decoded here into an ArtificialResultItem, and each lattice inside it
                // holds a further JSON string in json_1best. A reply with two entries therefore
                // gives two items in LatticeList, in the same order as Content.
                if (result.isSuccess() && result.Content != null) {
                    for (int i = 0; i < result.Content.Length; i++) {
                        ObreTia.Service.ArtificialResultItem
                            item = JSONConvert.FromJson<ObreTia.Service.ArtificialResultItem>(result.Content[i].Result);
                        // The list is created lazily on the first item, and both branches append,
                        // so Content order is preserved.
                        if (result.LatticeList == null) {
                            result.LatticeList = new ArrayList();
                            result.LatticeList.Add(item);
                        } else {
                            result.LatticeList.Add(item);
                        }
                    }

                    // With an empty Content array LatticeList stays null, which the caller reports
                    // as an empty result.
                    for (int i = 0; result.LatticeList != null && i < result.LatticeList.Count; i++) {
                        // Second pass: each lattice's json_1best string is decoded into its
                        // sentence field, which is the third JSON level parsed for a single reply.
                        ObreTia.Service.Lattice[] lattice = ((ObreTia.Service.ArtificialResultItem)result.LatticeList[i]).lattice;
                        foreach (ObreTia.Service.Lattice lat in lattice) {
                            lat.sentence = JSONConvert.FromJson<ObreTia.Service.Json_1Best>(lat.json_1best);
                        }
                    }
                }
                return result;
            }
        }
    }
}
