/*
 * Holds cache and object names, display and process constants, and the one adjustable setting, the
 * maximum allowed deviation percent.
 */
using System;

namespace Common
{
    [Serializable]
    public class Settings
    {
        public const string SETTINGS_CACHE_NAME = "Settings Cache";
        public const string SETTINGS_OBJ_NAME = "Settings";

        public const int DEFAULT_MAX_DEVIATION_PCT = 1;
        public const int NUMBER_OF_DISPLAYED_STRATEGIES = 100;
        public const string STRATEGY_ALERTS_DESK_PROCESS = "StrategyAlertsDesk";

        public int MaxAllowedDeviationPercent { get; set; }
    }
}
