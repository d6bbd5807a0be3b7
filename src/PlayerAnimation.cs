/*
 * Each frame, picks a tk2d sprite clip for the player from its movement, its character ID and the
 * current item. The last direction faces the idle pose, and the shadow shows only when the item is
 * Wings.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    public GameObject MyShadow;

    private PlayerMovement m_myChar;
    private tk2dSpriteAnimator m_myAnim;

    /// <summary>
    /// This keeps the last facing so the stand clip points the way the player last moved.
    /// </summary>
    private string lastDir = "Up";

    void Start()
    {
        m_myChar = this.GetComponent<PlayerMovement>();
        m_myAnim = this.GetComponent<tk2dSpriteAnimator>();
    }

    void Update()
    {
        string animDir = "Move";
        // Only one direction is kept, in the order Up, Right, Down, Left, when several flags are
        // set.
        if (m_myChar.IsMovingUp)
        {
            lastDir = "Up";
        }
        else if (m_myChar.IsMovingRight)
        {
            lastDir = "Right";
        }
        else if (m_myChar.IsMovingDown)
        {
            lastDir = "Down";
        }
        else if (m_myChar.IsMovingLeft)
        {
            lastDir = "Left";
        }
        else
        {
            animDir = "Stand";
        }

        // For example, character 2 holding item 3 and moving right plays "Char2_3MoveRight".
        m_myAnim.Play("Char" + BaseManager<PlayerManager>.Instance.CurrentCharacterID + "_" + (int)BaseManager<PlayerManager>.Instance.CurItem + animDir + lastDir);
        MyShadow.SetActive(BaseManager<PlayerManager>.Instance.CurItem == InventoryManager.ItemList.Wings);
    }

    public void setDirection(byte id)
    {
        // Ids 0–3 map to Up, Right, Down and Left; any other id leaves the direction unchanged.
        if (id == 0)
            lastDir = "Up";
        else if (id == 1)
            lastDir = "Right";
        else if (id == 2)
            lastDir = "Down";
        else if (id == 3)
            lastDir = "Left";
    }
}
