/*
 * Runs a shop panel with four tabs (aid, supply, tools, bag), a close button and an optional
 * rewarded-video button. On start it pauses the in-game timer if one exists, wires the buttons,
 * scales the panel in and reconciles equipped tools. It may also open the sale panel, at most once
 * per stored day value. Tab clicks pass the chosen label to ShopLabelManager and then restyle the
 * tab sprites. The video button's look follows ad readiness through a listener that InitAllButton
 * registers and OnDestroy removes, both only when video ads can be shown.
 */
using System.Collections;
using UnityEngine;

public class UIShop : UIPanelFunc
{
    private const string ActiveBtnSpriteName = "shenShangXianShiPin";
    private const string InactiveBtnSpriteName = "shenShangXianShiPin_Hui";
    public UISprite supplyBtn;

    public UISprite toolsBtn;

    public UISprite bagBtn;

    public UISprite aidBtn;

    public GameObject crossBtn;

    public UIPanel scrollViewPanel;

    public ShopLabelManager shopManagerScript;

    public UISprite videoBtnSprite; // 获取视频广告按钮

    public UIScrollView scrollView;

    protected override void PanelStart()
    {
        if (UIPlaying.Instance != null) UIPlaying.Instance.PauseTimer();

        InitAllButton();
        StartTweenScale(0.2f);
        Platform.HideFeatureView();
        CheckEquipedTool();
        // The sale panel is offered only outside gameplay (UIPlaying has no instance) and while
        // the sale is not over. The stored day value limits it to one showing per distinct Today
        // value: with 100 stored, a Today of 100 shows nothing, while a Today of 101 shows it and
        // stores 101.
        if (!DataManager.Instance.SaleTimeOver && UIPlaying.Instance == null)
        {
            long nowTime = DataManager.TimeSec.Today;

            if (!PlayerPrefs.HasKey("ShowSaleShopDay"))
            {
                UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
                PlayerPrefs.SetString("ShowSaleShopDay", nowTime.ToString());
            }
            else
            {
                long lastShowDayTime = long.Parse(PlayerPrefs.GetString("ShowSaleShopDay"));

                if (nowTime != lastShowDayTime)
                {
                    PlayerPrefs.SetString("ShowSaleShopDay", nowTime.ToString());
                    UIManager.Instance.EnableUIPanel(UIManager.UIPanelType.Sale);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Stopping the tween also rewinds it and forces the scale back to one, so a button hidden
    /// mid-pulse reappears at normal size. The object must carry a TweenScale component.
    /// </summary>
    private void SetVideoBtnTweenScaleState(GameObject videoBtn, bool state)
    {
        var tweenScale = videoBtn.GetComponent<TweenScale>();
        tweenScale.enabled = state;
        if (state)
        {
            tweenScale.PlayForward();
        }
        else
        {
            tweenScale.ResetToBeginning();
            videoBtn.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Hides the whole video button group when ads are unavailable or the reward count has reached
    /// three (a count of 3 hides it). Otherwise the active sprite and pulse are shown only while an
    /// ad is ready.
    /// </summary>
    private void UpdateBtnState()
    {
        if (!Platform.CanShowVideoAds() || Platform.awardAdrenalineNum >= 3)
        {
            /// 广告文件没有或者超过次数，不显示
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
            return;
        }

        if (Platform.IsVideoAdsReady())
        {
            videoBtnSprite.spriteName = ActiveBtnSpriteName;
            videoBtnSprite.transform.parent.gameObject.active = true;
            SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, true);
        }
        else
        {
            videoBtnSprite.spriteName = InactiveBtnSpriteName;
            videoBtnSprite.transform.parent.gameObject.active = false;
            SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, false);
        }
    }

    /// <summary>
    /// Removes the listener under the same condition that added it in InitAllButton, so a destroyed
    /// panel is not called back.
    /// </summary>
    void OnDestroy()
    {
        if (Platform.CanShowVideoAds())
        {
            Platform.RemoveVideoStateListener(UpdateBtnState);
        }
    }

    /// <summary>
    /// Keeps the scroll view panel one depth above this panel so the list draws over the shop
    /// background.
    /// </summary>
    protected override void OnPanelDepthSet()
    {
        scrollViewPanel.depth = Depth + 1;
    }

    protected override void InitAllButton()
    {
        ButtonBase btn = InitSingleButton(supplyBtn.gameObject);
        btn.OnClick = OnSupplyBtnClick;
        btn.Init(false, true, true);

        btn = InitSingleButton(toolsBtn.gameObject);
        btn.OnClick = OnToolsBtnClick;
        btn.Init(false, true, true);

        btn = InitSingleButton(bagBtn.gameObject);
        btn.OnClick = OnBagBtnClick;
        btn.Init(false, true, true);

        btn = InitSingleButton(crossBtn);
        btn.OnClick = OnCrossBtnClick;
        btn.Init(false, true, true);

        btn = InitSingleButton(aidBtn.gameObject);
        btn.OnClick = OnAidBtnClick;
        btn.Init(false, true, true);
        // The clickable video button is the parent of videoBtnSprite, so clicks and visibility act
        // on that parent object.
        if (Platform.CanShowVideoAds())
        {
            // 当前打包平台，播放激励型视频广告
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(true);

            btn = InitSingleButton(videoBtnSprite.transform.parent.gameObject);
            btn.OnClick = OnVideoBtnClick;
            btn.Init(false, true, true);
            UpdateBtnState();

            Platform.SetVideoStateListener(UpdateBtnState);
        }
        else
        {
            videoBtnSprite.transform.parent.gameObject.SetActiveRecursively(false);
        }

        // Exposes the bag tab object through DataManager so other code can reach it.
        DataManager.Instance.bagBtn = bagBtn.gameObject;

        // The first tab, aid, is chosen only after the frame ends.
        StartCoroutine(ClickAidBtn());
    }

    /// <summary>
    /// 播放视频广告
    /// </summary>
    private void OnVideoBtnClick(ButtonBase btnBase)
    {
        /// 避免招人点击置灰按钮
        videoBtnSprite.spriteName = InactiveBtnSpriteName;
        videoBtnSprite.transform.parent.gameObject.active = false;
        SetVideoBtnTweenScaleState(videoBtnSprite.gameObject, false);
        Platform.DisplayVideoAds(Platform.AwardType.Adrenaline);
    }

    /// <summary>
    /// Waits until the end of the current frame, then selects the aid tab with no button argument,
    /// which the aid handler's optional parameter allows.
    /// </summary>
    private IEnumerator ClickAidBtn()
    {
        yield return new WaitForEndOfFrame();
        OnAidBtnClick();
    }

    private void OnAidBtnClick(ButtonBase btnBase = null)
    {
        shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Aid);
        SetLabelBtnState(0);
    }

    private void OnSupplyBtnClick(ButtonBase btnBase = null)
    {
        shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Supply);
        SetLabelBtnState(1);
    }

    private void OnToolsBtnClick(ButtonBase btnBase)
    {
        shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Tools);
        SetLabelBtnState(2);
    }

    private void OnBagBtnClick(ButtonBase btnBase)
    {
        shopManagerScript.OnLabelChange(ShopLabelManager.LabelType.Bag);
        SetLabelBtnState(3);
    }

    private void OnCrossBtnClick(ButtonBase btnBase)
    {
        UIManager.Instance.DisableUIPanel(UIManager.UIPanelType.Shop);
    }

    /// <summary>
    /// For tool values 1 to 5, a tool that is equipped, has a count of zero or less and is not
    /// marked used causes tool value i + 8 to be equipped instead; for example, value 2 leads to
    /// value 10. The extra checks for value 1 only write log messages.
    /// </summary>
    private void CheckEquipedTool()
    {
        for (int i = 1; i < 6; i++)
        {
            DataManager.ShopToolType type = (DataManager.ShopToolType)i;
            switch (i)
            {
                case 1:
                    if (DataManager.Instance.IsToolEquipped(type))
                        Debug.Log("Knife is Equipped");
                    if (DataManager.Instance.GetToolNum(type) <= 0)
                        Debug.Log("Knife num is not enough");
                    if (DataManager.Instance.IsToolUsed(type))
                        Debug.Log("Knife is used");
                    break;
            }
            if (DataManager.Instance.IsToolEquipped(type)
                && DataManager.Instance.GetToolNum(type) <= 0
                && !DataManager.Instance.IsToolUsed(type))
            {
                DataManager.Instance.SetToolEquipped((DataManager.ShopToolType)(i + 8));
            }
        }
    }

    /// <summary>
    /// Indexes 0 to 3 select aid, supply, tools or bag. The chosen tab gets the active sprite and
    /// depth 4, so it draws over the others at depth 2. Any other index leaves every tab unchanged.
    /// </summary>
    private void SetLabelBtnState(int index)
    {
        string normalSprite = "weixuanzhong";
        string activeSprite = "xuanzhong";
        switch (index)
        {
            case 0:
                aidBtn.depth = 4;
                aidBtn.spriteName = activeSprite;

                supplyBtn.depth = 2;
                supplyBtn.spriteName = normalSprite;

                toolsBtn.depth = 2;
                toolsBtn.spriteName = normalSprite;

                bagBtn.depth = 2;
                bagBtn.spriteName = normalSprite;
                break;
            case 1:
                supplyBtn.depth = 4;
                supplyBtn.spriteName = activeSprite;

                toolsBtn.depth = 2;
                toolsBtn.spriteName = normalSprite;

                bagBtn.depth = 2;
                bagBtn.spriteName = normalSprite;

                aidBtn.depth = 2;
                aidBtn.spriteName = normalSprite;
                break;
            case 2:
                supplyBtn.depth = 2;
                supplyBtn.spriteName = normalSprite;

                toolsBtn.depth = 4;
                toolsBtn.spriteName = activeSprite;

                bagBtn.depth = 2;
                bagBtn.spriteName = normalSprite;

                aidBtn.depth = 2;
                aidBtn.spriteName = normalSprite;

                break;
            case 3:
                supplyBtn.depth = 2;
                supplyBtn.spriteName = normalSprite;

                toolsBtn.depth = 2;
                toolsBtn.spriteName = normalSprite;

                bagBtn.depth = 4;
                bagBtn.spriteName = activeSprite;

                aidBtn.depth = 2;
                aidBtn.spriteName = normalSprite;
                break;
            default:
                break;
        }
    }
}
