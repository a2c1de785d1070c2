/*
 * Keeps the best score in KeyValueStorage behind a static cache, where -1 means not yet loaded and
 * a missing key reads as 0. Every set writes through and saves.
 */
using UnityEngine;

using System.Xml.Serialization;

public class HightScore
{
	
	// High score handling
	private static string key = "my_hs";

    private static int _hsScore = -1;
    public static int hsScore {
        get
        {
            if (_hsScore == -1)
            {
                _hsScore = KeyValueStorage.shared().getInt(key, 0);
            }
            return _hsScore;
        }
        set
        {
            _hsScore = value;
            KeyValueStorage.shared().setInt(key, value).save();
        }
    }

	
	public static int getHightScore()
	{
        return hsScore;
	}
	/// <summary>
	/// Replaces the score only when newScore is higher or force is set, then force-completes each
	/// mission whose type is achiveNewHightScore; returns whether it replaced the score.
	/// </summary>
	public static bool setHightScore( int newScore, bool force = false )
	{
		
		int current = getHightScore();
		if(current < newScore || force ){

            hsScore = newScore;

            MissionRoot.Shared().eachItem((obj) => 
            {
                if (obj.param.type == MissionItem.achiveNewHightScore)
                {
                    obj.forceComplete();
                }
            });
			return true;
		}
		return false;
	}
}
