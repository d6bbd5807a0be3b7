/*
 * Confirmation for an account reset: the player must toggle every cherry on before Yes appears.
 * Each ActivateCherryN flips one cherry between white and black, and Yes shows only while all
 * flags are true. No returns 0 and Yes returns 1 under "requestpopup".
 */
using UnityEngine;

public class PopupRequestAccountResetScene : BaseLogic 
{
	public UISprite[] Cherries;
	public GameObject GOBtnYes;
	private bool[] m_activated;

	
	public PopupRequestAccountResetScene()
	{
		ACT_SCENE = SceneList.PopupRequestAccountReset;
	}


    public void ActivateCherry1()
    {
        activateCherry(0);
    }

    public void ActivateCherry2()
    {
        activateCherry(1);
    }

    public void ActivateCherry3()
    {
        activateCherry(2);
    }

    public void activateCherry(int id)
    {
        m_activated[id] = !m_activated[id];
        Cherries[id].color = (m_activated[id] ? Color.white : Color.black);

        bool show = true;

        // With three cherries, toggling 0, 1 and 2 shows Yes; toggling 1 again hides it.
        for (int i = 0; i < m_activated.Length; i++)
        {
            if (!m_activated[i])
            {
                show = false;
            }
        }

        GOBtnYes.SetActive(show);
    }
	
	public override void OnStart ()
	{
		base.OnStart ();

        GOBtnYes.SetActive(false);
		// The flags match the cherries array and all start false, in step with the hidden Yes
		// button; activateCherry relies on this having run.
		m_activated = new bool[Cherries.Length];
	}
	
	public void BtnNo()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("requestpopup", string.Empty, (System.Byte)0));
	}
	
	public void BtnYes()
    {
        BaseManager<SceneManager>.Instance.RemoveScene(ACT_SCENE, new SceneResult("requestpopup", string.Empty, (System.Byte)1));
	}
}
