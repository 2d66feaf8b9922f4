/*
 * Draws the main menu and a settings window with immediate-mode GUI, scaled from a 1024x768
 * layout. Music and sound toggles are stored in `PlayerPrefs` and applied to two audio sources.
 * `Start` subscribes to the sign-in and billing events, and `OnDestroy` removes the same handlers.
 * A remove-ads press made while signed out is kept in `purchaseid` until sign-in succeeds. It then
 * passes through billing init and the inventory query before the purchase is made. Buttons only
 * set `playClick`, and `Update` plays a random click sound.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	float sizeX;
	float sizeY;

	public Texture2D newBackgroundTex;
	public Texture2D newLogoTex;
	public GUIStyle getAllcarsStyle;
	public GUIStyle getBetterCarStyle;
	public GUIStyle playStyle;
	public GUIStyle facebookStyle;
	public GUIStyle moreGamesStyle;
	public GUIStyle settingsStyle;
	public GUIStyle gamecenterStyle;

	//Variables for settings menu
	public Texture2D settingsBackgroundTex;
	public Texture2D musicOnTex;
	public Texture2D musicOffTex;
	public Texture2D soundOnTex;
	public Texture2D soundOffTex;
	public GUIStyle settingsTitleStyle;
	public GUIStyle removeAdsStyle;
	public GUIStyle windowStyle;
	public GUIStyle musicTextStyle;
	public GUIStyle musicStatusStyle;
	public GUIStyle soundTextStyle;
	public GUIStyle soundStatusStyle;
	public GUIStyle getANewCarStyle;
	public GUIStyle unlockAllWorldsStyle;
	public GUIStyle restoreStyle;
	public GUIStyle backStyle;
	Rect settingsRect;
	
	bool settingsScreenOn;
	bool musicActive;
	bool soundActive;
	bool playClick;
	bool mustShowLeaderboards;

	/// <summary>
	/// Holds 0 when no purchase is waiting, and 2000 when a remove-ads purchase must run after
	/// sign-in and the inventory query.
	/// </summary>
	int purchaseid;

	public AudioSource clickSource;
	public AudioSource menuBackgroundSource;
	public AudioClip menuBackgroundClip;
	public AudioClip[] clickClip;

	void Start () {

		mustShowLeaderboards = false;

		purchaseid = 0;

		PlayGameServices.enableDebugLog(true);

		GPGManager.authenticationSucceededEvent += authenticationSucceeded;
		GPGManager.authenticationFailedEvent += authenticationFailed;
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucced;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailed;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSuccededMain;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedMain;

		playClick = false;
		// Scale factors relative to 1024x768. At a width of 2048, `sizeX` is 2, so a 280-wide
		// button becomes 560 pixels.
		sizeX = Screen.width/1024f;
		sizeY = Screen.height/768f;
		settingsScreenOn = false; 

		if(PlayerPrefs.GetInt("musicStatus",1) == 1 ){
			musicActive = true;
		}
		else{
			musicActive = false;
		}

		if(PlayerPrefs.GetInt ("soundStatus",1) == 1){
			soundActive = true;
			clickSource.volume = 1;
			clickSource.mute = false;
		}
		else{
			// Sound-off keeps the volume at 1 and relies on `mute` alone, so turning sound back on
			// only has to unmute.
			clickSource.volume = 1;			//Mute clickSource
			clickSource.mute = true;     
			soundActive = false;
		}
		//Set background music
		menuBackgroundSource.volume = 0.4f;
		menuBackgroundSource.loop = true;
		menuBackgroundSource.clip = menuBackgroundClip;
		// The music plays even when muted, so toggling it on in settings resumes it without
		// restarting playback.
		menuBackgroundSource.Play();
		if(PlayerPrefs.GetInt("musicStatus",1) == 0){
			menuBackgroundSource.mute = true;
		}
		if(musicActive){
			musicStatusStyle.normal.background = musicOnTex;
		}
		else{
			musicStatusStyle.normal.background = musicOffTex;
		}
		if(soundActive){
			soundStatusStyle.normal.background = soundOnTex;
		}
		else{
			soundStatusStyle.normal.background = soundOffTex;
		}

		// Centres a 700x600 reference window. At scale 1 on 1024x768 its origin is (162, 84).
		settingsRect = new Rect((Screen.width/2)-350*sizeX,(Screen.height/2)-300*sizeY,700*sizeX , 600*sizeY );

		// Prepares the list shown by the more-games button.
		ChartboostAndroid.cacheMoreApps();

		if(defines.adsOrder%2 == 0){
			// Shows an interstitial only if one is already cached, then requests a new one so a
			// later menu visit has one ready.
			if(ChartboostAndroid.hasCachedInterstitial(null)){
				ChartboostAndroid.showInterstitial(null);
				ChartboostAndroid.cacheInterstitial(null);
			} 
		}
		else{
			if(ChartboostAndroid.hasCachedInterstitial(null)){
				ChartboostAndroid.showInterstitial(null);
				ChartboostAndroid.cacheInterstitial(null);
			}
		}
		// Counts menu openings for the parity check above.
		defines.adsOrder++;
	}

	void OnDestroy () {
		removeEvents ();
	}

	/// <summary>
	/// These must mirror the subscriptions in `Start` exactly. Otherwise the static events keep
	/// calling handlers on a destroyed menu.
	/// </summary>
	void removeEvents () { 
		GPGManager.authenticationSucceededEvent -= authenticationSucceeded;
		GPGManager.authenticationFailedEvent -= authenticationFailed;
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucced;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailed;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSuccededMain;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedMain;
	}

	/// <summary>
	/// Sign-in success starts billing, which leads to `billingSupportedEvent` and then the
	/// inventory query. It also opens leaderboards if the leaderboard button triggered this
	/// sign-in.
	/// </summary>
	void authenticationSucceeded(string result)
	{
		Debug.Log("Authentication succeded with result:" + result);
	
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");

		if(mustShowLeaderboards){
			mustShowLeaderboards = false;
			PlayGameServices.showLeaderboards();
		}    
	}

	void authenticationFailed(string result)
	{
		Debug.Log("Authentication failed with result:" + result);
		// Failure drops both deferred actions, so a later press starts over.
		mustShowLeaderboards = false;
		purchaseid = 0;
	}


	/// <summary>
	/// Queries ownership of every product the game sells; the result arrives in
	/// `queryInventorySucceededEvent` or `queryInventoryFailed`.
	/// </summary>
	void billingSupportedEvent()
	{
		string[] skus = new string[] {"streettemplerun_checkpoint","streettemplerun_117","streettemplerun_242","streettemplerun_32","streettemplerun_502","streettemplerun_57","streettemplerun_cars","streettemplerun_noads"};
		GoogleIAB.queryInventory(skus);
		Debug.Log("Query inventory success");
	}

	void queryInventorySucceededEvent(System.Collections.Generic.List<GooglePurchase> purchases, System.Collections.Generic.List<GoogleSkuInfo> skus)
	{
		Debug.Log("queryInventorySucceededEvent");
		// Restores owned items. Remove-ads sets `NoAds`, and the cars bundle sets a flag of 1 for
		// every name in `ShopChangeCars.carsName`. Other products are ignored here.
		foreach(GooglePurchase t in purchases){
			switch (  t.productId )
			{
			case "streettemplerun_noads":
				PlayerPrefs.SetInt("NoAds", 1);
				break;
			case "streettemplerun_cars":
				for(int i = 0; i < ShopChangeCars.carsName.Length; i++ ){
					PlayerPrefs.SetInt(ShopChangeCars.carsName[i], 1);
				}
				break;
			default:
				break;
			}
		} 

		if(purchaseid != 0 ){

			// `purchaseid` is reset before buying, so a later inventory result cannot start the
			// purchase a second time.
			if(purchaseid == 2000){
				purchaseid = 0;
				GoogleIAB.purchaseProduct("streettemplerun_noads");
			}
		}
	}

	void queryInventoryFailed(string error)
	{
		Debug.Log("Query inventory failed reason: " + error);
	}

	void purchaseFailedMain( string error )
	{
		Debug.Log("FAILED TO PURCHASE : " + error );
	}

	void purchasewaitingMain( string str1, string str2 )
	{
		Debug.Log("waiting: " + str1 + " ; " + str2 );
	}

	void purchaseSuccededMain( GooglePurchase purchase )
	{
		Debug.Log("We bought " + purchase.packageName + " with id " + purchase.productId ); 
	}

	/// <summary>
	/// This handler and `purchaseSuccededMain` both listen to `purchaseSucceededEvent`. Only this
	/// one records the remove-ads entitlement.
	/// </summary>
	private void PurchaseSucced(GooglePurchase pTemp)
	{
		switch (  pTemp.productId )
		{
		case "streettemplerun_noads":
			PlayerPrefs.SetInt("NoAds", 1);
			break;
		}
	}

	private void ProcessAuthentication(bool success) 
	{
		if (success) 
		{
			print ("Authentication successful");
		}
		else
		{
			print ("Authentication error");
		}
	}


	void Update () {

		if(playClick){
			// `Random.Range` with integers excludes the upper bound, so the index stays within 0
			// to `Length`-1.
			clickSource.clip = clickClip[Random.Range(0, clickClip.Length)];
			clickSource.Play();
			playClick = false;
		}
	}
	
	void DrawMainMenu () {

		if(GUI.Button( new Rect(10*sizeX,200*sizeY, 280*sizeX , 120*sizeY ), string.Empty, getAllcarsStyle ) ){
			defines.showGetThemAll = true;
			Application.LoadLevel("Shop_Cars");
			playClick = true;
		}
		if(GUI.Button( new Rect(10*sizeX,Screen.height - 130*sizeY, 280*sizeX , 120*sizeY ), string.Empty, facebookStyle  )){
			playClick = true;
			Application.OpenURL("https://www.facebook.com/pages/Sample-Page/0000000000000000");
		}
		if(GUI.Button( new Rect(300*sizeX,Screen.height - 130*sizeY, 240*sizeX , 120*sizeY ), string.Empty, moreGamesStyle  )){
			ChartboostAndroid.showMoreApps();
			playClick = true;

		}
		if(GUI.Button( new Rect(540*sizeX,Screen.height - 130*sizeY, 240*sizeX , 120*sizeY ), string.Empty, settingsStyle  )){
			playClick = true;   
			settingsScreenOn = true;
		}
		if(GUI.Button( new Rect(780*sizeX,Screen.height - 130*sizeY, 240*sizeX , 120*sizeY ), string.Empty, gamecenterStyle  )){
			playClick = true;
			
			// When signed out, it starts sign-in and defers the leaderboard display to
			// `authenticationSucceeded`.
			if(PlayGameServices.isSignedIn()){
				PlayGameServices.showLeaderboards();
			}
			else{
				
				PlayGameServices.authenticate();
				mustShowLeaderboards = true;
			}
		}
		if(GUI.Button( new Rect(Screen.width/2-200*sizeX,Screen.height/2+100*sizeY,400*sizeX,150*sizeY), string.Empty, playStyle )){
			playClick = true;
			Application.LoadLevel("Shop_Cars");
		}
	}

	/// <summary>
	/// Coordinates are relative to the window, so positions are offsets from
	/// `settingsRect.width/2`, its horizontal centre.
	/// </summary>
	void DrawSettignsScreen (int windowID){
		
		GUI.Label(new Rect(settingsRect.width/2-100*sizeX, 50*sizeY, 250*sizeX, 90*sizeY),string.Empty, settingsTitleStyle);

		GUI.Label(new Rect(settingsRect.width/2-260*sizeX, 150*sizeY, 150*sizeX, 70*sizeY),string.Empty, musicTextStyle);
		if(GUI.Button(new Rect(settingsRect.width/2-100*sizeX, 150*sizeY, 70*sizeX, 70*sizeY),string.Empty, musicStatusStyle  )){
			playClick = true;

			// Each toggle updates the audio source, the button texture and the stored preference
			// together, keeping all three consistent across restarts.
			musicActive = !musicActive;
			if(musicActive){
				menuBackgroundSource.mute=false;
				musicStatusStyle.normal.background = musicOnTex;
				PlayerPrefs.SetInt("musicStatus", 1);
			}
			else{
				
				musicStatusStyle.normal.background = musicOffTex;
				PlayerPrefs.SetInt("musicStatus", 0);
				menuBackgroundSource.mute = true;
			}
			
		}
		
		GUI.Label(new Rect(settingsRect.width/2+30*sizeX, 150*sizeY, 150*sizeX, 70*sizeY),string.Empty, soundTextStyle);
		if(GUI.Button(new Rect(settingsRect.width/2+190*sizeX, 150*sizeY, 70*sizeX, 70*sizeY),string.Empty, soundStatusStyle  )){
			playClick = true;   
			soundActive = !soundActive;
			if(soundActive){
				soundStatusStyle.normal.background = soundOnTex;
				PlayerPrefs.SetInt("soundStatus", 1);
				clickSource.mute = false;
			}
			else{
				soundStatusStyle.normal.background = soundOffTex;
				PlayerPrefs.SetInt("soundStatus", 0);
				clickSource.mute = true;  
			}
		}

		if(GUI.Button(new Rect(settingsRect.width/2-310*sizeX ,230*sizeY ,300*sizeX,100*sizeY),string.Empty, getANewCarStyle)){
			playClick = true;
			Application.LoadLevel("Shop_Cars");
		}
		if(GUI.Button(new Rect(settingsRect.width/2+10*sizeX ,230*sizeY ,300*sizeX,100*sizeY),string.Empty, getAllcarsStyle)){
			playClick = true;
			defines.showGetThemAll = true;
			Application.LoadLevel("Shop_Cars");
		}

		if(GUI.Button(new Rect(settingsRect.width/2-100*sizeX ,340*sizeY ,200*sizeX,100*sizeY),string.Empty,removeAdsStyle)){
			playClick = true;   

			if(PlayGameServices.isSignedIn()){

				// The purchase is skipped while a deferred one is pending, so it is not requested
				// twice.
				if(purchaseid == 0){
					GoogleIAB.purchaseProduct("streettemplerun_noads");
				}
			}
			else{
				if(purchaseid == 0 ){
					// Marks the purchase to run after sign-in, through `authenticationSucceeded`,
					// `billingSupportedEvent` and then `queryInventorySucceededEvent`.
					purchaseid = 2000;
				}
				PlayGameServices.authenticate();
			}
		}

		if(GUI.Button(new Rect(settingsRect.width/2-220*sizeX ,450*sizeY ,200*sizeX,100*sizeY),string.Empty, backStyle)){
			playClick = true;   
			settingsScreenOn = false;
		}
		if(GUI.Button(new Rect(settingsRect.width/2+20*sizeX ,450*sizeY ,200*sizeX,100*sizeY),string.Empty, restoreStyle)){
			playClick = true;   
		}
	}

	void OnGUI () {
	
		// Background and logo are drawn on every GUI pass under either screen.
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),newBackgroundTex);
		GUI.DrawTexture(new Rect(20*sizeX,10*sizeY,360*sizeX,180*sizeY),newLogoTex);

		if(!settingsScreenOn){
			DrawMainMenu () ;
		}
		if(settingsScreenOn){			
			// The rect returned by `GUI.Window` is stored back into `settingsRect`.
			settingsRect = GUI.Window(0,settingsRect,DrawSettignsScreen,string.Empty,windowStyle);
		}
	}

}
