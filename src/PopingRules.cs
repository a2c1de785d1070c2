/*
 * Serializable spawn tuning. PopingBeginEnd maps an enemy level linearly from Begin at level 0 to
 * end at levelMax. Interval and burst steps each add their own ranges to the shared pause and
 * maxWaiting, and each is tagged with its step kind at runtime rather than by serialization.
 */
using UnityEngine;

[System.Serializable]
public class PopingRules {
	public float startPoint;
	public float endPoint;
	public PopingItem[] items;

    public bool isEnd( int point )
    {
        // Strictly greater, so a point equal to endPoint is not past the end.
        return point > this.endPoint;
    }
	
}

[System.Serializable]
public class PopingBeginEnd {
    public float Begin;
    public float end;

    public float getValue ( float level )
    {
        // With Begin 2 and end 12, level 5 gives 5/25 * 10 + 2 = 4.
        float value =  (level / EnemiseLevel.levelMax) * (this.end - this.Begin) + this.Begin;
        return value;
    }
}



[System.Serializable]
public class PopingInterval : PopingStepItem{

    public PopingBeginEnd duration;
    public PopingBeginEnd elements;        
}

[System.Serializable]
public class PopingBurst : PopingStepItem {
    public PopingBeginEnd elements;
    public PopingBeginEnd groups;
    public PopingBeginEnd corner; 
    public PopingBeginEnd groupsPause;
}

public class PopingStepItem {
    [System.NonSerialized]
    public PopingStep step;

    public PopingBeginEnd pause;
    public PopingBeginEnd maxWaiting;
}
