/*
 * Mission goal kinds; UITopNotifier and UpgradeItem test a mission's param.type against these
 * values.
 */
using UnityEngine;

public enum MissionItem
{
  None,
  killEnemieOfType,
  KeepAliveRelic,
  collectCoins,
  collectionCoinsInOneGame,
  reachScoreInOneGame,
  spendCoinsInShop,
  getXTotem,
  killEnemieOfTypeWithWeapon,
  achiveNewHightScore,
  upgradeLevel,
  reachScore,
  upgradeLevelTypeWeapon
}
