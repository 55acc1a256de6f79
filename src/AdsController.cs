using UnityEngine;
using System;
using Reign;


/// <summary>
///  This is my singleton AdsController Class
/// </summary>
public class AdsController : MonoBehaviour {

	/// <summary>
	/// Lazily created singleton; the getter makes its own persistent GameObject when no scene
	/// instance has registered yet.
	/// </summary>
	protected static AdsController inst;
	public static AdsController Inst {
		get {
			if(inst != null) return inst;

            GameObject _uniqueGameObject = new GameObject("AdsController");
            UniqueGameObject = _uniqueGameObject;
            DontDestroyOnLoad(_uniqueGameObject);

            // AddComponent runs Awake at once, and Awake may already set inst, so it is checked
            // again before assigning.
            if(inst != null) return inst;
			return inst = _uniqueGameObject.AddComponent<AdsController>();
		}
	}

	[Header("Banner Settings")]
	public bool AutoStartBanner = false;
	public bool BannerTesting = false;

    public bool BannerVisible = true;
    public bool CreateUniqueGameObject = true;
	
	public float refreshBannerTime = 60;
	protected float refreshBannerTimer = 0;

	[Header("Interstitial Settings")]
	public bool InterstitialTesting = false;
	
	protected bool bannerCreated = false;
	protected Ad bannerAd = null;
    protected bool MovedToUniqueGameObject = false;
    protected static Reign.InterstitialAd interstitialAd;
    /// <summary>
    /// Only the component on UniqueGameObject may own the ads. A scene-placed copy hands off to a
    /// new persistent object, and any later duplicate removes itself.
    /// </summary>
    protected void Awake() {
        if (UniqueGameObject == this.gameObject) {
            // A scene instance registered first, so this persistent copy takes over its settings
            // and banner before it is destroyed.
            if (inst != null && inst != this) {
                var oldInst = inst;
                inst = this;
                inst.CopyFields(oldInst);
                Destroy(oldInst);
            }
            if (AutoStartBanner) CreateBanner();
        }
        else {
            if (inst != null) {
                if (inst != this) {
                    // Set before Destroy so OnDestroy of the duplicate does not dispose the shared
                    // banner and interstitial.
                    MovedToUniqueGameObject = true;
                    Destroy(this);
                }
                return;
            }
            inst = this;
            // The new object's Awake runs inside this call and takes over as inst, copying this
            // component's fields.
            MakeUniqueGameObject(inst);
        }
    }
    protected static GameObject UniqueGameObject;

	// Update is called once per frame
	protected void Update () 
	{
		// Unscaled time keeps banner refresh going while the game is paused with timeScale 0. With
		// the default of 60 the banner refreshes about once a minute.
		if(refreshBannerTimer >= refreshBannerTime)
			RefreshBanner();
		else
			refreshBannerTimer += Time.unscaledDeltaTime;
	}
	

	/// <summary>
	///  Returns true if the banner has been created
	/// </summary>
	public bool BannerCreated { get { return bannerCreated; } }

    /// <summary>
    /// Static switches that turn off ad creation; they are checked only on create, so existing ads
    /// stay as they are.
    /// </summary>
    public static bool BannerEnabled = true;
    public static bool InterstitialEnabled = true;

    /// <summary>
    ///  This is a core method which copy all fields from one Object to another
    /// </summary>
    /// <param name="src"></param>
    protected void CopyFields(AdsController src) {
        // Common
        this.AutoStartBanner = src.AutoStartBanner;
        this.refreshBannerTime = src.refreshBannerTime;
        // Copying the timer as well keeps the refresh schedule from restarting on handover.
        this.refreshBannerTimer = src.refreshBannerTimer;

        // Banner
        this.BannerTesting = src.BannerTesting;
        this.BannerVisible = src.BannerVisible;
        this.bannerCreated = src.bannerCreated;
        this.bannerAd = src.bannerAd;

        // Interstitial
        this.InterstitialTesting = src.InterstitialTesting;
    }


