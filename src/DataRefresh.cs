/// <summary>
/// Lazily created singleton with two public delegate fields. update() calls the change delegate,
/// and updateWeaponBox passes a WeaponGroup to the weaponSwitch delegate; each call is skipped when
/// the delegate is null.
/// </summary>
public class DataRefresh {
protected static DataRefresh instance;

public delegate void onDataChange();
public delegate void onWeaponSwitch(WeaponGroup wg);

public static DataRefresh shared() {
  if (instance != null) {
    return instance;
  } else {
    DataRefresh new_instance = new DataRefresh();
    instance = new_instance; 

    return new_instance;
  }
}

public onDataChange change;
public onWeaponSwitch weaponSwitch;

public void update() {
  if (change != null) {
    change();
  }
}

public void updateWeaponBox(WeaponGroup wg) {
  if (weaponSwitch != null) {
    weaponSwitch(wg);
  }
}

}
