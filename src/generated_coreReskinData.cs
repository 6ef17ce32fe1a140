/// <summary>
/// Holds build-time settings as static strings: ad unit ids read by abmob_manager, and the game
/// factory name and host that cp_manager puts into its request URLs.
/// </summary>
public static class generated_coreReskinData
{
public static string GoogleAdUnitBannerAndroid = "ADMOB_BANNER_ANDROID_UNIT_ID";
public static string GoogleAdUnitBannerIOS = "ADMOB_BANNER_IOS_UNIT_ID";
public static string GoogleAdUnitInterAndroid = "ADMOB_INTERSTITIAL_ANDROID_UNIT_ID";
public static string GoogleAdUnitInterIOS = "ADMOB_INTERSTITIAL_IOS_UNIT_ID";
public static string CPGameFactory = "mem";
public static string CPHostName = "https://cp-server.example";
}

public static class generated_reskinData
{
/// <summary>
/// Hex colors in #RRGGBBAA form, which firebase_init parses into the runtime color slots that are
/// still unset.
/// </summary>
public static string MemmoryGameColor = "#CEBE94FF";
public static string EasyBtnColor = "#FF5733FF";
public static string MediumBtnColor = "#C70039FF";
public static string HardBtnColor = "#900C3FFF";
public static string WonTextColor = "#E8B01CFF";
public static string ScoringColor = "#900C3FFF";
public static string CardBackgroundColor = "#F7F2DBFF";
public static string Level6BackCardColor = "#D6CB8EFF";
public static string Level12BackCardColor = "#A4C1A6FF";
public static string Level20BackCardColor = "#737D8FFF";
}
