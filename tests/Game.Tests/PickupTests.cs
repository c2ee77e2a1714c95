using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PickupTests : GameTest
{
    PlayerRig.Parts p;

    static T Pickup<T>(Vector3 position) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name) { tag = "PickUp" };
        go.transform.position = position;
        var trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1f;
        return go.AddComponent<T>();
    }

    [Fact]
    public void J19_AFuelPickupNearby_DriftsIn_AddsABoost_AndTurnsOff()
    {
        FuelPickUpController fuel = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            fuel = Pickup<FuelPickUpController>(new Vector3(0f, 0f, 40f));
        });
        EngineLoop.Run(1.2f);

        Assert.False(fuel.gameObject.activeSelf);
        Assert.Equal(3, p.Inventory.FuelBoostAmount);
        Assert.Equal("+1 FUEL BOOST", p.Inventory.PlusInventoryIndicator.text);
        Assert.True(p.Inventory.NotifyPlayer);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J19_OnlyThePlayerCollectsAPickup()
    {
        ShieldPickUpController shield = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            shield = Pickup<ShieldPickUpController>(new Vector3(0f, 0f, 500f));
            var enemy = new GameObject("Enemy") { tag = "Enemy" };
            enemy.transform.position = new Vector3(0f, 0f, 500f);
            enemy.AddComponent<SphereCollider>();
            enemy.AddComponent<Rigidbody>().useGravity = false;
        });
        Frames(5);
        Assert.True(shield.gameObject.activeSelf);
        Assert.Equal(2, p.Inventory.ShieldBoostAmount);
    }

    [Fact]
    public void J19_ACreditPickup_HandsItselfToItsIndicator_AndPaysOnContact()
    {
        CreditPickUpController credit = null;
        PickUpIndicator indicator = null;
        EngineLoop.Build(() =>
        {
            p = PlayerRig.Build();
            var marker = new GameObject("PickUpMarker", typeof(RectTransform));
            marker.transform.SetParent(p.PickUpCanvas, false);
            marker.AddComponent<Image>();
            indicator = marker.AddComponent<PickUpIndicator>();
            indicator.PickUpIndicatorTrans = marker.GetComponent<RectTransform>();
            indicator.DistanceText = new GameObject("Distance").AddComponent<Text>();
            indicator.Name = new GameObject("Name").AddComponent<Text>();
            marker.SetActive(false);
            credit = Pickup<CreditPickUpController>(new Vector3(0f, 0f, 2f));
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(credit.transform, false);
            credit.CreditAmount = 250;
            credit.OnScreenIndicator = marker;
        });
        Assert.Same(credit.gameObject, indicator.PickUpGo);
        Assert.True(indicator.gameObject.activeSelf);

        Frames(2);
        Assert.Equal(1250, p.Inventory.PlayerCredits);
        Assert.False(credit.gameObject.activeSelf);
        Assert.False(indicator.gameObject.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
