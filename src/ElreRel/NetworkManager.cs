/*
 * Sends JSON POST requests synchronously and turns the replies into ResponseData. Post first
 * resolves a relative path against the configured host. CreatePostHttpResponse then attaches
 * device and configuration headers, can encrypt the body with GameConfig's key and IV, and blocks
 * until the reply arrives. ReadResponseSync reads the body and either wraps non-JSON text as a
 * success envelope or decrypts an encrypted reply. Post then maps the envelope's c, m and d fields
 * into Code, Message and Data. An empty URL, a failed request creation or a missing key or IV is
 * reported to Sentry and comes back as a null response.
 */
using System;
using System.IO;
using System.Net;
using DG.Tweening;
using FreeApp.SentryUnity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using ElreRel;

namespace ElreRel
{
    public class NetworkManager
    {
        private static NetworkManager _instance;

        public static NetworkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetworkManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns null instead of throwing in three cases: an empty URL, a request that cannot be
        /// created, or encryption requested without a key or IV. Post turns a null result into code
        /// 400001.
        /// </summary>
        public HttpWebResponse CreatePostHttpResponse(string url, string data, int timeout, bool isCrypto)
        {
            if (string.IsNullOrEmpty(url))
            {
                SentrySdk.CaptureMessage("POST request url is null");
                return null;
            }
            GC.Collect();
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            if (request == null)
            {
                SentrySdk.CaptureMessage("POST HttpWebRequest example is null");
                return null;
            }
            request.Method = "POST";
            // Each request carries the device, screen and configuration values as headers. The
            // window-width and window-height headers repeat the screen size.
            request.Headers.Add("platform", GameConfig.Instance.Platfrom);
            request.Headers.Add("model", GameConfig.Instance.DeviceModel);
            request.Headers.Add("brand", GameConfig.Instance.DeviceBrand);
            request.Headers.Add("language", GameConfig.Instance.SystemLanguage);
            request.Headers.Add("chn", GameConfig.Instance.Chn);
            request.Headers.Add("pixel-ratio", GameConfig.Instance.Dpi);
            request.Headers.Add("screen-width", Screen.width.ToString());
            request.Headers.Add("screen-height", Screen.height.ToString());
            request.Headers.Add("window-width", Screen.width.ToString());
            request.Headers.Add("window-height", Screen.height.ToString());
            request.Headers.Add("os-ver", GameConfig.Instance.OperatingSystem);
            request.Headers.Add("gsdk-ver", GameConfig.Instance.SdkVersion);
            request.Headers.Add("network", GameConfig.Instance.Network);
            request.Headers.Add("app-ver", GameConfig.Instance.Version);
            request.Headers.Add("debug", GameConfig.Instance.IsDebug.ToString());
            request.Headers.Add("app-env", GameConfig.Instance.GetPlatformString().ToLower());
            request.Headers.Add("channel-class", GameConfig.Instance.ChannelClass);
            request.Headers.Add("channel-entry", "");
            request.Headers.Add("dk", GameConfig.Instance.DesrgbKey);
            request.Headers.Add("dv", GameConfig.Instance.DesrgbIV);

            Debug.Log("platform:" + GameConfig.Instance.Platfrom + "  model:" + GameConfig.Instance.DeviceModel + "  brand:" + GameConfig.Instance.DeviceBrand);
            // A timeout of 0 means the default of 10000 ms. A negative value, such as -1, matches
            // neither branch, so the request keeps its own default timeout.
            if (timeout == 0)
            {
                timeout = 10000;
            }
            if (timeout > 0)
                request.Timeout = timeout;
            if (isCrypto)
            {
                if (string.IsNullOrEmpty(GameConfig.Instance.DesrgbKey) || string.IsNullOrEmpty(GameConfig.Instance.DesrgbIV))
                {
                    SentrySdk.CaptureMessage("(Encrypt) DesrgbKey or DesrgbIV is IsNullOrEmpty,please check session");
                    return null;
                }
                data = Crypto.EncryptObject(data, GameConfig.Instance.DesrgbKey, GameConfig.Instance.DesrgbIV);
            }
            request.ContentType = "application/json";
            // The body has to be written and closed before GetResponse is called. GetResponse
            // blocks this thread until a reply arrives or the timeout expires.
            Stream writer = request.GetRequestStream();
            StreamWriter sw = new StreamWriter(writer);
            sw.Write(data);
            sw.Close();
            writer.Close();
            return request.GetResponse() as HttpWebResponse;
        }


