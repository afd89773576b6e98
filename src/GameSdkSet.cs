/// <summary>
/// Starts third-party SDKs for ad tracking, ads, attribution and push messaging. SetGameSdkInit
/// runs the AdX app-open report, the Chartboost Android setup, the Adjust prefab load and the
/// GameThrive setup, in that order. Other methods are either left for callers or have empty bodies.
/// The prefab helpers share one pattern. ResourceSystem.Load fetches a prefab under Plugins/, and
/// the callback logs a warning if it is null. Otherwise the callback instantiates it, renames the
/// copy and marks it with DontDestroyOnLoad so it survives scene loads.
/// </summary>
public static class GameSdkSet
{
	public static void SetGameSdkInit()
	{
		// The PushWoosh, MAT, Flurry, iOS Chartboost and Google helpers are not part of this
		// startup sequence.
		SetAdxSdkInit();
		SetAndroidChartboostSdkInit();
		addAdjustControl();
		SetGameThriveSdk ();
	}

	public static void SetGameThriveSdk ()
	{
		string appId = "YOUR_GAMETHRIVE_APP_ID";
		GameThrive.Init (appId,"YOUR_GOOGLE_PROJECT_NUMBER");
	}
	
	// ADX
	public static void SetAdxSdkInit()
	{
		string advertiserId = "YOUR_ADX_ADVERTISER_ID";
		string listId = "YOUR_ADX_LIST_ID";
		// Reports one app open to AdX for each call, using the advertiser and list IDs above.
		AdXTracking.reportAppOpen(advertiserId, listId);
	}

	// Flurry
	public static void SetFlurrySdkInit()
	{
	}

	public static void SetAndroidChartboostSdkInit()
	{
		string appId = "YOUR_CHARTBOOST_APP_ID";
		string appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
		// These assignments overwrite the first pair, so only the _2 values reach CBBinding.init.
		appId = "YOUR_CHARTBOOST_APP_ID_2";
		appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE_2";
		ChartboostAndroid.CBBinding.init (appId, appSignature);
	}

	public static void SetIOSChartboostSdkInit()
	{

	}

	public static void SetGoogleV3AndroidSdkInit()
	{
	}

	// ---PUSH WOOSH-----
	// location eg. "Plugins/PushWooshAndroid"
	public static void addPushAndroidWoosh()
	{
		// Work on the prefab happens inside the callback, so the control object exists only once
		// ResourceSystem.Load has invoked it.
		ResourceSystem.Load("Plugins/PushWooshAndroid", delegate(UnityEngine.Object prefab){
			if(prefab == null)
			{
				DebugLog.LogWarning("PushWooshAndroid could not found!");
				return;
			}
			
			UnityEngine.GameObject tPushwooshControl = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
			tPushwooshControl.name = "PushwooshControl";
			// Each call of this method creates a further persistent copy, because nothing checks
			// for an existing PushwooshControl object.
			UnityEngine.Object.DontDestroyOnLoad(tPushwooshControl);
			return;
		});
	}

	public static void addIOSPushWoosh()
	{
		ResourceSystem.Load("Plugins/PushWooshIOS", delegate(UnityEngine.Object prefab){
			if(prefab == null)
			{
				DebugLog.LogWarning("PushWooshIOS could not found!");
				return;
			}
			
			UnityEngine.GameObject tIOSPushwooshControl = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
			tIOSPushwooshControl.name = "IOSPushwooshControl";
			UnityEngine.Object.DontDestroyOnLoad(tIOSPushwooshControl);
			return;
		});
	}

	public static void addMATControl()
	{
		ResourceSystem.Load("Plugins/MATControl", delegate(UnityEngine.Object prefab){
			if(prefab == null)
			{
				DebugLog.LogWarning("MATControl could not found!");
				return;
			}
			
			UnityEngine.GameObject GAMEMAT = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
			GAMEMAT.name = "MATControl";
			UnityEngine.Object.DontDestroyOnLoad(GAMEMAT);
			return;
		});
	}

	public static void addAdjustControl()
	{
		// Uses the same load, instantiate and persist pattern as the PushWoosh and MAT helpers.
		// The resulting object is named AdjustControl.
		ResourceSystem.Load("Plugins/AdjustControl", delegate(UnityEngine.Object prefab){
			if(prefab == null)
			{
				DebugLog.LogWarning("AdjustControl could not found!");
				return;
			}
			UnityEngine.GameObject GAMEADJUST = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
			GAMEADJUST.name = "AdjustControl";
			UnityEngine.Object.DontDestroyOnLoad(GAMEADJUST);
			return;
		});
	}
}
