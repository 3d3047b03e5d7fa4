/*
 * Drives the main game screen of a Unity UI. It wires the top-level buttons and builds one
 * full-screen object for each unlocked town and hero, then moves those objects so that only the
 * selected one sits at the origin. It also wraps four ad networks, keeping a round-robin index for
 * interstitial ads and another for rewarded ads, and lets banner loads fall back between AdMob and
 * StartApp. Start must run InitAds before any ad request, because the request methods dereference
 * the ad objects that InitAdmob creates. Reward events from any network run the one callback
 * stored by ShowRewardedAD. The public On...Callback methods apply bonuses to GameState and to the
 * live town and hero components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AdColony;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GameComp : MonoBehaviour
{
    public delegate void OnButton();
    public delegate void Callback();
    public delegate void RewardedCallback();
    
	/// <summary>
	/// Set by ShowGuide. The interstitial, shop, menu, video and town-selector paths check it and
	/// either refuse or skip.
	/// </summary>
	public bool InGuide = false;
	/// <summary>
	/// Set by ShowRewardedAD and invoked by whichever network's reward event fires. It is not
	/// cleared after firing, so it always holds the most recently stored callback.
	/// </summary>
	RewardedCallback RewardedCallbackFunc = null;
	BannerView AdmobBanner = null;
    GoogleMobileAds.Api.InterstitialAd AdmobInterstitial = null;
    RewardBasedVideoAd AdmobRewarded = null;
    /// <summary>
    /// AdColony ads arrive through the OnRequestInterstitial event. These fields hold the last ad
    /// loaded for each zone and are set back to null once shown, so null means nothing is ready.
    /// </summary>
    AdColony.InterstitialAd AdColonyInterstitial = null;
    AdColony.InterstitialAd AdColonyRewarded = null;
    /// <summary>
    /// Flipped by AdColony's configuration-complete event. The request coroutines poll it once per
    /// second and only request ads after it turns true.
    /// </summary>
    bool AdColonyConfigured = false;
    /// <summary>
    /// Round-robin slot for interstitials: 0 Chartboost, 1 AdColony, 2 AdMob, 3 StartApp.
    /// </summary>
    int NextInterstitialIndex = 0;
    /// <summary>
    /// Round-robin slot for rewarded videos: 0 Chartboost, 1 AdColony, 2 AdMob.
    /// </summary>
    int NextRewardedIndex = 0;
    /// <summary>
    /// Holds one full-screen object for each town or hero built so far, in creation order.
    /// RelocateTowns and RelocateHeroes use the list position to park each object off screen.
    /// </summary>
    List<GameObject> Towns = new List<GameObject>();
    List<GameObject> Heroes = new List<GameObject>();

    void InitChartboost()
    {
		Debug.Log("InitChartboost");
		// Chartboost reports rewards only through this static event. The handler runs whatever
		// callback ShowRewardedAD stored most recently.
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += (ChartboostSDK.CBLocation arg1, int arg2) => {
			Debug.Log("ChartboostSDK.Chartboost.didCompleteRewardedVideo");
			if(RewardedCallbackFunc != null)
			{
				RewardedCallbackFunc();
			}
		};
	}
	
	void InitAdmob() {
		Debug.Log("InitAdmob");
		// The banner is created here but not loaded; RequestAdmobBanner loads it. A failed load
		// hands off to StartApp, and StartApp's listener falls back to AdMob on its own failure,
		// so banner requests alternate between the two networks until one fills.
		AdmobBanner = new BannerView(AdConfig.GetAdmobBannerUnitID(), AdSize.SmartBanner, AdPosition.Top);
		AdmobBanner.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs e) => {
			Debug.Log("AdmobBanner.OnAdFailedToLoad, sender:" + sender + ", e:" + e);
			RequestStartAppBanner();
		};
        AdmobInterstitial = new GoogleMobileAds.Api.InterstitialAd(AdConfig.GetAdmobInterstitialUnitID());
        // The rewarded video object is a shared singleton. Its reward handler is attached once
        // here, and each later load passes the unit id with the request.
        AdmobRewarded = RewardBasedVideoAd.Instance;
	    AdmobRewarded.OnAdRewarded += (object sender, Reward e) => {
			Debug.Log("AdmobRewarded.OnAdRewarded");
			if(RewardedCallbackFunc != null)
			{
				RewardedCallbackFunc();
			}
		};
	}

	void RequestAdmobBanner() {
		Debug.Log("RequestAdmobBanner");
		AdRequest request =new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
	    AdmobBanner.LoadAd(request);
	}

	void RequestAdmobInterstitial() {
		Debug.Log("RequestAdmobInterstitial");
	    AdRequest request =new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
	    AdmobInterstitial.LoadAd(request);
	}
	
	void RequestAdmobRewarded() {
		Debug.Log("RequestAdmobRewarded");
	    AdRequest request =new AdRequest.Builder().AddTestDevice("SIMULATOR").Build();
	    AdmobRewarded.LoadAd(request, AdConfig.GetAdmobRewardedUnitID());
	}
	
	void InitStartApp() {
		Debug.Log("InitStartApp");
		StartApp.StartAppWrapper.init();
	}
	
	void RequestStartAppBanner()
	{
		Debug.Log("RequestStartAppBanner");
		// The listener receives this instance so that a failed StartApp banner load can call
		// RequestAdmobBanner.
		StartApp.StartAppWrapper.loadAd(new StartAppBannerEventListener(this));
		StartApp.StartAppWrapper.addBanner(StartApp.StartAppWrapper.BannerType.AUTOMATIC,
			StartApp.StartAppWrapper.BannerPosition.TOP);
	}
	
	void RequestStartAppInterstitial()
	{
		Debug.Log("RequestStartAppInterstitial");
		StartApp.StartAppWrapper.loadAd();
	}

	/// <summary>
	/// Receives StartApp banner load results. A success is only logged; a failure falls back to an
	/// AdMob banner.
	/// </summary>
	class StartAppBannerEventListener : StartApp.StartAppWrapper.AdEventListener
	{
		private GameComp GameComp;
		
		public StartAppBannerEventListener(GameComp gameComp) {
			GameComp = gameComp;
		}

		public void onReceiveAd()
		{
			Debug.Log("StartAppBannerEventListener.onReceiveAd");
		}
		
		public void onFailedToReceiveAd()
		{
			Debug.Log("StartAppBannerEventListener.onFailedToReceiveAd");
			GameComp.RequestAdmobBanner();
		}
	}
	
	void InitAdColony() {
		Debug.Log("InitAdColony");
		// Both zones are registered at configure time. Ads for either zone arrive through the same
		// events below and are told apart by ZoneId.
		Ads.Configure(AdConfig.GetAdColonyAppId(), null, new string[]{
			AdConfig.GetAdColonyInterstitialZoneId(), AdConfig.GetAdColonyRewardedZoneId()});
		Ads.OnConfigurationCompleted += (List<Zone> obj) => {
			AdColonyConfigured = true;
		};
		// A loaded ad whose zone matches neither configured zone is not stored.
		Ads.OnRequestInterstitial += (AdColony.InterstitialAd ad) => {
			if(ad.ZoneId == AdConfig.GetAdColonyInterstitialZoneId())
			{
				AdColonyInterstitial = ad;
			} else if(ad.ZoneId == AdConfig.GetAdColonyRewardedZoneId())
			{
				AdColonyRewarded = ad;
			}
		};
		Ads.OnRewardGranted += (arg1, arg2, arg3, arg4) => {
			Debug.Log("AdColony.Ads.OnRewardGranted");
			if(RewardedCallbackFunc != null)
			{
				RewardedCallbackFunc();
			}
		};
	}
	
	void RequestAdColonyInterstitial() {
		Debug.Log("RequestAdColonyInterstitial");
		StartCoroutine(RequestAdColonyInterstitialRoutine());
	}

	void RequestAdColonyRewarded() {
		Debug.Log("RequestAdColonyRewarded");
		StartCoroutine(RequestAdColonyRewardedRoutine());
	}

	/// <summary>
	/// Requests issued before configuration finishes wait here, polling every second. The coroutine
	/// runs on this MonoBehaviour, so it stops if the object is deactivated or destroyed.
	/// </summary>
	IEnumerator RequestAdColonyInterstitialRoutine()
	{
		while(AdColonyConfigured == false)
		{
			yield return new WaitForSeconds(1);
		}
		
		AdColony.Ads.RequestInterstitialAd(AdConfig.GetAdColonyInterstitialZoneId(), null);
	}
	
	IEnumerator RequestAdColonyRewardedRoutine()
	{
		while(AdColonyConfigured == false)
		{
			yield return new WaitForSeconds(1);
		}
		
		// Rewarded ads use the same interstitial request call with the rewarded zone id. The
		// OnRequestInterstitial handler then stores the result in AdColonyRewarded by matching the
		// zone.
		AdColony.Ads.RequestInterstitialAd(AdConfig.GetAdColonyRewardedZoneId(), null);
	}
	
	/// <summary>
	/// Each Init must come before its network's requests. RequestAdmobBanner,
	/// RequestAdmobInterstitial and RequestAdmobRewarded dereference the objects that InitAdmob
	/// creates.
	/// </summary>
	void InitAds() {
		InitChartboost();
		InitAdmob();
		InitAdColony();
		InitStartApp();
	}
	
	public void RequestBanner() {
		
		if(GameState.Instance.NoADs) {
			return;
		}
		// Random.Range with int arguments excludes the upper bound: a 50/50 pick between AdMob
		// and StartApp for the first banner request.
		if(UnityEngine.Random.Range(0, 2) == 0) {
			RequestAdmobBanner();
		} else {
			RequestStartAppBanner();
		}
	}

	/// <summary>
	/// Preloads an interstitial on all four networks so ShowInterstitialAD can find one ready in
	/// its rotation. RequestRewardedVideo preloads only three networks, since StartApp has no
	/// rewarded slot here.
	/// </summary>
	void RequestInterstitial() {
		RequestAdmobInterstitial();
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.GameScreen);
		RequestAdColonyInterstitial();
		RequestStartAppInterstitial();
	}
	
	void RequestRewardedVideo() {
		RequestAdmobRewarded();
		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.GameScreen);
		RequestAdColonyRewarded();
	}
	
	/// <summary>
	/// Shows an interstitial only when ads are enabled, the guide is not running and a 1-in-20 roll
	/// hits (Random.Range(0, 20) yields 0 to 19). The rotation advances one slot per network tried;
	/// a network with nothing ready is asked to reload, and the call falls through to the next
	/// slot. Example: with the index at 1 and no AdColony ad, it requests one, moves to 2, shows
	/// AdMob if loaded, and leaves the index at 3. The cascade only moves forward, so a call
	/// starting past 0 never wraps back to Chartboost.
	/// </summary>
	public void ShowInterstitialAD()
	{
		if(GameState.Instance.NoADs)
		{
			return;
		}
		
		if(InGuide)
		{
			return;
		}

		if(UnityEngine.Random.Range(0, 20) != 0)
		{
			return;
		}
		Debug.Log("ShowInterstitialAD, NextInterstitialIndex:" + NextInterstitialIndex);

		if(NextInterstitialIndex == 0) {
		    NextInterstitialIndex = 1;
		    if(ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.GameScreen)) {
			    Debug.Log("ChartboostSDK.Chartboost.showInterstitial");
			    ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.GameScreen);
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.GameScreen);
		        return;
		    } else { 
        		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.GameScreen);
		    }
		}
		
		if(NextInterstitialIndex == 1) {
		    NextInterstitialIndex = 2;
		    if(AdColonyInterstitial != null) {
				Debug.Log("AdColony.Ads.ShowAd");
				AdColony.Ads.ShowAd(AdColonyInterstitial);
				AdColonyInterstitial = null;
				RequestAdColonyInterstitial();
                return;
            } else {
                RequestAdColonyInterstitial();
            }
		}
		
		if(NextInterstitialIndex == 2) {
		    NextInterstitialIndex = 3;
		    if(AdmobInterstitial != null && AdmobInterstitial.IsLoaded()) {
				Debug.Log("AdmobInterstitial.Show");
	    		AdmobInterstitial.Show();
	    		RequestAdmobInterstitial();
                return;
            } else {
                RequestAdmobInterstitial();
            }
		}
		
		// StartApp is the last slot. It resets the index to 0 and reloads whether or not showAd
		// displayed anything.
		if(NextInterstitialIndex == 3) {
		    NextInterstitialIndex = 0;
			if (StartApp.StartAppWrapper.showAd()) {
				Debug.Log("StartApp.StartAppWrapper.showAd");
				StartApp.StartAppWrapper.loadAd();
			} else {
			    StartApp.StartAppWrapper.loadAd();
		    }
		}
	}

	/// <summary>
	/// Stores the callback before trying any network, because the reward arrives later through the
	/// handlers attached in InitChartboost, InitAdmob and InitAdColony. Slots 0 to 2 are tried in
	/// the same forward cascade used for interstitials, and at most one ad is shown. If nothing is
	/// ready, the method only issues reloads and the stored callback goes unused.
	/// </summary>
	public void ShowRewardedAD(RewardedCallback callback)
	{
		RewardedCallbackFunc = callback;
		
		Debug.Log("ShowRewardedAD enter, NextRewardedIndex:" + NextRewardedIndex);
		if(NextRewardedIndex == 0) {
		    NextRewardedIndex = 1;
		    if(ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameScreen)) {
			    Debug.Log("ChartboostSDK.Chartboost.showRewardedVideo");
			    ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.GameScreen);
                ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.GameScreen);
			    Debug.Log("ShowRewardedAD exit, NextRewardedIndex:" + NextRewardedIndex);
			    return;
		    } else { 
        		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.GameScreen);
		    }
		}
		
		if(NextRewardedIndex == 1) {
		    NextRewardedIndex = 2;
		    if(AdColonyRewarded != null) {
				Debug.Log("AdColony.Ads.ShowAd");
				AdColony.Ads.ShowAd(AdColonyRewarded);
				AdColonyRewarded = null;
				RequestAdColonyRewarded();
				Debug.Log("ShowRewardedAD exit, NextRewardedIndex:" + NextRewardedIndex);
                return;
            } else {
                RequestAdColonyRewarded();
            }
		}

		if(NextRewardedIndex == 2) {
		    NextRewardedIndex = 0;
		    if(AdmobRewarded != null && AdmobRewarded.IsLoaded()) {
				Debug.Log("AdmobRewarded.Show");
	    		AdmobRewarded.Show();
	    		RequestAdmobRewarded();
				Debug.Log("ShowRewardedAD exit, NextRewardedIndex:" + NextRewardedIndex);
                return;
            } else {
                RequestAdmobRewarded();
            }
		}

		Debug.Log("ShowRewardedAD exit, NextRewardedIndex:" + NextRewardedIndex);
	}
	
	/// <summary>
	/// Probes the rewarded rotation without showing anything, using the same forward cascade as
	/// ShowRewardedAD. When a network is ready, it sets NextRewardedIndex back to that slot so the
	/// next ShowRewardedAD starts there. Example: from index 0, with no Chartboost video but an
	/// AdColony ad loaded, it caches Chartboost, sets the index back to 1 and returns true. When
	/// nothing is ready, each skipped slot gets a reload and the index ends at 0.
	/// </summary>
	bool HasVideo()
	{
		Debug.Log("HasVideo enter, NextRewardedIndex:" + NextRewardedIndex);
		if(NextRewardedIndex == 0) {
		    NextRewardedIndex = 1;
		    if(ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.GameScreen)) {
				NextRewardedIndex = 0;
				Debug.Log("HasVideo returns true, NextRewardedIndex:" + NextRewardedIndex);
                return true;
		    } else { 
        		ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.GameScreen);
		    }
		}
		
		if(NextRewardedIndex == 1) {
		    NextRewardedIndex = 2;
		    if(AdColonyRewarded != null) {
				NextRewardedIndex = 1;
				Debug.Log("HasVideo returns true, NextRewardedIndex:" + NextRewardedIndex);
                return true;
            } else {
                RequestAdColonyRewarded();
            }
		}

		if(NextRewardedIndex == 2) {
		    NextRewardedIndex = 0;
		    if(AdmobRewarded != null && AdmobRewarded.IsLoaded()) {
				NextRewardedIndex = 2;
				Debug.Log("HasVideo returns true, NextRewardedIndex:" + NextRewardedIndex);
                return true;
            } else {
                RequestAdmobRewarded();
            }
		}

		Debug.Log("HasVideo returns false, NextRewardedIndex:" + NextRewardedIndex);
		return false;
	}

	/// <summary>
	/// Hides the banner on both networks, because after the fallbacks either one may be showing it.
	/// </summary>
	public void HideBanner() {
		if(AdmobBanner != null) {
		    AdmobBanner.Hide();
		}
		StartApp.StartAppWrapper.removeBanner(StartApp.StartAppWrapper.BannerPosition.TOP);
	}
	
	public void OnMoreGames()
	{
	}

	// Use this for initialization
	void Start () {
		// Each top-level button plays the click sound unless effects are muted, then opens its
		// target. Only ShowTowns checks InGuide here; the other buttons leave any guide check to
		// the method they call.
		transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("TAPS TO HEROES");
		transform.Find("ShowTowns").GetComponent<Button>().onClick.AddListener(() => {
			if(InGuide)
			{
				ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not build other town now."));
				return;
			}
			
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			ShowSelectTown();
		});
		transform.Find("ShowHeroes").GetComponent<Button>().onClick.AddListener(() => {
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			ShowSelectHero();
		});
		transform.Find("VideoRewards").GetComponent<Button>().onClick.AddListener(() => {
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			// HasVideo both tests and positions the rewarded rotation. The video panel opens only
			// when some network has a video ready; otherwise the no-video dialog appears.
			if(HasVideo())
			{
				ShowVideo();
			} else {
				ShowNoVideo();
			}
		});
		transform.Find("Crystals").GetComponent<Button>().onClick.AddListener(() => {
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			ShowIAP();
		});
		transform.Find("Menu").GetComponent<Button>().onClick.AddListener(() => {
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			ShowMenu();
		});

		// The Switch calls build an object for every unlocked town and hero. lastTown is assigned
		// only while it is null, so it keeps the first unlocked town in list order. The final
		// SwitchToTown relocates everything first, so that town returns to the origin and all
		// heroes end up parked off screen.
		Town lastTown = null;
		foreach(Town town in GameState.Instance.Towns)
		{
			if(town.Unlocked == true)
			{
				SwitchToTown(town);
				if(lastTown == null)
				{
					lastTown = town;
				}
			}
		}
		foreach(Hero hero in GameState.Instance.Heroes)
		{
			if(hero.Unlocked == true)
			{
				SwitchToHero(hero);
			}
		}

		// With no unlocked town, this is a first run: the guide opens and sets InGuide, which also
		// skips the banner request below.
		if(lastTown == null)
		{
			ShowGuide();
		} else {
			SwitchToTown(lastTown);
		}
		
		// Ads are initialised after the town and hero objects exist. The banner waits while the
		// guide is up, but interstitials and rewarded videos are preloaded either way.
		InitAds();
		if(!InGuide) {
			RequestBanner();
		}
		RequestInterstitial();
		RequestRewardedVideo();
	}
	
	/// <summary>
	/// Builds the story screen as a black clone of MaskPanel that carries an icon and localised
	/// text. The whole mask is a button, and a tap starts the fade that leads into town selection.
	/// </summary>
	void ShowGuide() {
		InGuide = true;

		GameObject mask = Instantiate(transform.Find("MaskPanel").gameObject, transform);
		mask.transform.localScale = Vector3.one;
		mask.transform.localPosition = Vector3.zero;
		Image maskImage = mask.GetComponent<Image>();
		maskImage.color = Color.black;
		
		// The bare object is created at the scene root, cloned under the mask, and the root
		// original destroyed, which leaves only a child of the mask. The offsets give the icon a
		// 400 by 400 rectangle, spanning 200 to 600 above its anchor.
		GameObject icon = new GameObject("icon", typeof(RectTransform));
		GameObject iconInstance = Instantiate(icon, mask.transform);
		Destroy(icon);
		iconInstance.transform.localScale = Vector3.one;
		iconInstance.transform.localPosition = Vector3.zero;
		RectTransform rt = iconInstance.GetComponent<RectTransform>();
		rt.offsetMin = new Vector2(-200, 200);
		rt.offsetMax = new Vector2(200, 600);
		Image img = iconInstance.AddComponent<Image>();
		img.sprite = Resources.Load<Sprite>("Images/Icon");
		
		GameObject text = new GameObject("text", typeof(RectTransform));
		GameObject textInstance = Instantiate(text, mask.transform);
		Destroy(text);
		textInstance.transform.localScale = Vector3.one;
		textInstance.transform.localPosition = new Vector3(0, -200, 0);
		rt = textInstance.GetComponent<RectTransform>();
		rt.offsetMin = new Vector2(-400, -300);
		rt.offsetMax = new Vector2(400, 100);
		Text txt = textInstance.AddComponent<Text>();
		txt.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		txt.color = Color.white;
		txt.fontSize = 40;
		txt.text = LocalizationManager.instance.GetLocalizedValue("Life was relatively peaceful until the three lords across the sea decided to team up and declare war on you. Build up before they invade but watch out for your neighbors who might have different ideas.");
		
		Button button = mask.AddComponent<Button>();
		button.onClick.AddListener(() => {
			StartCoroutine(MaskFadeout(mask));
		});
	}
	
	/// <summary>
	/// Lowers the mask's alpha by 0.02 each frame, so fading from the opaque black set in ShowGuide
	/// takes about 50 frames. The loop exits before writing a negative alpha, then opens the town
	/// selector and destroys the mask.
	/// </summary>
	IEnumerator MaskFadeout(GameObject mask)
	{
		Image maskImage = mask.GetComponent<Image>();
		while(true)
		{
			Color color = maskImage.color;
			color.a -= 0.02f;
			if(color.a < 0) {
				break;
			}
			maskImage.color = color;
			yield return null;
		}
		ShowSelectTown();
		Destroy(mask);
	}

	// Update is called once per frame
	void Update () {
		// The counters are rewritten every frame from GameState. The displayed gold rate is
		// doubled while any town component has a non-null DoubleGoldProfit; for example, a base
		// speed of 50 is shown as 100 / Sec.
		transform.Find("Crystals/Count").GetComponent<Text>().text = GameConfig.FormatNumber(
			GameState.Instance.Crystals);
		transform.Find("Golds/Count").GetComponent<Text>().text = GameConfig.FormatNumber(
			GameState.Instance.Golds);
	    bool hasDouble = false;
	    foreach(GameObject townObject in Towns)
	    {
	        TownComp town = townObject.GetComponent<TownComp>();
	        if(town.DoubleGoldProfit != null)
	        {
	            hasDouble = true;
	            break;
	        }
	    }
		if(hasDouble)
		{
    		transform.Find("Golds/Speed").GetComponent<Text>().text = GameConfig.FormatNumber(
    			GameState.Instance.GetGoldSpeed() * 2f) + LocalizationManager.instance.GetLocalizedValue(" / Sec");
		} else {
    		transform.Find("Golds/Speed").GetComponent<Text>().text = GameConfig.FormatNumber(
    			GameState.Instance.GetGoldSpeed()) + LocalizationManager.instance.GetLocalizedValue(" / Sec");
		}
	}

	/// <summary>
	/// Parks every town and hero first, then brings the matching town to the origin and resumes its
	/// looping music. A town seen for the first time gets a new stretched, full-screen object with
	/// a TownComp and its own AudioSource. That source's clip is loaded from Resources under
	/// Sounds/ using town.GetName(false).
	/// </summary>
	void SwitchToTown(Town town)
	{
	    RelocateTowns();
	    RelocateHeroes();

		bool found = false;
		foreach(GameObject go in Towns) {
		    TownComp tc = go.GetComponent<TownComp>();
		    if(tc.TownIndex == town.TownIndex) {
		        go.transform.localPosition = Vector3.zero;
		        found = true;
		        go.GetComponent<AudioSource>().UnPause();
		        break;
		    }
		}
		if(found == false) {
    		GameObject townTemplate = new GameObject("Town", typeof(RectTransform));
    		GameObject townObj = Instantiate(townTemplate, this.transform);
    		Destroy(townTemplate);
    		RectTransform rt = townObj.GetComponent<RectTransform>();
    		rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
    		rt.offsetMin = Vector2.zero;
    		rt.offsetMax = Vector2.zero;
    		rt.anchoredPosition = Vector2.zero;
    		townObj.transform.localPosition = Vector3.zero;
    		townObj.transform.localScale = Vector3.one;
    		townObj.AddComponent<TownComp>().TownIndex = town.TownIndex;
    		AudioSource audio = townObj.AddComponent<AudioSource>();
    		audio.loop = true;
    		AudioClip audioClip = Resources.Load<AudioClip>("Sounds/" + town.GetName(false));
    		audio.clip = audioClip;
    		audio.mute = GameState.Instance.MuteMusic;
    		audio.Play();
    		
    		Towns.Add(townObj);
		}
		
		ShowInformation(LocalizationManager.instance.GetLocalizedValue("Navigate to town") + " [" 
		    + town.GetName(true) + "].");
	}
	
	/// <summary>
	/// Also pauses the AudioSource on this object itself. Towns sit 2000 units apart in x at y =
	/// -2000 with their music paused; for example, the third town goes to (4000, -2000).
	/// </summary>
	void RelocateTowns()
	{
		AudioSource audio = GetComponent<AudioSource>();
	    audio.Pause();

		int index = 0;
		foreach(GameObject go in Towns) {
		    go.transform.localPosition = new Vector3(2000 * index, -2000, 0);
		    go.GetComponent<AudioSource>().Pause();
		    
			index += 1;
		}
	}
	
	/// <summary>
	/// Heroes use the same 2000-unit spacing but sit at y = 2000, above the screen rather than
	/// below it.
	/// </summary>
	void RelocateHeroes()
	{
		int index = 0;
		foreach(GameObject go in Heroes) {
		    go.transform.localPosition = new Vector3(2000 * index, 2000, 0);
			index += 1;
		}
	}

	/// <summary>
	/// A clone is named TownSelector(Clone), so this check returns early while a selector is
	/// already open. Each child named Town is paired, in order, with GameState.Instance.Towns, so
	/// the prefab's Town children must follow that list's order and must not outnumber it.
	/// </summary>
	void ShowSelectTown() {
	    if(transform.Find("TownSelector(Clone)") != null) {
	        return;
	    }

		ShowInterstitialAD();
		GameObject selector = Instantiate(transform.Find("TownSelector").gameObject, transform);
		selector.transform.localPosition = Vector3.zero;
		selector.transform.localScale = Vector3.one;

		int index = 0;
		foreach(Transform t in selector.transform)
		{
			if(t.name == "Town") {
				Town town = GameState.Instance.Towns[index ++];
				// A free or already unlocked town closes the selector and switches to it at once.
				// Otherwise the gold dialog opens when gold covers the cost, and the crystal
				// dialog opens when it does not. Buying only unlocks the town and refreshes the
				// selector, which stays open so the player can pick the town.
				t.GetComponent<Button>().onClick.AddListener(() => {
					if(!GameState.Instance.MuteEffect) { 
						AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
					} 
				       
				    double cost = town.GetUnlockTownGolds();
				    if(town.Unlocked == true || cost == 0f) {
				        Destroy(selector);
				        town.Unlocked = true;
					    SwitchToTown(town);
				    } else if(GameState.Instance.Golds >= cost) {
				        ShowCostGolds(cost, ()=>{
				            town.Unlocked = true;
				            selector.GetComponent<TownSelectorComp>().Refresh();
				        });
				    } else {
				        double ccost = town.GetUnlockTownCrystals();
				        ShowCostCrystals(ccost, ()=>{
				            town.Unlocked = true;
				            selector.GetComponent<TownSelectorComp>().Refresh();
				        });
				    }
				});
			}
		}
	}

	/// <summary>
	/// Buy subtracts the amount passed in and runs the callback; Cancel just closes the dialog. The
	/// selectors open this dialog only after checking Golds &gt;= cost.
	/// </summary>
	public void ShowCostGolds(double golds, OnButton callback) {
		GameObject dialog = Instantiate(transform.Find("GoldPanel").gameObject, transform);
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.localScale = Vector3.one;

		dialog.transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Cost golds");
		dialog.transform.Find("Icon/Count").GetComponent<Text>().text = GameConfig.FormatNumber(golds);

        Transform button = dialog.transform.Find("Buy");
        button.GetComponent<Button>().onClick.AddListener(()=>{
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
           
		    GameState.Instance.Golds -= golds;
		    callback();
			Destroy(dialog);
        });
        
        button = dialog.transform.Find("Cancel");
        button.GetComponent<Button>().onClick.AddListener(()=>{
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
           
			Destroy(dialog);
        });
	}
	
	/// <summary>
	/// Unlike the gold dialog, this one checks the balance at click time. When crystals fall short,
	/// the shop opens and this dialog stays up.
	/// </summary>
	public void ShowCostCrystals(double crystals, OnButton callback) {
		GameObject dialog = Instantiate(transform.Find("CrystalPanel").gameObject, transform);
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.localScale = Vector3.one;

		dialog.transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Cost crystals");
		dialog.transform.Find("Icon/Count").GetComponent<Text>().text = GameConfig.FormatNumber(crystals);

        Transform button = dialog.transform.Find("Buy");
        button.GetComponent<Button>().onClick.AddListener(()=>{
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
           
            if(GameState.Instance.Crystals >= crystals) {
		        GameState.Instance.Crystals -= crystals;
		        callback();
				Destroy(dialog);
            } else {
                ShowIAP();
            }
        });
        
        button = dialog.transform.Find("Cancel");
        button.GetComponent<Button>().onClick.AddListener(()=>{
			if(!GameState.Instance.MuteEffect) { 
				AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
			} 
			Destroy(dialog);
        });
	}

	/// <summary>
	/// Refuses while the guide is running. Otherwise it rolls for an interstitial and opens a
	/// VideoPanel clone.
	/// </summary>
	void ShowVideo() { 
		if(InGuide)
		{
			ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not watch video now."));
			return;
		}
		
		ShowInterstitialAD();
		GameObject panel = Instantiate(transform.Find("VideoPanel").gameObject, transform);
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
	}

	public void ShowIAP() {
		if(InGuide)
		{
			ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not enter shop now."));
			return;
		}
		ShowInformation(LocalizationManager.instance.GetLocalizedValue("Buy in Shop"));
		GameObject panel = Instantiate(transform.Find("IAPPanel").gameObject, transform);
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
	}

	public void ShowInformation(string information) {
		transform.Find("InfoBar/Info").GetComponent<Text>().text = information;
	}

	/// <summary>
	/// Counts creatures across all buildings in unlocked towns; during the guide, the hero selector
	/// stays closed until at least one creature exists. After that it mirrors ShowSelectTown: only
	/// one selector at a time, children named Hero paired in order with GameState.Instance.Heroes,
	/// and the same gold-then-crystal purchase path.
	/// </summary>
	void ShowSelectHero() {
	    int count = 0;
		foreach(Town town in GameState.Instance.Towns)
		{
		    if(town.Unlocked) {
				foreach(Building building in town.Buildings)
				{
					count += building.Creatures.Count;
				}
		    }
		}
		if(count == 0 && InGuide)
		{
			ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not build a team now."));
			return;
		}
		
	    if(transform.Find("HeroSelector(Clone)") != null) {
	        return;
	    }

		ShowInterstitialAD();
		GameObject selector = Instantiate(transform.Find("HeroSelector").gameObject, transform);
		selector.transform.localPosition = Vector3.zero;
		selector.transform.localScale = Vector3.one;

		int index = 0;
		foreach(Transform t in selector.transform)
		{
			if(t.name == "Hero") {
				Hero hero = GameState.Instance.Heroes[index ++];
				t.GetComponent<Button>().onClick.AddListener(() => {
					if(!GameState.Instance.MuteEffect) { 
						AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
					} 
				
				    double cost = hero.GetUnlockHeroGolds();
				    if(hero.Unlocked == true || cost == 0f) {
				        Destroy(selector);
				        hero.Unlocked = true;
					    SwitchToHero(hero);
				    } else if(GameState.Instance.Golds >= cost) {
				        ShowCostGolds(cost, ()=>{
				            hero.Unlocked = true;
				            selector.GetComponent<HeroSelectorComp>().Refresh();
				        });
				    } else {
				        double ccost = hero.GetUnlockHeroCrystals();
				        ShowCostCrystals(ccost, ()=>{
				            hero.Unlocked = true;
				            selector.GetComponent<HeroSelectorComp>().Refresh();
				        });
				    }
				});
			}
		}
	}

	/// <summary>
	/// Matches the town logic but without music. CloseTeamBuilder runs on each hero object visited,
	/// up to and including the match, and each new hero object gets a HeroComp carrying the hero's
	/// index.
	/// </summary>
	void SwitchToHero(Hero hero) {
	    RelocateTowns();
	    RelocateHeroes();

		bool found = false;
		foreach(GameObject go in Heroes) {
		    HeroComp hc = go.GetComponent<HeroComp>();
		    hc.CloseTeamBuilder(); 
		    if(hc.HeroIndex == hero.HeroIndex) {
		        go.transform.localPosition = Vector3.zero;
		        found = true;
		        break;
		    }
		}
		if(found == false) {
    		GameObject heroTemplate = new GameObject("Hero", typeof(RectTransform));
    		GameObject heroObj = Instantiate(heroTemplate, this.transform);
    		Destroy(heroTemplate);
    		RectTransform rt = heroObj.GetComponent<RectTransform>();
    		rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
    		rt.offsetMin = Vector2.zero;
    		rt.offsetMax = Vector2.zero;
    		rt.anchoredPosition = Vector2.zero;
    		heroObj.transform.localPosition = Vector3.zero;
    		heroObj.transform.localScale = Vector3.one;
    		heroObj.AddComponent<HeroComp>().HeroIndex = hero.HeroIndex;
    		
    		Heroes.Add(heroObj);
		}
		
		ShowInformation(LocalizationManager.instance.GetLocalizedValue("Navigate to hero") + " [" 
		    + hero.GetName() + "].");
	}

	void ShowMenu() {
		if(InGuide)
		{
			ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not show Menu now."));
			return;
		}
		ShowInterstitialAD();
		GameObject panel = Instantiate(transform.Find("MenuPanel").gameObject, transform);
		panel.transform.localScale = Vector3.one;
		panel.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Stores the setting and mutes the looping music on every town object built so far.
	/// </summary>
	public void MuteMusic(bool mute)
	{
		GameState.Instance.MuteMusic = mute;

		foreach(GameObject go in Towns) {
		    go.GetComponent<AudioSource>().mute = mute;
		}
	}

	/// <summary>
	/// Only stored here; each click sound checks GameState.Instance.MuteEffect at the moment it
	/// plays.
	/// </summary>
	public void MuteEffect(bool mute)
	{
		GameState.Instance.MuteEffect = mute;
	}
	
	/// <summary>
	/// Scans buildings with Level &gt; 0 in unlocked towns, keeping a candidate only if both its
	/// position within its town and its HP are at least the best so far; ties go to the later
	/// building. Example: town A's slot 2 with HP 100 is kept; town B's slot 1 with HP 500 is
	/// rejected because 1 &lt; 2; A's slot 3 with HP 80 is rejected because 80 &lt; 100. Returns
	/// null when no building has a level.
	/// </summary>
	public Creatures FindBestCreatures()
	{
        double maxhp = 0;
        int maxIndex = -1;
        Creatures found = null;
        foreach(Town town in GameState.Instance.Towns) {
            if(town.Unlocked==false) {
                continue;
            }
            int index = 0;
            foreach(Building building in town.Buildings) {
                if(building.Level > 0) {
                    double hp = CreaturesConfig.GetHP(
                        town.TownIndex, building.Creatures.CreaturesIndex);
                    if(index >= maxIndex && hp >= maxhp) {
                        maxhp = hp;
                        maxIndex = index;
                        found = building.Creatures;
                    }
                }
                index += 1;
            }
        }
        return found;
    }
	
	/// <summary>
	/// When no building has a level, nothing opens. Otherwise the panel shows the chosen creature,
	/// and the +2 is added when Cancel closes it.
	/// </summary>
	public void OnCreaturesCallback()
	{
	    Creatures creatures = FindBestCreatures();
	    if(creatures != null) {
    		GameObject panel = Instantiate(transform.Find("CreaturesRewardsPanel").gameObject, transform);
    		panel.transform.localScale = Vector3.one;
    		panel.transform.localPosition = Vector3.zero;
    		panel.transform.Find("Title").GetComponent<Text>().text = 
    		    LocalizationManager.instance.GetLocalizedValue("Creatures Rewards");
            Image image = panel.transform.Find("Creatures").GetComponent<Image>();
            image.sprite = creatures.GetSprite();
            Text text = panel.transform.Find("Creatures/Name").GetComponent<Text>();
            text.text = creatures.GetName();
            Button button = panel.transform.Find("Cancel").GetComponent<Button>();
            button.onClick.AddListener(()=>{
                creatures.Count += 2;
    			Destroy(panel);
            });
	    }
	}
	
	/// <summary>
	/// Every unlocked hero gains 1000 experience and upgrades repeatedly while Experience is at
	/// least AllExperience, so one large gain can cross several levels. The loop ends only once
	/// Upgrade lowers Experience or raises AllExperience. Afterwards, every live hero object
	/// refreshes.
	/// </summary>
	public void OnHeroUpgradeCallback()
	{
        foreach(Hero hero in GameState.Instance.Heroes) {
            if(hero.Unlocked) {
                hero.Experience += 1000;
                while(hero.Experience >= hero.AllExperience) {
                    hero.Upgrade();
                }
            }
        }
        foreach(GameObject go in Heroes) {
            HeroComp hc = go.GetComponent<HeroComp>();
            hc.Refresh();
        }
	}

	/// <summary>
	/// Applies only to town objects already built this session, since a town gets its TownComp when
	/// first switched to.
	/// </summary>
	public void OnDoubleGoldsCallback()
	{
		if(!GameState.Instance.MuteEffect) { 
			AudioSource.PlayClipAtPoint(GameConfig.Pickup04Effect, Camera.main.transform.position);
		} 
       
	    foreach(GameObject go in Towns) {
	        TownComp town = go.GetComponent<TownComp>();
	        town.AddDoubleGoldProfit();
	    }
	}

	/// <summary>
	/// Applies only to hero objects already built, as with the town bonus above.
	/// </summary>
	public void OnDoubleSpellCallback()
	{
	    foreach(GameObject go in Heroes) {
	        HeroComp hero = go.GetComponent<HeroComp>();
	        hero.AddDoubleSpell();
	    }
	}

	public void OnAutoSpellCallback()
	{
	    foreach(GameObject go in Heroes) {
	        HeroComp hero = go.GetComponent<HeroComp>();
	        hero.AddAutoSpell();
	    }
	}
	
	void ShowNoVideo()
	{
		ShowDialog("No valid video");
	}
	
	/// <summary>
	/// Without a callback, the single-button DialogPanel is used; with one, DialogPanel2 adds an OK
	/// button that runs the callback and then closes. Both close on Cancel. The title goes through
	/// localisation, so callers pass the untranslated key.
	/// </summary>
	public void ShowDialog(string title, Callback callback = null)
	{
		GameObject dialog = null;
		if(callback == null) {
			dialog = Instantiate(transform.Find("DialogPanel").gameObject, transform);
		} else {
			dialog = Instantiate(transform.Find("DialogPanel2").gameObject, transform);
			Button button = dialog.transform.Find("OK").GetComponent<Button>();
			button.onClick.AddListener(()=>{
				callback();
				Destroy(dialog);
			});
		}
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		dialog.transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(title);
		
        Button cancelButton = dialog.transform.Find("Cancel").GetComponent<Button>();
        cancelButton.onClick.AddListener(()=>{
			Destroy(dialog);
        });
	}

	/// <summary>
	/// Drops the references to all town and hero objects and destroys every child whose name ends
	/// in (Clone). That covers what this class instantiates (towns, heroes, selectors, dialogs and
	/// panels) while keeping the scene templates. It then calls ShowSelectTown.
	/// </summary>
	public void Recreate()
	{
        Towns.Clear();
        Heroes.Clear();
		foreach(Transform child in transform)
		{
		    if(child.name.EndsWith("(Clone)"))
		    {
		        Destroy(child.gameObject);
		    }
		}
		
		ShowSelectTown();
	}
}
