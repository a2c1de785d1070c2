/*
 * Builds and shows the Facebook gift panel, with one checkbox row per incoming friend request and,
 * in gift modes, one per friend using the app. open connects without forcing login, clears old
 * rows, then fetches requests and users before deciding visibility. The panel appears on the main
 * page when rows exist, or always when forced. validate applies the checked rows: received
 * wrenches are added, and asked-for senders and checked friends share a single request dialog.
 * Handled requests are deleted. The completion handler and the opened callback live from open
 * until close.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIGiftBox : MonoBehaviour {

    /// <summary>
    /// Mode of the last successful open; its enum name also prefixes the dialog title key in
    /// validate.
    /// </summary>
    private AkRequestType userRequestType;

    public ColoredBackground[] backgroundColor;
    public GameObject source;
    public GameObject panel;
    public GameObject rootItem;
    public UIWidget background;
    public UIPanel clippedPanel;
    public UILabel checkLabel;
    public GameObject noFriends;
    public UIGrid grid;

    private static UIGiftBox instance;

    /// <summary>
    /// Toggle state of the check-all button; reset returns it to false.
    /// </summary>
    private bool isCheckAll = false;

    /// <summary>
    /// Receives true when the dialog returned a non-empty message or, when no dialog was needed,
    /// when any row was checked.
    /// </summary>
    private Action<bool> _completionHandler;
    private Action _boxOpened;
    private bool _force;
    [System.Serializable]
    public class ColoredBackground
    {
        public AkRequestType type;
        public bool isRequest;
        public Color color;
    }

    /// <summary>
    /// Number of rows built since the last reset; it decides visibility and the no-friends notice.
    /// </summary>
    private  int injectCounter = 0;

	void Awake () {
        instance = this;
	}

    void OnEnable()
    {
        NavigationList.onPanelOpen += onPanelOpen;
    }

    void OnDisable()
    {
        NavigationList.onPanelOpen -= onPanelOpen;
    }

    /// <summary>
    /// Re-evaluates visibility whenever navigation opens the main page, so rows built elsewhere
    /// appear on return to main.
    /// </summary>
    void onPanelOpen(NavigationList.Item item)
    {
        if(item.page == NavigationPage.main)
        {
            panelActiveIfNeed();
        }
    }
    
    public static UIGiftBox shared()
    {
        return instance;
    }

    /// <summary>
    /// The first entry matching both the type and the received-request flag wins; with no match,
    /// the colour is white.
    /// </summary>
    Color findColorByTypeAndRequest(AkRequestType type, bool isRequest)
    {
        for(int i = 0; i < backgroundColor.Length; i++)
        {
            if(backgroundColor[i].type == type && backgroundColor[i].isRequest == isRequest)
            {
                return backgroundColor[i].color;
            }
        }
        return Color.white;
    }

    public void open(AkRequestType popupType, Action<bool> completionHandler = null, bool force = false, Action boxOpened = null)
    {
        // In the editor, four identical test requests are injected directly without deduplication,
        // and the method returns before any network or visibility logic.
        if(Application.isEditor)
        {
            AkUser u = new AkUser();
            u.userId = 1068254081;
            u.username = "super man";
            AkRequest r = new AkRequest();
            r.type = AkRequestType.askGiftWrenche;
            r.sender = u;
            injectUser(r, u, AkRequestType.askGiftWrenche);
            injectUser(r, u, AkRequestType.askGiftWrenche);
            injectUser(r, u, AkRequestType.askGiftWrenche);
            injectUser(r, u, AkRequestType.askGiftWrenche);
            return;
        }
        // Passing false means no login is started; without a session no rows are built, and
        // visibility is decided from the current state.
        UIFacebookConnectFlow.OnConnected(false, (bool bln) =>
        {
            if(bln)
            {
                if(force)
                {
                    // The loading modal covers the fetch; panelActive hides it again whether or
                    // not the panel shows.
                    LoadingModal.shared().showModal=true;
                }
                // reset runs before the new handler and flags are stored, because it also clears
                // _force.
                reset();
                _completionHandler = completionHandler;
                _boxOpened = boxOpened;
                _force = force;
                userRequestType = popupType;
                switch(popupType)
                {
                    case AkRequestType.giftWrenche:
                    case AkRequestType.askGiftWrenche:
                        // Users are fetched only after requests are injected, so request rows come
                        // first and the visibility check waits for both.
                        AkLeaderboardFB.Shared().checkFriendsRequest((AkRequest[] requests) =>
                        {
                            Prime31.Utils.logObject(requests);
                            if(requests != null)
                            {
                                injectRequest(requests);
                            }

                            AkLeaderboardFB.Shared().getFriendsUserApp((AkUser[] users) =>
                            {
                                if(users != null)
                                {
                                    injectUsers(users, userRequestType);
                                }
                                panelActiveIfNeed();
                            });
                        });
                        break;
                    // In none mode only incoming requests are listed; no friend rows are added.
                    case AkRequestType.none:
                        AkLeaderboardFB.Shared().checkFriendsRequest((AkRequest[] requests) =>
                        {
                            if(requests != null)
                            {
                                injectRequest(requests);
                            }
                            panelActiveIfNeed();
                        });
                        break;
                }
            }
            else
            {
                panelActiveIfNeed();
            }
        });
    }

    void reset()
    {
        _force = false;
        injectCounter = 0;
        isCheckAll = false;
        List<GameObject> backup = new List<GameObject>();
        foreach(Transform child in rootItem.transform)
        {
            backup.Add(child.gameObject);
        }
        backup.ForEach((GameObject child) =>
        {
            Destroy(child);
        });

    }

    void panelActiveIfNeed()
    {
        // For example, 3 rows while on the main page shows the panel; 0 rows unforced hides it; a
        // forced open shows it even when empty, with the no-friends notice.
        if(((injectCounter > 0) && (NavigationList.Shared().currentItem.page == NavigationPage.main)) || _force)
        {
            panelActive(true);
        }
        else
        {
            panelActive(false);
        }
    }

    void panelActive(bool act)
    {
        if(_force)
        {
            LoadingModal.shared().showModal = false;
        }
        if(act)
        {
            noFriends.SetActive(injectCounter == 0);
            labelCheck(isCheckAll);
            // The opened callback fires at most once per open and is then cleared.
            if(_boxOpened != null)
            {
                _boxOpened();
                _boxOpened = null;
            }
        }
        panel.SetActive(act);
        if(act)
        {
            resetPosition();
        }
    }

    void close()
    {
        reset();
        panelActive(false);
    }

    /// <summary>
    /// A row is shown only when there is a user and the type is not none.
    /// </summary>
    bool needToDisplay(AkRequest r, AkUser u, AkRequestType t)
    {
        if(u == null || t == AkRequestType.none)
        {
            return false;
        }
        return true;
    }

    void injectUser(AkRequest request, AkUser user, AkRequestType type)
    {
        AkRequest rq = request;
        // A request's sender takes precedence over the user argument.
        AkUser u = request != null ? request.sender : user;
        if(needToDisplay(rq, u, type))
        {
            GameObject item = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;
            item.transform.parent = rootItem.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(0,0,-100);
            UIGiftItem giftItem = item.GetComponent<UIGiftItem>();
            giftItem.dragObject.target = rootItem.transform;
            giftItem.backgroundStreach.widgetContainer = background;
            giftItem.setData(rq, u, type, findColorByTypeAndRequest(type, request != null));
            injectCounter++;
        }
        else if(request != null)
        {
            // Requests that produce no row are deleted at once through the leaderboard.
            AkLeaderboardFB.Shared().delRequest(request.requestId);
        }
    }

    void injectRequest(AkRequest[] request)
    {
        List<string> saving = new List<string>();
        for(int i = 0 ; i < request.Length ; i++)
        {
            Prime31.Utils.logObject(request[i]);            
            // Duplicate key built from the request text and sender id (or "null"); for example,
            // two identical requests from the same sender yield one row. Skipped duplicates are
            // not deleted.
            string c = request[i].ToString()+"__"+((request[i].sender == null) ? "null": request[i].sender.userId.ToString());
            if(saving.Contains(c) == false)
            {
                saving.Add(c);
                injectUser(request[i], null, request[i].type);
            }
        }
        resetPosition();
    }

    void injectUsers(AkUser[] users , AkRequestType type)
    {
        for ( int i = 0 ; i < users.Length ; i++ )
        {
            injectUser(null, users[i], type);
        }
        resetPosition();
    }

    void resetPosition()
    {
        grid.Reposition();
    }

    void validate()
    {
        // Gift items and checkboxes are paired by index, which relies on each row holding exactly
        // one UICheckbox.
        UIGiftItem[] itemsG = rootItem.GetComponentsInChildren<UIGiftItem>();
        UICheckbox[] itemsC = rootItem.GetComponentsInChildren<UICheckbox>();
        List<AkUser> usersToSend = new List<AkUser>();
        int giftReceved = 0;
        for(int i = 0; i < itemsG.Length; i++)
        {
            AkRequest r = itemsG[i].getRequest();
            AkUser u = itemsG[i].getUser();
            AkRequestType type = itemsG[i].getType();

            // Every checked row counts here, not only gift rows.
            if(itemsC[i].isChecked)
            {
                giftReceved++;
            }

            if(r != null)
            {
                if(itemsC[i].isChecked)
                {
                    switch(r.type)
                    {
                        case AkRequestType.giftWrenche:
                            Wrenches.Shared().addWrenches(1);
                            break;
                        case AkRequestType.askGiftWrenche:
                            if(!usersToSend.Contains(u))
                            {
                                usersToSend.Add(u);
                            }
                            break;
                    }
                }
                // Checked requests are deleted once applied; unchecked ones stay for a later open.
                if(itemsC[i].isChecked || r.type == AkRequestType.none)
                {
                    AkLeaderboardFB.Shared().delRequest(r.requestId);
                }
            }
            else if(u != null)
            {
                if(itemsC[i].isChecked)
                {
                    if(!usersToSend.Contains(u))
                    {
                        usersToSend.Add(u);
                    }
                }
            }
        }
        Localization loc = Localization.instance;
        // For example, giftWrenche yields the title key "giftWrenche_dialog_title" and is also
        // passed as the request data.
        string str = Enum.GetName(typeof(AkRequestType), userRequestType);
        if(usersToSend.Count > 0)
        {
            AkLeaderboardFB
                .Shared()
                .dialogRequest(loc.Get(str + "_dialog_title"), str, usersToSend.ToArray(), (Prime31.P31Error err, string message) =>
            {
                if(_completionHandler != null)
                {
                    // The dialog counts as successful when it returns a non-empty message; the
                    // error argument is not inspected.
                    _completionHandler(message != null && message.Length > 0);
                }
                close();
            });
        }
        else
        {
            if(_completionHandler != null)
            {
                _completionHandler(giftReceved > 0);
            }
            close();
        }
    }

    void checkall()
    {
        isCheckAll = !isCheckAll;
        labelCheck(isCheckAll);
        UICheckbox[] itemsC = rootItem.GetComponentsInChildren<UICheckbox>();
        for(int i = 0; i < itemsC.Length; i++)
        {
            itemsC[i].isChecked = isCheckAll;
        }
        // Refreshes the clipped panel so the changed checkboxes redraw.
        clippedPanel.Refresh();
    }

    void labelCheck(bool check)
    {
        Localization loc = Localization.instance;
        checkLabel.text = loc.Get(check ? "uncheckall":"checkall");
    }
}
