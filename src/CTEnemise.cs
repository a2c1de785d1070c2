/*
 * Applies the level configuration for this enemy's type to its attack damage, stone buff duration,
 * explosion damage, speed, life and optional weapon. It does this on Awake and again on every
 * enable, so an enemy reused from a pool gets the current values.
 */
using UnityEngine;

public class CTEnemise : MonoBehaviour 
{
	public WeaponsBase weapon = null;
	ELEnemise enemise;
	BasicMobile mobile;
	Healt healt;
	
    void Awake() 
	{
		mobile = GetComponent<BasicMobile>();
		healt = GetComponent<Healt>();
		enemise = GetComponent<ELEnemise>();

        me();
	}

    void OnEnable()
    {
        me();
    }

    void me()
    {
        CFEnemise cfe = LevelProgression.Shared().getEnemiseByType(enemise.type);
        enemise.eLocalAttack.damage = cfe.getLocalAttackDamage();
        enemise.eStoneBuff.duration = cfe.getStoneBuffDuration();
        // Explosion damage follows the local attack damage that was just configured.
        enemise.eExplosion.damage = enemise.eLocalAttack.damage;
        mobile.speed = cfe.getSpeed();
        healt.setLife(cfe.getLife());
        if(weapon != null)
        {
            weapon.loadOption(cfe);
        }
    }
}
