/*
 * Serves as the central read-only source of game tuning values, through a lazily created
 * singleton. Nearly every property looks up one entry in ConfigManager.Instance.BaseConfig, takes
 * its "value" member (sometimes a named field inside it), casts it to the type callers need, and
 * returns a hard-coded default when the entry is absent. Nothing is cached here: each read goes
 * back to BaseConfig, so a reloaded or edited config shows up on the next access. A separate token
 * stored through setGameConfig feeds only GetBaseConfigJson, so that setter has to run before that
 * getter is read.
 */
using Newtonsoft.Json.Linq;

public class GameConst
{
    /// <summary>
    /// Builds the single GameConst on the first read of this property and returns that same object
    /// afterwards; nothing in this class ever clears _instance, so one object serves the whole run.
    /// </summary>
    public static GameConst Instance
    {
        get
        {
            if (GameConst._instance == null)
            {
                GameConst._instance = new GameConst();
            }

            return GameConst._instance;
        }
    }

    /// <summary>
    /// Stores the token that GetBaseConfigJson returns. No other getter here reads it, so the tuning
    /// values below do not depend on this call.
    /// </summary>
    public void setGameConfig(JToken gameConf)
    {
        this._gameConf = gameConf;
    }

    public string GetBaseConfigJson
    {
        // Serializes the token stored by setGameConfig. Until that setter has run, _gameConf is
        // null and calling ToString on it throws a NullReferenceException, so the setter must come
        // first.
        get { return this._gameConf.ToString(); }
    }

    /// <summary>
    /// Unlike most getters further down, this one checks only the key and not BaseConfig itself for
    /// null, so BaseConfig must already be loaded before it is read. When the key exists, its
    /// "value" must be a JSON object or the cast throws InvalidCastException.
    /// </summary>
    public JObject EarnConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["coin_online_revenue"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["coin_online_revenue"]["value"];
            }

