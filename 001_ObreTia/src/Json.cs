/*
 * Converts between objects and UTF-8 JSON text with DataContractJsonSerializer, and
 * BelbeZaASRClient uses it to build every request and read every reply.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.IO;
#pragma warning disable 0219   // 变量被赋值了，但是从来没有使用过它的值
namespace ObreTia {
    class JSONConvert {
        public static String ToJson<T>(T t) {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }
       public static String ToJson2<T>(T t) {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();
            ser.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            return jsonString;
        }

        /// <summary>
        /// The `as T` cast yields null when the read object is not a T, while malformed JSON makes
        /// ReadObject throw instead of returning.
        /// </summary>
        public static T FromJson<T>(String strJson) where T : class {
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(strJson));
            return ser.ReadObject(ms) as T;
        }
    }

    /// <summary>
    /// Content holds the order id string that BelbeZaASRClient.CreateOrder copies out when the
    /// reply reports success.
    /// </summary>
    [Serializable]

    class ServiceCreateOrderResult : Service.ServiceResult {
        private String content;
        public String Content {
            get { return content; }
            set { content = value; }
        }
    }
}