        /// <summary>
        /// 同步读取响应流
        /// </summary>
        public JObject ReadResponseSync(HttpWebResponse reponse, bool isCrypto)
        {
            Stream responseStream = reponse.GetResponseStream();
            StreamReader streamReader = new StreamReader(responseStream);
            var result = streamReader.ReadToEnd();
            streamReader.Close();
            responseStream.Close();
            JObject jsonData;
            // A body without "{" is treated as plain text and wrapped so that Post sees c "0" and
            // m "success". For example, the reply ok gets a d whose text is a JSON object with
            // data set to "ok".
            if (result.Contains("{"))
            {
                jsonData = (JObject)JsonConvert.DeserializeObject(result);
            }
            else
            {
                jsonData = new JObject();
                jsonData["d"] = "{\r\n        \"data\":" + JsonConvert.ToString(result) + "\r\n      }";
                jsonData["c"] = "0";
                jsonData["m"] = "success";
            }
            // Decryption runs only on JSON bodies. It takes the reply's code and data fields and
            // replaces the envelope with the object that DecryptObject returns, which Post reads
            // c, m and d from.
            if (isCrypto && result.Contains("{"))
            {
                if (string.IsNullOrEmpty(GameConfig.Instance.DesrgbKey) || string.IsNullOrEmpty(GameConfig.Instance.DesrgbIV))
                {
                    SentrySdk.CaptureMessage("(Decrypt) DesrgbKey or DesrgbIV is IsNullOrEmpty,please check session");
                    // Decryption is skipped and an envelope with code 400002 and this message is
                    // returned instead.
                    jsonData = new JObject();
                    jsonData["d"] = null;
                    jsonData["c"] = "400002";
                    jsonData["m"] = "(Decrypt) DesrgbKey or DesrgbIV is IsNullOrEmpty,please check session";
                    return jsonData;
                }
                var code = jsonData["code"].ToString();
                var data = jsonData["data"].ToString();
                jsonData = Crypto.DecryptObject(code, data, GameConfig.Instance.DesrgbKey, GameConfig.Instance.DesrgbIV);
            }
            return jsonData;
        }


        /// <summary>
        /// Post请求
        /// </summary>
        public ResponseData Post(string url, string data, bool isCrypto = false, int timeout = 0)
        {
            // The steps run in order: resolve the URL, send the request, read the envelope, then
            // copy its fields into the result.
            var requestURL = formatURL(url);
            var response = CreatePostHttpResponse(requestURL, data, timeout, isCrypto);
            var result = new ResponseData();
            if (response == null)
            {
                result.Data = null;
                result.Code = 400001;
                result.Message = "HttpWebResponse example is null";
                return result;
            }
            var jsonData = ReadResponseSync(response, isCrypto);
            // c may arrive as a string such as "0"; the explicit JToken conversion parses it to an
            // int.
            result.Code = (int)jsonData["c"];
            result.Message = jsonData["m"].ToString();
            if (jsonData["d"] == null)
            {
                result.Data = null;
                return result;
            }
            // d is turned into text and parsed again, so it must hold a JSON object.
            JObject resData = (JObject)JsonConvert.DeserializeObject(jsonData["d"].ToString());
            result.Data = resData;
            return result;
        }

        private string formatURL(string url)
        {
            // A path starting with "/" gets the configured host prepended. For example,
            // "/api/user/asset" becomes Host followed by that path. Full URLs and empty strings
            // are returned unchanged.
            if (url != "" && url.StartsWith("/"))
            {
                return GameConfig.Instance.Host + url;
            }
            return url;
        }

    }
}
