using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks open scenes and popups. While any popup exists, every scene is disabled and only the
/// popup at actPopup is enabled.
/// </summary>
public class SceneManager : BaseManager<SceneManager>
{
    private const string EMPTY_SCENE = "EmptyScene";

    private AsyncOperation asyncOp;

    public List<GameScene> updateList;
    public List<GameScene> listScenes;
    public List<GameScene> listPopups;
    /// <summary>
    /// Index into listPopups of the active popup, or -1 when there are no popups. It must be
    /// shifted whenever a popup before it is removed.
    /// </summary>
    int actPopup = -1;

    /// <summary>
    /// Konstruktor: Erstellt Listen für gerade angezeigte Popups und Scenes
    /// </summary>
    public SceneManager()
    {
        listScenes = new List<GameScene>();
        listPopups = new List<GameScene>();
        updateList = new List<GameScene>();
    }

    /// <summary>
    /// Fügt eine Scene hinzu
    /// </summary>
    /// <param name="name">Name der Scene oder Popup</param>
    public void AddScene(SceneList name)
    {
        AddScene(name, false, null, false);
    }

    public void AddScene(SceneList name, SceneParam param)
    {
        AddScene(name, false, param, false);
    }

    /// <summary>
    /// Fügt eine Scene hinzu
    /// </summary>
    /// <param name="name">Name der Scene oder Popup</param>
    /// <param name="isPopup">Name ist ein Popup: true, sonst false</param>
    public void AddScene(SceneList name, bool isPopup)
    {
        // From here on isTopPopup defaults to true, so a new popup becomes the active one.
        AddScene(name, isPopup, null, true);
    }

    public void AddScene(SceneList name, bool isPopup, SceneParam param)
    {
        AddScene(name, isPopup, param, true);
    }

    public void AddScene(SceneList name, bool isPopup, bool isTopPopup)
    {
        AddScene(name, isPopup, null, isTopPopup);
    }

    /// <summary>
    /// Fügt eine Scene hinzu
    /// </summary>
    /// <param name="name">Name der Scene oder Popup</param>
    /// <param name="isPopup">Name ist ein Popup: true, sonst false</param>
    /// <param name="param">Parameter der in der Scene angesprochen werden kann</param>
    /// <param name="isTopPopup">Ist es ein TopPopup (wird oben drauf gesetzt), sonst wird das letzte genommen</param>
    public void AddScene(SceneList name, bool isPopup, SceneParam param, bool isTopPopup)
    {
        if (name == SceneList.EMPTY) {
            return;
        }
        
        //nur ein Popup/Scene einmal erstellen
        bool isActiv = isSceneActiv(name, isPopup);
        // A name already in the same list is ignored, and its param is dropped. The same name may
        // still exist once as a scene and once as a popup.
        if (isActiv) {
            return;
        }

        GameScene gameScene = new GameScene(name, param);
        // Stays in updateList until its checkForGameObject returns true during OnLateUpdate.
        updateList.Add(gameScene);

        if (isPopup == false)
        {
            listScenes.Add(gameScene);
        }
        else
        {
            listPopups.Add(gameScene);
            // Without isTopPopup the active popup is kept. For example, with popups [A, B] and B
            // active, adding C leaves B active.
            if (isTopPopup || actPopup < 0) {
                actPopup = listPopups.Count - 1;
            }
        }

        //StateAnpassung der Scenes und Popups
        changeStates();
    }

    /// <summary>
    /// Entfernt die angegebene Scene aus der Liste Scenes oder Popup und entlädt sie
    /// </summary>
    /// <param name="name">Name der Scene oder Popup</param>
    public void RemoveScene(SceneList name)
    {
        RemoveScene(name, null);
    }

    public void RemoveScene(SceneList name, SceneResult result)
    {
        if (name == SceneList.EMPTY) {
            return;
        }

        // Popups are searched before scenes, so a name used by both removes the popup first.
        for (int i = 0; i < listPopups.Count; i++)
        {
            GameScene removedPopup = listPopups[i];
            if (removedPopup._name == name) {
                listPopups.RemoveAt(i);

                // Removing the active popup activates the last remaining one, or -1 if none
                // remain. With [A, B, C] and B active, removing B activates C, and removing A
                // keeps B active.
                if (i == actPopup) {
                    actPopup = listPopups.Count - 1;
                } else if (i < actPopup) {
                    actPopup--;
                }

                removedPopup._scene.SendMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
                GameObject.Destroy(removedPopup._scene);

                // States are updated before OnResult is raised. The removed popup is no longer in
                // the lists, so it does not receive the result.
                changeStates();
                if (result != null) {
                    RaiseFunctionOnAllScenes("OnResult", result);
                }
                resourceUnload();
                return;
            }
        }

        // The result is only raised for popups; a plain scene removal ignores it.
        foreach (GameScene removedScene in listScenes)
        {
            if (removedScene._name == name)
            {
                removedScene._scene.SendMessage("OnDestroy", SendMessageOptions.DontRequireReceiver);
                GameObject.Destroy(removedScene._scene);
                // Removing from the list inside foreach works only because the loop returns right
                // after.
                listScenes.Remove(removedScene);
                resourceUnload();
                return;
            }
        }
    }

