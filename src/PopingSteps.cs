/*
 * Runs the spawning loop that starts 2.5 seconds after Start. run repeatedly takes the next step
 * kind, runs that burst or interval to completion, then raises the enemy level. Both step kinds
 * read their numbers at the current enemy level, spawn through PopingRoot only while fewer than
 * maxEnemise enemies are active, and hand a shared DieRefCount to each spawned DieCounter. They
 * then wait until that count reaches zero or maxWaiting seconds pass, then pause. Burst groups run
 * as separate popingEnemise coroutines counted in numberOfCoroutine, and run holds off while eight
 * or more are alive.
 */
using UnityEngine;
using System.Collections;

public class PopingSteps : MonoBehaviour {


    public int maxEnemise = 20;
    /// <summary>
    /// run starts no new step while this many burst group coroutines are alive.
    /// </summary>
    private const int maxNumberOfCoroutine = 8;
    private int numberOfCoroutine;
    public PopingInterval interval;
    public PopingBurst burst;
    public Pool scoutPool;

    /// <summary>
    /// Pattern table: a row is picked at random and read left to right; both rows hold 1, so
    /// getNextStep returns 1, the burst entry of popingStepList.
    /// </summary>
    protected int[,] popingRadomList = new int[,]{{1,1},{1,1}};

    protected PopingRoot pr;
    protected PopingStepItem[] popingStepList;
    protected int popingRadomListIndex;
    protected int popingRadomListPos;
    protected static PopingSteps instance;

    
    void Awake() {
        this.pr = GetComponent<PopingRoot>();
        // The step tags are not serialized, so they are set here for run's switch.
        this.interval.step = PopingStep.interval;
        this.burst.step = PopingStep.burst;
        this.popingStepList = new PopingStepItem[] {
            this.interval, this.burst
        };
        instance = this;
    }

    public static PopingSteps share () {
        return instance;
    }
	
    public void popingActive (bool act) {
        if (act) {
            StartCoroutine(this.run());
        } else {
            // Stops run and every spawning coroutine of this component.
            StopAllCoroutines();
            // The stopped spawning coroutines never reach their decrement.
            numberOfCoroutine = 0;
        }
    }

    /// <summary>
    /// The spawned object's height is replaced by PopingRoot's height.
    /// </summary>
    public void pop(Vector3 pos, int cTry = 0) {
        GameObject go;
        if(!this.pr.manualRun(out go, pos) && cTry < 3){
            // Calls itself again right away, up to four attempts as applyInterval makes.
            this.pop(pos, cTry + 1);
        }
    }
	
	void Start () {
        StartCoroutine(this.startWithDelay());
	}

    IEnumerator startWithDelay () {
        yield return new WaitForSeconds(2.5f);
        this.popingActive(true);
    }
	
    IEnumerator run () {
        while (true) {
            // Rechecks the coroutine count once per second.
            while (this.numberOfCoroutine >= maxNumberOfCoroutine) {
                yield return new WaitForSeconds(1);
            }
            int step = this.getNextStep();
            PopingStepItem ps = this.popingStepList[step];
            switch (ps.step) {
                case PopingStep.burst:
                    // Waiting on the nested coroutine keeps the level raise below until the whole
                    // step, pause included, is done.
                    yield return StartCoroutine(this.applyBurst(ps as PopingBurst));
                    break;
                case PopingStep.interval:
                    yield return StartCoroutine(this.applyInterval(ps as PopingInterval));
                    break;
            }


            // Raising the level fires levelUp, which makes PopingRoot rebuild its group weights.
            EnemiseLevel.shared().up();
        }

    }

