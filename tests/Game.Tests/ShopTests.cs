/*
 * Tests shop flows for a signed-in user: boosters, tables and decks bought with coins, the
 * real-money store and the product catalogue. Each test starts through NewRun, which clears
 * Purchaser's static store fields so store setup begins again. It then signs in with SignIn from
 * MenuTests, optionally seeding the server user first. Popups are driven with Host.Execute, and
 * the results are checked in both the UI and the server's Store.
 */
using System.Linq;
using System.Reflection;
using StandInServer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static MenuTests;

/// <summary>
/// Boosters, tables and decks, the real-money shop and the catalogue, as a signed-in user buys.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// Path prefix of the booster rows and slots inside the virtual product popup.
    /// </summary>
    private const string Boosters = "Canvas/Popups/VirtualProductInfo/Container/Boosters";
    /// <summary>
    /// Path prefix of the tables and decks inside the product popup.
    /// </summary>
    private const string Tables = "Canvas/Popups/ProductInfo/Container";

    /// <summary>
    /// A fresh player has no store yet: Purchaser keeps it in static fields across runs.
    /// </summary>
    private static GameRun NewRun(ServerOptions options = null)
    {
        // Clears every static non-public Purchaser field whose name starts with m_Store.
        foreach (var field in typeof(Purchaser).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("m_Store")))
        {
            field.SetValue(null, null);
        }
        return new GameRun(options);
    }

    [Fact]
    public void BoostersInstallAndUninstallInTheOpenSlotAndLockSlotsAboveTheGroup()
    {
        using var run = NewRun();
        var user = SignIn(run, u =>
        {
            var kind = Store.Instance.Boosters.First(b => b.Codename == "booster_protection_loose");
            // The booster is granted through Grants and also added as a UserBooster record. The
            // later assertion expects two entries on the user.
            var owned = Grants.AddBooster(u, kind);
            u.Boosters.Add(new UserBooster { Id = Store.Instance.NewId("ub"), UserId = u.Id, BoosterId = kind.Id, Size = owned.Size, EndDate = owned.EndDate });
        });
        const string view = Boosters + "/booster_protection_loose";
        Host.Execute("send Canvas/UserProfile/BoostersButton Show");
        run.Until(() => Active(view + "/InstallButton"));
        // Before installing, iddqd offers a buy button, slot 1 is unlocked and slot 2 is locked.
        Assert.Equal((true, false, true), (Active(Boosters + "/booster_iddqd/BuyButton"), Active(Boosters + "/Slots/Slot1/Lock"), Active(Boosters + "/Slots/Slot2/Lock")));

        Host.Execute("send " + view + " Install");
        run.Until(() => Active(view + "/InstalledLabel"));
        // The condition is never true, so this just runs half a second of real time for the
        // install to reach the server.
        Host.RunUntilReal(() => false, 0.5f);
        // Only the first of the two entries becomes active.
        Assert.Equal(new[] { 1, 0 }, user.Boosters.Select(b => b.Active));
        Host.Execute("send " + view + " Uninstall");
        run.Until(() => Active(view + "/InstallButton"));
        Assert.Equal(0, user.Boosters[0].Active);
    }

    [Fact]
    public void TablesBuyWithCoinsThenInstallAndARefusalOpensTheShopOnItsTab()
    {
        using var run = NewRun();
        var user = SignIn(run);
        // Tables and decks depend on the product and order lists, so both must be loaded first.
        run.Until(() => GameRun.Managers.ProductList.OrderList != null && GameRun.Managers.ProductList.ProductList != null);
        Host.Execute("send Canvas/Home/TablesButton Show");
        Assert.True(Active(Tables + "/Tables/table_green/InstalledLabel") && Active(Tables + "/Tables/table_sand/BuyButton"));

        Host.Execute("send " + Tables + "/Tables/table_sand Buy");
        // The purchase is complete once the row offers Install and the coin label matches the
        // server's balance of 50.
        run.Until(() => Active(Tables + "/Tables/table_sand/InstallButton") && Text("Canvas/UserProfile/CoinsMini") == "50");
        Assert.Equal(50, user.Coins);
        Host.Execute("send " + Tables + "/Tables/table_sand Install");
        // Installing is local: the preference changes at once without waiting.
        Assert.Equal("table_sand", GameRun.Managers.Preferences.CurrentTable);
        Assert.True(Active(Tables + "/Tables/table_sand/InstalledLabel") && Active(Tables + "/Tables/table_green/InstallButton"));

        Host.Execute("send " + Tables + "/Decks/deck_gold Buy");
        // The deck purchase is refused, and the shop opens instead.
        run.Until(() => Get<Popup>("Canvas/Popups/Shop").IsOpen);
        // The shop opens on its chips tab, not on the coins one.
        Assert.Equal((false, true), (Active("Canvas/Popups/Shop/Container/Coins"), Active("Canvas/Popups/Shop/Container/Chips")));
        // The refusal costs nothing: the balance stays at 50.
        Assert.Equal(50, user.Coins);
    }

    [Fact]
    public void CatalogueAndOrdersLoadAfterSignInAndAreKeptInPreferences()
    {
        using var run = NewRun();
        // Seeds an order for product p4 before sign-in, so it comes back in the order list.
        var user = SignIn(run, u => u.Orders.Add("p4"));
        var preferences = GameRun.Managers.Preferences;
        run.Until(() => preferences.OrderList != null && preferences.ProductList != null);

        Assert.Contains(preferences.ProductList.TypeDesk, p => p.codename == "deck_gold");
        Assert.Contains(preferences.OrderList.Orders, o => o.product_id == "p4");
        Assert.Contains(GameRun.Managers.ProductList.OpenedDecks, d => d.Codename == "deck_gold");
    }

    [Fact]
    public void StorePurchaseStaysUnpaidUnlessTheTestPays()
    {
        using var run = NewRun(new ServerOptions { StoreReceiptPays = true });
        var user = SignIn(run);
        Host.Execute("send Canvas/Home/ShopButton Show");
        Assert.Equal("55 RUB", Text("Canvas/Popups/Shop/Container/Coins/coins_pack_01/CostLabel"));
        // An unpaid store purchase changes nothing: the balance stays at 100 and no receipt is
        // stored.
        Host.Execute("send Canvas/Popups/Shop/Container/Coins/coins_pack_01 PurchuseConsumableProduct");
        Host.RunFor(1);
        Assert.Equal((100, 0), (user.Coins, Store.Instance.Receipts.Count));

        // Marks the next store purchase as paid with this token.
        StoreTestHooks.PayNextPurchase("token-coins");
        Host.Execute("send Canvas/Popups/Shop/Container/Coins/coins_pack_01 PurchuseConsumableProduct");
        // The paid pack raises the balance from 100 to 200.
        run.Until(() => Text("Canvas/UserProfile/CoinsMini") == "200");
        Assert.Contains("token-coins", Store.Instance.Receipts.Keys);

        // Pauses around hiding the shop let the popup close before the boosters popup opens.
        Host.RunFor(0.5f);
        Host.Execute("send Canvas/Popups/Shop Hide");
        Host.RunFor(0.5f);
        Host.Execute("send Canvas/UserProfile/BoostersButton Show");
        run.Until(() => Active(Boosters + "/booster_multiply_1/BuyButton"));
        StoreTestHooks.PayNextPurchase("token-booster");
        Host.Execute("send " + Boosters + "/booster_multiply_1 Buy");
        run.Until(() => Active(Boosters + "/booster_multiply_1/InstallButton"));
        // The booster bought through the store is recorded on the server under id b1.
        Assert.Equal("b1", user.Boosters.Single().BoosterId);
    }
}
