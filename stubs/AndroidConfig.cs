// Stand-in for the device queries of the Android plugin (not a rebuild): no other apps here, a fixed package name.
using System.Collections.Generic;

public class AndroidConfig {
	public List<string> ListAppsOnDeviceFromList() { return new List<string>(); }
}

public static class NotificationUtils {
	public static string getPackageName() { return "com.example.slot"; }
}
