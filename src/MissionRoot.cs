/*
 * Tracks three missions per hero level and turns completing them into level-ups. Awake builds the
 * items for missionList[hero level - 1] into a static array, and each item loads its saved
 * progress under a key made of the level index and its mission type. Game code advances items
 * through inc, value, compare or LevelProgression's score setter. Each change reaches notify,
 * which fires onMissionChange. Once all three items are complete, notify silently raises the hero
 * level, builds the next list, calls onUp and saves. Progress is also flushed on pause and when
 * leaving the in-game page.
 */
using UnityEngine;

[System.Serializable]
public class MissionParam
{
	public MissionItem		type;

	public EnemiseType		enemiseType;

	public WeaponType		weaponType;

    public int targetGoal;
}

[System.Serializable]
public class MissionList
{
    public MissionParam[] item;
}

public class MissionRoot : MonoBehaviour {
	public MissionList[] missionList;

	/// <summary>
	/// generateItem reads exactly this many entries, so each MissionList needs at least three
	/// items.
	/// </summary>
	public const int itemSize = 3;

    
	private const string keyMissionLevel = "mission_level";

	private static MissionRoot instance;

	/// <summary>
	/// Static, so built items outlive this component and a later MissionRoot's Awake reuses them
	/// unless forced.
	/// </summary>
	private static MissionRoot.ItemBase[]  items;
	
	void Awake ()
	{

		// Items are built before instance is set; reset then clears per-game counters.
		generateItem ();
		instance = this;

		reset ();
	}

	public static MissionRoot Shared(){
		return instance;
	}
	
	public int level {
		get {
			// Hero level 1 maps to missionList[0].
			return HeroLevel.shared().getLevel () - 1;
		}
	}
	
	public bool haveMission(){
		// False once the hero level runs past missionList, since generateItem then leaves items
		// null.
		return items != null;
	}
	
	private void generateItem (bool force = false)
	{

		if (items == null || force){
			items = null;
			if (level<missionList.Length){
				int completedItemCount = 0;
				items = new MissionRoot.ItemBase[itemSize];
				for (int i=0; i<itemSize; i++){
                    MissionParam param = missionList[level].item[i];
					items[i] = MissionRoot.ItemBase.createWithParam( param, this);
					if (items[i].isCompleted ()){
						completedItemCount++;
					}
				}
				// A list whose saved progress is already complete is skipped at once: the hero
				// levels up silently and the next list is built, repeating until an incomplete
				// list or the end of missionList.
				if (completedItemCount>= itemSize){
					HeroLevel.shared().up (true);
					generateItem(true);
				}
			}
		}
	}
	
	public void eachItem(System.Action<MissionRoot.ItemBase> callback){
		if (items != null){
			for (int i=0; i<items.Length; i++){
				// Null entries are skipped, such as slots not yet filled while generateItem is
				// building the array.
				if (items[i] != null){
					callback(items[i]);
				}
			}
		}
	}
	
	public void reset(){
		eachItem ((obj)=>{
			obj.reset();
		});
	}
	
	public void inc(MissionItem i, int inc){
		eachItem((obj)=>{
			if (obj.param.type == i){
				(obj as ItemIterator).inc(inc);
			}
		});
	}
	
	private void notify(ItemBase item){
		int completed = 0;
		eachItem((i)=>{
			if (i.isCompleted()){
				completed++;
			}
		});
		// All three complete: level up silently and build the next list before announcing the
		// change and calling onUp, so listeners see the new missions.
		if (completed>=itemSize){

			HeroLevel.shared().up(true);
			generateItem (true);
            if (onMissionChange != null) onMissionChange(item);
			if (HeroLevel.shared().onUp != null){
				HeroLevel.shared().onUp();
			}

			// Saves the freshly built items, whose keys now use the new level.
			saveAll();
		}else{
			if (onMissionChange != null) onMissionChange(item);
		}
	}
	
	private void saveAll(){
		eachItem ((items)=>{
			items.save();
		});
		KeyValueStorage.shared ().save ();
	}
	
	/// <summary>
	/// Saves when the application pauses, as it may be killed while paused.
	/// </summary>
	private void OnApplicationPause(bool pause){
		if (pause){
			saveAll();
		}
	}
	
	
	void OnEnable(){
		NavigationList.onPanelOpen += panelOpen;
	}
	void OnDisable(){
		NavigationList.onPanelOpen -= panelOpen;
	}
	
