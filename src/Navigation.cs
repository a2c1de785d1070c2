/*
 * Switches between UI panels. Navigation buttons call Open for their page. NavigationList then
 * removes the current panel, creates or enables the new one, fires onPanelOpen and onPanelChange,
 * and records the page in a history list. Escape on Android or in the macOS editor, or a call to
 * goBack, pops that history, and at the bottom of it offers to quit. Resuming the app during play
 * switches to the pause page.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public enum NavigationPage {
  main,
      alert,
      getCoins,
      options,
      shop,
      ingame,
      endgame,
      option,
      fixit,
      scoreCounter,
      credit,
      pause,
      code,
      leveling
}

public class Navigation : MonoBehaviour {
  public NavigationPage page;
  /// <summary>
  /// Kept in the same order as NavigationPage, so (int)page indexes the matching name.
  /// </summary>
  public static string[] typeName = {
    "main",
      "alert",
      "getCoins",
      "options",
      "shop",
      "ingame",
      "endgame",
      "option",
      "fixit",
      "scoreCounter",
      "credit",
      "pause",
      "code",
      "leveling"
  };
  
  public static GameObject Open(NavigationPage page) {
    // Once a game has ended, going to ingame reloads the current scene behind the loading screen
    // instead of switching panels, and returns null.
    if (EndGameHandler.shared().endGame 
        && page == NavigationPage.ingame) {
      LoadingScreenController.instance.startShowLoadingScreen(() => {
        Application.LoadLevel(Application.loadedLevel);
      });
      return null;
    }
     
    NavigationList nl = NavigationList.Shared();
    return nl.replace(page);
  }
  
  public static GameObject OpenWithoutActivate(NavigationPage page) {
    NavigationList nl = NavigationList.Shared();
    // The panel is created and recorded in history but left inactive.
    return nl.replace(page, false);
  }
  
  public void OnClick() {
    Open(page);
  }
}
/*
* Navigation Panel List Controler
* should be one in scene
*/
public class NavigationList : MonoBehaviour {  
  [Serializable]
    public class Item {
    /// <summary>
    /// Instance panels are instantiated from source on every open and destroyed on leave; enablable
    /// panels are the source object itself, shown and hidden.
    /// </summary>
    public enum Type {
      instance,
      enablable
    }
    public NavigationPage page;
    public GameObject source;
    public Type type;
  }

  public delegate void delPanelChange();
  public delPanelChange onPanelChange;
  public static Action<Item> onPanelOpen;
  public Action evOnBack;
  
  static NavigationList instance;
  
  public Transform root;
  public Item[] items;
  public GameObject current;
  public Item currentItem;
  public bool historyEventOnly = false;
  
  List<NavigationPage> history = new List<NavigationPage>();
  public bool historyActive = true;

  float _lastOnBackTime = 0;
  
  void Awake() {
    instance = this;
    addToStack(NavigationPage.main);
    addToStack(NavigationPage.ingame);
  }
  
  Item findByPage(NavigationPage page) {
    for (int i = 0; i < items.Length; i++) {
      if (items[i].page == page) {
        return items[i];
      }
    }
    return null;
  }
  
  GameObject createInstance(NavigationPage panelId) {
    Item wichPanel = findByPage(panelId);
    
    // This fires after the old panel is removed but before currentItem is updated.
    onPanelOpen(wichPanel);
    currentItem = wichPanel;
    if (wichPanel.type == Item.Type.enablable) {
      return wichPanel.source;
    }
    GameObject child = Instantiate(wichPanel.source, Vector3.zero, Quaternion.identity) as GameObject;
    
    Transform tr = child.transform;
    tr.parent = root;
    tr.localScale = new Vector3(1, 1, 1);
    tr.localRotation = Quaternion.identity;
    tr.localPosition = Vector3.zero;
    
    return child;
  }
  
  public static NavigationList Shared() {
    return instance;
  }
  
  /*
   * Заменяет текущую панель на новую: убирает текущую, создает новую панель
   */
  public GameObject replace (NavigationPage page, bool active = true, bool addToHistory = true) {
    // Asking for the page already shown does nothing and returns null.
    if (currentItem.page == page) {
      return null;
    }
    removeCurrent();
    
    GameObject instance = createInstance(page);
    
    if (addToHistory) {
      addToStack(page);
    }

    current = instance;
    current.SetActive(active);
    
    if (onPanelChange != null) {
      onPanelChange();
    }
    return current;
  }
  
  public void removeCurrent() {
    if (currentItem != null) {
      if (currentItem.type == Item.Type.instance) {
        Destroy(current);
      } else {
        current.SetActive(false);
        current = null;
      }
    }
  }
  
  // for remove parent for animation
  void removeParent(GameObject go){
    for(Transform t = go.transform.parent; t != null; t = t.parent) {
      UIPanel panel = t.GetComponent<UIPanel>();
      if (panel != null) {
        Destroy(panel.gameObject);
        return;
      }
    }
  }
  
  void Update() {
    if (Application.platform == RuntimePlatform.Android
        || Application.platform == RuntimePlatform.OSXEditor) {
      if (Input.GetKeyDown(KeyCode.Escape) ) {
        onBack();
      }
    }
  }

  public void goBack() {
    onBack();
  }
  
  void onBack() {
    if (!historyActive) {
      return;
    }

    // Read before evOnBack runs, so a handler that changes historyEventOnly affects only the next
    // back press.
    bool _historyOnly = historyEventOnly;
    if (evOnBack != null) {
      evOnBack();
    }
    if (_historyOnly) {
      return;
    }

    // Drops the current page and reopens the previous one without adding it to history again.
    if (history.Count > 1) {
      history.RemoveAt(history.Count -1);
      replace(history[history.Count-1], true, false);
    } else {
      Localization local = Localization.instance;
      UIModal.Open(local.Get("doYouWantExit"), local.Get("yes"), local.Get("no"), () => {
        Application.Quit();
      }, null);
    }
  }
  
  /// <summary>
  /// Opening main clears history. Returning to the page just below the top pops the top instead of
  /// pushing. For example, Awake leaves [main, ingame], opening shop gives [main, ingame, shop],
  /// and opening ingame again gives [main, ingame].
  /// </summary>
  void addToStack(NavigationPage current) {
    if (current == NavigationPage.main) {
      history.Clear();
    }
    if (history.Count > 1) {
      if (history[history.Count-2] == current) {
        history.RemoveAt(history.Count-1);
      } else {
        history.Add(current);
      }
    } else {
      history.Add(current);
    }
  }
  
  void OnApplicationPause(bool pause) {
    if (!pause) {
      // Resuming during play, outside the editor, switches to pause without adding a history
      // entry.
      if (currentItem.page == NavigationPage.ingame
        && !Application.isEditor) 
      {
        replace(NavigationPage.pause, true, false);
      }
    }
  }
}
