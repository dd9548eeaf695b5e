/*
 * Builds the scene for one game when the object starts. First it instantiates the current table
 * prefab under TablesRoot, then it fills the card pool from the current deck prefab, and only then
 * does it pass the stored game id to Game.Init. The table, the deck template and the pool all come
 * from the Managers singleton's product list and preferences.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInitiator : MonoBehaviour
{
    public JokerGame Game;

    public PoolSetup PoolSetup;
    public RectTransform TablesRoot;
    
    private void Start()
    {
        InitializeTable();
        string gameId = Singleton<Managers>.Instance.Preferences.GameId;

        InitPool();

        Debug.Log("GameInitiator, game: " + gameId);
        Game.Init(gameId);
    }

    private void InitializeTable()
    {
        VirtualProduct product = Singleton<Managers>.Instance.ProductList.CurrentTable;

        GameObject tableObject = Instantiate(
            Resources.Load(product.PrefabPath) as GameObject
        );

        RectTransform newTable = tableObject.GetComponent<RectTransform>();

        // Resetting position, anchoredPosition and sizeDelta to zero makes the rect match the area
        // between its own anchors in TablesRoot.
        newTable.SetParent(TablesRoot);
        newTable.localPosition = Vector3.zero;
        newTable.anchoredPosition = Vector3.zero;
        newTable.sizeDelta = Vector3.zero;

        // The first sibling is drawn first, so the table renders behind the other children of
        // TablesRoot.
        tableObject.transform.SetAsFirstSibling();
    }

    private void InitPool()
    {
        VirtualProduct product = Singleton<Managers>.Instance.ProductList.CurrentDeck;

        GameObject deckTemplate = Instantiate(
            Resources.Load(product.PrefabPath) as GameObject
        );

        deckTemplate.transform.position = new Vector3(-2000, 0, 0);
        
        PoolManager.PoolPart cards;
        cards = new PoolManager.PoolPart();
        cards.name = "Card";
        cards.count = 50;
        // The pool needs a PoolObject on its prefab, so one is added to the deck template if it
        // has none.
        cards.prefab = deckTemplate.transform.GetOrAddComponent<PoolObject>();
        cards.deepCopy = true;
        PoolSetup.AddPoolPart(cards);

        // Initialize runs after AddPoolPart so that the card part is included.
        PoolSetup.Initialize();
    }
}
