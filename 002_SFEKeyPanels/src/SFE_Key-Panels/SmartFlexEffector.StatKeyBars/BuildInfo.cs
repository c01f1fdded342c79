internal static class _BuildInfo
{
    internal const int BuildNumber = 5;
    internal const string BuildStringExt = "0.2.0-DEV_.5";
    internal const string ActualVersion = "0.2.0";
    internal const string BuildVersion = "V0.2.0_Build5";
    internal const string BuildPrefix = "DEV_";
    internal const string BuildString = "5";
    internal const string BuildTime = "2023-07-21 13:40:13Z";
    internal const string ProductName = "SmartFlexEffector";
    internal const string ProductVersion = "0.2";
    internal const string Company = "LANDALIA Deutschland GmbH";
    internal const string Copyright = "(c)2023 LANDALIA Deutschland GmbH";
    internal const string BuildLabel = "DEV_SmartFlexEffector_0.2.0.5";
    internal const bool IsOfficialBuild = false;

#if DEBUG
    internal const bool DebugDefined = true;
#else
    internal const bool DebugDefined = false;
#endif
}
