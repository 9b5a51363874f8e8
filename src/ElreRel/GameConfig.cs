/*
 * Holds game and device settings in one shared instance. Each value is a private field behind a
 * read-only property. The SDK version and the two DES fields have initializers. Every other field
 * keeps its default (null or zero), because the class has no setters and its constructor is empty.
 * Code that needs a populated value must get it some other way before reading it.
 */
using System;
using UnityEngine;

namespace ElreRel
{
    /// <summary>
    /// Gameconfig
    /// </summary>
    public class GameConfig
    {
        private static GameConfig _instance;
        private string _sdkVersion = "3.1.3"; //版本
        private string _version;     //游戏version
        private int _debug;         //是否是debug模式1:debug 0:正式包
        private string _chn;         //渠道
        private string _host;        //host
        private string _desrgbKey = ""; //des算法的key
        private string _desrgbIV = "";  //des算法的iv 
        private string _token;        //玩家的token
        private string _deviceModle;       //手机机型
        private string _deviceBrand;       //手机品牌
        private string _platform;          //平台
        private string _systemLanguage;            //系统语言
        private string _dpi;               //分辨率 屏幕宽度 + 屏幕高度
        private string _operatingSystem;           //操作系统
        private string _network;                   // wifi 还是 4g
        private string _channelClass;              //后台填入的 渠道号，用于判断安装到哪个渠道（Game包填入初始化）

        /// <summary>
        /// Created on the first read and then returned unchanged, so every caller sees the same
        /// object for the life of the process.
        /// </summary>
        public static GameConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameConfig();
                }
                return _instance;
            }

        }

        public string Version
        {
            get { return _version; }
        }
        public string SdkVersion
        {
            get { return _sdkVersion; }
        }

        public int IsDebug
        {
            get { return _debug; }
        }

        public string Chn
        {
            get { return _chn; }
        }
        public string Host
        {
            get { return _host; }
        }
        public string DesrgbKey
        {
            get { return _desrgbKey; }
        }
        public string DesrgbIV
        {
            get { return _desrgbIV; }
        }
        public string Token
        {
            get { return _token; }
        }
        public string DeviceModel
        {
            get { return _deviceModle; }
        }
        public string DeviceBrand
        {
            get { return _deviceBrand; }
        }
        public string Platfrom
        {
            get { return _platform; }
        }
        public string SystemLanguage
        {
            get { return _systemLanguage; }
        }
        public string Dpi
        {
            get { return _dpi; }
        }
        public string OperatingSystem
        {
            get { return _operatingSystem; }
        }
        public string Network
        {
            get { return _network; }
        }
        public string ChannelClass
        {
            get { return _channelClass; }
        }

        /// <summary>
        /// The constructor is public, so `new GameConfig()` builds a separate object that does not
        /// share state with Instance.
        /// </summary>
        public GameConfig()
        {
        }
        /// <summary>
        /// 根据平台返回参数的平台参数 android ios ...
        /// </summary>
        public string GetPlatformString()
        {
            // Returns "android" no matter which platform the build runs on, so every caller gets
            // the same value.
            return "android";
        }
    }
}