    IEnumerator applyBurst(PopingBurst pb)
    {
        
        int element = Mathf.FloorToInt(pb.elements.getValue( EnemiseLevel.shared().getLevel()));
        int groups = Mathf.FloorToInt(pb.groups.getValue(EnemiseLevel.shared().getLevel()));
        int corner = Mathf.FloorToInt(pb.corner.getValue(EnemiseLevel.shared().getLevel()));
        float maxWaiting = pb.maxWaiting.getValue(EnemiseLevel.shared().getLevel());
        float groupPause = pb.groupsPause.getValue(EnemiseLevel.shared().getLevel());
        // Integer split of elements over groups, for example 10 over 3 gives 3 per group.
        int groupElements = Mathf.FloorToInt(element / groups);
        DieRefCount dieCount = new DieRefCount();
        SpwanSurface spwanSurface = SpwanSurface.shared();
        int[] suffleList = spwanSurface.getRandonSpoteList();

        for (int i = 0; i < groups; i++)
        {
            // Group i starts 10*i seconds after the burst begins.
            int delay = 10 * i;
                        
            // Each later group is 25% smaller than the base: 8 per group gives 8, 6, 4, 2, and a
            // fifth group gets 0.
            float el = (groupElements) * (1-(i*0.25f));
            // Each group uses its own shuffled spawn spot and opens with a 5-second scout wait.
            StartCoroutine(this.popingEnemise(delay, 5f, suffleList[i], (int)el, dieCount));
        }

        // Death counting starts after a fixed 10 seconds, then maxWaiting is spent one second at a
        // time.
        yield return new WaitForSeconds(10);
        while (dieCount.count > 0 && maxWaiting > 0)
        {
            yield return new WaitForSeconds(1);
            maxWaiting--;
        }

        yield return new WaitForSeconds(pb.pause.getValue(EnemiseLevel.shared().getLevel()));


    }

    IEnumerator popingEnemise(float startDelay, float scoutTime, int spotId, int numberOfEnemises, DieRefCount refCount )
    {
        // Counter is raised at entry and lowered at exit; popingActive(false) clears it.
        numberOfCoroutine++;
        
        if(startDelay > 0)
        {
            yield return new WaitForSeconds(startDelay);
        }

        // The first spawn of a group is taken from the scout pool; after its wait, spawns come
        // from PopingRoot's weighted pick.
        Pool scout = scoutTime > 0 ? this.scoutPool : null;
        GameObject go = null;
        for (int i=0; i < numberOfEnemises; )
        {
            // While the active-enemy cap is reached, i is not advanced, so this spawn is retried
            // each second.
            if (this.maxEnemise > ELEnemise.numberOfEnemiseActive)
            {
                Vector3 s = SpwanSurface.shared().getSpote( spotId, 5.5f);

                // A failed spawn still advances i, so it counts toward the group's total.
                if (this.pr.manualRun(out go, s, scout))
                {
                    DieCounter dc = go.GetComponent<DieCounter>();
                    if (dc != null)
                    {
                        dc.setCounter(refCount);
                    }
                }
                if (scoutTime > 0)
                {
                    yield return new WaitForSeconds(scoutTime);
                    scoutTime = 0;
                    scout = null;
                }

                i++;
            }

            // One second between spawns, added after the scout wait for the first one.
            yield return new WaitForSeconds(1);
        }

        numberOfCoroutine--;
    }

    IEnumerator applyInterval(PopingInterval pi) {
        float duration = pi.duration.getValue( EnemiseLevel.shared().getLevel());
        int elements = Mathf.FloorToInt(pi.elements.getValue(EnemiseLevel.shared().getLevel()));
        float maxInterval = pi.maxWaiting.getValue(EnemiseLevel.shared().getLevel());
        // With duration 20 and 5 elements, one spawn comes every 4 seconds; the do-while still
        // spawns once when elements is 0 or less.
        float iterationPause = duration/elements;
        DieRefCount dieCount = new DieRefCount();
        do {
            if (this.maxEnemise > ELEnemise.numberOfEnemiseActive) {                
                elements--;
                int cTry =0;
                GameObject go;
                // Up to four attempts, each at a fresh random point.
                while (!this.pr.manualRun(out go, SpwanSurface.shared().getRandomPoint()) && cTry < 3) {
                    cTry++;
                }
                // go holds the last attempt's result and is null when all four failed.
                if (go != null) {
                    DieCounter dc = go.GetComponent<DieCounter>();
                    if (dc != null)
                    {
                        dc.setCounter(dieCount);
                    }
                }
                    
                
                yield return new WaitForSeconds(iterationPause);
            } else
            {
                yield return new WaitForSeconds(1);
            }
            
        } while(elements > 0);

        while(dieCount.count > 0 && maxInterval > 0)
        {
            yield return new WaitForSeconds(1);
            maxInterval--;
        }

        yield return new WaitForSeconds (pi.pause.getValue(EnemiseLevel.shared().getLevel()));
    }

    /// <summary>
    /// Once a row's two entries are used, Random.Range(0, 2) picks row 0 or 1 and reading restarts
    /// at position 0.
    /// </summary>
    int getNextStep () {
        if (this.popingRadomListPos >= this.popingStepList.Length) {
            this.popingRadomListIndex = Random.Range( 0, 2);
            this.popingRadomListPos =0;
        }
        return this.popingRadomList[this.popingRadomListIndex, this.popingRadomListPos++];
    }
}
