using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace ElreRel
{
    #region WebMsg
    //网络消息
    /// <summary>
    /// 请求数据结构体
    /// </summary>
    struct RequestData
    {
        /// <summary>
        /// OC&Java发来的参数（通用）
        /// </summary>

        //外网时间
        public int t;
        //用户token
        public string token;
        //openid
        public string openid;
        //游戏版本
        public int version;
        //是否用客户端版本
        public Boolean use_client_version;

        //不同的请求携带的数据
        //ext
        public JObject ext;
        //获取数据时 是eid
        public string eid;
        //广告平台 上报时 广告点击用的参数
        public string ad_platform;
        //插屏位置 "LEVELUP" "GAMECENTER" "SHOP" "NEXTVIDEO"  上报时  传 "" 查询时 数组格式传 []
        public string loc;
        //广告id 上报时 广告点击后 下发的参数
        public string ad_id;
        //广告类型 激励 "REWARDAD" 视频 "NEXTVIDEO"
        public string ad_type;
        //广告播放情况 0 中途跳出 1 完整播放
        public int result;
        //观看广告时长
        public float stay_time;
        //广告停留时间
        public float display_time;

        //id的值 
        public string event_id;
        /// <summary>
        /// Several events sent in one report. Each element carries its own timestamp, action and
        /// ext.
        /// </summary>
        public StatEventParam[] data;

        //ad_platforms
        //imei
        public string imei;
        //idfa
        public string idfa;
        //mac 地址
        public string mac;
        //androiid
        public string android_id;
        //安卓渠道id(GAME包传递)
        public string[] ad_platforms;
        //本地 apk 版本号
        public int version_code;
        //GAME 包里面
        public string chn;
        //安卓签名
        public string keystore_sha1;
    }
    /// <summary>
    /// 上报事件用参数格式
    /// </summary>
    struct StatEventParam
    {
        /// <summary>
        /// Per-event time, so entries batched into one report keep their own moments.
        /// </summary>
        public long timestamp;
        public string action;
        public JObject ext;

    }
    /// <summary>
    /// 加密数据
    /// </summary>
    struct encryptData
    {
        public string data;
        public string code;
    }

    #endregion
}

/// <summary>
/// 返回数据结构体
/// </summary>
public struct ResponseData
{
    /// <summary>
    /// A default ResponseData has Code 0 and a null Message and Data. Check Data before reading
    /// fields from it.
    /// </summary>
    public int Code;
    public string Message;
    public JObject Data;
}
