/*
 * Names the request kinds giftWrenche and askGiftWrenche, plus none.
 */
using UnityEngine;

public enum AkRequestType {
    giftWrenche, askGiftWrenche, none
}
