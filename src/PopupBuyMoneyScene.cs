/*
 * Lists six in-app money packages and closes itself after a successful purchase. On start it
 * instantiates one prefab per package under the grid, binding package i to EInAppProduct value i
 * and to BuyPackage as its handler. BuyPackage subscribes PurchaseComplete before starting the
 * purchase; PurchaseComplete unsubscribes first, so each purchase gets one callback, and closes
 * the popup only when done is true.
 */
using UnityEngine;
public class PopupBuyMoneyScene : BaseLogic
{
    public GameObject PackagePrefab;
    public UIGrid PackageGrid;

    public PopupBuyMoneyScene()
    {
        ACT_SCENE = SceneList.PopupBuyMoney;
    }
	
	public override void OnStart ()
	{
		base.OnStart ();	
		
		fillShopList();
	}
	
	private void fillShopList ()
	{
		for (int i = 0; i < 6; i++)
		{
            GameObject newItem = (GameObject)Instantiate(PackagePrefab);
            newItem.name = "packageItem" + i;

            Transform transItem = newItem.transform;
            transItem.parent = PackageGrid.transform;
            transItem.localScale = Vector3.one;
            transItem.localPosition = Vector3.zero;


		    InAppListItem listItem = newItem.GetComponent<InAppListItem>();
            listItem.setValues((EInAppProduct)(0+i), BuyPackage);

            newItem.SetActive(true);
        }

        // Lays out the grid once, after every child has been added.
        PackageGrid.Reposition();
	}


    public void BtnClose()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
    }

    public void BuyPackage(EInAppProduct product)
    {
        BaseManager<MobileManager>.Instance.PurchaseAction += PurchaseComplete;
        BaseManager<MobileManager>.Instance.purchase(product);
    }

    public void PurchaseComplete(bool done)
    {
        BaseManager<MobileManager>.Instance.PurchaseAction -= PurchaseComplete;

        if (done)
        {
            BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
        }
    }
}
