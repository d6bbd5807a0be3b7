/*
 * Shows queued rewards one at a time from a RewardParam, each either a coin amount or an item.
 * Each OK press shows the next reward, and the popup closes once the queue is empty. Any other
 * parameter type closes it at once.
 */
using UnityEngine;

public class PopupReceiveRewardScene : BaseLogic
{
    public GameObject ContainerCoins;
    public GameObject ContainerItem;

    public UISprite IconSprite;

    public UILabel CoinsText;
    public UILabel ItemName;
    

    private RewardParam rewardParam;

    public PopupReceiveRewardScene()
    {
        ACT_SCENE = SceneList.PopupReceiveReward;
    }
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);
		
		if (param is RewardParam)
        {
            rewardParam = (RewardParam)param;
            refreshUI();
        }
        else
        {
            BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
        }
	}


    public void BtnOK()
    {
        refreshUI();
    }

    private void refreshUI()
    {
        // Also covers the first call: an empty RewardParam closes the popup without showing
        // anything.
        if (!rewardParam.hasNextReward())
        {
            BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE);
            return;
        }

        ContainerItem.SetActive(rewardParam.nextRewardIsItem());
        ContainerCoins.SetActive(!rewardParam.nextRewardIsItem());

        // For items the value is an item id, used for the name key, the icon and the shop lookup;
        // for coins it is the amount.
        int value = rewardParam.getNextValue();

        if (rewardParam.nextRewardIsItem())
        {
            ItemName.text = Localization.Get("ItemName" + value);
            IconSprite.spriteName = "item_iconsmall" + value;


            ShopItemData shopItem = BaseManager<GameManager>.Instance.getShopItem(value);

            // The same icon sprite serves every reward, so an existing animation is reused, with
            // the sprite name just set as its prefix at 10 fps.
            if (shopItem.HasMoreSprites)
            {
                UISpriteAnimation animation = IconSprite.GetComponent<UISpriteAnimation>();

                if (animation == null)
                {
                    animation = IconSprite.gameObject.AddComponent<UISpriteAnimation>();
                }

                animation.framesPerSecond = 10;
                animation.namePrefix = IconSprite.spriteName;
            }
            else
            {
                // Removing the animation stops a previous multi-sprite reward from cycling over
                // this one's icon.
                UISpriteAnimation animation = IconSprite.gameObject.GetComponent<UISpriteAnimation>();

                if (animation != null)
                {
                    Destroy(animation);
                }
            }

        }
        else
        {
            IconSprite.spriteName = "moneyicon1";
            CoinsText.text = value.ToString();

            UISpriteAnimation animation = IconSprite.GetComponent<UISpriteAnimation>();

            if (animation != null)
            {
                Destroy(animation);
            }
        }
        // Popping after display consumes the reward just shown, so the next OK reads the following
        // one.
        rewardParam.pop();
    }
}
