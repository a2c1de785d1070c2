/*
 * Declares a serializable score-and-name pair, and a UIWidget subclass that holds sprites, two
 * strings, an array of those pairs and two flags.
 */
using System;
using UnityEngine;

[Serializable]
public class ShortLBScoreAndName
{
  public int score;
  public string name;
}

[ExecuteInEditMode()]
public class UIShortLB : UIWidget
{
  public UISprite spriteIcon;
  public UISprite spriteButton;
  public string LBNameDico;
  public string ActivationMessageDico;
  public ShortLBScoreAndName[] names;
  public bool more;
  public bool isActive;
}
