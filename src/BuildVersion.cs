/// <summary>
/// The version shown in the main menu: the Game assembly's version.
/// </summary>
public static class BuildVersion {
	public static string Get() {
		return typeof(BuildVersion).Assembly.GetName().Version.ToString(3);
	}
}
