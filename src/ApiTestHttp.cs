/*
 * Implements a debug panel in which most public methods send one backend request through the
 * HttpWrapper on the shared Managers singleton. Each request handler takes its arguments from the
 * input fields and writes the reply into Output. Each callback logs the success flag and then
 * shows the reply. Some callbacks guard on the success flag and others only on a null check, so
 * the null-checked ones also show a reply that arrives with success false. Input text is parsed
 * inside each handler, and no state is kept between calls apart from the serialized fields.
 * SetActive shows the panel only in debug mode, and OpenRooms reveals the room list object.
 */
using SimpleJSON;
using TMPro;
using UnityEngine;

public class ApiTestHttp : MonoBehaviour
{
    public GameObject Screen;
    /// <summary>
    /// Single shared result area that every callback overwrites, so it shows only the latest reply
    /// that passed its guard.
    /// </summary>
    public TextMeshProUGUI Output;
    
    // --------------------INPUTS-------------------
    public TMP_InputField AmountInput;
    public TMP_InputField LeagueInput;
    public TMP_InputField DivisionInput;
    public TMP_InputField SettingsInput;
    public TMP_InputField ProductInput;
    public TMP_InputField PurchaseTokenInput;
    public TMP_InputField PurchaseGameIdInput;
    public TMP_InputField MedalInput;
    public TMP_InputField BotInput;
    public TMP_InputField UidInput;
    public TMP_InputField GameIdInput;
    public TMP_InputField PodiumUidInput;
    public TMP_InputField CountryInput;
    public TMP_InputField BoosterIdInput;
    public TMP_InputField replaceBoosterIdInput;
    public TMP_InputField ProcutIdInput;
    public TMP_InputField VirtualProcutIdInput;
    public TMP_InputField FinishGameIdInput;
    public TMP_InputField PositionInput;
    public TMP_InputField NewPointsInput;
    public TMP_InputField PointsChangeInput;    
    
    // --------------------------------------------

    public GameObject Rooms;

    /// <summary>
    /// Sends a reset for a fixed test address with "/" as the second argument, and shows the reply
    /// only when success is true.
    /// </summary>
    public void ResetPassword()
    {
        Singleton<Managers>.Instance.HttpWrapper.ResetPassword("tester@mail.example", "/", (success, responce) => {
            Debug.Log("ResetPassword success: " + success);
            if (success)
            {
                Debug.Log("ResetPassword responce: " + responce);
                Output.text = responce;
            }
        });
    }

    /// <summary>
    /// Does nothing when DebugMode is off, so outside debug mode the panel keeps whatever active
    /// state it already has in the scene.
    /// </summary>
    public void SetActive(bool value)
    {
        if (Singleton<Managers>.Instance.Settings.DebugMode)
        {
            Screen.SetActive(value);
        }
    }

