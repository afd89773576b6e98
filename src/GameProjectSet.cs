/// <summary>
/// Writes fixed build profiles into the shared GameClient.Instance object. Each public method
/// assigns a set of identity strings: game name, origin, locale, language, client type, release
/// channel and game version. Some methods also set m_ifUpdata to true. Every profile writes the
/// same fields, so the last method called decides each value it assigns. Any field a profile skips
/// keeps whatever an earlier profile or GameClient itself left there. SetGameProjectInit picks the
/// default by calling one profile. Choosing another build means calling a different method once
/// GameClient.Instance is usable and before other code reads these fields.
/// </summary>
public static class GameProjectSet
{
	/// <summary>
	/// Applies the ARC Android profile. That profile assigns neither m_strGameName nor m_ifUpdata,
	/// so both keep their prior values after this call.
	/// </summary>
	public static void SetGameProjectInit()
	{
		// default game project
		Set_ARC_ANDROID();
	}

	/// <summary>
	/// This Russian Android profile matches Set_ANDROID_RU in its locale fields and its 1.4.11
	/// version. It differs only in game name and in origin, which is ANDROID_CY instead of ANDROID.
	/// </summary>
	public static void Set_ANDROID_MOBOGENIE_RU()
	{
		// Only some profiles set m_ifUpdata, and every one that does sets it to true. After one of
		// them runs, switching to a profile that skips the field leaves it true.
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-mobogenie-Android";
		GameClient.Instance.m_strOrigin = "ANDROID_CY";
		// In most profiles the locale, language, client type and release channel hold the same
		// code, here RU. Set_HW_EN_ANDROID is the one exception.
		GameClient.Instance.m_strLocale = "RU";
		GameClient.Instance.m_strLanguage = "RU";
		GameClient.Instance.m_strClientType = "RU";
		GameClient.Instance.m_strReleaseChannel = "RU";
		// Versions are stored exactly as written, as strings with either three or four
		// dot-separated parts. For example, this profile uses 1.4.11 and the ES profiles use
		// 1.0.0.0.
		GameClient.Instance.m_strGameVersion = "1.4.11";
	}

