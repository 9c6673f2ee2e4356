/*
 * Gathers app and device settings when the instance is constructed. SetLoad fills the identity
 * fields from platform utilities and Unity system info, then records or restores the install date
 * in PlayerPrefs. It then applies the GameSetup script's version, package name and service type,
 * and last restores any stored crypto key. CheckDataVersion and DeleteAll_SaveData wipe
 * PlayerPrefs when the stored clear marker differs from the expected one, and keep a few selected
 * keys across the wipe. When device info is not kept, the wipe also reloads settings, regenerates
 * account data and asks for a retry login.
 */
using UnityEngine;
using Newtonsoft.Json;			//pkg > newtonsoft.json
using Newtonsoft.Json.Linq;
using HFramework;

namespace VGameData
{
	public class VGameSetting : Singleton<VGameSetting>
	{
		/// <summary>
		/// PlayerPrefs key for the saved crypto key. LoadCryptoKey reads it and SetChangeCryptoKey
		/// writes it.
		/// </summary>
		public	const string	SaveKey_Crypto		= "VCryptoKey";

		/// <summary>
		/// Because SetLoad runs here, every property is filled as soon as the instance is
		/// constructed.
		/// </summary>
		public VGameSetting()
		{
			SetLoad ();
		}


		public string AppName {get;private set;}
		public string AppVersion {get;private set;}
		public string PackageName {get;private set;}
		public System.DateTime InstallDate {get;private set;}
		public int MobileType {get;private set;}
		public string PlatformType {get;private set;}
		public string CountryCode {get;private set;}
		public string LanguageCode {get;private set;}
		public string DeviceName {get;private set;}
		public string DeviceOS {get;private set;}
		public string DeviceModel {get;private set;}
		public int ScreenX {get;private set;}
		public int ScreenY {get;private set;}

		public void SetLoad()
		{
			AppName					= "ManOrVampire";
			// Version and package name start from the VNetSetup values. Load_SetupScript, later in
			// SetLoad, replaces them whenever the script supplies non-empty values.
			AppVersion				= VNetSetup.MinVersion;
			PackageName				= VNetSetup.PackageName;
			InstallDate				= System.DateTime.MinValue;

			string deviceID = GetDeviceID();
			Debug.Log ("----- deviceID : " + deviceID);
			MobileType				= PlatformUtil.MobileType;
			Debug.Log ("-- MobileType : " + MobileType);
			PlatformType			= PlatformUtil.PlatformType;
			Debug.Log ("-- PlatformType : " + PlatformType);
			CountryCode				= GameManager.Instance.GetCountryCode();
			Debug.Log ("-- CountryCode : " + CountryCode);
			LanguageCode			= "KR";
			Debug.Log ("-- LanguageCode : " + LanguageCode);
			DeviceName				= Application.platform.ToNotNullString();
			Debug.Log ("-- DeviceName : " + DeviceName);
			DeviceOS				= SystemInfo.operatingSystem;
			Debug.Log ("-- DeviceOS : " + DeviceOS);
			DeviceModel				= SystemInfo.deviceModel;
			Debug.Log ("-- DeviceModel : " + DeviceModel);
			ScreenX					= Screen.width;
			ScreenY					= Screen.height;

			// The int stored under the AppName key works as a first-run flag. A value of 0 means
			// it is absent, so the current time is saved as the install date. Later launches parse
			// that saved string back.
			if( PlayerPrefs.GetInt(AppName)==0 )
			{
				PlayerPrefs.SetInt(AppName, 1);
				PlayerPrefs.SetString("AppName", AppName);
				InstallDate			= System.DateTime.Now;
				PlayerPrefs.SetString("InstallDate", InstallDate.ToString());
			}else
			{
				InstallDate			= PlayerPrefs.GetString("InstallDate").ToDateTime();
			}

			// Runs after the device fields are set, so the script's version and package name
			// override the VNetSetup defaults above.
			Load_SetupScript("GameSetup");

			//crypto key
			LoadCryptoKey();
		}
		private void LoadCryptoKey()
		{
			// Only a non-empty saved key is applied. Going through SetChangeCryptoKey also skips a
			// key that already equals the active one.
			if(PlayerPrefs.HasKey(SaveKey_Crypto) )
			{
				string cryptoKey            = PlayerPrefs.GetString(SaveKey_Crypto);
				if(!string.IsNullOrEmpty(cryptoKey))
					{ SetChangeCryptoKey(cryptoKey); }
			}
		}
		/// <summary>
		/// Returns false for a null or empty key, or for one that compares equal to Crypto's
		/// current key. Otherwise it saves and applies the key and returns true, so true means the
		/// key actually changed.
		/// </summary>
		public bool SetChangeCryptoKey(string _key)
		{
			if(string.IsNullOrEmpty (_key))
				{ return false; }

			if(Crypto.GetCryptoKey().CompareTo(_key)==0)
				{ return false; }

			// The key is persisted before it is applied, so LoadCryptoKey restores it on the next
			// launch.
			PlayerPrefs.SetString(SaveKey_Crypto, _key);
			Crypto.SetCryptoKey (_key);
			return true;
		}
		public bool Load_SetupScript(string _fileName)
		{
			// The name is prefixed with "Script/", so "GameSetup" loads the resource
			// "Script/GameSetup".
			string	fileBuf = GameManager.Instance.GetResourceText ("Script/" + _fileName);

			var script						= JObject.Parse(fileBuf);
			if(script==null)
			{
				Debug.LogError("Load_SetupScript Error!! fileName="+_fileName);
				return false;
			}

			// Each of Version, PackageName and ServiceTypeName is applied only when non-empty. An
			// empty value is logged and the previous value stays. The method still returns true in
			// that case.
			var myVersion					= script["Version"].ToString();
			var packageName					= script["PackageName"].ToString();
			var serviceTypeName				= script["ServiceTypeName"].ToString();
			if(!string.IsNullOrEmpty(myVersion))
				{ SetVersion(myVersion); }
			else{ Debug.LogError("Load_SetupScript Error!! myVersion="+myVersion);}
			if(!string.IsNullOrEmpty(packageName))
				{SetPackageName(packageName); }
			else{ Debug.LogError("Load_SetupScript Error!! packageName="+packageName);}
			if(!string.IsNullOrEmpty(serviceTypeName))
				{VNetManager.Instance.SetVersionType(serviceTypeName); }
			else{ Debug.LogError("Load_SetupScript Error!! serviceTypeName="+serviceTypeName);}

			return true;
		}