            // The fallback is a new JObject built on every call, so a caller that edits it changes
            // nothing for later reads. A configured result is the node held inside BaseConfig, so
            // edits to that one do reach the shared config.
            return new JObject
            {
                {
                    "total",
                    4.35f
                },
                {
                    "produce",
                    25f
                },
                {
                    "time",
                    5.75f
                }
            };
        }
    }

    /// <summary>
    /// Like EarnConfig, this assumes BaseConfig is loaded and checks only the key. The fallback
    /// group values are colon-separated strings returned as raw text; nothing here splits or
    /// validates them, so any parsing is left to callers.
    /// </summary>
    public JObject FastBuyUpadateConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["purchase_upgrade"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["purchase_upgrade"]["value"];
            }

            return new JObject
            {
                {
                    "group_1",
                    "6:3"
                },
                {
                    "group_2",
                    "5:2"
                },
                {
                    "group_3",
                    "4:1"
                }
            };
        }
    }

    /// <summary>
    /// Reads the free_ctrllevel field from the free_time_ctrl group, which GetFreeLevel and
    /// FreeTimes also read. The default of 6 applies only when the whole group is absent; a group
    /// that is present but lacks this field is not covered by the fallback.
    /// </summary>
    public int FreeCtrlLevel
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_ctrllevel"];
            }

            return 6;
        }
    }

    /// <summary>
    /// Shares the free_time_ctrl group with FreeCtrlLevel and FreeTimes and reads its free_level
    /// field; the default of 5 is used only when that group is missing as a whole.
    /// </summary>
    public int GetFreeLevel
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_level"];
            }

            return 5;
        }
    }

    /// <summary>
    /// Has no fallback: BaseConfig must be loaded and must contain gain_ctrl with a JSON object
    /// under "value", otherwise this getter throws.
    /// </summary>
    public JObject GainCtrl
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["gain_ctrl"]["value"]; }
    }

    /// <summary>
    /// Same contract as GainCtrl: no default exists, so discount_ctrl must be present with an
    /// object under "value".
    /// </summary>
    public JObject DiscountCtrl
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["discount_ctrl"]["value"]; }
    }

    /// <summary>
    /// The test is inverted compared with the other getters: the built-in map is returned when
    /// BaseConfig is null or lacks config_url, and the configured object otherwise. A configured
    /// map replaces this one entirely; names it leaves out are not filled in from these defaults.
    /// </summary>
    public JObject GetConfigURL
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig == null || ConfigManager.Instance.BaseConfig["config_url"] == null)
            {
                // Each of the 14 default entries maps a config name to the relative path Config/
                // plus that same name plus .json, for example ShopConfig maps to
                // Config/ShopConfig.json. A new entry must follow the same pattern to stay
                // consistent.
                return new JObject
                {
                    {
                        "GunLevelConfig",
                        "Config/GunLevelConfig.json"
                    },
                    {
                        "ShopConfig",
                        "Config/ShopConfig.json"
                    },
                    {
                        "WaveConfig",
                        "Config/WaveConfig.json"
                    },
                    {
                        "MasterConfig",
                        "Config/MasterConfig.json"
                    },
                    {
                        "EndlessWaveConfig",
                        "Config/EndlessWaveConfig.json"
                    },
                    {
                        "EndlessMonsterConfig",
                        "Config/EndlessMonsterConfig.json"
                    },
                    {
                        "CashConfig",
                        "Config/CashConfig.json"
                    },
                    {
                        "DifficultyConfig",
                        "Config/DifficultyConfig.json"
                    },
                    {
                        "PropConfig",
                        "Config/PropConfig.json"
                    },
                    {
                        "GiftConfig",
                        "Config/GiftConfig.json"
                    },
                    {
                        "TimeBoxConfig",
                        "Config/TimeBoxConfig.json"
                    },
                    {
                        "ExtraRewardConfig",
                        "Config/ExtraRewardConfig.json"
                    },
                    {
                        "AirDropConfig",
                        "Config/AirDropConfig.json"
                    },
                    {
                        "LuckyGiftConfig",
                        "Config/LuckyGiftConfig.json"
                    }
                };
            }

            return (JObject)ConfigManager.Instance.BaseConfig["config_url"]["value"];
        }
    }

    /// <summary>
    /// Here "value" is read directly as a scalar integer, not as an object with fields; the default
    /// of 1 is used when BaseConfig is null or has no reward_base key.
    /// </summary>
    public int GetVideoRewardRate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["reward_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["reward_base"]["value"];
            }

            return 1;
        }
    }

    /// <summary>
    /// The fallback mixes integer values with a fractional 0.5 under "ordinary", so callers must
    /// read each field with a matching numeric type. Like the other object defaults, it is a new
    /// JObject on every call.
    /// </summary>
    public JObject FullScreenParam
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["full_screen_customs"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["full_screen_customs"]["value"];
            }

            return new JObject
            {
                {
                    "premise",
                    5
                },
                {
                    "interval",
                    1
                },
                {
                    "ordinary",
                    0.5
                },
                {
                    "level",
                    4
                }
            };
        }
    }

    /// <summary>
    /// Reads banner_limit from the ad_platform_ctrl group; the default of 5 applies only when the
    /// group itself is missing, not when just this field is.
    /// </summary>
    public int BannerLimit
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["ad_platform_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["ad_platform_ctrl"]["value"]["banner_limit"];
            }

            return 5;
        }
    }

    /// <summary>
    /// Defaults to 60 and is read independently of GetOfflineMaxTime; nothing in this class checks
    /// that the configured minimum stays at or below the configured maximum.
    /// </summary>
    public int GetOfflineMinTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["offline_min_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_min_time"]["value"];
            }

            return 60;
        }
    }

    /// <summary>
    /// Defaults to 7200 when BaseConfig is null or offline_max_time is absent; it pairs with
    /// GetOfflineMinTime, which has its own key and default.
    /// </summary>
    public int GetOfflineMaxTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["offline_max_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_max_time"]["value"];
            }

            return 7200;
        }
    }

    /// <summary>
    /// Scalar integer read from offline_base, falling back to 1.
    /// </summary>
    public int GetOfflineBaseRate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["offline_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["offline_base"]["value"];
            }

            return 1;
        }
    }

    /// <summary>
    /// Cast to float, so a configured JSON integer such as 2 is also accepted and comes back as
    /// 2.0; the default is 1.07.
    /// </summary>
    public float GetGoldRepat
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["gold_repeat"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["gold_repeat"]["value"];
            }

            return 1.07f;
        }
    }

    /// <summary>
    /// Same pattern as GetGoldRepat with its own key, diamond_repeat, and a default of 1.5.
    /// </summary>
    public float GetDiamondRepat
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["diamond_repeat"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["diamond_repeat"]["value"];
            }

            return 1.5f;
        }
    }

    /// <summary>
    /// Along with FastBuyUpdateTimeCtr and FastBuyUpdateCoutCtr, this checks only its key and not
    /// BaseConfig, so all three need the config loaded first. The default here is 7.
    /// </summary>
    public int FastBuyUpdateOpenLevel
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["purchase_upgrade_open"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["purchase_upgrade_open"]["value"];
            }

            return 7;
        }
    }

    /// <summary>
    /// Reads purchase_upgrade_time as a scalar integer, default 30; BaseConfig must not be null.
    /// </summary>
    public int FastBuyUpdateTimeCtr
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["purchase_upgrade_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["purchase_upgrade_time"]["value"];
            }

            return 30;
        }
    }

    /// <summary>
    /// Reads purchase_upgrade_number as a scalar integer, default 5; BaseConfig must not be null.
    /// </summary>
    public int FastBuyUpdateCoutCtr
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["purchase_upgrade_number"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["purchase_upgrade_number"]["value"];
            }

            return 5;
        }
    }

    /// <summary>
    /// Assumes BaseConfig is loaded. When levelup exists, its "value" must be a JSON array or the
    /// cast throws.
    /// </summary>
    public JArray ExperienceConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["levelup"] != null)
            {
                return (JArray)ConfigManager.Instance.BaseConfig["levelup"]["value"];
            }

            // The literal is parsed again on every call, producing a new JArray of 29 integers.
            // The first six triple from 3 up to 729; from 985 onward each entry is 32 larger than
            // the one before, ending at 1689.
            return JArray.Parse(
                "[3,9,27,81,243,729,985,1017,1049,1081,1113,1145,1177,1209,1241,1273,1305,1337,1369,1401,1433,1465,1497,1529,1561,1593,1625,1657,1689]");
        }
    }

    /// <summary>
    /// Assumes BaseConfig is loaded. Each group value is a raw string of comma-separated colon
    /// pairs, returned unparsed; splitting the pairs and checking their numbers is up to callers.
    /// </summary>
    public JObject GetAirDropConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["new_airdrop_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["new_airdrop_ctrl"]["value"];
            }

            // The six default groups, group_1 to group_6, each hold four pairs in the same text
            // format. A configured object replaces the whole set, so group names that are absent
            // from it are simply missing for callers.
            return new JObject
            {
                {
                    "group_1",
                    "11:10,10:3,9:2,8:1"
                },
                {
                    "group_2",
                    "11:10,10:3,9:0,8:2"
                },
                {
                    "group_3",
                    "11:6,10:5,9:2,8:1"
                },
                {
                    "group_4",
                    "11:4,10:6,9:2,8:1"
                },
                {
                    "group_5",
                    "11:4,10:4,9:3,8:1"
                },
                {
                    "group_6",
                    "11:2,10:5,9:3,8:1"
                }
            };
        }
    }

    /// <summary>
    /// Same shape and contract as GetAirDropConfig, but with its own key. Its default holds three
    /// groups of three pairs each.
    /// </summary>
    public JObject GetAirDropMinConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["new_min_airdrop_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["new_min_airdrop_ctrl"]["value"];
            }

            return new JObject
            {
                {
                    "group_1",
                    "7:5,6:2,5:1"
                },
                {
                    "group_2",
                    "7:6,6:2,5:1"
                },
                {
                    "group_3",
                    "7:6,6:3,5:1"
                }
            };
        }
    }

    /// <summary>
    /// Scalar integer read from airbox_time, default 60; BaseConfig is null-checked first.
    /// </summary>
    public int GetAirboxTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["airbox_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["airbox_time"]["value"];
            }

            return 60;
        }
    }

    /// <summary>
    /// Third reader of the free_time_ctrl group, taking its free_times field, default 60. The
    /// fallback applies only when the whole group is absent.
    /// </summary>
    public int FreeTimes
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["free_time_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["free_time_ctrl"]["value"]["free_times"];
            }

            return 60;
        }
    }

    /// <summary>
    /// Scalar integer read from levelup_reward with a default of 300; UpgradeAwardRate reads a
    /// separate key, levelup_base.
    /// </summary>
    public int UpgradeAwardTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["levelup_reward"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["levelup_reward"]["value"];
            }

            return 300;
        }
    }

    /// <summary>
    /// Scalar integer read from levelup_base, default 3.
    /// </summary>
    public int UpgradeAwardRate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["levelup_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["levelup_base"]["value"];
            }

            return 3;
        }
    }

    /// <summary>
    /// Reads the key gunlevel_cash_ctrl as a scalar integer, with a default of 6 when BaseConfig or
    /// the key is missing.
    /// </summary>
    public int GetGunlevelDiamondCtrl
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["gunlevel_cash_ctrl"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["gunlevel_cash_ctrl"]["value"];
            }

            return 6;
        }
    }

    /// <summary>
    /// Scalar integer read from gunlevel_base, default 3.
    /// </summary>
    public int GetGunlevelAwardRate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["gunlevel_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["gunlevel_base"]["value"];
            }

            return 3;
        }
    }

    /// <summary>
    /// Returned as a float, so a fractional configured value such as 2.5 is kept as is; the default
    /// is 5.
    /// </summary>
    public float AutoOpenAirDropBox
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["auto_airbox_time"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["auto_airbox_time"]["value"];
            }

            return 5f;
        }
    }

    /// <summary>
    /// Scalar integer read from pass_reward, default 3.
    /// </summary>
    public int GetPassAward
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["pass_reward"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["pass_reward"]["value"];
            }

            return 3;
        }
    }

    /// <summary>
    /// Turns the sign_reward array into a new int[] on every call, so callers may change the result
    /// freely. The configured array may be of any length, including zero, which yields an empty
    /// int[].
    /// </summary>
    public int[] GetSignInOptiond
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["sign_reward"] != null)
            {
                // The "value" must be a JSON array; any other token kind makes this cast throw
                // InvalidCastException.
                JArray jarray = (JArray)ConfigManager.Instance.BaseConfig["sign_reward"]["value"];
                int[] array = new int[jarray.Count];
                for (int i = 0; i < jarray.Count; i++)
                {
                    // Goes through ToString and int.Parse rather than a token cast, so both
                    // [100,200] and ["100","200"] give {100, 200}. An element whose text is not a
                    // plain integer, such as 1.5 or a word, makes int.Parse throw FormatException.
                    array[i] = int.Parse(jarray[i].ToString());
                }

                return array;
            }

            // The fallback holds seven entries, with 600 repeated for the fourth to sixth
            // positions.
            return new int[]
            {
                100,
                200,
                400,
                600,
                600,
                600,
                800
            };
        }
    }

    /// <summary>
    /// Checks only its key, not BaseConfig, so the config must be loaded. The fallback object has
    /// two fields, level_1 at 80 and time at 10.
    /// </summary>
    public JObject FlyBoxConfig
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["gunbox_ctrl"] != null)
            {
                return (JObject)ConfigManager.Instance.BaseConfig["gunbox_ctrl"]["value"];
            }

            return new JObject
            {
                {
                    "level_1",
                    80
                },
                {
                    "time",
                    10
                }
            };
        }
    }

    /// <summary>
    /// Scalar integer read from auto_merge_time, default 50.
    /// </summary>
    public int GetAutoCompoundTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["auto_merge_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["auto_merge_time"]["value"];
            }

            return 50;
        }
    }

    /// <summary>
    /// No fallback: update_config must exist in a loaded BaseConfig with an object under "value",
    /// or this getter throws.
    /// </summary>
    public JObject GetUpdateConfig
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["update_config"]["value"]; }
    }

    /// <summary>
    /// Checks only its key, so BaseConfig must be loaded; the default is 21600 when turntable_time
    /// is absent.
    /// </summary>
    public int DialUpdateTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["turntable_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["turntable_time"]["value"];
            }

            return 21600;
        }
    }

    /// <summary>
    /// Same contract as DialUpdateTime, reading turntable_free_times with a default of 3.
    /// </summary>
    public int DialMaxCount
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig["turntable_free_times"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["turntable_free_times"]["value"];
            }

            return 3;
        }
    }

    /// <summary>
    /// No default exists; turntable_items must be present with an object under "value".
    /// </summary>
    public JObject DialData
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["turntable_items"]["value"]; }
    }

    /// <summary>
    /// No default exists; task_options must be present with an object under "value".
    /// </summary>
    public JObject GetTaskOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["task_options"]["value"]; }
    }

    /// <summary>
    /// Scalar integer read from speed_cost, default 60. The four speed getters each read their own
    /// key, so they can come partly from config and partly from defaults.
    /// </summary>
    public int GetSpeedCost
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["speed_cost"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_cost"]["value"];
            }

            return 60;
        }
    }

    /// <summary>
    /// Scalar integer read from speed_n_time, default 60.
    /// </summary>
    public int GetSpeedNTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["speed_n_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_n_time"]["value"];
            }

            return 60;
        }
    }

    /// <summary>
    /// Scalar integer read from speed_max_time, default 300.
    /// </summary>
    public int GetSpeedMaxTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["speed_max_time"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["speed_max_time"]["value"];
            }

            return 300;
        }
    }

    /// <summary>
    /// Float read from speed_rate, default 0.2.
    /// </summary>
    public float GetSpeedRate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["speed_rate"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["speed_rate"]["value"];
            }

            return 0.2f;
        }
    }

    /// <summary>
    /// This getter and the five after it have no fallback and no null check. Each needs its key,
    /// here cash_shop, present with a JSON object under "value", or the read throws.
    /// </summary>
    public JObject GetGoldPropsOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["cash_shop"]["value"]; }
    }

    /// <summary>
    /// No fallback: investment must be present with an object under "value".
    /// </summary>
    public JObject GetInvestmentOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["investment"]["value"]; }
    }

    /// <summary>
    /// No fallback: endless_ctrl must be present with an object under "value".
    /// </summary>
    public JObject GetEndlessOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["endless_ctrl"]["value"]; }
    }

    /// <summary>
    /// No fallback: invincible_ctrl must be present with an object under "value".
    /// </summary>
    public JObject GetInvincibleOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["invincible_ctrl"]["value"]; }
    }

    /// <summary>
    /// No fallback: confirm_prop must be present with an object under "value".
    /// </summary>
    public JObject GetPropOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["confirm_prop"]["value"]; }
    }

    /// <summary>
    /// No fallback: laser_ctrl must be present with an object under "value".
    /// </summary>
    public JObject GetLaserOption
    {
        get { return (JObject)ConfigManager.Instance.BaseConfig["laser_ctrl"]["value"]; }
    }

    /// <summary>
    /// The only getter in this class that returns a double, so a configured default_coin keeps its
    /// full precision; the fallback is 20000.
    /// </summary>
    public double GetDefaultGold
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["default_coin"] != null)
            {
                return (double)ConfigManager.Instance.BaseConfig["default_coin"]["value"];
            }

            return 20000.0;
        }
    }

    /// <summary>
    /// Scalar integer read from default_diamond, default 50.
    /// </summary>
    public int GetDefaultDiamond
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["default_diamond"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["default_diamond"]["value"];
            }

            return 50;
        }
    }

    /// <summary>
    /// Float read from finger_guide, default 10.
    /// </summary>
    public float GetFingerTime
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["finger_guide"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["finger_guide"]["value"];
            }

            return 10f;
        }
    }

    /// <summary>
    /// The config key is spelled frist_settlement, and the config must use exactly that spelling
    /// for its value to be picked up; otherwise the default of 1 applies.
    /// </summary>
    public int FirstGetFree
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["frist_settlement"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["frist_settlement"]["value"];
            }

            return 1;
        }
    }

    /// <summary>
    /// Scalar integer read from settlement_base, default 10.
    /// </summary>
    public int MuiltGetCtr
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["settlement_base"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["settlement_base"]["value"];
            }

            return 10;
        }
    }

    public bool ShowVideoIcon
    {
        get
        {
            // True when BaseConfig is null, when btn_ctrl is missing, or when its value is 0; any
            // other integer, for example 1, makes it false. Because || stops at the first true
            // operand, the cast runs only when the key exists.
            return ConfigManager.Instance.BaseConfig == null || ConfigManager.Instance.BaseConfig["btn_ctrl"] == null ||
                   (int)ConfigManager.Instance.BaseConfig["btn_ctrl"]["value"] == 0;
        }
    }

    /// <summary>
    /// Float read from shutdown_time, default 1.5; NormalGetButtonDelay has the same default but
    /// its own key.
    /// </summary>
    public float ShowCloseButtonDelay
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["shutdown_time"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["shutdown_time"]["value"];
            }

            return 1.5f;
        }
    }

    /// <summary>
    /// Float read from receive_time, default 1.5.
    /// </summary>
    public float NormalGetButtonDelay
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["receive_time"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["receive_time"]["value"];
            }

            return 1.5f;
        }
    }

    /// <summary>
    /// Reads refresh_time from the banner_control group; it returns 0 only when the whole group is
    /// absent.
    /// </summary>
    public float refresh_time
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["banner_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["banner_control"]["value"]["refresh_time"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// First of many readers of the original_ad_control group. Each of them returns 0 or 0f when
    /// the group is missing, except guide_show, which returns null. None of them covers a group
    /// that is present but lacks the field being read.
    /// </summary>
    public int report_ad_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["report_ad_show"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Float field automate_report_time from original_ad_control, zero when the group is absent.
    /// </summary>
    public float automate_report_time
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["automate_report_time"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Integer field from the feedback_control group, which qq_code also reads; 0 when the group is
    /// absent.
    /// </summary>
    public int kefu_is_open
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["feedback_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["feedback_control"]["value"]["kefu_is_open"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Reads qq_code from the same feedback_control group as kefu_is_open, converting the token to
    /// a string.
    /// </summary>
    public string qq_code
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["feedback_control"] != null)
            {
                return (string)ConfigManager.Instance.BaseConfig["feedback_control"]["value"]["qq_code"];
            }

            return "";
        }
    }

    /// <summary>
    /// First of the game_control readers; this getter and enter_moregame,
    /// openscreen_switch_interval, exit_show_fullscreen and mislead_box_show each return zero when
    /// that group is absent.
    /// </summary>
    public int jump_moregame_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["game_control"]["value"]["jump_moregame_show"];
            }

            return 0;
        }
    }

    public int enter_moregame
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["game_control"]["value"]["enter_moregame"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Float field from game_control, so a fractional interval keeps its decimals.
    /// </summary>
    public float openscreen_switch_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["game_control"]["value"]["openscreen_switch_interval"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Integer field bottom_ad_show from original_ad_control; the next two getters read the
    /// matching click-rate and close-delay floats from the same group.
    /// </summary>
    public int bottom_ad_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["bottom_ad_show"];
            }

            return 0;
        }
    }

    public float bottom_click_rate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["bottom_click_rate"];
            }

            return 0f;
        }
    }

    public float bottom_close_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "bottom_close_delayed"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Float field original_click_rate from original_ad_control, zero when the group is missing.
    /// </summary>
    public float original_click_rate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "original_click_rate"];
            }

            return 0f;
        }
    }

    public float original_close_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "original_close_delayed"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Integer field from original_ad_control; upgrade_show next to it follows the same rule.
    /// </summary>
    public int game_over_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["game_over_show"];
            }

            return 0;
        }
    }

    public int upgrade_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["upgrade_show"];
            }

            return 0;
        }
    }

    public float button_delayed
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["button_delayed"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Integer field from original_ad_control. It is read independently of gameover_interval, so
    /// either one can be set without the other.
    /// </summary>
    public int gameover_start_level
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["gameover_start_level"];
            }

            return 0;
        }
    }

    public int gameover_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["gameover_interval"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Float field close_switch_rate from original_ad_control, zero when the group is absent.
    /// </summary>
    public float close_switch_rate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "close_switch_rate"];
            }

            return 0f;
        }
    }

    public float game_time_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "game_time_interval"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// The only reader of this group that falls back to null rather than zero, so callers must
    /// check for null before using the array. When the group is present, the guide_show field must
    /// be a JSON array or the cast throws.
    /// </summary>
    public JArray guide_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (JArray)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["guide_show"];
            }

            return null;
        }
    }

    /// <summary>
    /// Integer field auto_jump; the two getters after it read its interval and rate from the same
    /// original_ad_control group.
    /// </summary>
    public int auto_jump
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["auto_jump"];
            }

            return 0;
        }
    }

    public float auto_jump_interval
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"][
                    "auto_jump_interval"];
            }

            return 0f;
        }
    }

    public float auto_jump_rate
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["original_ad_control"] != null)
            {
                return (float)ConfigManager.Instance.BaseConfig["original_ad_control"]["value"]["auto_jump_rate"];
            }

            return 0f;
        }
    }

    /// <summary>
    /// Integer field from game_control, zero when that group is missing.
    /// </summary>
    public int exit_show_fullscreen
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["game_control"]["value"]["exit_show_fullscreen"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Last game_control reader; it also returns 0 when the group is absent.
    /// </summary>
    public int mislead_box_show
    {
        get
        {
            if (ConfigManager.Instance.BaseConfig != null &&
                ConfigManager.Instance.BaseConfig["game_control"] != null)
            {
                return (int)ConfigManager.Instance.BaseConfig["game_control"]["value"]["mislead_box_show"];
            }

            return 0;
        }
    }

    /// <summary>
    /// Built together with the singleton, so GameConst.Instance.sdkManager yields one shared
    /// SDKManager for as long as that instance lives. It is a public, writable field, so any caller
    /// can replace it.
    /// </summary>
    public SDKManager sdkManager = new SDKManager();
    /// <summary>
    /// Backing store for Instance; it stays null until the first read of that property.
    /// </summary>
    private static GameConst _instance;
    /// <summary>
    /// Written only by setGameConfig and read only by GetBaseConfigJson; none of the tuning getters
    /// touch it.
    /// </summary>
    private JToken _gameConf;
}
