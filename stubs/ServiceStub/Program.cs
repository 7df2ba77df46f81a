// Stand-in for the SAS API and the IoT hub endpoint that EventUploader calls, servers that
// can't be had here. Start: ServiceStub.exe <port> <received-file>
//   POST .../api/sas                           400 (error_id 4000) without device_id, else 200
//                                               with iothub_host and a SAS it signs itself
//   POST .../devices/<id>/messages/events      401 (error_id 4014) without that device's SAS,
//                                               else the body is appended as a line, 204
//   anything else                               404 (error_id 404)
// It listens on http://*:<port>/, so it also takes requests sent to it as a proxy.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServiceStub
{
    class Program
    {
        static readonly byte[] Key = Guid.NewGuid().ToByteArray();

        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on port " + port);
            while (true)
            {
                var context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var answer = Handle(context.Request, body, port, args[1]);
                context.Response.StatusCode = (int)answer["status"];
                answer.Remove("status");
                if (answer.Count > 0)
                {
                    var bytes = Encoding.UTF8.GetBytes(answer.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        static JObject Handle(HttpListenerRequest request, string body, int port, string receivedFile)
        {
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "POST" && path.EndsWith("/api/sas"))
            {
                string deviceId = null;
                try { deviceId = (string)JObject.Parse(body)["device_id"]; } catch (Exception) { }
                if (string.IsNullOrEmpty(deviceId))
                {
                    return new JObject { ["status"] = 400, ["error_id"] = "4000", ["message"] = "device_id is required" };
                }
                string eventsPath = "/devices/" + Uri.EscapeDataString(deviceId) + "/messages/events";
                return new JObject
                {
                    ["status"] = 200,
                    ["iothub_host"] = "http://127.0.0.1:" + port + eventsPath,
                    ["shared_access_signature"] = Sign(eventsPath)
                };
            }
            if (request.HttpMethod == "POST" && Regex.IsMatch(path, "^/devices/[^/]+/messages/events$"))
            {
                if (request.Headers["Authorization"] != Sign(path))
                {
                    return new JObject { ["status"] = 401, ["error_id"] = "4014", ["message"] = "unauthorized" };
                }
                File.AppendAllText(receivedFile, body.Replace("\r", "").Replace("\n", " ") + "\n");
                return new JObject { ["status"] = 204 };
            }
            return new JObject { ["status"] = 404, ["error_id"] = "404", ["message"] = "not found" };
        }

        /// <summary>
        /// A SAS for the path: an HMAC-SHA256 over it with this run's own key.
        /// </summary>
        static string Sign(string path)
        {
            using (var hmac = new HMACSHA256(Key))
            {
                var sig = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(path)));
                return "SharedAccessSignature sr=" + Uri.EscapeDataString(path) + "&sig=" + Uri.EscapeDataString(sig);
            }
        }
    }
}
