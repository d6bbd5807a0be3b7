/*
 * Pre-game setup where the player picks a character and drags powerups into slots before starting.
 * OnStart builds the character list, the powerup list from the inventory's powerup list and the
 * slot holders, then clears hasChanged so building the UI does not count as an edit. Each callback
 * changes PlayerManager or InventoryManager state and then refreshes the affected items so the
 * lists match it. Back and Start save only when something changed and return "preingame" codes 0
 * and 1.
 */
using UnityEngine;

public class PopupPreIngameScene : BaseLogic
{
	public PowerupHolderHelper[] ListPowerupHolder;
    public GameObject CharacterPrefab;
    public GameObject PowerupPrefab;
    public UIGrid CharacterGrid;
    public UIGrid ItemGrid;

    private CharacterListItem[] charListItem;
    private PowerupListItem[] powerupListItem;

    /// <summary>
    /// Set by every change callback; decides whether leaving the popup saves the game.
    /// </summary>
    private bool hasChanged;

    public PopupPreIngameScene()
    {
        ACT_SCENE = SceneList.PopupPreIngame;
    }
	
	public override void OnStart ()
	{
		base.OnStart ();	
		
		fillCharacterList();
		fillPowerupList();
		
		initPowerupHolder();
		hasChanged = false;
	}
	
	private void fillCharacterList ()
	{
        charListItem = new CharacterListItem[CGlobals.MAX_CHARACTER];

		for (int i = 0; i < CGlobals.MAX_CHARACTER; i++)
		{
            GameObject newItem = (GameObject)Instantiate(CharacterPrefab);
            newItem.name = "characterItem" + i;

            Transform transItem = newItem.transform;
            transItem.parent = CharacterGrid.transform;
            transItem.localScale = Vector3.one;
            transItem.localPosition = Vector3.zero;


		    CharacterListItem listItem = newItem.GetComponent<CharacterListItem>();
            // The loop index doubles as the character id that changeCharacter receives.
            listItem.setValues(i, changeCharacter);
			// Kept so changeCharacter can refresh each item after the selection changes.
			charListItem[i] =  listItem;

            newItem.SetActive(true);
        }

        CharacterGrid.Reposition();
	}
	
	private void fillPowerupList ()
	{
        InventoryManager.ItemList[] list = BaseManager<InventoryManager>.Instance.getPowerupList();
        powerupListItem = new PowerupListItem[list.Length];

        for (int i = 0; i < powerupListItem.Length; i++)
        {
		    GameObject newItem = (GameObject)Instantiate(PowerupPrefab);
            newItem.name = "powerupItem" + i;

            Transform transItem = newItem.transform;
            transItem.parent = ItemGrid.transform;
            transItem.localScale = Vector3.one;
            transItem.localPosition = Vector3.zero;


            PowerupListItem listItem = newItem.GetComponent<PowerupListItem>();
            listItem.setValues(list[i]);
			powerupListItem[i] = listItem;

            newItem.SetActive(true);
        }

		ItemGrid.Reposition();
	}
	
	private void initPowerupHolder ()
	{
		for (int i = 0; i < ListPowerupHolder.Length; i++) 
		{
			// Each holder gets its slot index and both callbacks; that index becomes the slot id
			// passed to PutItemIntoSlot and ClearSlot.
			ListPowerupHolder[i].setValues(i, removePowerup, dropPowerup);
		}
	}
	
	private void changeCharacter (int id)
	{
		hasChanged = true;
        BaseManager<PlayerManager>.Instance.setCharacter(id);
		
		for (int i = 0; i < charListItem.Length; i++) 
		{
			charListItem[i].refresh();
		}
	}
	
	private void dropPowerup (int id, InventoryManager.ItemList item)
	{
		hasChanged = true;
		BaseManager<InventoryManager>.Instance.PutItemIntoSlot(id, item);
		updatePowerups();
	}
	
	private void removePowerup(int id)
	{
		hasChanged = true;
		BaseManager<InventoryManager>.Instance.ClearSlot(id);
		updatePowerups();
	}
	
	/// <summary>
	/// Refreshes both the slot holders and the powerup list, since both display the inventory state
	/// the change just altered.
	/// </summary>
	private void updatePowerups ()
	{
		for (int i = 0; i < ListPowerupHolder.Length; i++) {
			ListPowerupHolder[i].refresh();
		}
		
		for (int i = 0; i < powerupListItem.Length; i++) {
			powerupListItem[i].refresh();
		}
	}

	public void BtnBack()
	{
		if (hasChanged)
		{
            BaseManager<GameManager>.Instance.SaveGame();
		}
		
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "preingame", string.Empty, (System.Byte)0 ) );
	}
	
	public void BtnStart()
	{
		if (hasChanged)
		{
			BaseManager<GameManager>.Instance.SaveGame();
		}
		
        BaseManager<SceneManager>.Instance.RemoveScene( ACT_SCENE, new SceneResult( "preingame", string.Empty, (System.Byte)1 ) );
	}
}
