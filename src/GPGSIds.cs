/// <summary>
/// Google Play ids by name: a const per googleId the achievement data names (GPGSManager reads them
/// by reflection and maps the name to the value). The console's ids are not known here, so each
/// value is its own name.
/// </summary>
public static class GPGSIds {
	public const string achievement_win_missions_1 = "achievement_win_missions_1";
	public const string achievement_win_missions_2 = "achievement_win_missions_2";
}
