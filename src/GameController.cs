using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.CrashLog;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameController : MonoBehaviour {
	
	public bool dontDestoryOnLoad;

	#region Game Control
	public static bool ALPHA;
	public static bool fingHacker;
	public static ObscuredBool ufo;
	
	public ItemAsset coinCurrency;
	public ItemAsset survivalCurrency;
	
	
	public PlayerController player;
	public SoundController sound;
	public HudController hud;
	public DropManager dropManager;
	public ItemAssetList itemList;
	public UnitsAssetList unitsList;
	public UndiscardableItemAssetList undiscardlist;
	public Map map;
	public NetworkManager networkManager;
	public GameObject playerPrefab;
	public LanguageController lang;
	public TakeScreenShot screenshot;
	public TimeController time;
	public TownController town;
	public ServerController server;
	public BackgroundController background;
	public GoodsController goods;
	public TrapsAssetList traps;
	public PPPP pppp;
	public FriendsController friends;
	public AdPromoController adPromo;
	public TutorialController tutorial;
	public SurvivalWeather suvivalWeather;
	public SocialController social;
	public TradeNode myTradeNode;
	public TradeController trade;
	#endregion
	#region Private_Variables_
	private GameState currentState;
	#endregion
	#region Player_Variables
	public Character hero;
	public int playerSlot;
	public string uid;
	public ObscuredBool AMAZON;
	public static bool newAcc;
	public ObscuredBool XIAOMI;
	public bool charInited;
	#endregion
	// Public Enums
	public enum GameState { Playing, Menu };
	// Public Static Variables
	private static GameController _instance = null;
	public static GameController instance{
		get{
			if (_instance == null) {
				_instance = FindObjectOfType<GameController>();
				if(_instance.dontDestoryOnLoad){
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
	
	public static bool UFO{
		get{
			return ufo;
		}
	}

	// Methods
	void Awake(){
		if (_instance == null) {
			Setup();
			_instance = this;
			if(dontDestoryOnLoad) DontDestroyOnLoad(this);
		} else if (this != _instance) {
			Destroy(gameObject);
		}
		 
	}
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			hud.ShowQuit();
		}
	}

	void Setup () {

		Application.targetFrameRate = 30;

		currentState = GameState.Menu;

		if(Application.platform == RuntimePlatform.OSXEditor){
			MyAnalytics.logging = false;
		}else{
			UnityEngine.Debug.logger.logEnabled = false;
		}
		
		//Init CrashReporting
		CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", Definitions.BuildVersion, String.Empty);
		
		GeneratePlayerID();
		
		if (ES2.Exists("cf.es")){
			CombineFucker();
			ES2.Delete("cf.es");
		}
		if (ES2.Exists("if.es")){
			InventoryFucker();
			ES2.Delete("if.es");
		}
		if(ES2.Exists(Definitions.m_CharacterSavePath + "&tag=confirmhack")){
			fingHacker = true;
		}
		if(ES2.Exists("p.es") ){
			ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=purchased");
		}
		if(PlayerPrefs.GetInt("FirstGame", 0)!= 0){
			ES2.Save(PlayerPrefs.GetInt("FirstGame"), Definitions.m_CharacterSavePath + "&tag=firstgame");
		}
        if (!ES2.Exists(Definitions.m_CharacterSavePath + "&tag=did"))
        {
            ES2.Save(SystemInfo.deviceUniqueIdentifier, Definitions.m_CharacterSavePath + "&tag=did");
        }

		if(fingHacker) StartCoroutine(YouFuckingIdiot());
		
		if((!AMAZON && GetSignatureHash() != -320161230) || ES2.Exists(Definitions.m_CharacterSavePath + "&tag=ufo")){
			ufo = true;
			ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=ufo");
		}
	}
		
	void Start(){
		MyAnalytics.LogSuccess(Application.bundleIdentifier);
		if(itemList.Item(-199992).gemPrice == 0){
			ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=fuknut");
		}

		CheckYouMFER();
        SaveTest();
	}
	
	private void GeneratePlayerID(){
		if(!ES2.Exists(Definitions.m_CharacterSavePath + "&tag=_userid")){
			newAcc = true;
            DateTime currentTime = DateTime.Now;

            int year_shortened = currentTime.Year - 2000;
            uid = year_shortened.ToString();
            uid += currentTime.Month.ToString();
            uid += currentTime.Day.ToString();
            uid += currentTime.Hour.ToString();
            uid += currentTime.Minute.ToString();
            uid += UnityEngine.Random.Range(1, 1000);
            uid += "_" + UnityEngine.Random.Range(0, 1000);
            uid += currentTime.Second.ToString();

            ES2.Save(uid, Definitions.m_CharacterSavePath + "&tag=_userid");
            ES2.Save(uid, Definitions.m_CharacterSavePath + "&tag=_oid");

            ES2.Save((int)Helpers.GetTimeStamp(), Definitions.m_CharacterSavePath + "&tag=firstgame");
		}else{
			newAcc = false;
			uid = ES2.Load<string>(Definitions.m_CharacterSavePath + "&tag=_userid");
		}
	}
	
	public double HowOldAreYou(){
		int startTime = ES2.Load<int>(Definitions.m_CharacterSavePath + "&tag=firstgame");
		return (Helpers.GetTimeStamp() - startTime)/86400D;
	}

	public bool Playing {
		get {
		 	return currentState == GameState.Playing;		
		}	
	}

	public void Quit () {
        if (player != null)
        {
            DoSave(false);
        }
        RequireSync(true);
		Application.Quit();
	}

	public void RequireSync(bool req){
		if(req){
			ES2.Save(true, "sy.es");
		}else{
			ES2.Delete("sy.es");
		}
	}
	
	public bool NeedSync{
		get{
			return ES2.Exists("sy.es");
		}
	}

	public void Menu () {
		currentState = GameState.Menu;
	}
	
	void CheckYouMFER(){
		
		if(Definitions.FakeFuck()){
			goods.ManWTF();
		}
		
		if(HowOldAreYou() < 5 && (int.Parse(hud.uiGems.inGameGemCount.text) > 5000 || goods.Gems > 4000)){
			ufo = true;
		}
		if(!fingHacker && HowOldAreYou() > 2 && !goods.Purchased()){
			if((int.Parse(hud.uiGems.inGameGemCount.text) > 5000 || goods.Gems > 4000)){
				MyAnalytics.LogWTF(instance.uid, "CheckYouMFER");
				goods.ManWTF();
			}
		}
		if(uid == "000000000000_00000"){
			FreeWilly();
		}
	}

	void OnApplicationQuit(){
		if(!PhotonNetwork.offlineMode){
			networkManager.Disconnect();
		}
	}
	
	public void Restart(){
		SceneManager.LoadScene(0);
	}

	public void Reset(){
		Menu();
		if(player != null){
			player.UnsummonPet(0, true);
			Destroy(player.gameObject);
		}
		
		AdManager.instance.Reset();
		hud.deathCountDown.EndCountDown();
		
		hud.ShowDisconnectButton(false);
		
		map.Reset();
		time.Reset();
		background.Reset();
		
		hud.status.Reset();
		hud.playerIndicator.Reset();
		town.Reset();
		
		hud.friendRequest.Clear();
		
		hud.playerList.Hide();
		
		NetworkManager.resumeWipe = false;
		
		trade.Clear();
		
	}
	
	public void LoadLastSave(){
		player.ReloadEquipmentFromSave();
	}

	public void Save(){
		DoSave (true);
	}

	public void SaveNoSync(){
		DoSave(false);
	}

	void DoSave(bool cloud = true){
		if(player != null){
			hud.inventory.Save();
			if(cloud){
				social.SaveToCloud();
			}
		}
	}
	
	public void Rate(){
		sound.PlayClick();
		MyAnalytics.LogClick("Rate", "Click");
		if(Application.platform == RuntimePlatform.Android){
			#if UNITY_ANDROID
				if(AMAZON){
					Application.OpenURL("amzn://apps/android?p=" + Application.bundleIdentifier);
				}else if(XIAOMI){
					
				}else{
					Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
				}
				
			#endif
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			Application.OpenURL("https://itunes.apple.com/app/pixel-survival-game-2/idYOUR_APP_ID?ls=1&mt=8");
		}else{
			Application.OpenURL("ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID");
		}
	}
	
	public void UpdateNow(){
		sound.PlayClick();
		MyAnalytics.LogClick("UpdateVersionCheck", "Click");
		if(Application.platform == RuntimePlatform.Android){
			#if UNITY_ANDROID
				if(AMAZON){
					Application.OpenURL("amzn://apps/android?p=" + Application.bundleIdentifier);
				}else if(XIAOMI){
					
				}else{
					Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
				}
				
			#endif
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			Application.OpenURL("https://itunes.apple.com/app/pixel-survival-game-2/idYOUR_APP_ID?ls=1&mt=8");
		}else{
			Application.OpenURL("ms-windows-store://pdp/?ProductId=YOUR_PRODUCT_ID");
		}
	}

	public void SaveZone(int zoneid){
		ES2.Save(zoneid, "cload_" + playerSlot);
	}

	public void DeleteZoneSave(){
		ES2.Delete("cload_" + playerSlot);
	}

	public int CheckSavedZone(){

		if(ES2.Exists("cload_" + playerSlot)){
			int id = ES2.Load<int>("cload_" + playerSlot);
			return id;
		}else{
			return -1;
		}
	}

	void InitTheZone(){
		if(PhotonNetwork.offlineMode){
			int zone = CheckSavedZone();
			if(zone != -1){
				map.Zone(zone).Init();
			}else{
				town.Init();
			}
		}else{
			town.Init();
		}
	}

	void LogTheGame(){
		if(PhotonNetwork.offlineMode){
			if(Hacker()){
			MyAnalytics.LogClick("hacker_offline", "Game");
			}else{
				MyAnalytics.LogClick("offline", "Game");
			}
		}else{
			if(Hacker()){
			MyAnalytics.LogClick("hacker_online", "Game");
			}else{
				MyAnalytics.LogClick("online", "Game");
			}
		}
	}
	
	void InitThePlayer(){
        charInited = true;
        GameObject netCharObj = null;
		//Check if game is offline and player has a party member load them
		if(PhotonNetwork.offlineMode){
			try{
				netCharObj = Instantiate(playerPrefab, town.entry.position, Quaternion.identity) as GameObject;
			}catch(MissingReferenceException){
                charInited = false;
				throw new MissingReferenceException("Player failed to init");
			}
			
			if(netCharObj == null){
                charInited = false;
                throw new MissingReferenceException("single player null " + playerPrefab);
			}
		}else{
			netCharObj = PhotonNetwork.Instantiate("Player", town.entry.position, Quaternion.identity, 0);
			if(netCharObj == null){
                charInited = false;
                throw new MissingReferenceException("multi player null");
			}
		}
		if(hero == null){
            charInited = false;
			throw new MissingReferenceException("hero null");
		}
		
		player = netCharObj.GetComponent<PlayerController>();
		
		//Initialize the player and initial position
		player.InitCharacter(hud.characterCreate.RaceAssetAtIndex(hero.race));
	}
	
	public void StartGame() {
		//Load the Town Scene
		if(!Playing){
		
			InitTheZone();

			//Set the game state to playuing
			currentState = GameState.Playing;
			
			//Set up hud
			hud.StartGame();
			
			//Initialize the player
			InitThePlayer();
			
			LogTheGame();

            sound.PlaySfx(Sfx.bossEnd);
            newAcc = false;
		}
	}

	public bool FukNut {
		get {
			return ES2.Exists (Definitions.m_CharacterSavePath + "&tag=fuknut");
		}
	}

	//Commit Suicide
	public void Suicide () {
		sound.PlayClick();
		if(map.myCurrentZone != -1){
			
			hud.yesNoPrompt.ShowPrompt(GameController.instance.lang.Translate("Suicide?"), player.Suicide, GameController.instance.lang.Translate("Yes"), null, GameController.instance.lang.Translate("No"));
		}
	}
	
	public void FreeWilly(){
		fingHacker = false;
		ES2.Delete(Definitions.m_CharacterSavePath + "&tag=confirmhack");
		ES2.Delete(Definitions.m_CharacterSavePath + "&tag=fuknut");
	}

	public void InventoryFucker(){
		ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=invfk");
	}

	public void CombineFucker(){
		ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=comfk");
	}

	public bool IsCombineFucker(){
		return ES2.Exists(Definitions.m_CharacterSavePath + "&tag=comfk");
	}

	public bool IsInventoryFucker(){
		return ES2.Exists(Definitions.m_CharacterSavePath + "&tag=invfk");
	}

	public void Hack(){
		ES2.Save(true, "h.es");
		ES2.Save(true, Definitions.m_CharacterSavePath + "&tag=hakfk");
		MyAnalytics.LogWTF(instance.uid, "ScoreHacker");
	}

	public void BackToTown(){
		
		Save();
		player.TeleportToTown();
	}
	
	public void PotentialPurchaseHack(){
		ES2.Save(true, "pp.es");
	}

	public bool Hacker(){
		if(fingHacker || PotentialHack() ||  ES2.Exists(Definitions.m_CharacterSavePath + "&tag=hacker")){
			return true;
		}
		return false;
	}
	
	public bool PotentialHack(){
		bool h = ES2.Exists("h.es");
		bool p = ES2.Exists("p.es");
		if(p){
			return false;
		}else if(h){
			return true;
		}else{
			return false;
		}
	}

    public void SaveTest()
    {
        if (PlayerPrefs.GetInt("dds", 1) == 1)
        {
            StartCoroutine(ES2SaveToPHP());
        }
    }

	IEnumerator ES2SaveToPHP(){
		
		string myURL = "https://saves.example/app/PSG2S.php";
		
		ES2Web web = new ES2Web(myURL);
		
		web.settings.encrypt                  = true;
		web.settings.webPassword              = "YOUR_WEB_PASSWORD";
		
		web.settings.webUsername			= "YOUR_WEB_USERNAME";
		web.settings.webFilename = instance.uid;
		
		web.settings.tag                      = instance.uid; 	
		
		byte[] data;
		
		data = ES2.LoadRaw(Definitions.m_CharacterSavePath);
		
		yield return StartCoroutine(web.UploadRaw(data));
	}
	
	IEnumerator YouFuckingIdiot(){
		
		int interval = 900;
		while(true){
			yield return new WaitForSeconds(interval);
            if (!PhotonNetwork.offlineMode)
            {
                SaveNoSync();
                networkManager.Disconnect();
            }
            AdManager.instance.ShowAdWithCallback(null);
			interval = UnityEngine.Random.Range(180, 900);
        }
	}
	
	public static int GetSignatureHash()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		try {
		using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity")) {
				using (AndroidJavaObject pm = ca.Call<AndroidJavaObject>("getPackageManager")) {
					string pkgName = ca.Call<string>("getPackageName");
					int flgGSig = pm.GetStatic<int>("GET_SIGNATURES");
					using (AndroidJavaObject pkgInfo = pm.Call<AndroidJavaObject>("getPackageInfo", pkgName, flgGSig)) {
						AndroidJavaObject[] sigs = pkgInfo.Get<AndroidJavaObject[]>("signatures");
						if (sigs != null && sigs.Length > 0) {
							int hashCode = sigs[0].Call<int>("hashCode");
							return hashCode;
						}
					}
				}
			}
		}
		return 0;
		} catch(Exception) {
			return 0;
		}
		#else
		//No Sig from other platforms, just return 0
		return 0;
		#endif
	}
	
	
}
