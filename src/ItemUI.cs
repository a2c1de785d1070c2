/*
 * Fills one shop card for a weapon type from PlayerLevel: name and description text, upgrade
 * price, lock look and level slider. It then mounts the weapon model in weaponHandler. Level -1
 * gets the locked look, and level 4 or above hides the upgrade button. refresh runs on every
 * enable and is public so callers can run it again.
 */
using UnityEngine;

public class ItemUI : MonoBehaviour {
  public WeaponType type;
  
  public GameObject weapon;
  public Transform weaponHandler;
  public GameObject upgradeButton;
  
  public UILabel price;
  public UILabel itemName;
  public UILabel itemDescription;

  public ProgressChunck slider;

  public UIStretch stretch;
  public Transform progressFull;
  
  public int level;
  Vector2 bgScal = Vector2.zero;
  public UISprite background;
  public GameObject lockGo;
  public string unlockSprite, lockSprite;
  public Color disableColor, enabledColor;
  Color descriptionStartColor = Color.black;
  
  /// <summary>
  /// These are the upgrade prices for the next level, indexed by level + 1: level -1 costs 100 to
  /// unlock, and level 3 costs 4000 to reach level 4.
  /// </summary>
  public static int[] numbers = new int[]{100, 300, 800, 2000, 4000};
  public bool dbg;
  void Awake() {
    // Keeps the designer's color so the unlocked description can restore it after the locked
    // branch has turned it white.
    descriptionStartColor = itemDescription.color;
  }

  void OnEnable() {
    refresh();
  }
  
  public void refresh() {
    Localization local = Localization.instance;
    
    level = PlayerLevel.getWeapon(type);
    
    string wpName = WeaponBox.WeaponTypeName[(int)type].ToString();
      
    itemName.text = local.Get(wpName);

    if (level != -1 || 5 <= level + 1) {
      itemDescription.text = local.Get(wpName + "_description");
      itemDescription.color = descriptionStartColor;
      itemDescription.gameObject.SetActive(true);
    } else {
      string lockDescriptionKey = wpName + "_lock_description";
      if (local.haveKey(lockDescriptionKey)) {
        itemDescription.text = local.Get(lockDescriptionKey);
        itemDescription.color = Color.white;
        itemDescription.gameObject.SetActive(true);
      } else {
        itemDescription.gameObject.SetActive(false);
        itemDescription.color = descriptionStartColor;
      }
    }

    // At level 4, level + 1 is 5, which is past the last price, so the button is hidden instead of
    // indexing numbers.
    if (5 <= level + 1) {
      upgradeButton.SetActive(false);
    } else {
      upgradeButton.SetActive(true);
      price.text = numbers[level + 1].ToString();
      if (level == -1) {
        lockGo.SetActive(true);
        background.spriteName = lockSprite;
        itemName.effectColor = disableColor;
      } else {
        itemName.effectColor = enabledColor;
        lockGo.SetActive(false);
        background.spriteName = unlockSprite;
      }
    }
    
    slider.currentElement = level;
    placeWeapon();
  }
  
  void placeWeapon() {
    if (weapon != null) {
      Transform tr = weapon.transform;
      tr.parent = weaponHandler;
      tr.localPosition = Vector3.zero;
      tr.localScale = Vector3.one;
      tr.localRotation = Quaternion.identity;
      // Removing the rigidbody stops physics from moving the display model out of its slot.
      Destroy(weapon.rigidbody);
      ChangeBonusForShopView bonus = weapon.GetComponent<ChangeBonusForShopView>();
      if (bonus != null) {
        bonus.forUI();
      }
    }
  }
  
  public void updateSize(UIWidget w) {
    stretch.widgetContainer = w;
  }
}
