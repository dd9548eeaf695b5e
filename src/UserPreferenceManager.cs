/*
 * Stores user data in PlayerPrefs in two ways. Session, profile, rating, product, order and SKU
 * lists each sit under their own key as JSON text, parsed on every read and written on every set.
 * The remaining settings live in one in-memory JSON object, _preferences, which Init loads or
 * creates with defaults and which is written back on pause, focus loss, quit and destroy. Init
 * must run before those settings are read, since they index _preferences directly.
 */
using SimpleJSON;
using UnityEngine;

public class UserPreferenceManager : MonoBehaviour, IManager
{
	private JSONNode _preferences;
	/// <summary>
	/// Kept only in memory and true for each new instance; it is not written to PlayerPrefs.
	/// </summary>
	private bool _isFirstLounch = true;

	public bool IsHaveSession
	{
		get
		{
			return PlayerPrefs.HasKey("session");
		}

	}

	public JSession Session
	{
		get
		{
			var result = new JSession();

			// With no stored session, a new, unparsed JSession is returned rather than null.
			if (!PlayerPrefs.HasKey("session"))
			{
				return result;
			}

			var jsString = PlayerPrefs.GetString("session");
		    result.Parse(jsString);
			return result;

		}
		set
		{
			PlayerPrefs.SetString("session", value.ToString());
		}
	}

	public UserProfile UserProfile
    {
		get
		{
			// Same pattern: an empty profile is returned when none is stored.
			var result = new UserProfile();

			if (!PlayerPrefs.HasKey("user profile"))
            {
				return result;
			}

			var jsString = PlayerPrefs.GetString("user profile");
			result = new UserProfile(jsString);
			    
			return result;
		}
		set
		{
			PlayerPrefs.SetString("user profile", value.ToString());
		}
    }

    public bool IsHaveUserRating
    {
        get { return PlayerPrefs.HasKey("user rating"); }
    }

	public UserRating UserRating
	{
		get
		{
			var result = new UserRating();

			if (!PlayerPrefs.HasKey("user rating"))
			{
				return result;
			}

			var jsString = PlayerPrefs.GetString("user rating");
			result = new UserRating(jsString);

			return result;
		}
		set
		{
			PlayerPrefs.SetString("user rating", value.ToString());
		}
	}

	public ProductListDTO ProductList
    {
	    get
	    {
			// Unlike the profile and rating, a missing product or order list returns null.
			ProductListDTO parsed = null;

			if (!PlayerPrefs.HasKey("product list"))
			{
				return parsed;
			}

			var jsString = PlayerPrefs.GetString("product list");
			parsed = new ProductListDTO(jsString);

			return parsed;
	    }
	    set
	    {
		    PlayerPrefs.SetString("product list", value.ToString());
	    }
    }

    public OrderListDTO OrderList
    {
	    get
	    {
		    OrderListDTO parsed = null;

		    if (!PlayerPrefs.HasKey("order list"))
		    {
			    return parsed;
		    }

		    var jsString = PlayerPrefs.GetString("order list");
		    parsed = new OrderListDTO(jsString);

		    return parsed;
	    }
	    set
	    {
		    PlayerPrefs.SetString("order list", value.ToString());
	    }
    }

    public bool IsSkusListExist
    {
        get { return PlayerPrefs.HasKey("skus_list"); }
    }

