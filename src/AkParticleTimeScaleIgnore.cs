/*
 * Advances the attached particle system by real elapsed time every frame, so it keeps running
 * whatever Time.timeScale is, including zero.
 */
using UnityEngine;
 
public class AkParticleTimeScaleIgnore : MonoBehaviour {
     
   ParticleSystem ps;
 
   float lastUpdateTime;
 
   float deltaTime;
 
   // Use this for initialization
   void Start () {
       ps = GetComponent<ParticleSystem > ();
       if (ps != null)
         ps.Play ();
   }
 
   void OnEnable()
   {
     // Resetting here keeps the time spent disabled out of the first delta.
     lastUpdateTime = Time.realtimeSinceStartup;
   }
 
   void Update () {
    
     deltaTime = Time.realtimeSinceStartup - lastUpdateTime;
    
     if (ps != null)
       ps.Simulate (deltaTime, true, false );
    
     lastUpdateTime = Time.realtimeSinceStartup;
   }

}
