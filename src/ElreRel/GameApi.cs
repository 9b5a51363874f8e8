/*
 * Fetches the saved asset data: GetArchiveInfo fills a request with the current Unix time in
 * seconds and the configured token, serializes it to JSON, and posts it through NetworkManager
 * with encryption turned on. The endpoint paths are relative, so NetworkManager prefixes them with
 * the configured host. The single instance is created on first access.
 */
using System;
using Newtonsoft.Json;

namespace ElreRel
{
    public class GameApi
    {
        private static GameApi _instance;

        public static GameApi Instance
        {
            get
            {
                // Created on first use, and the same object is returned on every later access.
                if (_instance == null)
                {
                    _instance = new GameApi();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 存档信息拉取
        /// </summary>
        public ResponseData GetArchiveInfo()
        {
            var requestData = new RequestData();
            // The timestamp and token come from two different sources: the timestamp is computed
            // locally, and the token is read from GameConfig at the time of the call.
            requestData.t = nowTimer();
            requestData.token = GameConfig.Instance.Token;

            var postData = JsonConvert.SerializeObject(requestData);
            // Passing true here encrypts the body, so GameConfig's key and IV must already be set.
            // If they are not, Post returns code 400001.
            return NetworkManager.Instance.Post(_getArchiveInfo, postData, true);
        }

        private int nowTimer()
        {
            // Seconds elapsed since 1970-01-01, with the fraction cut off. For example, 90.7
            // seconds after the epoch gives 90.
            return (int)(DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds;
        }

        // 接口常量声明
        private string _getUserLogin = "/api/auth/client/login";
        private string _getSession = "/api/auth/check_session/v2";
        private string _updateArchiveInfo = "/api/user/asset/update";
        private string _getArchiveInfo = "/api/user/asset";
        private string _getVideoId = "/api/video/request_video";
        private string _videoReportResult = "/api/effect/report_result";
        private string _getStatEvent = "/api/stat/event";
        private string _checkApkUpdate = "/api/update/check_apk_update";
        private string _verifyApkSign = "/api/client/verify";
    }
}