	/// <summary>
	///  This is a core method which create an unique game object and add a script to it, 
	///  if the gameObject has duplicates
	/// </summary>
	/// <param name="src"></param>
	protected void MakeUniqueGameObject(AdsController src) {
		src.MovedToUniqueGameObject = true;
		GameObject Go = new GameObject("AdsController");
        UniqueGameObject = Go;
		DontDestroyOnLoad(Go);
		Go.AddComponent<AdsController>();
	}
	
	/// <summary>
	///  Call this method if you want to create a banner
	/// </summary>
	public virtual void CreateBanner() {
        // A banner that already exists is only shown again; a second one is never created over it.
        if (BannerEnabled == false) return;
		if (bannerAd != null)
		{
			bannerAd.Visible = true;
			return;
		}

		// Create a banner ad
		AdDesc bannerDesc = new AdDesc();
		
		// Testing will force the "test" version to be shown of the current AdAPI
		// ** VERY IMPORTANT ** - Make sure Testing is disabled before releasing your app
		//   Administrator testing for iTunes ads can show live ads on physical device 
		bannerDesc.Testing = BannerTesting;
		
		bannerDesc.Visible = BannerVisible;
		bannerDesc.EventCallback = new AdEventCallbackMethod(BannerEventCallback);
		
		// When a UnityUI overlay is involved make sure the max size doesn't exceed the resolution
		bannerDesc.UnityUI_AdMaxWidth = 0.3f; //Asuming a resolution of 1280x720, 30% is 384
		bannerDesc.UnityUI_AdMaxHeight = 0.15f; //Asuming a resolution of 1280x720, 15% is 108		
		
		bannerDesc.UseClassicGUI = false;
		bannerDesc.GUIOverrideEnabled = false;
		// Sort index 1000 keeps the banner below the interstitial, which uses 1001.
		bannerDesc.UnityUI_SortIndex = 1000;
		
		// Android
		bannerDesc.Android_AdAPI = AdAPIs.AdMob;
		
		// iPhone
		bannerDesc.iOS_AdAPI = AdAPIs.AdMob;
		
		// Editor simulation settings
		bannerDesc.Editor_AdAPI = AdAPIs.EditorTestAd;  
		bannerDesc.Editor_AdGravity = AdGravity.BottomCenter;  
		// Editor-only setting, it has no effect on a device build.
		bannerDesc.Editor_AdScale = 2.0f; // Simulate higher DPI presentation of an ad
		
		bannerDesc.iOS_iAd_AdGravity = AdGravity.BottomCenter;
		bannerDesc.iOS_AdMob_AdGravity = AdGravity.BottomCenter;
		
		bannerDesc.iOS_AdMob_UnitID = "YOUR_IOS_ADMOB_BANNER_UNIT_ID";
		bannerDesc.iOS_AdMob_AdSize = iOS_AdMob_AdSize.SmartBanner;

		bannerDesc.Android_AdMob_UnitID = "YOUR_ANDROID_ADMOB_BANNER_UNIT_ID";
		bannerDesc.Android_AdMob_AdGravity = AdGravity.BottomCenter;
		bannerDesc.Android_AdMob_AdSize = Android_AdMob_AdSize.SmartBanner;
		
		// Create the banner ad with method to handle callback
		bannerAd = AdManager.CreateAd(bannerDesc,new AdCreatedCallbackMethod(BannerCreatedCallback));
	}
	
	/// <summary>
	///  Call this method if you want to refresh a banner
	/// </summary>
	public void RefreshBanner()
	{
		// The timer is reset even without a banner, so Update does not call this every frame while
		// no banner exists.
		refreshBannerTimer = 0;
		
		if(bannerAd == null)
			return;

		bannerAd.Refresh();
	}
	
	/// <summary>
	///  Hides and show banner
	/// </summary>
	public void SetVisibleBanner(bool visible)
	{
		// Check to see if there is an existing banner
		if(bannerAd == null)
			return;

		bannerAd.Visible = visible;
	}
	
	// Banner created callback
	protected void BannerCreatedCallback(bool succeeded)
	{
		Debug.Log("Banner Created: "+(succeeded?"Succeded":"Failed"), inst);
		// A failed creation leaves bannerAd set, so CreateBanner will not try again until
		// DestroyBanner clears it.
		if(succeeded)
			bannerCreated = true;
	}
	