	/// <summary>
	/// The Spanish Android and iOS profiles differ only in game name and origin, and both report
	/// version 1.0.0.0.
	/// </summary>
	public static void Set_ANDROID_ES()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-ES-Android";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "ES";
		GameClient.Instance.m_strLanguage = "ES";
		GameClient.Instance.m_strClientType = "ES";
		GameClient.Instance.m_strReleaseChannel = "ES";
		GameClient.Instance.m_strGameVersion = "1.0.0.0";
	}

	public static void Set_IOS_ES()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-ES-IOS";
		GameClient.Instance.m_strOrigin = "IOS";
		GameClient.Instance.m_strLocale = "ES";
		GameClient.Instance.m_strLanguage = "ES";
		GameClient.Instance.m_strClientType = "ES";
		GameClient.Instance.m_strReleaseChannel = "ES";
		GameClient.Instance.m_strGameVersion = "1.0.0.0";
	}

	public static void Set_ANDROID_RU()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-RU-Android";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "RU";
		GameClient.Instance.m_strLanguage = "RU";
		GameClient.Instance.m_strClientType = "RU";
		GameClient.Instance.m_strReleaseChannel = "RU";
		GameClient.Instance.m_strGameVersion = "1.4.11";
	}

	/// <summary>
	/// The Russian iOS profile reports 1.5.0, while both Russian Android profiles report 1.4.11.
	/// </summary>
	public static void Set_IOS_RU()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-RU-IOS";
		GameClient.Instance.m_strOrigin = "IOS";
		GameClient.Instance.m_strLocale = "RU";
		GameClient.Instance.m_strLanguage = "RU";
		GameClient.Instance.m_strClientType = "RU";
		GameClient.Instance.m_strReleaseChannel = "RU";
		GameClient.Instance.m_strGameVersion = "1.5.0";
	}

	/// <summary>
	/// The Japanese pair uses JP for all four locale fields and version 1.4.9 on both platforms.
	/// Only the game name and origin differ between them.
	/// </summary>
	public static void Set_MR_JP_ANDROID()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-JP-Android";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "JP";
		GameClient.Instance.m_strLanguage = "JP";
		GameClient.Instance.m_strClientType = "JP";
		GameClient.Instance.m_strReleaseChannel = "JP";
		GameClient.Instance.m_strGameVersion = "1.4.9";
	}

	public static void Set_MR_JP_IOS()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "MR-JP-IOS";
		GameClient.Instance.m_strOrigin = "IOS";
		GameClient.Instance.m_strLocale = "JP";
		GameClient.Instance.m_strLanguage = "JP";
		GameClient.Instance.m_strClientType = "JP";
		GameClient.Instance.m_strReleaseChannel = "JP";
		GameClient.Instance.m_strGameVersion = "1.4.9";
	}

	// --- elite -----
	public static void Set_BLACKBERRY_EN()
	{
		// BLACKBERRY is the origin of this profile alone. Its EN codes and 1.6.0 version match the
		// SG Android profiles and the WP8 EN profile.
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-BLACKBERRY-ENG";
		GameClient.Instance.m_strOrigin = "BLACKBERRY";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.0";
	}

	// --- SGXZ HOME -----
	public static void Set_ANDROID_HOME_ZH_CN()
	{
		// Identical to Set_ANDROID_ZH_CN except for the game name, so both produce the same
		// origin, locale fields and version 1.6.0.0.
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-CH-TEST";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.6.0.0";
	}
	
	// --- SGXZ -----
	public static void Set_ANDROID_ZH_CN()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-ANDROID-CHS";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.6.0.0";
	}

	public static void Set_IOS_ZH_CN()
	{
		// The iOS Chinese profile writes 1.6.0, while the two Android Chinese profiles write
		// 1.6.0.0. The strings differ even though they name the same release apart from the
		// trailing zero.
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-IPHONE-CHS";
		GameClient.Instance.m_strOrigin = "IOS";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.6.0";
	}

	// --- elite -----
	public static void Set_ANDROID_SG()
	{
		// Set_ANDROID_SG and Set_ANDROID_SG2 write identical values apart from the game name.
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-ANDROID-SG";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.0";
	}

	public static void Set_ANDROID_SG2()
	{
		GameClient.Instance.m_ifUpdata = true;
		GameClient.Instance.m_strGameName = "SGZJ-ANDROID-SG2";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.0";
	}

	// ---WP8-----
	public static void Set_WP8_ZH_CN()
	{
		// The WP8 profiles and every profile after them in this class leave m_ifUpdata untouched.
		// It keeps whatever value an earlier call or GameClient gave it.
		GameClient.Instance.m_strGameName = "4KCARD-WP8-CHS";
		GameClient.Instance.m_strOrigin = "WP8";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.0.5.0";
	}


	/// <summary>
	/// Each INT variant keeps every value of its base WP8 profile except the game name and origin.
	/// For example, WP8 becomes WP8_INT, and WP8_BHZJ becomes WP8_BHZJ_INT.
	/// </summary>
	public static void Set_WP8_ZH_CN_INT()
	{
		GameClient.Instance.m_strGameName = "4KCARD-WP8-CHS-INT";
		GameClient.Instance.m_strOrigin = "WP8_INT";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.0.5.0";
	}

	public static void Set_WP8_BHZJ_ZH_CN()
	{
		GameClient.Instance.m_strGameName = "BHZJ-WP8-CHS";
		GameClient.Instance.m_strOrigin = "WP8_BHZJ";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.0.5.0";
	}


	public static void Set_WP8_BHZJ_ZH_CN_INT()
	{
		GameClient.Instance.m_strGameName = "BHZJ-WP8-INT";
		GameClient.Instance.m_strOrigin = "WP8_BHZJ_INT";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.0.5.0";
	}

	// ---WP8 ELITE-----
	public static void Set_WP8_EN()
	{
		// BLACKWP8 is the origin of this profile alone. Its EN codes and 1.6.0 version match the
		// BlackBerry profile.
		GameClient.Instance.m_strGameName = "SGZJ-WP-SG-ELITE";
		GameClient.Instance.m_strOrigin = "BLACKWP8";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.0";
	}

	// --- arc -----
	public static void Set_ARC_IOS()
	{
		// The ARC, Amazon and HW profiles set no game name, so m_strGameName keeps whatever was
		// there before. ARC iOS and Amazon both report 1.6.1.
		GameClient.Instance.m_strOrigin = "IOS_PW";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.1";
	}

	public static void Set_ARC_ANDROID()
	{
		GameClient.Instance.m_strOrigin = "ANDROID_ARC";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		// 1.7.5 is the version the default profile from SetGameProjectInit reports, which is
		// higher than any other profile here.
		GameClient.Instance.m_strGameVersion = "1.7.5";
	}

	// --- amazon -----
	public static void Set_AMAZON_ANDROID()
	{
		// Uses AMAZON as the origin, with the same EN codes and 1.6.1 version as the ARC iOS
		// profile.
		GameClient.Instance.m_strOrigin = "AMAZON";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		GameClient.Instance.m_strClientType = "EN";
		GameClient.Instance.m_strReleaseChannel = "EN";
		GameClient.Instance.m_strGameVersion = "1.6.1";
	}

	// --- HW -----
	public static void Set_HW_EN_ANDROID()
	{
		GameClient.Instance.m_strOrigin = "ANDROID_HW";
		GameClient.Instance.m_strLocale = "EN";
		GameClient.Instance.m_strLanguage = "EN";
		// This is the only profile whose client type and release channel differ from its locale
		// code. Both hold HW_EN_ANDROID while the locale stays EN.
		GameClient.Instance.m_strClientType = "HW_EN_ANDROID";
		GameClient.Instance.m_strReleaseChannel = "HW_EN_ANDROID";
		GameClient.Instance.m_strGameVersion = "1.4.10";
	}

	public static void Set_TTSJ_DT_ZH_CN_ANDROID()
	{
		GameClient.Instance.m_strGameName = "TTSJ-CN-Android-dingtu";
		GameClient.Instance.m_strOrigin = "TTSJ_ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.1.2.0";
	}

	public static void Set_TTSJ_TEST_ZH_CN_ANDROID()
	{
		GameClient.Instance.m_strGameName = "SGZJ-IPHONE-test";
		GameClient.Instance.m_strOrigin = "TTSJ_ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.1.2.0";
	}

	public static void Set_TTSJ_ZY_ZH_CN_ANDROID()
	{
		GameClient.Instance.m_strGameName = "TTSJ-CN-Android-zhangyoushijie";
		GameClient.Instance.m_strOrigin = "TTSJ_ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.1.2.0";
	}

	public static void Set_TTSJ_ZH_CN_ANDROID()
	{
		GameClient.Instance.m_strGameName = "TTSJ-CHS-Android";
		GameClient.Instance.m_strOrigin = "TTSJ_ANDROID";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.1.2.0";
	}

	public static void Set_TTSJ_ZH_CN_IOS()
	{
		GameClient.Instance.m_strGameName = "TTSJ-CHS-IOS";
		GameClient.Instance.m_strOrigin = "TTSJ_IOS";
		GameClient.Instance.m_strLocale = "ZH_CN";
		GameClient.Instance.m_strLanguage = "ZH_CN";
		GameClient.Instance.m_strClientType = "ZH_CN";
		GameClient.Instance.m_strReleaseChannel = "ZH_CN";
		GameClient.Instance.m_strGameVersion = "1.1.2.0";
	}

	//Ar

	public static void Set_AR_Android()
	{
		GameClient.Instance.m_strGameName = "MR-AR-Android";
		GameClient.Instance.m_strOrigin = "ANDROID";
		GameClient.Instance.m_strLocale = "AR";
		GameClient.Instance.m_strLanguage = "AR";
		GameClient.Instance.m_strClientType = "AR";
		GameClient.Instance.m_strReleaseChannel = "AR";
		GameClient.Instance.m_strGameVersion = "1.0.0.5";
	}

	public static void Set_AR_IOS()
	{
		GameClient.Instance.m_strGameName = "MR-AR-IOS";
		GameClient.Instance.m_strOrigin = "IOS";
		GameClient.Instance.m_strLocale = "AR";
		GameClient.Instance.m_strLanguage = "AR";
		GameClient.Instance.m_strClientType = "AR";
		GameClient.Instance.m_strReleaseChannel = "AR";
		GameClient.Instance.m_strGameVersion = "1.0.0.0";
	}

}