    public void GetTop()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetTop((success, responce) => {
            Debug.Log("GetTop success: " + success);
            if (success)
            {
                Debug.Log("GetTop responce: " + responce.ToString(string.Empty));
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetRich()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetRich((success, responce) => {
            Debug.Log("GetRich success: " + success);
            if (success)
            {
                Debug.Log("GetRich responce: " + responce.ToString(string.Empty));
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetHall()
    {
        string league = LeagueInput.text;
        
        // An empty or non-numeric division is sent as 1.
        int division;
        if (!int.TryParse(DivisionInput.text, out division))
        {
            division = 1;
        }

        // The league check runs after the division is parsed, so an empty league ends here with no
        // request. With league text present and division "x", the request goes out with division
        // 1.
        if (string.IsNullOrEmpty(league))
        {
            return;
        }

        Singleton<Managers>.Instance.HttpWrapper.GetHall(league, division, (success, responce) =>
        {
            Debug.Log("GetHall success: " + success);
            if (success)
            {
                Debug.Log("GetHall responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetChips()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetChips((success, responce) => {
            Debug.Log("GetChips success: " + success);
            if (success)
            {
                Debug.Log("GetChips responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetCoins()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetCoins((success, responce) => {
            Debug.Log("GetCoins success: " + success);
            if (success)
            {
                Debug.Log("GetCoins responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }
    
    public void RechargeChips()
    {
        Singleton<Managers>.Instance.HttpWrapper.RechargeChips((success, responce) => {
            Debug.Log("RechargeChips success: " + success);
            if (success)
            {
                Debug.Log("RechargeChips responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void RechargeCoins()
    {
        Singleton<Managers>.Instance.HttpWrapper.RechargeCoins((success, responce) => {
            Debug.Log("RechargeCoins success: " + success);
            if (success)
            {
                Debug.Log("RechargeCoins responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetInfo()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetInfo((success, responce) =>
        {
            Debug.Log("GetInfo success: " + success);
            if (success)
            {
                Debug.Log("GetInfo responce: " + responce.ToString(string.Empty));
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void GetRating()
    {
        // The uid field's text is passed after the callback, so an empty field sends an empty
        // string rather than omitting the argument.
        Singleton<Managers>.Instance.HttpWrapper.GetRating((success, responce) =>
        {
            Debug.Log("GetRating success: " + success);
            if (success)
            {
                Debug.Log("GetRating responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        }, UidInput.text);
    }

    public void GetGameList()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetGameList((success, responce) =>
        {
            Debug.Log("GetGameList success: " + success);
            if (success)
            {
                Debug.Log("GetGameList responce: " + responce.ToString(string.Empty));
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void SetCoins()
    {
        int coins = 0;
        // TryParse leaves coins at 0 when the text is empty or non-numeric, so "abc" sends 0 and
        // "250" sends 250.
        int.TryParse(AmountInput.text, out coins);
        Singleton<Managers>.Instance.HttpWrapper.SetCoins(coins, (success, responce) => {
            Debug.Log("SetCoins success: " + success);
            // Guarded by a null check rather than by success, so any non-null reply is displayed
            // even when success is false.
            if (responce != null)
            {
                Debug.Log("SetCoins responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void SetChips()
    {
        int chips = 0;
        // Empty or non-numeric text sends 0 chips. The log lines below are labelled AddChips, so
        // search the logs under that name.
        int.TryParse(AmountInput.text, out chips);

        Singleton<Managers>.Instance.HttpWrapper.SetChips(chips, (success, responce) => {
            Debug.Log("AddChips success: " + success);
            if (responce != null)
            {
                Debug.Log("AddChips responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void SetAvatar()
    {
        // The as-cast gives null when Resources has no Texture2D at this path, so EncodeToPNG
        // needs the asset to exist as a Texture2D.
        Texture2D avadar2D = Resources.Load("Test/avatar") as Texture2D;
        var bytes = avadar2D.EncodeToPNG();
        Singleton<Managers>.Instance.HttpWrapper.SetAvatar(bytes, (success, responce) => {
            Debug.Log("SetAvatar success: " + success);
            if (responce != null)
            {
                Debug.Log("SetAvatar responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void GetPrefs()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetPreferences((success, responce) => {
            Debug.Log("GetPrefs success: " + success);
            if (responce != null)
            {
                Debug.Log("GetPrefs responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void SetPrefs()
    {
        // Sends the settings text exactly as typed, with no parsing or validation here.
        Singleton<Managers>.Instance.HttpWrapper.SetPreferences(SettingsInput.text, (success, responce) => {
            Debug.Log("SetPrefs success: " + success);
            if (responce != null)
            {
                Debug.Log("SetPrefs responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void GetOrders()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetOrders((success, responce) =>
        {
            Debug.Log("GetOrders success: " + success);
            if (success)
            {
                // Uses the parameterless ToString, unlike most handlers that pass string.Empty.
                Debug.Log("GetOrders responce: " + responce.ToString());
                Output.text = responce.ToString();
            }
        });
    }

    public void GetCurrentGames()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetCurrentGames((success, responce) => {
            Debug.Log("GetCurrentGames success: " + success);
            if (responce != null)
            {
                Debug.Log("GetCurrentGames responce: " + responce.ToString(string.Empty));
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void PutProfileProperties()
    {
        // Loads a different asset than SetAvatar, with the same requirement that it exist under
        // Resources as a Texture2D.
        Texture2D avadar2D = Resources.Load("Test/avatar2") as Texture2D;
        var bytes = avadar2D.EncodeToPNG();
        Singleton<Managers>.Instance.HttpWrapper.PutProfileProperties(bytes, (success, responce) => {
            Debug.Log("PutProfileProperties success: " + success);
            if (responce != null)
            {
                Debug.Log("PutProfileProperties responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void GetPurchaseList()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetProductList((success, responce) => {
            Debug.Log("GetPurchaseList success: " + success);
            if (success)
            {
                Debug.Log("GetPurchaseList responce: " + responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }
    
    public void PurchuseGoogle()
    {
        string product = ProductInput.text;
        string transactionReceipt = PurchaseTokenInput.text;
        string purchaseGameId = PurchaseGameIdInput.text;
        // An empty field becomes null, so the optional game id argument is passed as null rather
        // than as an empty string.
        if (string.IsNullOrEmpty(purchaseGameId))
        {
            purchaseGameId = null;
        }
        // Product and token are sent as typed, and the game id goes after the callback as the
        // optional argument.
        Singleton<Managers>.Instance.HttpWrapper.PurchaseGoogle(product, transactionReceipt, (success, responce) =>
        {
            Debug.Log("PurchuseGoogle success: " + success);
            if (success)
            {
                Debug.Log("PurchuseGoogle responce: " + responce);
                Output.text = responce.ToString();
            }
        }, purchaseGameId);
    }
    
    public void SetPaid()
    {
        Singleton<Managers>.Instance.HttpWrapper.SetPaid((success, responce) => {
            Debug.Log("SetPaid success: " + success);
            if (responce != null)
            {
                Debug.Log("SetPaid responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void SetVip()
    {
        Singleton<Managers>.Instance.HttpWrapper.SetVip((success, responce) =>
        {
            Debug.Log("SetVip success: " + success);
            if (responce != null)
            {
                Debug.Log("SetVip responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void SetMedal()
    {
        string medalId = MedalInput.text;
        Singleton<Managers>.Instance.HttpWrapper.SetMedal(medalId, (success, responce) => {
            Debug.Log("SetMedal success: " + success);
            if (responce != null)
            {
                Debug.Log("SetMedal responce: " + responce);
                Output.text = responce;
            }
        });
    }
    
    public void SetBot()
    {
        int isBot = 0;
        // Parsed as an integer flag, so "1" sends 1 and empty or non-numeric text sends 0.
        int.TryParse(BotInput.text, out isBot);
        Singleton<Managers>.Instance.HttpWrapper.SetBot(isBot, (success, responce) => {
            Debug.Log("SetBot success: " + success);
            if (responce != null)
            {
                Debug.Log("SetBot responce: " + responce);
                Output.text = responce;
            }
        });
    }

    public void Ping()
    {
        Singleton<Managers>.Instance.HttpWrapper.Ping((success, responce) => {
            Debug.Log("Ping success: " + success);
            if (responce != null)
            {
                Debug.Log("Ping responce: " + responce);
                Output.text = responce;
            }
        });
    }

    /// <summary>
    /// Only reveals the Rooms object and sends no request. RoomList on that object drives the room
    /// tests.
    /// </summary>
    public void OpenRooms()
    {
        Rooms.SetActive(true);
    }

    public void GetPodium()
    {
        Debug.Log("Get podium");
        // Both ids come straight from their text fields, and the podium is shown only when success
        // is true.
        Singleton<Managers>.Instance.HttpWrapper.GetPodium(GameIdInput.text, PodiumUidInput.text, (success, podium) =>
        {
            if (success)
            {
                Debug.Log(podium.ToString(string.Empty));
                Output.text = podium.ToString(string.Empty);
            }
        });
    }

    public void SetCountry()
    {
        Debug.Log("Set country");
        Singleton<Managers>.Instance.HttpWrapper.SetCountry( CountryInput.text, (success, responce) =>
        {
            if (success)
            {
                Output.text = responce;
            }
        });
    }

    public void GetBoosterList()
    {
        Debug.Log("Get booster list");
        Singleton<Managers>.Instance.HttpWrapper.GetBoosterList((success, list) => {
            if (success)
            {
                Debug.Log(list);
                Output.text = list.ToString(string.Empty);
            }
        });
    }

    public void GetUserBoosters()
    {
        Debug.Log("Get user boosters");
        Singleton<Managers>.Instance.HttpWrapper.GetUserBoosters((success, boosters) =>
        {
            if (success)
            {
                Output.text = boosters.ToString(string.Empty);
                Debug.Log("User boosters: " + boosters.ToString(string.Empty));
            }
        });
    }

    public void ActivateBooster()
    {
        Debug.Log("ActivateBooster");
        // A null second argument activates the booster without replacing one. ReplaceBooster calls
        // the same wrapper method with the replacement field's text instead.
        Singleton<Managers>.Instance.HttpWrapper.ActivateBooster(BoosterIdInput.text, null, (success, responce) =>
        {
            if(success)
            {
                Debug.Log(responce);
                Output.text = responce.ToString(string.Empty);
            }
        });
    }

    public void ReplaceBooster()
    {
        Debug.Log("ReplaceBooster");
        Singleton<Managers>.Instance.HttpWrapper.ActivateBooster(BoosterIdInput.text, replaceBoosterIdInput.text,
            (success, responce) => {
                if (success)
                {
                    Debug.Log(responce);
                    Output.text = responce.ToString(string.Empty);
                }
            });
    }

    public void BuyRealProduct()
    {
        // Goes through InApp instead of HttpWrapper with a null callback, so nothing is written to
        // Output from here.
        Singleton<Managers>.Instance.InApp.PurchaseConsumableProduct(ProcutIdInput.text, null);
    }

    public void PurchaseVirtualProduct()
    {
        // The > and < markers make leading or trailing spaces in the typed id visible in the log.
        Debug.Log("PurchaseVirtualProduct: >" + VirtualProcutIdInput.text + "<");
        Singleton<Managers>.Instance.HttpWrapper.PurchaseVirtualProduct(VirtualProcutIdInput.text, (success, responce) =>
        {
            if (success)
            {
                Debug.Log(responce);
                Output.text = responce;
            }
        });
    }

    public void RecalculatePodium()
    {
        Debug.Log("Get Recalculated podium");
        Singleton<Managers>.Instance.HttpWrapper.RecalculatePodium(GameIdInput.text, PodiumUidInput.text, (success, podium) =>
        {
            if (success)
            {
                // Unlike GetPodium, this reply arrives as a string, so it is parsed into a
                // JSONNode before it is logged and displayed.
                JSONNode node = JSONNode.Parse(podium);
                Debug.Log(node.ToString(string.Empty));
                Output.text = node.ToString(string.Empty);
            }
        });
    }

    /// <summary>
    /// The place argument comes from the caller, while position is read from PositionInput. When
    /// the field is unparsable, TryParse sets position to 0.
    /// </summary>
    public void FinishGame(int place)
    {
        Debug.Log("Finish Game");
        int position;
        int.TryParse(PositionInput.text, out position);
        // GameHelper builds the table from these two numbers, and it is sent as is with the game
        // id from FinishGameIdInput.
        var table = GameHelper.GetPrecalculatedScoreList(position, place);
        Singleton<Managers>.Instance.HttpWrapper.FinishGame(FinishGameIdInput.text, table, (success, responce) =>
        {
            if (success)
            {
                Debug.Log(responce.ToString());
                Output.text = responce.ToString();
            }
        });
    }
    
    public void FinishShortGame(int position)
    {
        Debug.Log("Finish Short Game");
        // Builds a fixed eight-entry array instead of calling GameHelper. Each entry holds a
        // four-number order list and a four-number won list.
        JSONNode table = JSONNode.Parse("[]");
        table.Add(JSONNode.Parse("{ order: [0, 3, 2, 4], won: [0, 4, 4, 1] }"));
        table.Add(JSONNode.Parse("{ order: [0, 4, 2, 1], won: [1, 4, 4, 1] }"));
        table.Add(JSONNode.Parse("{ order: [3, 2, 4, 2], won: [3, 2, 3, 2] }"));
        table.Add(JSONNode.Parse("{ order: [2, 0, 1, 4], won: [2, 2, 1, 4] }"));
        table.Add(JSONNode.Parse("{ order: [4, 0, 1, 6], won: [4, 2, 0, 3] }"));
        table.Add(JSONNode.Parse("{ order: [3, 2, 2, 3], won: [3, 3, 2, 2] }"));
        table.Add(JSONNode.Parse("{ order: [0, 0, 1, 1], won: [0, 7, 1, 1] }"));
        table.Add(JSONNode.Parse("{ order: [3, 3, 1, 1], won: [2, 3, 1, 2] }"));
        Debug.Log($"Finish Short Game. table:\n {table.ToString(string.Empty)}");
        // The table is sent as its serialized text, the same argument position that FinishGame
        // fills from GameHelper.
        Singleton<Managers>.Instance.HttpWrapper.FinishGame(FinishGameIdInput.text, table.ToString(), (success, responce) =>
        {
            if (success)
            {
                Debug.Log(responce.ToString());
                Output.text = responce.ToString();
            }
        });
    }

    public void ShowProfile()
    {
        // Reads the profile already held in Preferences and sends no request.
        Output.text = Singleton<Managers>.Instance.Preferences.UserProfile.ToString();
    }

    public void CalcCorrection()
    {
        // float.Parse throws on empty or non-numeric text and uses the current culture's decimal
        // separator, so both fields must hold numbers in that format.
        float newPoints = float.Parse(NewPointsInput.text);
        float pointsChange = float.Parse(PointsChangeInput.text);
        UserProfileMenu.GetAdditionalPoints(newPoints, pointsChange);
    }
}
