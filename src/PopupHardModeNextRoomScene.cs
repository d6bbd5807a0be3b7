/*
 * Summarizes a hard-mode room between rooms and returns the player's choice. The "hardmodepopup"
 * parameter is an object array of board type, current room, in-time flag, total score and the
 * points just earned. Finishing in time shows the Next button, otherwise the revive button with
 * the token count. The buttons return "resultpopup" codes 0 to finish, 1 for the next room and 3
 * to revive.
 */
using UnityEngine;

public class PopupHardModeNextRoomScene : BaseLogic
{
    public HardmodeListItem[] ListItems;
    public UILabel LastScore;

    public UISprite CheckmarkSprite;
    public UISprite[] Fruits;

    public UILabel EarnedPoints;
    public UILabel NewPoints;

    public GameObject BtnNext;
    public GameObject BtnGORevive;

    public UIButton BtnUseMonkeyToken;
    public UILabel TextTokenAmount;


    public PopupHardModeNextRoomScene()
    {
        ACT_SCENE = SceneList.PopupHardModeNextRoom;
    }
	
	public override void OnParam (SceneParam param)
	{
		base.OnParam (param);
		
		if (param.identifier == "hardmodepopup" && param.resObject is object[])
        {
            object[] values = (object[])param.resObject;
            // Unboxing needs the exact boxed type, so callers must pass byte, byte, bool, int, int
            // in this order; a boxed int in slot 0 throws InvalidCastException.
            byte boardType = (byte)values[0];
            byte currentRoom = (byte)values[1];
            bool inTime = (bool)values[2];
            int score = (int)values[3];
            int earnedPoints = (int)values[4];

            BtnNext.SetActive(inTime);
            BtnGORevive.SetActive(!inTime);


            if (!inTime)
            {
                int amount = BaseManager<InventoryManager>.Instance.getItemInPocket(InventoryManager.ItemList.Token, false);

                TextTokenAmount.text = amount.ToString();
                BtnUseMonkeyToken.isEnabled = (amount > 0);
            }

            for (int i = 0; i < ListItems.Length; i++)
            {
                // The third argument is true for rooms before the current one, and for the current
                // room too when time ran out: with currentRoom 2, in time flags rooms 0 and 1, out
                // of time flags 0, 1 and 2. The fourth marks only the current room.
                ListItems[i].setValues(boardType, (byte)i, (i < currentRoom || (i == currentRoom && !inTime)), (i == currentRoom));
            }

            CheckmarkSprite.color = (inTime ? Color.white : Color.black);

            // The previous score is derived by subtraction: score 1500 with 300 earned shows
            // 001200, 000300 and 001500.
            LastScore.text = "{0:000000}".Format(score - earnedPoints);
            EarnedPoints.text = "{0:000000}".Format(earnedPoints);
            NewPoints.text = "{0:000000}".Format(score);

            byte[] userfruits = BaseManager<RoomManager>.Instance.CollectedSymbolList;
            for (int i = 0; i < Fruits.Length; i++)
            {
                // Slots past the collected symbols are dimmed to 25% grey and get a 1 fps
                // animation over the "symbol" prefix; collected slots show that exact symbol
                // sprite.
                Fruits[i].color = (i < userfruits.Length ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1f));

                if (i < userfruits.Length)
                {
                    Fruits[i].spriteName = "symbol" + userfruits[i];
                }
                else
                {
                    UISpriteAnimation animation = Fruits[i].gameObject.AddComponent<UISpriteAnimation>();
                    animation.framesPerSecond = 1;
                    animation.namePrefix = "symbol";
                }
            }
		}
	}	
	

	public void BtnFinish()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("resultpopup", string.Empty, (byte)0));
    }

    public void BtnRevive()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("resultpopup", string.Empty, (byte)3));
    }

    public void BtnNextRoom()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("resultpopup", string.Empty, (byte)1));
    }
}
