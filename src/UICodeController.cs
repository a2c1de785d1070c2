/*
 * Redeems a typed coupon code with the web service and shows what it granted. Each time the object
 * is enabled, the input field is selected at the end of that frame. On submit, the code is
 * upper-cased and a loading modal is shown while the request runs. The callback hides the modal,
 * then shows either an error or one reward line per non-zero reward.
 */
using UnityEngine;
using System.Collections;
using System;

public class UICodeController : MonoBehaviour {
    public UIInput input;
    public UILabel code;

    private void OnEnable()
    {
        StartCoroutine(activeInput());
    }

    IEnumerator activeInput()
    {
        yield return new WaitForEndOfFrame();
        input.selected = true;
    }

    private void OnSubmitBoutton()
    {
        OnSubmit(code.text);
    }

    private void OnSubmit(string code)
    {
        string upperCaseCode = code.ToUpper();
        LoadingModal.shared().showModal = true;
        AkWebServiceRequest.ConsumeCoupon(upperCaseCode, (int ErrorId, AkWebServiceRequest.CouponReward reward) =>
        {
            LoadingModal.shared().showModal = false;
            Localization loc = Localization.instance;
            // Error id 2 shows the coupon-not-found text; any other positive id shows the generic
            // error text.
            if(ErrorId > 0)
            {
                UIFullScreenMessage
                    .Shared()
                    .setMessageWithButton(loc.Get(ErrorId == 2 ? "couponNotFound" : "inappGloablError"), loc.Get("ok"));
            }
            else
            {
                System.Collections.Generic.List<string> message = new System.Collections.Generic.List<string>();
                if(reward.coins > 0)
                    message.Add("-" + loc.Get("fbRecommendRewardConf").Replace(":coins", reward.coins.ToString()));
                if(reward.wrenches > 0)
                    message.Add("-" + loc.Get("youGetXWrenches").Replace(":wrenches", reward.wrenches.ToString()));

                // The reward is consumed before the summary is displayed, so the summary does not
                // wait on it.
                reward.consume();

                UIFullScreenMessage
                    .Shared()
                    .setMessageWithButton(String.Join("\n", message.ToArray()), loc.Get("ok"));
            }
        });
    }
}