	void panelOpen(NavigationList.Item nav){

		if (nav.page != NavigationPage.ingame){
			saveAll();
		}
	}

    /* Используется для обновления иконок. */
    
    public static System.Action<ItemBase> onMissionChange;   

    #region Mission item creator
    public class ItemBase
    {
        /// <summary>
        /// Example: level index 2 and type reachScore give mission_item_l_2_reachScore; two items
        /// of one type in a list share this key.
        /// </summary>
        private const string key = "mission_item_l_{0}_{1}";        

        public MissionParam param;
        protected MissionRoot root;
        private string description;
        private GameObject goSource;
        private string ccLang;

        public ItemBase(MissionParam param, MissionRoot root)
        {
            this.param = param;
            this.root = root;
            load();
        }

        protected string getTypeName()
        {
            return System.Enum.GetName(typeof(MissionItem), param.type);
        }

        public bool isProgressType()
        {
            return MissionHandler.shared().isProgressType(param.type);
        }

        public string getDescription()
        {
            // Cached per language, so a language switch rebuilds the text on the next call.
            if (description != null && Localization.instance.currentLanguage == ccLang) return description;

            Localization local = Localization.instance;
            ccLang = local.currentLanguage;

            string descriptionKey = getTypeName();
            // Weapon upgrades use separate texts: targetGoal 0 takes the _unlock text, and any
            // other goal takes _up.
            if (param.type == MissionItem.upgradeLevelTypeWeapon)
            {
                if (param.targetGoal == 0)
                {
                    descriptionKey += "_unlock";
                }
                else
                {
                    descriptionKey += "_up";
                }
            }
            string weapon = System.Enum.GetName(typeof(WeaponType), param.weaponType);
            string enemise = System.Enum.GetName(typeof(EnemiseType), param.enemiseType);

            description = local.Get(descriptionKey);
            string weaponName = local.Get(weapon);
            string enemiseName = local.Get(enemise);

            // The :enemise, :target and :weapon placeholders in the localized text become the
            // localized names and the goal number.
            description = description.Replace(":enemise", enemiseName);
            description = description.Replace(":target", param.targetGoal.ToString());
            description = description.Replace(":weapon", weaponName);

            return description;
        }

        public GameObject getSourceOf3dObject()
        {
            // Cached after the first hit; mission types without a model return null on each call.
            if (goSource != null) return goSource;
            if (param.type == MissionItem.killEnemieOfType || param.type == MissionItem.killEnemieOfTypeWithWeapon)
            {
                ELEnemise enm = MissionHandler.shared().getEnemise(param.enemiseType);
                goSource = enm.gameObject;
            }
            if (param.type == MissionItem.getXTotem)
            {
                goSource = MissionHandler.shared().gear;
            }
            if (param.type == MissionItem.upgradeLevelTypeWeapon)
            {
                WeaponBox[] weaponBox = WeaponList.shared().weaponBoxes;
                for (int i = 0; i < weaponBox.Length; i++)
                {
                    // With several boxes of the same type, the last one wins.
                    if (weaponBox[i].type == param.weaponType)
                    {
                        goSource = weaponBox[i].gameObject;
                    }
                }
            }
            return goSource;
        }

        public float completedPercent;

        public bool isCompleted()
        {
            return completedPercent >= 1.0f;
        }

        protected string getKey()
        {
            return string.Format(key, root.level, getTypeName());
        }

        protected void notify()
        {
            root.notify(this);
        }

        protected virtual void load()
        {

        }

        public virtual void save()
        {

        }

        public virtual void reset()
        {

        }
		public virtual void forceComplete(){

		}
        public static ItemBase createWithParam(MissionParam param, MissionRoot root)
        {
            switch (param.type)
            {
                case MissionItem.killEnemieOfType:
                case MissionItem.collectCoins:
                case MissionItem.spendCoinsInShop:
                case MissionItem.getXTotem:
                case MissionItem.killEnemieOfTypeWithWeapon:
                case MissionItem.reachScore:
                    return new MissionRoot.ItemIterator(param, root);
                case MissionItem.KeepAliveRelic:
                case MissionItem.collectionCoinsInOneGame:
                case MissionItem.reachScoreInOneGame:
                    return new ItemIteratorOnce(param, root);
                case MissionItem.achiveNewHightScore:
                case MissionItem.upgradeLevel:
                case MissionItem.upgradeLevelTypeWeapon:
                    return new MissionRoot.ItemCompareUp(param, root);
                default:
                    // Unlisted types log an error and return null.
                    Debug.LogError("MissionItem type not found");
                    break;
            }
            return null;
        }
    }

