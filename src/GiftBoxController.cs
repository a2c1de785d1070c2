/*
 * Opens the gift box UI and decides which gift request, if any, it should offer. OpenBox first
 * waits on the Facebook connect flow, then throttles itself with the in-memory showAt time. It
 * then picks the first request type whose stored next-allowed time has passed. That time is saved
 * in KeyValueStorage only when the box reports that something was sent, so closing the box without
 * sending does not delay the next offer.
 */
using UnityEngine;
using System;

public class GiftBoxController : MonoBehaviour {
  void Awake() {
    UIGiftBox.shared().open(AkRequestType.none, null);
  }
  
  void OnApplicationPause(bool pause) {
    if (!pause) UIGiftBox.shared().open(AkRequestType.none, null);  
  }
  
  /// <summary>
  /// Zero means the box has not been shown this session; otherwise it is the earliest time at which
  /// an unforced OpenBox may show it again.
  /// </summary>
  static double showAt = 0;
  const float pauseDuration = 5 * 60;
  const float popingPause = 5 * 60;
  
  public static void OpenBox(bool force = false, Action onCompleted = null) {
    UIFacebookConnectFlow.OnConnected(false, (connected) => {
        
      double now = Helper.getTimeStamp(); 
      if (connected && (showAt == 0 || showAt < now || force)) {
        
        // This is set before the box opens, so another call arriving meanwhile is refused unless
        // forced.
        showAt = now + pauseDuration;

        KeyValueStorage kvs = KeyValueStorage.shared();
        AkRequestType type = AkRequestType.none;
        // Sending takes priority: asking is offered only while the send type is still waiting.
        if (isTimeReached(now, AkRequestType.giftWrenche)) {
          type = AkRequestType.giftWrenche;
        } else if (isTimeReached(now, AkRequestType.askGiftWrenche)) {
          type = AkRequestType.askGiftWrenche;
        }
        
        UIGiftBox.shared().open(type, (bool somethingSended) => {
          if (somethingSended && type != AkRequestType.none) {
            newTime(now + pauseDuration, type);
          }
        }, force, () => {
          if (onCompleted != null) {
            onCompleted();
          }
        });
      } else {
        if (onCompleted != null) {
          onCompleted();
        }
      }
    });
  }
  
  static bool isTimeReached(double time, AkRequestType type) {
    // A stored 0, meaning never saved, counts as reached; a stored time equal to the current time
    // does not.
    double lastTime = KeyValueStorage.shared().getDouble(storageKey(type), 0);
    if (lastTime == 0 || lastTime < time) {
      return true;
    }
    return false;
  }
  
  static string storageKey(AkRequestType type) {
    string name = Enum.GetName(typeof(AkRequestType), type);
    // For example, giftWrenche gives the key sending_request_giftWrenche.
    return "sending_request_" + name;
  }
  
  static void newTime(double newTime, AkRequestType type) {
    string key = storageKey(type); 
    KeyValueStorage.shared().setDouble(key, newTime);
  }
}