	// Banner event callback
	protected void BannerEventCallback(AdEvents adEvent, string eventMessage)
	{
		switch(adEvent)
		{
		case AdEvents.Refreshed:
			Debug.Log("Banner Refreshed", inst);
			break;
		case AdEvents.Clicked:
			Debug.Log("Banner Clicked", inst);
			break;
		case AdEvents.Error:
			Debug.Log("Banner Error"+eventMessage, inst);
			break;
		}
	}	
	
	/// <summary>
	///  Call this method if you want to destroy a banner
	/// </summary>
	public virtual void DestroyBanner() 
	{
		// Check to see if there is an existing banner
		if(bannerAd != null)
			AdManager.DisposeAd(bannerAd);
		
		bannerAd = null;
		bannerCreated = false;
	}
	
	/// <summary>
	///  Call this method if you want to create an interstitial
	/// </summary>
	public virtual void CreateInterstitial() 
	{
        // Every call builds a new interstitial; the previous one is disposed first.
        if (InterstitialEnabled == false) return;
		DestroyInterstitial();
		// Create an interstitial ad
		InterstitialAdDesc interstitialDesc = new InterstitialAdDesc();
		
		// Testing will force the "test" version to be shown of the current AdAPI
		// ** VERY IMPORTANT ** - Make sure Testing is disabled before releasing your app
		//   Administrator testing for iTunes ads can show live ads on physical device 
		interstitialDesc.Testing = InterstitialTesting;
		
		interstitialDesc.EventCallback = new InterstitialAdEventCallbackMethod(InterstitialEventCallback);
		interstitialDesc.UseClassicGUI = false;
		interstitialDesc.GUIOverrideEnabled = false;
		interstitialDesc.UnityUI_SortIndex = 1001;
		
		// iPhone
		interstitialDesc.iOS_AdAPI = InterstitialAdAPIs.AdMob;

		interstitialDesc.iOS_AdMob_UnitID = "YOUR_IOS_ADMOB_INTERSTITIAL_UNIT_ID";
		
		// Android
		interstitialDesc.Android_AdAPI = InterstitialAdAPIs.AdMob;
		
		interstitialDesc.Android_AdMob_UnitID = "YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID";
		
		// Create the ad and handle created callback
		interstitialAd = InterstitialAdManager.CreateAd(interstitialDesc, new InterstitialAdCreatedCallbackMethod(InterstitialCreatedCallback));
	}
	
	// Interstitial created callback
	protected void InterstitialCreatedCallback(bool succeeded)
	{
		Debug.Log("Interstitial Created: "+(succeeded?"Succeded":"Failed"), inst);

		// Let's cache the ad, we could also call Show()
		if(succeeded)
			interstitialAd.Cache();
	}
	
	// Interstitial event callback
	protected void InterstitialEventCallback(InterstitialAdEvents adEvent, string eventMessage)
	{
		Debug.Log("Interstitial Event: "+adEvent);

		if(adEvent == InterstitialAdEvents.Error) 
		{
			Debug.LogError("Interstitial Error: "+eventMessage, inst);
		}
		else if(adEvent == InterstitialAdEvents.Cached)
		{
			// Show interstitial when we are notified that it's ready
			interstitialAd.Show();
		}
		else if(adEvent == InterstitialAdEvents.LeftApplication)
		{	
			// Once the user has left through the ad, it is disposed so that a fresh one is made on
			// the next CreateInterstitial.
			DestroyInterstitial();
		}
	}
	
	/// <summary>
	///  Call this method if you want to destroy an interstitial
	/// </summary>
	public virtual void DestroyInterstitial() 
	{
		// Check to see if there is an existing interstitial and get rid of it
		if(interstitialAd != null)
			InterstitialAdManager.DisposeAd(interstitialAd);
		
		interstitialAd = null;
	}
	
	protected void OnDestroy()
	{
		// A duplicate handing off must not dispose ads that the surviving instance now owns.
		if(MovedToUniqueGameObject)
			return;

		DestroyBanner();
		DestroyInterstitial();
	}
}
