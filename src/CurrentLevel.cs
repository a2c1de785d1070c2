/*
 * Displays the hero's level in a localized label, doubled and highlighted while the level
 * multiplier is active and doubleLabel is set. It refreshes on enable and whenever HeroLevel
 * raises onUp or LevelProgression raises evMultiplier, and it unsubscribes on disable. The dico
 * text should contain :lvl, which is replaced by the number; for example, level 7 with the
 * multiplier shows 14 in the multiplier color and runs the scale tween.
 */
using System;
using UnityEngine;

public class CurrentLevel : MonoBehaviour
{
    public string dico = string.Empty;

    public TweenScale scale;

    public UILabel label;

    public Color normal;

    public Color multiplier;

    public bool doubleLabel;

    private Transform tr;

    private void Awake()
    {
        this.tr = base.transform;
    }

    private void OnEnable()
    {
        HeroLevel.shared().onUp += new HeroLevel.levelUp(this.updateUi);
        LevelProgression.evMultiplier += new Action<bool>(this.updateUi);
        this.updateUi();
    }

    private void OnDisable()
    {
        HeroLevel.shared().onUp -= new HeroLevel.levelUp(this.updateUi);
        LevelProgression.evMultiplier -= new Action<bool>(this.updateUi);
    }

    private void updateUi(bool act)
    {
        this.updateUi();
    }

    private void updateUi()
    {
        int num = HeroLevel.shared().getLevel();
        bool isMultiplier = LevelProgression.Shared().isMultiplier;
        if (isMultiplier && this.doubleLabel)
        {
            num *= 2;
            if (this.scale)
            {
                this.scale.enabled = true;
            }
            if (this.label)
            {
                this.label.color = this.multiplier;
            }
        }
        else
        {
            if (this.scale)
            {
                this.scale.enabled = false;
                // Restores the normal size the tween may have left mid-pulse.
                this.tr.localScale = Vector3.one;
            }
            if (this.label)
            {
                this.label.color = this.normal;
            }
        }
        // label must be assigned, since this line uses it without the checks above.
        this.label.text = Localization.instance.Get(this.dico).Replace(":lvl", num.ToString());
    }
}
