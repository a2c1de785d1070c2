/*
 * Scene-wide holder for reward settings set in the inspector. Shared returns null until Awake has
 * run.
 */
using UnityEngine;

public class Config : MonoBehaviour
{
    static Config instance;

    public int loginFacebookCoinsReward;
    public int recommendFriends;

    void Awake()
    {
        instance = this;
    }

    public static Config Shared()
    {
        return instance;
    }
}
