/*
 * Each frame, reads the fortune, a score and the wrench count, and rewrites a label only when its
 * value differs from the cached one. The score is the current level's points or the stored high
 * score, depending on scoreType. Coins and score count up from 0 when scoreAnimationDuration is
 * positive.
 */
using UnityEngine;
public class ScoreAndCoins : IgnoreTimeScale {
	
	public enum ScoreType {
		current,
		height
	}
	public UILabel coins;
	public UILabel score;
    public UILabel wrenches;
	public float scoreAnimationDuration;
	public ScoreType scoreType;

	private double coinsCache = -1;
	private double scoreCache = -1;
    private int wrenchCache = -1;

    /// <summary>
    /// Stops label animations still running and resets every cache to -1, so the next Update
    /// rewrites each assigned label even if its value is unchanged.
    /// </summary>
    private void OnEnable() {

        StopAllCoroutines();
        coinsCache = -1;
        scoreCache = -1;
        wrenchCache = -1;
    }

	double getCoins(){
		return Money.Shared().getFortune();
	}

	double getScore(){
		return (scoreType == ScoreType.current) ? LevelProgression.points : HightScore.getHightScore();
    }

	void Update(){
        double co = getCoins();
		double sc = getScore();

		// A null or destroyed label converts to false through Unity's object check, so unassigned
		// labels are skipped. The animation always restarts from 0, not from the previous value.
		if(coins && coinsCache != co){
			coinsCache = co;

			if(scoreAnimationDuration > 0){
				StartCoroutine(Helper.startAnimationLabel(coins, 0, coinsCache, scoreAnimationDuration));
			}else{
				coins.text = coinsCache.ToString();
			}
			
		}
		
		if(score && scoreCache != sc){
			scoreCache = sc;

			if(scoreAnimationDuration > 0){
				StartCoroutine(Helper.startAnimationLabel(score, 0, scoreCache, scoreAnimationDuration));
			}else{
				score.text = UtilUI.amountFormat((int)scoreCache);
			}
		}

        if (wrenches)
        {
            int w = Wrenches.Shared().getWrenches();

            if (wrenchCache != w)
            {
                wrenches.text = w.ToString();
                wrenchCache = w;

            }
        }
	}

}