		public string GetDeviceID()
		{
			return PlatformUtil.DeviceUniqueId;
		}
		public string GetPackageName()
		{
			return PackageName;
		}
		public void SetPackageName(string _name)
		{
			PackageName = _name;
		}
		public string GetVersion()
		{
			return AppVersion;
		}
		public void SetVersion(string _version)
		{
			AppVersion = _version;
		}
		public void SetCountryCode(string _code)
		{
			CountryCode = _code;
		}
		public void SetLanguageCode(string _code)
		{
			LanguageCode = _code;
		}

		//////////////////////////////////////////////////////////////////////////
		/*============================================================
		 * Data Check
		 ============================================================*/
		public void	CheckDataVersion()
		{
			// GetString returns an empty string when the key is missing, so a first run also
			// mismatches. A mismatch wipes everything but keeps the device id and language.
			string playerPrefsClearVer		= PlayerPrefs.GetString("PlayerPrefsDeleteAll");
			if( playerPrefsClearVer != "171215f")
			{
				DeleteAll_SaveData(true);
			}

 
			string appVer					= VGPrefs.Get("AppVersion", VGConfig.AppVersion, false);
			// Stores the current config version whenever the saved one differs.
			if(appVer.CompareTo(VGConfig.AppVersion)!=0)
			{
				VGPrefs.Set("AppVersion", VGConfig.AppVersion);
			}
		}

		/// <summary>
		/// Device id, language, Signed and review are read before DeleteAll because the wipe erases
		/// them. Signed and review are always written back. Device id and language come back only
		/// when _isKeepDeviceInfo is true and they were non-empty.
		/// </summary>
		public void DeleteAll_SaveData(bool _isKeepDeviceInfo = false)
		{
			Debug.Log("PlayerPrefs.DeleteAll()");
			string device_uid               = PlayerPrefs.GetString("s_DeviceID");
			string language                 = PlayerPrefs.GetString("Language");
			int sign						= PlayerPrefs.GetInt("Signed", 0);
			int review						= PlayerPrefs.GetInt("review", 0);

			PlayerPrefs.DeleteAll();
			// The marker is written right after the wipe so that the next CheckDataVersion finds
			// it matching and does not wipe again.
			PlayerPrefs.SetString("PlayerPrefsDeleteAll", "171215f");

 			VGPrefs.Instance.ClearData ();

			VAccountManager.Instance.SaveData();	//clear //여기서는 reboot를 해야하기 때문에,
		
			if(_isKeepDeviceInfo)
			{
				if(!string.IsNullOrEmpty(device_uid))
	               	{ PlayerPrefs.SetString("s_DeviceID", device_uid); }
				if(!string.IsNullOrEmpty(language))
					{ PlayerPrefs.SetString("Language", language); }
			}else
			{
				// The AppName flag was erased, so SetLoad treats this as a first run and records a
				// fresh install date. Account data is then regenerated, and a retry login is
				// requested only if a login had already completed.
				SetLoad();
				//AccountData 초기화
				VAccountManager.Instance.GenerateData();

				//게임내 초기화 게임로그인을 시도해야한다.
				if(VNetManager.Instance.IsLoginComplete())
				{
					VNetManager.Instance.SetRetryLogin(true);
				}

			}
			// These run after both branches, so the two values survive every wipe.
			PlayerPrefs.SetInt("Signed", sign);
			PlayerPrefs.SetInt("review", review);
		}


		/// <summary>
		/// The network manager is activated before login is started.
		/// </summary>
		public void OnStartApp()
		{
			VNetManager.Instance.SetActive(true);
			VNetManager.Instance.SetStartLogin();
		}
	}



}
