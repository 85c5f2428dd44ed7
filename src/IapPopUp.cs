/*
 * Shows the in-app purchase store as a popup, in a full layout or a reduced one that sells the
 * full version plus either levels or decorations, and offers a rewarded video as another way to
 * unlock. On start it subscribes to the plugin's purchase, restore and request events, skins the
 * buttons from preloaded sprites and greys out anything already owned. A click either unlocks at
 * once in the editor, shows an already-owned alert, or starts a store request. The
 * purchase-success and restore events route the product id to the matching unlock method, which
 * saves the state, broadcasts unlock events and refreshes the buttons. OnDestroy removes every
 * plugin subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class IapPopUp : BasePopUp
{
    /// <summary>
    /// Assigned in Awake, so it points at whichever popup of this type woke up last.
    /// </summary>
    public static IapPopUp Instance;

    /// <summary>
    /// Selects the layout: All shows every product, while the other two show the reduced store with
    /// the full-version button plus either the levels or the decorations button.
    /// </summary>
    public enum IapShopType{
        All,
        Full_Level,
        Full_Decora
    }

    public IapShopType shopType = IapShopType.All;
    public Button btnFullVersion;
    public Button btnAllLevel;
    public Button btnDecoration;
    public Button btnNoAds;
    public Button btnRestore;
    public Button btnVideo;
    public Button btnStore;
    public Button btnClose;
    public Image bg;
    public Image store499;
    public Image discount;
    public Image star;
    public Image title;

    /// <summary>
    /// Set by SetVideoUnlockCallback; OnClickVideo does nothing while it is null or empty.
    /// </summary>
    string m_videoId;
    string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";
    /// <summary>
    /// Runs once when the popup closes after a video unlock, then cleared.
    /// </summary>
    Action callBack;

    void Awake(){
        Instance = this;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Pairs with RemoveIapListener in OnDestroy, so purchase results only reach the popup
        // while it exists.
        AddIapListener();

        // The optional images are null-checked before use; the buttons are used without a check.
        if (star)
        {
            star.sprite = this.loadedSprite["MELRABEX/comm/store/StoreStar.png"];
        }

        btnClose.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnClose.png"];

        // Reduced stores take their background, title and price images from the ministore set, and
        // only the variant's own levels or decorations button is skinned; the no-ads and restore
        // buttons are left as they are.
        if (shopType != IapShopType.All)
        {
            if(bg) bg.sprite = this.loadedSprite["MELRABEX/comm/ministore/StoreBg.png"];
            if(title) title.sprite = this.loadedSprite["MELRABEX/comm/ministore/StoreTitle.png"];
            if(store499) store499.sprite = this.loadedSprite["MELRABEX/comm/ministore/Store499.png"];
            if(discount) discount.sprite = this.loadedSprite["MELRABEX/comm/ministore/StoreDiscount.png"];
            btnFullVersion.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnFullversion.png"];
            btnStore.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/ministore/BtnStore.png"];
            btnVideo.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/ministore/BtnVideo.png"];
            if(shopType == IapShopType.Full_Decora)
            {
                btnDecoration.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnDecoration.png"];
            }else{
                btnAllLevel.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnLevels.png"];
            }
        }
        else
        {
            if (bg) bg.sprite = this.loadedSprite["MELRABEX/comm/store/StoreBg.png"];
            if(title) title.sprite = this.loadedSprite["MELRABEX/comm/store/StoreTitle.png"];
            if(store499) store499.sprite = this.loadedSprite["MELRABEX/comm/store/Store499.png"];
            if (discount) discount.sprite = this.loadedSprite["MELRABEX/comm/store/StoreDiscount.png"];
            btnFullVersion.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnFullversion.png"];
            btnAllLevel.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnLevels.png"];
            btnDecoration.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnDecoration.png"];
            btnNoAds.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnNoads.png"];
            btnRestore.GetComponent<Image>().sprite = this.loadedSprite["MELRABEX/comm/store/BtnRestore.png"];
        }

        // Disables and tints the owned items once every sprite is in place.
        InitBtns();
    }

    /// <summary>
    /// Derives button state from the stored unlocks and is called on start and after every unlock.
    /// Owning the full version disables its button and greys its price images; in the All layout it
    /// also disables levels, decorations and no-ads, each of which is also disabled when bought on
    /// its own. Reduced layouts hide the other variant's button instead. It only ever disables,
    /// never re-enables.
    /// </summary>
    private void InitBtns()
    {
        bool unlock = UnlockManager.instance.GetUnlockFullVersion();
        if (unlock)
        {
            btnFullVersion.enabled = false;
            btnFullVersion.GetComponent<Image>().color = Color.gray;
            // Stops any tween running on the full-version button so it stays still once bought.
            btnFullVersion.transform.DOKill();
            if (store499) store499.color = Color.gray;
            if (discount) discount.color = Color.gray;
        }

        if(shopType == IapShopType.All)
        {
            if (unlock || UnlockManager.instance.GetUnlockAllLevel())
            {
                btnAllLevel.enabled = false;
                btnAllLevel.GetComponent<Image>().color = Color.gray;
            }

            if (unlock || UnlockManager.instance.GetUnlockAllContent())
            {
                btnDecoration.enabled = false;
                btnDecoration.GetComponent<Image>().color = Color.gray;
            }

            if (unlock || PluginManager.Instance.IsAdRemovedByIAP)
            {
                btnNoAds.enabled = false;
                btnNoAds.GetComponent<Image>().color = Color.gray;
            }

        }else if(shopType == IapShopType.Full_Decora)
        {
            btnAllLevel.gameObject.SetActive(false);
        }
        else if (shopType == IapShopType.Full_Level)
        {
            btnDecoration.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each purchase click is ignored while this component is disabled, unlocks at once in the
    /// editor without the store, and otherwise alerts if the item is owned or requests the product,
    /// whose result comes back later through OnPurchaseSuccess.
    /// </summary>
    public void OnClickGetFullVersion()
    {
        if (!enabled) {
            return;
        };

        if (Application.isEditor) {
            UnlockedFullVersion();
            return;
        }

        if (UnlockManager.instance.GetUnlockFullVersion()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        } else {
            PluginManager.Instance.PurchaseById(UnlockManager.full_version, SkuType.PRODUCT);
        }
    }

    public void OnClickGetAllContent()
    {
        if (!enabled) {
            return;
        };

        if (Application.isEditor) {
            UnlockAllContent();
            return;
        }

        // The full version is checked first because owning it covers this item too.
        if (UnlockManager.instance.GetUnlockFullVersion()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        } else if(UnlockManager.instance.GetUnlockAllContent()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
        } else {
            PluginManager.Instance.PurchaseById(UnlockManager.all_content, SkuType.PRODUCT);
        }
    }

    public void OnClickGetAllLevel()
    {
        if (!enabled) {
            return;
        };

        if (Application.isEditor) {
            UnlockAllLevel();
            return;
        }

        if (UnlockManager.instance.GetUnlockFullVersion()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        } else if(UnlockManager.instance.GetUnlockAllLevel()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
        } else {
            PluginManager.Instance.PurchaseById(UnlockManager.all_level, SkuType.PRODUCT);
        }
    }

    public void OnClickGetNoAds()
    {
        if (!enabled) {
            return;
        };

        if (Application.isEditor) {
            UnlockNoAds();
            return;
        }

        if (UnlockManager.instance.GetUnlockFullVersion()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        } else if(PluginManager.Instance.IsAdRemovedByIAP) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased this item.");
        } else {
            PluginManager.Instance.PurchaseById(UnlockManager.no_ads, SkuType.PRODUCT);
        }
    }

    /// <summary>
    /// Restored ids come back through OnRestoreQuerySuccess.
    /// </summary>
    public void OnClickRestore()
    {
        if (!enabled) {
            return;
        };
        if (UnlockManager.instance.GetUnlockFullVersion()) {
            PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
        } else {
            PluginManager.Instance.RestoreAllPurchases();
        }
    }

    /// <summary>
    /// Must be called before OnClickVideo: the id only gates the button, and the callback runs when
    /// the popup closes after a rewarded view.
    /// </summary>
    public void SetVideoUnlockCallback(string id, Action callBack)
    {
        this.callBack = callBack;
        m_videoId = id;
    }

    public void OnClickVideo()
    {
        if (!enabled || string.IsNullOrEmpty(m_videoId))
        {
            return;
        }

        if (Application.isEditor)
        {
            OnUnlocked();
            return;
        }

        // Reward listeners are attached only when the plugin reports the ad was not skipped; the
        // reward then arrives through OnAdsRewardHandler, and either handler detaches both
        // listeners.
        PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady((name, count, isSkip) =>
        {
            if (!isSkip)
            {
                PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
                PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
            }
        });
    }

    /// <summary>
    /// Detaches first, so a single ad grants at most one unlock, and unlocks only when the reward
    /// was not skipped.
    /// </summary>
    private void OnAdsRewardHandler(string itemName, int amount, bool isSkipped){
        RemoveAllVideoListeners();
        if (!isSkipped) {
            OnUnlocked();
        }
        
    }

    private void OnAdsRemovedHandler(AdType adType)
    {
        // The removal of a reward or screen ad ends the wait for a reward; any other ad type
        // leaves the listeners attached.
        if(adType == AdType.REWARD || adType == AdType.SCREEN) {
            RemoveAllVideoListeners();
        }
    }

    private void RemoveAllVideoListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
    }

    /// <summary>
    /// The callback is cleared after it runs, so a later close cannot fire it a second time.
    /// </summary>
    private void OnUnlocked()
    {
        //在PopUp执行解锁时的状态下，其他调用解锁方法执行解锁都不会执行，移到Close执行委托
        onCloseEvent.AddListener(()=>{
            Destroy(this.gameObject);
            if(callBack != null){
                callBack();
            }
            callBack = null;
        });

        Close();
    }

    /// <summary>
    /// Swaps this popup for a freshly shown IapPopUp once closing has finished.
    /// </summary>
    public void OnClickStore()
    {
        if (!enabled) {
            return;
        };
        onCloseEvent.AddListener(()=>{
            Destroy(this.gameObject);
            BasePopUp.Show<IapPopUp>("IapPopUp", null);
        });

        Close();
    }

    private void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    /// <summary>
    /// An id that matches none of the four products is ignored.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version)) {
            UnlockedFullVersion();
        }else if(iapId.Equals(UnlockManager.all_content)){
            UnlockAllContent();
        }else if(iapId.Equals(UnlockManager.all_level)){
            UnlockAllLevel();
        }else if(iapId.Equals(UnlockManager.no_ads)){
            UnlockNoAds();
        }
    }

    private void OnPurchaseFailed(string iapId)
    {
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    private void OnRestoreFailed(string iapId)
    {
    }

    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        // Restored ids are applied in order, and the full version stops the loop because it covers
        // the rest. For example, [all_level, full_version, no_ads] unlocks levels, then the full
        // version, and never reaches no_ads.
        if(iapIds != null && iapIds.Length > 0){
            for (int i = 0; i < iapIds.Length; i++) {
                var iapId = iapIds[i];

                if (iapId.Equals(UnlockManager.full_version)) {
                    UnlockedFullVersion();
                    break;
                }else if(iapId.Equals(UnlockManager.all_content)){
                    UnlockAllContent();
                }else if(iapId.Equals(UnlockManager.all_level)){
                    UnlockAllLevel();
                }else if(iapId.Equals(UnlockManager.no_ads)){
                    UnlockNoAds();
                }

            }
        }
    }

    /// <summary>
    /// The start and end of a store request show and remove the layer that blocks input.
    /// </summary>
    private void OnProductRequestBegin()
    {
        BlockLayer.Show("BlockLayer");
    }

    private void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }

    private void OnProductsNotReady()
    {
    }

    /// <summary>
    /// Saves and broadcasts only on the first unlock, so repeated success or restore events don't
    /// dispatch again; setting the ad flag also counts as owning no-ads. The buttons are refreshed
    /// either way, and a reduced store closes after the unlock.
    /// </summary>
    private void UnlockedFullVersion()
    {
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();

            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent("event_unlock_content");
            Messenger.DispatchEvent("event_unlock_level");
        }

        InitBtns();

        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Follows the same pattern as UnlockedFullVersion, for the decorations product and its content
    /// event.
    /// </summary>
    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent("event_unlock_content");
        }

        InitBtns();

        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Follows the same pattern for the levels product and its level event.
    /// </summary>
    private void UnlockAllLevel()
    {
        if (!UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockManager.instance.SaveUnlockAllLevel();
            Messenger.DispatchEvent("event_unlock_level");
        }

        InitBtns();

        if (shopType != IapShopType.All)
        {
            Close();
        }
    }

    /// <summary>
    /// Sets the flag with no owned check and no broadcast, and unlike the other unlocks it never
    /// closes the popup.
    /// </summary>
    private void UnlockNoAds()
    {
        PluginManager.Instance.IsAdRemovedByIAP = true;
        InitBtns();
    }

    /// <summary>
    /// Detaches from the plugin events so they stop reaching this destroyed popup; removing a
    /// handler that was never added leaves a C# event unchanged.
    /// </summary>
    protected override void OnDestroy(){
        base.OnDestroy();
        RemoveIapListener();
        RemoveAllVideoListeners();
    }

}