    /* Параметры которых мы просто инкрементим. */
    public class ItemIterator : ItemBase
    {
        protected int counter;

        public ItemIterator(MissionParam param, MissionRoot root) : base(param, root)
        {
        }

        public void value(int value)
        {
            // A completed counter ignores further input and stays frozen.
            if (isCompleted()) return;
            counter = value;
			proccedValue ();
        }

        public void inc(int inc)
        {
            if (isCompleted()) return;

			counter += inc;
			
			proccedValue ();
        }
		
		protected void proccedValue(bool needToSave = true, bool needToNotify = true){
			float old = completedPercent;
			// Not clamped: targetGoal 5 with value 7 gives 1.4.
			completedPercent = (float)counter / (float)param.targetGoal;
			// Saves only on the step that first reaches the goal, while notify runs on every
			// change made while the item was still incomplete.
			if (param.targetGoal<=counter && old<1 && needToSave){
				save ();
			}
			if (old<1 && needToNotify){
				notify ();
			}
		}

        public void inc()
        {
            inc(1);
        }

        protected override void load()
        {
            counter = KeyValueStorage.shared().getInt(getKey());
			// Skips saving but still notifies, because completedPercent starts at 0 for a new
			// item.
			proccedValue(false);
        }

        public override void save()
        {
            KeyValueStorage.shared().setInt(getKey(), counter).save();
        }
		
		public override void forceComplete ()
		{
			// Setting the counter to the goal completes the item and triggers the save and notify
			// in proccedValue.
			value (param.targetGoal);
		}
    }

    /* Параметры, которые нельзя инкрементить, в рамках одного боя. */
    public class ItemIteratorOnce : ItemIterator
    {

        public ItemIteratorOnce(MissionParam param, MissionRoot root) : base(param, root)
        {

        }

        public override void save()
        {
            // Per-game progress is written only once it has reached the goal; otherwise reset
            // clears it for the next game.
            if (param.targetGoal <= counter)
                base.save();
        }

        public override void reset()
        {
            // Called from MissionRoot.reset; leaves a completed item untouched and zeroes the rest
            // without saving or notifying.
            if (!isCompleted())
            {
                counter = 0;
				proccedValue(false, false);
            }
        }
    }

    /* Параметры которые не инкрементятся, а просто сравниваются. */
    public class ItemCompareUp : ItemBase
    {
        private int candidate;

        public ItemCompareUp(MissionParam param, MissionRoot root) : base(param, root)
        {

        }

        public void compare(int pCandiate)
        {
			candidate = pCandiate;

			procedValue ();
        }
		
		private void procedValue(bool neetToSave = true, bool needToNotify = true){
			float old = completedPercent;
            // targetGoal 0 is a pass/fail goal: any nonzero candidate completes it.
            if (param.targetGoal == 0 && candidate != 0)
            {
                completedPercent = 1.0f;
            }
            else if (param.targetGoal == 0)
            {
                completedPercent = 0.0f;
            }
            else
            {
                completedPercent = (float)candidate / (float)param.targetGoal;
            }
            // Clamped here, unlike ItemIterator, so candidate 8 against goal 5 stays at 1.
            if (completedPercent > 1) completedPercent = 1;
			if (param.targetGoal<=candidate && old<1 && neetToSave){
				save ();
			}
			// Unlike ItemIterator, notifies only on the change that completes the item.
			if (old<1 && completedPercent>=1 && needToNotify){
				notify ();
			}
		}

        protected override void load()
        {
			candidate = KeyValueStorage.shared().getInt(getKey());
			procedValue (false);
        }

        public override void save()
        {
			// A candidate below the goal is not persisted.
			if (param.targetGoal <= candidate){
				KeyValueStorage.shared ().setInt (getKey (), candidate).save ();
			}
        }

        public override void reset()
        {
            if (!isCompleted())
            {
                candidate = 0;
				procedValue (false, false);
            }
        }
		
		public override void forceComplete ()
		{
			// Goal plus one also completes goal-0 items, where 0 itself would not count: goal 0
			// gives 1, and goal 3 gives 4, clamped to 1.
			compare(param.targetGoal + 1);
		}
    }
    #endregion
}
