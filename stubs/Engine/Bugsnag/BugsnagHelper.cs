// Stand-in for Bugsnag's crash reporter helper: nothing is reported off a device.
public static class BugsnagHelper
{
	public static void Startup()
	{
	}
}
