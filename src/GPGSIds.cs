/// <summary>
/// Google Play ids by name: a const per googleId the achievement data names (GPGSManager reads them
/// by reflection). None yet - issue "Google Play services and notifications" adds them with the data.
/// </summary>
public static class GPGSIds {
}
