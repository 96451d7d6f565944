// Stand-in for the transcription web service that ObreTia's BelbeZaHttpClient posts to. It speaks the
// client's protocol (AES/ECB/PKCS7 framed JSON, one action per URL) and keeps orders in memory; the
// recogniser is not rebuilt: an uploaded file is read as UTF-8 text, one sentence per non-empty line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TranscribeService
{
    class Audio
    {
        public long Id;
        public string OrderId;
        public string FileName;
        public long FileSize;
        public long Duration;
        public int LastIndex;
        public MemoryStream Data = new MemoryStream();
        public string[] Sentences;
    }

    class Order
    {
        public string Id;
        public bool Submitted;
        public List<Audio> Audios = new List<Audio>();
    }

    class Refusal : Exception
    {
        public string Status;
        public Refusal(string status, string why) : base(why) { Status = status; }
    }

    class Program
    {
        static readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        static readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        static readonly Dictionary<long, Audio> audios = new Dictionary<long, Audio>();
        static long nextAudioId = 1;

        // TranscribeService.exe <urlPrefix> <sessionId> <aesKey> [<sessionId> <aesKey> ...]
        static int Main(string[] args)
        {
            if (args.Length < 3 || args.Length % 2 == 0)
            {
                Console.WriteLine("TranscribeService.exe urlPrefix sessionId aesKey [sessionId aesKey ...]");
                return 1;
            }
            for (int i = 1; i < args.Length; i += 2)
            {
                keys[args[i]] = args[i + 1];
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Transcription service stand-in listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Serve(HttpListenerContext context)
        {
            string key;
            string sessionId = context.Request.Headers["Session-Id"];
            if (sessionId == null || !keys.TryGetValue(sessionId, out key))
            {
                context.Response.StatusCode = 403;
                return;
            }

            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            int jsonLen = (body[0] << 24) | (body[1] << 16) | (body[2] << 8) | body[3];
            byte[] cipher = new byte[jsonLen];
            Array.Copy(body, 4, cipher, 0, jsonLen);
            byte[] data = new byte[body.Length - 4 - jsonLen];
            Array.Copy(body, 4 + jsonLen, data, 0, data.Length);
            JObject request = JObject.Parse(Encoding.UTF8.GetString(ObreTia.AES.AESDecrypt(cipher, key)));

            string action = context.Request.Url.Segments.Last();
            JObject reply = new JObject();
            try
            {
                JToken content = Act(action, request, data);
                reply["status"] = "000000";
                reply["descInfo"] = "success";
                reply["content"] = content;
            }
            catch (Refusal refusal)
            {
                reply["status"] = refusal.Status;
                reply["descInfo"] = refusal.Message;
            }
            Console.WriteLine(action + ": " + reply["status"] + " " + reply["descInfo"]);

            byte[] answer = ObreTia.AES.AESEncrypt(reply.ToString(Formatting.None), key);
            context.Response.StatusCode = 200;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
        }

        static JToken Act(string action, JObject request, byte[] data)
        {
            switch (action)
            {
                case "createOrder":
                    {
                        Order order = new Order { Id = Guid.NewGuid().ToString("N") };
                        orders[order.Id] = order;
                        return order.Id;
                    }
                case "createAudio":
                    {
                        Order order = FindOrder(request);
                        Audio audio = new Audio
                        {
                            Id = nextAudioId++,
                            OrderId = order.Id,
                            FileName = (string)request["fileName"],
                            FileSize = (long)request["fileSize"],
                            Duration = (long)request["duration"],
                        };
                        audios[audio.Id] = audio;
                        order.Audios.Add(audio);
                        return audio.Id;
                    }
                case "uploadFilePart":
                    {
                        Audio audio;
                        if (!audios.TryGetValue((long)request["audioId"], out audio))
                        {
                            throw new Refusal("200001", "audio not found: " + request["audioId"]);
                        }
                        int blockIndex = (int)request["blockIndex"];
                        if (blockIndex != audio.LastIndex + 1)
                        {
                            throw new Refusal("200002", "block " + blockIndex + " is out of order, expected " + (audio.LastIndex + 1));
                        }
                        audio.Data.Write(data, 0, data.Length);
                        audio.LastIndex = blockIndex;
                        return JObject.FromObject(new { blockSize = data.Length, lastIndex = audio.LastIndex, uploadedSize = audio.Data.Length });
                    }
                case "submitOrder":
                    {
                        Order order = FindOrder(request);
                        Audio missing = order.Audios.FirstOrDefault(a => a.Data.Length != a.FileSize);
                        if (order.Audios.Count == 0 || missing != null)
                        {
                            throw new Refusal("100002", "order " + order.Id + " is not fully uploaded");
                        }
                        foreach (Audio audio in order.Audios)
                        {
                            audio.Sentences = Encoding.UTF8.GetString(audio.Data.ToArray()).Split('\n')
                                .Select(line => line.TrimEnd('\r')).Where(line => line.Trim().Length > 0).ToArray();
                        }
                        order.Submitted = true;
                        return null;
                    }
                case "getOrderResult":
                    return new JArray(FindSubmittedOrder(request).Audios.Select(audio => new JObject
                    {
                        ["orderId"] = audio.OrderId,
                        ["result"] = string.Concat(audio.Sentences.Select(s => s + "\n")),
                    }));
                case "getArtificialResult":
                    return new JArray(FindSubmittedOrder(request).Audios.Select(audio => new JObject
                    {
                        ["orderId"] = audio.OrderId,
                        ["result"] = Lattices(audio).ToString(Formatting.None),
                    }));
                default:
                    throw new Refusal("900001", "unknown action: " + action);
            }
        }

        static Order FindOrder(JObject request)
        {
            Order order;
            string orderId = (string)request["orderId"];
            if (orderId == null || !orders.TryGetValue(orderId, out order))
            {
                throw new Refusal("100001", "order not found: " + orderId);
            }
            return order;
        }

        static Order FindSubmittedOrder(JObject request)
        {
            Order order = FindOrder(request);
            if (!order.Submitted)
            {
                throw new Refusal("100003", "order " + order.Id + " is not submitted");
            }
            return order;
        }

        // One lattice per sentence, the audio's duration shared evenly; each word keeps its
        // following space and gets an even share of the sentence's 10 ms frames.
        static JObject Lattices(Audio audio)
        {
            int count = audio.Sentences.Length;
            JArray lattice = new JArray();
            for (int i = 0; i < count; i++)
            {
                long begin = audio.Duration * i / count;
                long end = audio.Duration * (i + 1) / count;
                string[] words = Regex.Split(audio.Sentences[i], "(?<= )(?=[^ ])");
                long frames = (end - begin) / 10;
                JArray ws = new JArray();
                for (int k = 0; k < words.Length; k++)
                {
                    ws.Add(new JObject
                    {
                        ["wb"] = frames * k / words.Length,
                        ["we"] = frames * (k + 1) / words.Length,
                        ["cw"] = new JArray(new JObject { ["w"] = words[k], ["wc"] = "1.00" }),
                    });
                }
                JObject best = new JObject { ["st"] = new JObject { ["rt"] = new JArray(new JObject { ["ws"] = ws }) } };
                lattice.Add(new JObject
                {
                    ["lid"] = i,
                    ["begin"] = begin.ToString(),
                    ["end"] = end.ToString(),
                    ["spk"] = "1",
                    ["json_1best"] = best.ToString(Formatting.None),
                });
            }
            return new JObject { ["lattice"] = lattice };
        }
    }
}