    /// <summary>
    /// The SKU list is stored as a JSON array of objects with product_id, price, priceCurrencyCode,
    /// description and title; a missing key gives an empty list.
    /// </summary>
    public System.Collections.Generic.List<SkusStorage.SkuInfo> SkusList
    {
        get
        {
            var skusList = new System.Collections.Generic.List<SkusStorage.SkuInfo>();

            if (PlayerPrefs.HasKey("skus_list"))
            {
                JSONNode data = JSONNode.Parse(PlayerPrefs.GetString("skus_list"));

                for (int i = 0; i < data.Count; ++i)
                {
                    var skuInfo = new SkusStorage.SkuInfo();
                    skuInfo.productId = data[i]["product_id"].Value;
                    skuInfo.price = data[i]["price"].Value;
                    skuInfo.priceCurrencyCode = data[i]["priceCurrencyCode"].Value;
                    skuInfo.description = data[i]["description"].Value;
                    skuInfo.title = data[i]["title"].Value;

                    skusList.Add(skuInfo);
                }
            }

            return skusList;
        }
        set
        {
            // Writing to successive indexes of an empty array appends one object per SKU.
            JSONNode nodeList = JSONNode.Parse("[]");

            int index = 0;

            foreach(var skuInfo in value)
            {
                nodeList[index]["product_id"] = skuInfo.productId;
                nodeList[index]["price"] = skuInfo.price;
                nodeList[index]["priceCurrencyCode"] = skuInfo.priceCurrencyCode;
                nodeList[index]["description"] = skuInfo.description;
                nodeList[index]["title"] = skuInfo.title;

                ++index;
            }

            PlayerPrefs.SetString("skus_list", nodeList.ToString());
        }
    }


    //===============================================

    public bool HasLegacy { get { return _preferences["has legacy"].AsBool; } set { _preferences["has legacy"] = value.ToString(); } }

	/// <summary>
	/// These accessors change _preferences in memory only, and values reach PlayerPrefs on the next
	/// Save. Setters store text, which the getters convert back with AsBool, AsFloat or AsInt.
	/// </summary>
	public string Email { get { return _preferences["email"].Value; } set { _preferences["email"] = value.ToString(); } }

	public string Password { get { return _preferences["password"].Value; } set { _preferences["password"] = value.ToString(); } }

	public string LegacyEmail { get { return _preferences["legacy"]["email"].Value; } set { _preferences["legacy"]["email"] = value.ToString(); } }

	public string LegacyPassword { get { return _preferences["legacy"]["password"].Value; } set { _preferences["legacy"]["password"] = value.ToString(); } }

	public bool IsFirstLounch { get { return _isFirstLounch; } set { _isFirstLounch = value; } }

	// Settings

	public bool MusicEnabled { get { return _preferences["music enabled"].AsBool; } set { _preferences["music enabled"] = value.ToString(); } }

    public bool SoundsEnabled { get { return _preferences["sounds enabled"].AsBool; } set { _preferences["sounds enabled"] = value.ToString(); } }

	public float MusicVolume { get { return _preferences["music volume"].AsFloat; } set { _preferences["music volume"] = value.ToString(); } }

    public float SoundVolume { get { return _preferences["sound volume"].AsFloat; } set { _preferences["sound volume"] = value.ToString(); } }

    public int QualityIndex { get { return _preferences["quality"].AsInt; } set { _preferences["quality"] = value.ToString(); } }

	// SESSION

    public string GameId { get { return _preferences["game id"].Value; } set { _preferences["game id"] = value; } }

    public string RoomId { get { return _preferences["room id"].Value; } set { _preferences["room id"] = value; } }

    public string CurrentTable { get { return _preferences["current table"].Value; } set { _preferences["current table"] = value; } }
    
	public string CurrentDeck { get { return _preferences["current deck"].Value; } set { _preferences["current deck"] = value; } }

	/// <summary>
	/// Both last-points values default to -100 when the preferences are first created.
	/// </summary>
	public float LastPoints1 { get { return _preferences["last points 1"].AsFloat; } set { _preferences["last points 1"] = value.ToString(); } }

	public float LastPoints2 { get { return _preferences["last points 2"].AsFloat; } set { _preferences["last points 2"] = value.ToString(); } }

    public void Init(ManagerArgs args)
	{
		// The args must be UserPreferenceManagerArgs. Deleting first makes Load rebuild the
		// defaults.
		var preferenceArgs = (UserPreferenceManagerArgs)args;

		if (preferenceArgs.DeletePreferences)
		{
			Delete();
		}

		Load(preferenceArgs.CurrentVersion);
	}

