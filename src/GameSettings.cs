/*
 * Holds project-wide configuration as a ScriptableObject asset: client and server version numbers,
 * debug switches, paired release and staging endpoints, the table, deck and booster catalogs, and
 * audio mixer routing. HttpHost and WsHost choose one endpoint pair from UseStagingServer. The
 * booster lookups scan only the Boosters catalog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Serializable so that Unity stores these entries inside the settings asset and edits them in the
/// inspector; Codename is the key that ProductListManager matches against server products and saved
/// selections.
/// </summary>
[System.Serializable]
public class VirtualProduct
{
    public string Codename;
    public string ProductId;
    public string ScreenNameRus;
    [TextArea(1, 20)]
	public string DescriptionRus;   // Описание для магазина
    public bool Free;
    public string PrefabPath;
    public string PreviewPath;
	public Sprite Sprite;
    public LimitType LimitType;
    public bool IsAvailable;
}

public class GameSettings : ScriptableObject
{
    public int ClientVersion = 1;
    public int ServerVersion = 4;
    public string ServerPlatform = "Android";
    
    public bool DeletePreferences = false;
    public bool UseStagingServer = false;
    public bool DebugMode = false;
    public bool DebugLog = false;
    public bool ConsumeAllProducts = false;
    
    public string ReleaseHttpHost = "https://v2.game-server.example";
    public string ReleaseWsHost = "wss://v2.game-server.example/game";
    
    public string StagingHttpHost = "https://staging.game-server.example";
    public string StagingWsHost = "wss://staging.game-server.example/game";
    
    public string HttpHost
    {
        // The flag is read on each access, so toggling UseStagingServer switches the HTTP and
        // WebSocket hosts together.
        get { return UseStagingServer ? StagingHttpHost : ReleaseHttpHost; }
    }
    
    public string WsHost
    {
        get { return UseStagingServer ? StagingWsHost : ReleaseWsHost; }
    }
    
	public List<VirtualProduct> Tables;
    public List<VirtualProduct> Decks;
	public List<VirtualProduct> Boosters;
    
    public AudioMixer mixer;
    public AudioMixerGroup MusicGroup;
    public AudioMixerGroup SoundsGroup;
    public GameObject SoundsAudioContainerPrefab;
    public GameObject MusicAudioContainerPrefab;

    /// <summary>
    /// Linear scan that returns the first booster whose ProductId equals the argument by exact,
    /// case-sensitive string comparison, or null when none matches; GetBoosterByCodename works the
    /// same way on Codename.
    /// </summary>
    public VirtualProduct GetBoosterByProductId(string productId)
    {
        foreach (VirtualProduct virtualProduct in Boosters)
        {
            if (virtualProduct.ProductId.Equals(productId))
                return virtualProduct;
        }

        return null;
    }

    public VirtualProduct GetBoosterByCodename(string codename)
    {
        foreach (VirtualProduct virtualProduct in Boosters)
        {
            if (virtualProduct.Codename.Equals(codename))
                return virtualProduct;
        }

        return null;
    }
}
