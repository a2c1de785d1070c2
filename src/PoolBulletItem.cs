/*
 * Pool of BulletItem components with no behaviour of its own.
 */
using UnityEngine;

public class PoolBulletItem : PoolComponent<BulletItem> 
{
}
