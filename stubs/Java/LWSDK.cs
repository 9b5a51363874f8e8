// Stand-in for the native SDK's service side: com.garvemex.gsdk.LWSDK with its init parameters,
// com.garvemex.gsdk.api.BasicAPI and the result object its listeners receive. There is no sign-in
// and no game server: login answers from the local save folder (Application.persistentDataPath)
// and from game_conf.json beside the build (stubs/Java/game_conf.json), updateArchiveInfo keeps the
// archive in that folder, and the reports are logged. What the server decides for a player comes
// from an optional server.json in the save folder: "audit_status" (0 when absent) and "update"
// ({force_update, download_url, description}: the update on offer; absent, there is none).
// verifyApkSign is the official-build (anti-piracy) check; this stand-in is not an official build,
// so the check stays in force and is REFUSED: it answers is_offical 0, and the game then shows its
// own warning through LWPlayerActivity.showUpdate.
using System;
using System.IO;
using com.garvemex.gsdk.api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using org.json;
using UnityEngine;

namespace com.garvemex.gsdk
{
    public class InitParam
    {
        public string chn;
        public bool debug;
        public string host;
        public string debugHost;
        public string resourceHost;
    }

    public class AdInitParam
    {
        public string oppoAppId;
        public string oppoAppsecret;
        public string oppoAppDesc;
        public string oppoAppTitle;
        public bool debug;
        public string channel;
    }

    public class LWSDK
    {
        private static readonly object _fileLock = new object();

        private static string ArchivePath => Path.Combine(Application.persistentDataPath, "sdk_archive.json");
        private static string UidPath => Path.Combine(Application.persistentDataPath, "sdk_uid.txt");
        private static string ServerPath => Path.Combine(Application.persistentDataPath, "server.json");
        private static string GameConfPath => Path.Combine(AppContext.BaseDirectory, "Java", "game_conf.json");

        public static void init(InitParam param, object activity) => Debug.Log("SDK: init, channel " + param.chn);

        public static void login(AndroidJavaProxy listener)
        {
            JObject data;
            lock (_fileLock)
            {
                var archive = File.Exists(ArchivePath) ? JObject.Parse(File.ReadAllText(ArchivePath)) : null;
                data = new JObject
                {
                    ["conf"] = new JObject
                    {
                        ["audit_status"] = Server()["audit_status"] ?? 0,
                        ["game_conf"] = JArray.Parse(File.ReadAllText(GameConfPath)),
                    },
                    ["hashed_uid"] = Uid(),
                    ["asset"] = new JObject
                    {
                        ["ext"] = archive?["ext"] ?? JValue.CreateNull(),
                        ["version"] = archive?["version"] ?? 0,
                    },
                    ["register"] = archive == null,
                };
            }
            Debug.Log("SDK: login" + (data.Value<bool>("register") ? ", new player" : ""));
            Succeed(listener, data);
        }

        public static void updateArchiveInfo(JSONObject archive, int version, bool useClientVersion, AndroidJavaProxy listener)
        {
            var saved = new JObject { ["version"] = version, ["ext"] = JObject.Parse(archive.toString()) };
            lock (_fileLock)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(ArchivePath, saved.ToString(Formatting.None));
            }
            Debug.Log("SDK: archive saved, version " + version);
            Succeed(listener, null);
        }

        public static void reportUserGuide(int guideId, AndroidJavaProxy listener)
        {
            Debug.Log("SDK: report guide " + guideId);
            Succeed(listener, null);
        }

        public static void reportEnterStage(int stage, AndroidJavaProxy listener)
        {
            Debug.Log("SDK: report enter stage " + stage);
            Succeed(listener, null);
        }

        public static void reportEndStage(int stage, int status, int continueTimes, int operateTimes, int costTime,
            AndroidJavaProxy listener)
        {
            Debug.Log($"SDK: report end stage {stage}, status {status}");
            Succeed(listener, null);
        }

        /// <summary>The game reads onSuccess as "an update is out", so no update answers onFail.</summary>
        public static void checkAndroidUpdate(AndroidJavaProxy listener)
        {
            if (!(Server()["update"] is JObject update))
            {
                Debug.Log("SDK: no update");
                listener.Invoke("onFail", new object[] { 1, "no update" });
                return;
            }
            Debug.Log("SDK: update " + update["download_url"]);
            Succeed(listener, update);
        }

        /// <summary>Refused: this is not an official build (see the top comment).</summary>
        public static void verifyApkSign(AndroidJavaProxy listener)
        {
            Debug.Log("SDK: not an official build");
            Succeed(listener, new JObject
            {
                ["is_offical"] = 0,
                ["offical_download_url"] = "https://game.example/download",
            });
        }

        private static JObject Server() => File.Exists(ServerPath) ? JObject.Parse(File.ReadAllText(ServerPath)) : new JObject();

        /// <summary>The player's id: made once per save folder and kept there.</summary>
        private static string Uid()
        {
            if (File.Exists(UidPath)) return File.ReadAllText(UidPath).Trim();
            var uid = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(UidPath, uid);
            return uid;
        }

        private static void Succeed(AndroidJavaProxy listener, JObject data) =>
            listener.Invoke("onSuccess", new object[]
            {
                new APIResult { data = data == null ? null : new JSONObject(data.ToString(Formatting.None)) },
            });
    }
}

namespace com.garvemex.gsdk.api
{
    /// <summary>Only constructed by the game; no method is called on it.</summary>
    public class BasicAPI
    {
    }

    /// <summary>What IAPICallListener.onSuccess receives.</summary>
    public class APIResult
    {
        public JSONObject data;
        public int code;
        public string message = "success";
        public string strData = "";
    }
}
