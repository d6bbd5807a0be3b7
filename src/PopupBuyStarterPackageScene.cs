/*
 * Offers two starter packages, showing their store prices on start, and runs the purchase for the
 * one the player picks. If the inventory reports bundle 1000 as already bought, either buy button
 * just closes the popup. Otherwise PurchaseComplete is attached before the purchase starts and
 * detached when it fires. The popup closes only on a completed purchase, so a failed one leaves it
 * open for another try.
 */
using UnityEngine;

public class PopupBuyStarterPackageScene : BaseLogic
{
    public UILabel LblPriceSmall;
    public UILabel LblPriceLarge;

    public PopupBuyStarterPackageScene()
    {
        ACT_SCENE = SceneList.PopupBuyStarterPackage;
    }

    public override void OnStart()
    {
        base.OnStart();

        LblPriceSmall.text = InAppProductData.getPrice(EInAppProduct.starterpackage_0);
        LblPriceLarge.text = InAppProductData.getPrice(EInAppProduct.starterpackage_1);
    }

    public void BuySmall()
    {
        if (BaseManager<InventoryManager>.Instance.hasBoughtBundle(1000))
        {
            BtnCancel();
            return;
        }

        // The handler is attached before purchase is called, so it is in place by the time the
        // purchase reports back.
        BaseManager<MobileManager>.Instance.PurchaseAction += PurchaseComplete;
        BaseManager<MobileManager>.Instance.purchase(EInAppProduct.starterpackage_0);
    }

    public void BuyLarge()
    {
        if (BaseManager<InventoryManager>.Instance.hasBoughtBundle(1000))
        {
            BtnCancel();
            return;
        }

        BaseManager<MobileManager>.Instance.PurchaseAction += PurchaseComplete;
        BaseManager<MobileManager>.Instance.purchase(EInAppProduct.starterpackage_1);
    }


    public void PurchaseComplete(bool done)
    {
        BaseManager<MobileManager>.Instance.PurchaseAction -= PurchaseComplete;

        if (done)
        {
            BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
        }
    }

    public void BtnCancel()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
    }
}
