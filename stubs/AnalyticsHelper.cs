// Stand-in for AnalyticsHelper, the analytics service: it starts at once and records the version number the game reports.
public static class AnalyticsHelper {
    public static string VersionNumber { get; private set; }

    public static bool Init() {
        return true;
    }

    public static void SetVersionNumber() {
        VersionNumber = GameGlobals.Instance.VersionNumber;
    }
}
