/*
 * Holds three static pause flags. Time.timeScale is 0 while any of them is true and returns to 1
 * once all are false; each setter recomputes it.
 */
using UnityEngine;

public class AkPause {
    static bool _modal = false;
    static bool _menu = false;
    static bool _shortPause = false;

    public static bool menu {
        get { return _menu; }
        set { _menu = value; updatePause(); } 
    }

    public static bool modal {
        get { return _modal; }
        set { _modal = value; updatePause(); }    
    }

    public static bool shortPause {
        get { return _shortPause; }
        set { _shortPause = value; updatePause(); }    
    }

    static void updatePause()
    {
        if (_menu == false && _shortPause == false && _modal == false) {
            Time.timeScale = 1;
        } else {
            Time.timeScale = 0;
        }
    }
}
