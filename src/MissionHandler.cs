/*
 * Static helpers that make display copies of prefabs for menu screens, plus lookups for mission
 * types and enemy prefabs through a scene singleton. attachEnemise clones the source, strips its
 * particle systems, Rigidbody and scripts, moves every transform onto the menuonly layer and
 * parents the copy to the target. attachWeapon builds on attachEnemise. attachGear keeps the
 * copy's components and only relayers it and parents it.
 */
using UnityEngine;

public class MissionHandler : MonoBehaviour 
{
	/// <summary>
	/// Mission kinds that track a progress value; isProgressType checks membership here.
	/// </summary>
	private MissionItem[] progressType = new MissionItem[] {
		MissionItem.killEnemieOfType,
		MissionItem.KeepAliveRelic,
		MissionItem.collectCoins,
		MissionItem.collectionCoinsInOneGame,
		MissionItem.reachScoreInOneGame,
		MissionItem.spendCoinsInShop,
		MissionItem.getXTotem,
		MissionItem.killEnemieOfTypeWithWeapon,
		MissionItem.reachScore,
	};

	public GameObject gear;
	public ELEnemise[] enemise;
	static MissionHandler instance;

	void Awake()
	{
		instance = this;
	}

	public static MissionHandler shared()
	{
		return instance;
	}

	public bool isProgressType(MissionItem mi)
	{
		for(int i = 0, c = progressType.Length; i < c; i++)
		{
			if(progressType[i] == mi)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first enemy prefab of the requested type, or null when none matches.
	/// </summary>
	public ELEnemise getEnemise(EnemiseType type)
	{
		foreach(ELEnemise em in enemise)
		{
			if(em.type == type)
			{
				return em;
			}
		}
		return null;
	}

    public static GameObject attachWeapon(GameObject source, Transform target)
    {
        GameObject go = attachEnemise(source, target);

        Helper.traversTransformRec(go.transform, tr => {
            tr.gameObject.layer = (int)Layers.menuonly;
        });

        // After attaching, the target itself is reset to its parent's origin.
        target.localPosition = Vector3.zero;
        return go;
    }

    public static GameObject attachEnemise(GameObject source, Transform target)
    {
        // The copy is turned 225 degrees around Y so that it is seen at an angle in the menu.
        GameObject go = Instantiate(source, Vector3.zero, Quaternion.AngleAxis(225, Vector3.up)) as GameObject;
        removeParticeSystem(go);
        Transform tr = go.transform;

        Helper.traversTransformRec(tr, tri =>
        {
            tri.gameObject.layer = (int) Layers.menuonly;
        });

        go.layer = (int) Layers.menuonly;
        Destroy(go.rigidbody);
        // Removing every MonoBehaviour leaves a model with no behaviour. Unity destroys these at
        // the end of the frame, so they are still present when this method returns.
        MonoBehaviour[] mbs = go.GetComponents<MonoBehaviour>();
        for (int i = 0, c = mbs.Length; i < c; i++)
        {
            Destroy(mbs[i]);
        }
        go.SetActive(true);

        tr.parent = target;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        return go;
    }

    public static GameObject attachGear(GameObject source, Transform target)
    {
        GameObject go = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;
        Transform tr = go.transform;
        go.SetActive(true);

        Helper.traversTransformRec(tr, tri =>
        {
            tri.gameObject.layer = (int)Layers.menuonly;
        });
        tr.parent = target;
        // Gear is lifted 0.9 units above the target instead of sitting at its origin.
        tr.localPosition = new Vector3(0, 0.9f, 0);
        tr.localScale = Vector3.one;
        return go;
    }
	

	static void removeParticeSystem(GameObject go)
	{
		ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0, c = particleSystems.Length; i < c; i++)
		{
			Destroy(particleSystems[i]);
		}
	}

	public class Mission 
	{
		public string description;
		public float progression;
		public GameObject gameobject;
		public bool isCompleted;
		public MissionItem type;
		public bool isProgress;
	}
}