    /// <summary>
    /// Reads old "settings" data if present and wipes storage, then either creates defaults or
    /// loads saved preferences. Saved preferences with a missing or older version are wiped and
    /// rebuilt by one recursive call, which takes the defaults branch because the key is gone.
    /// </summary>
    private void Load(int currentVersion)
	{
		// Load data from legacy
		bool hasLegacy = false;
		string emailLegacy = null;
		string passwordLegacy = null;

		if(PlayerPrefs.HasKey("settings"))
		{
			var node = JSONNode.Parse(PlayerPrefs.GetString("settings"));

			emailLegacy = node["profile"]["email"].Value;
			passwordLegacy = node["profile"]["password"].Value;

			JDebug.Log(
				string.Format("Leagacy settings found emailLegacy {0}", emailLegacy));

			// The old email counts only when it is not the text "null".
			if (!emailLegacy.Equals("null"))
			{
				hasLegacy = true;
			}

			// Wipes every key, so the old settings are read only once; the email and password kept
			// in locals are written into the new defaults below.
			Delete();
		}

		// If preferences is empty, creating defaults
		if (!PlayerPrefs.HasKey("preferences"))
		{
			Debug.Log("UserPreferenceManager: preferences is empty");
			_preferences = new JSONClass();
			_preferences["game id"] = "null";
			_preferences["room id"] = "null";
			_preferences["game rules"] = "1";
			_preferences["game rules short"] = "false";
			_preferences["music enabled"] = "true";
			_preferences["sounds enabled"] = "true";
			_preferences["music volume"] = "0.35";
			_preferences["sound volume"] = "0.5";
			_preferences["quality"] = "2";
			_preferences["current table"] = string.Empty;
			_preferences["other"]["test item"] = "10";
			// The version is kept under "not sync" and compared with currentVersion on later
			// loads.
			_preferences["not sync"]["version"] = currentVersion.ToString();

			_preferences["has legacy"] = hasLegacy.ToString();
			_preferences["legacy"]["email"] = hasLegacy ? emailLegacy : string.Empty;
			_preferences["legacy"]["password"] = hasLegacy ? passwordLegacy : string.Empty;

			_preferences["last points 1"] = "-100.0";
			_preferences["last points 2"] = "-100.0";
			_preferences["email"] = string.Empty;
			_preferences["password"] = string.Empty;

			// Defaults are saved at once, so the key exists on the next start.
			Save();
		}
		// Load saved preferences
		else
		{
			_preferences = JSONNode.Parse(PlayerPrefs.GetString("preferences"));

			// Example: stored version 3 with currentVersion 4 triggers a wipe and rebuild, while a
			// stored 5 with current 4 is kept.
			if (_preferences["not sync"]["version"] == null || _preferences["not sync"]["version"].AsInt < currentVersion)
			{
				Delete();
				Load(currentVersion);
				return;
			}
		}
	}

	private void SetPreferences()
	{
		// Only copies _preferences into PlayerPrefs; Save also flushes PlayerPrefs to disk.
		PlayerPrefs.SetString("preferences", _preferences.ToString());
	}

	private void Save()
	{
		SetPreferences();
		PlayerPrefs.Save();
	}

	private void Delete()
	{
		Debug.Log("UserPreferenceManager: Delete preferences.");
		PlayerPrefs.DeleteKey("preferences");
		// DeleteAll removes every key, session and stored lists included, not only the
		// preferences.
		PlayerPrefs.DeleteAll();
	}

	private void OnDestroy()
	{
		Debug.Log("Preference manager destroyed after " + Time.time + " seconds");
		Save();
	}

	private void OnApplicationQuit()
	{
		Save();
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		// Saves only when focus is lost.
		if (!hasFocus)
		{
			Save();
		}
	}

    private void OnApplicationPause(bool pauseStatus)
    {
		// Saves on both pause and resume, since pauseStatus is not checked.
		Save();
	}
}