    /// <summary>
    /// Returns whether the given scene was loaded.
    /// </summary>
    /// <returns><c>true</c>, if the scene is loaded, <c>false</c> otherwise.</returns>
    /// <param name="name">Name of the scene</param>
    public bool isSceneLoaded(SceneList name)
    {
        if (name == SceneList.EMPTY) {
            return false;
        }

        foreach (GameScene act in listPopups)
        {
            if (act._name == name) {
                return true;
            }
        }

        foreach (GameScene act in listScenes)
        {
            if (act._name == name) {
                return true;
            }
        }

        return false;
    }

    public void ClearScenes() {
        foreach (GameScene sc in listScenes)
            GameObject.Destroy(sc._scene);
        
        foreach (GameScene sc in listPopups)
            GameObject.Destroy(sc._scene);

        actPopup = -1;
        listPopups.Clear();
        listScenes.Clear();
        updateList.Clear();
        // The lists are emptied and actPopup reset before the empty level loads.
        Application.LoadLevel(EMPTY_SCENE);
    }

    public override void OnLateUpdate()
    {
        if (updateList.Count == 0) {
            return;
        }
        
        // Entries are removed during the loop, so it iterates a copy; removing from the list being
        // iterated would throw.
        GameScene[] uList = updateList.ToArray();
        foreach (GameScene game in uList) {
            if (game.checkForGameObject()) {
                updateList.Remove(game);
            }
        }
    }

    /// <summary>
    /// Sets the state directly; the next changeStates call can override it.
    /// </summary>
    public void activateScene(SceneList name)
    {
        setState(name, true);
    }

    public void deactivateScene(SceneList name)
    {
        setState(name, false);
    }

    // ############################ Private Functions ##############################

    /// <summary>
    /// Prüft, ob die Scene schon aktiv ist
    /// </summary>
    /// <param name="scene">Name der Scene</param>
    /// <param name="needToBeAPopup">Eigenschaft, dass es sich um ein Popup handeln muss</param>
    private bool isSceneActiv(SceneList scene, bool needToBeAPopup)
    {
        // Only the list matching needToBeAPopup is searched.
        List<GameScene> list = null;
        if (needToBeAPopup)
        {
            list = listPopups;
        }
        else
        {
            list = listScenes;
        }

        foreach (GameScene act in list)
        {
            if (act._name == scene) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// actPopup is negative only when listPopups is empty, so the else branch never has popups to
    /// handle.
    /// </summary>
    private void changeStates() {
        if (actPopup >= 0)
        {
            foreach (GameScene act in listScenes)
            {
                act.setState(false);
            }

            for (int i = 0; i < listPopups.Count; i++)
            {
                GameScene act = listPopups[i];
                act.setState(actPopup == i);
            }
        }
        else
        {
            foreach (GameScene act in listScenes)
            {
                act.setState(true);
            }
        }
    }

    /// <summary>
    /// Scenes are searched before popups, and only the first match changes.
    /// </summary>
    private void setState(SceneList name, bool state)
    {
        foreach (GameScene sc in listScenes)
        {
            if (sc._name == name)
            {
                sc.setState(state);
                return;
            }
        }

        foreach (GameScene sc in listPopups)
        {
            if (sc._name == name)
            {
                sc.setState(state);
                return;
            }
        }
    }

    private void resourceUnload()
    {
        // A new unload is started only when none is running; calls made while one runs are
        // dropped, not queued.
        if (asyncOp == null || asyncOp.isDone) {
            asyncOp = Resources.UnloadUnusedAssets();
        }
    }

    public void RaiseFunctionOnAllScenes(string function)
    {
        RaiseFunctionOnAllScenes(function, null);
    }

    public void RaiseFunctionOnAllScenes(string function, object parameter) {
        // Handlers may add or remove scenes, so the message goes to a snapshot. Popups receive it
        // before scenes.
        List<GameScene> list = new List<GameScene>();
        foreach (GameScene sc in listPopups) {
            if (sc._scene != null)
                list.Add(sc);
        }

        foreach (GameScene sc in listScenes) {
            if (sc._scene != null)
                list.Add(sc);
        }

        foreach (GameScene sc in list) {
            if (sc._scene != null) {
                sc._scene.SendMessage(function, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
   
}
