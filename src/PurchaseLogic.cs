/*
 * Keeps the ad-unlock purchase and runs the store flow for buying or restoring it. A lazily
 * created singleton allows one flow at a time through _isPurchaseActive. Each step subscribes to
 * the next GoogleIABManager events after clearEvents drops the earlier handlers. A purchase goes
 * from billing init to an inventory query, then either grants an item already owned or buys it; a
 * restore queries the inventory for skuAndroid. Outcomes are reported through Cancel, which resets
 * the active flag, raises storeUnlockUpdateEvent and shows a localized alert.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using GameAnalyticsSDK;

public class PurchaseLogic : ScriptableObject
{
    /// <summary>
    /// Created on first access to Instance and reused after that.
    /// </summary>
    private static PurchaseLogic _instance = null;
    private bool didRestorePurchase = false;
    /// <summary>
    /// Guards against overlapping flows: it is set when a flow starts and cleared only in Cancel.
    /// </summary>
    bool _isPurchaseActive = false;
    /// <summary>
    /// Chooses what purchaseSuccess unlocks; both the purchase path and the editor path set it to
    /// 0.
    /// </summary>
    int _purchaseIndex = 0;
    string _sku = string.Empty;

    string[] skuAndroid =
    { 
        "unlockad"
    };

    string[] skuIos =
    { 
        "unlockad"
    };

    string skuSamsungGroupId = "123456";

    public static PurchaseLogic Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = CreateInstance(typeof(PurchaseLogic)) as PurchaseLogic;
            }
            return _instance;
        }
    }

    public delegate void StoreUnlockUpdate(bool success);

    public static event StoreUnlockUpdate storeUnlockUpdateEvent;

    #region IsUnlocked
    /// <summary>
    /// Stored in PlayerPrefs under UNLOCKED_AD as 1 or 0, so it persists across launches; any
    /// stored value other than 1 reads as locked.
    /// </summary>
    public bool HasUnlocked
    {
        get
        {
            return PlayerPrefs.GetInt("UNLOCKED_AD", 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("UNLOCKED_AD", value ? 1 : 0);
        }
    }
    #endregion
    #region Cancel

    /// <summary>
    /// Unsubscribes every handler this class attaches, including the restore ones. Removing a
    /// handler that is not attached does nothing, so this runs before each step.
    /// </summary>
    void clearEvents()
    {
        GoogleIABManager.billingSupportedEvent -= purchaseAllowed;
        GoogleIABManager.billingNotSupportedEvent -= purchaseError;
        GoogleIABManager.queryInventoryFailedEvent -= onProductListFailed;
        GoogleIABManager.queryInventorySucceededEvent -= onProductList;
        GoogleIABManager.purchaseFailedEvent -= onPurchaseFailed;
        GoogleIABManager.purchaseSucceededEvent -= onPurchase;
        GoogleIABManager.queryInventoryFailedEvent -= onRestoreFailed;
        GoogleIABManager.queryInventorySucceededEvent -= onRestoreFinished;

    }

    /// <summary>
    /// Ends the current flow and picks a localized alert by keyword; for example, a message
    /// containing "PURCHASE_ADS" gives the ads success text. Unknown messages are shown as they
    /// are, and an empty message raises the event but shows no alert.
    /// </summary>
    void Cancel(string msg, bool didSucceed)
    {
        clearEvents();

        _isPurchaseActive = false;
        Debug.Log("cancel: "+didSucceed+"  - " + msg);

        string alertMessage = string.Empty;
        if (msg.IndexOf("PAYMENTS_NOT_ALLOWED") >= 0)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTermTranslation("purchase_error_nopayments");
        }
        else if (msg.IndexOf("SAMSUNG_ITEM_FAILED") >= 0)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTermTranslation("purchase_error_samsungitem");
        }
        else if (msg.IndexOf("NO_RESTORE") >= 0)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTermTranslation("purchase_error_norestore");
        }
        else if (msg.IndexOf("PURCHASE_ADS") >= 0)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTermTranslation("purchase_success_ads");
        }
        else if (msg.IndexOf("PURCHASE_LIFE") >= 0)
        {
            alertMessage = I2.Loc.LocalizationManager.GetTermTranslation("purchase_success_life");
        }
        else
        {
            Debug.LogError("no action for " + msg);
            alertMessage = msg;
        }

        // Listeners hear the result before the alert appears.
        if(storeUnlockUpdateEvent != null)
        {
            storeUnlockUpdateEvent(didSucceed);
        }

        string alertTitle, alertCancel;
        if (didSucceed)
        {
            alertTitle = I2.Loc.LocalizationManager.GetTermTranslation("purchase_success_title");
            alertCancel = I2.Loc.LocalizationManager.GetTermTranslation("purchase_success_close");
        }
        else
        {
            alertTitle = I2.Loc.LocalizationManager.GetTermTranslation("purchase_error_title");
            alertCancel = I2.Loc.LocalizationManager.GetTermTranslation("purchase_error_close");
        }


        if (alertMessage != string.Empty)
        {
            EtceteraAndroid.showAlert(alertTitle, alertMessage, alertCancel);
        }
    }
    #endregion

    #region IAP Error


    void purchaseError(string error)
    {
        Debug.Log("Not allowed to purchasae ;error "+error);
        Cancel(error, false);
    }
    #endregion

    #region Purchase
    public void PurchaseUnlockAds()
    {
		
        // Ignored while another purchase or restore is running.
        if (_isPurchaseActive)
        {
            return;
        }

        _isPurchaseActive = true;

        #region ENABLING-IAP-HACK
        // Enable to include iap in Unity Editor mode 
        if (Application.isEditor || GameSettings.IAPDebugForceEditorMode){
			_purchaseIndex = 0;
            purchaseSuccess();
            return;
        }
        #endregion
        _purchaseIndex = 0;
        purchaseBegin();
    }
		
    #region Handle Purchase

    void purchaseBegin()
    {
        clearEvents();

        _sku = skuAndroid[_purchaseIndex];
        // With IsSamsungStore set, billing init is skipped and the flow goes straight to
        // purchaseAllowed.
        if (GameSettings.IsSamsungStore)
        {
            purchaseAllowed();
        }
        else
        {
            GoogleIABManager.billingSupportedEvent += purchaseAllowed;
            GoogleIABManager.billingNotSupportedEvent += purchaseError;
            GoogleIAB.init(GameSettings.IAPAndroidKey);
        }

    }
    #region Purchase Items
    void purchaseAllowed()
    {
        clearEvents();

        if (GameSettings.IsSamsungStore)
        {
        }
        else
        {
            GoogleIABManager.queryInventoryFailedEvent += onProductListFailed;
            GoogleIABManager.queryInventorySucceededEvent += onProductList;
        
		
			
            // Queries only the chosen sku; onProductList then receives the player's owned
            // purchases.
            GoogleIAB.queryInventory(new string[] { _sku });
        }
    }

    void onProductList(List<GooglePurchase> purchases, List<GoogleSkuInfo> itemToPurchase)
    {
        clearEvents();
        foreach (GooglePurchase item in purchases)
        {
            Debug.Log("  purchased items - " + item.productId +"");

            // An unlock the player already owns is granted without buying again; otherwise
            // purchaseItem starts the store purchase.
            if (item.productId == skuAndroid[0] && _purchaseIndex == 0)
            {
                purchaseSuccess();
                return;
            }
        }

        purchaseItem();
    }


    void onProductListFailed(string error)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Android Purchase - Product list failed");

        // A failed inventory query is shown to the player as the payments-not-allowed alert.
        Cancel("PAYMENTS_NOT_ALLOWED", false);
    }


    #endregion

    void purchaseItem()
    {
        clearEvents();

        if (GameSettings.IsSamsungStore)
        {
        }
        else
        {
            Debug.Log("pyrchase item: " + _purchaseIndex +"  - " + _sku);
            if (_purchaseIndex == 0)
            {
                GoogleIABManager.purchaseFailedEvent += onPurchaseFailed;
                GoogleIABManager.purchaseSucceededEvent += onPurchase;
                GoogleIAB.purchaseProduct(_sku);
            }
        }
    }

    void onPurchase(GooglePurchase item)
    {
        Debug.Log("purchased item. " + item.productId);

        purchaseSuccess();
    }

    void onPurchaseCancel(string msg)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Android Purchase - User Cancel");

        Debug.Log("Cancel purchase: " + msg);
        Cancel(string.Empty, false);
    }

    void onPurchaseFailed(string error, int errorId)
    {
        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Android Purchase - Failed");

        Debug.Log("purchase failed: " + error + ", errorId: " + errorId);
        Cancel("PAYMENTS_NOT_ALLOWED", false);
    }
    #endregion

    #region After Purchase

    /// <summary>
    /// Index 0 writes UNLOCKED_AD, the same key HasUnlocked reads, then closes with the ads success
    /// alert; index 1 only shows the life alert.
    /// </summary>
    void purchaseSuccess()
    {
        switch (_purchaseIndex)
        {
            case 0:
                {
                    PlayerPrefs.SetInt("UNLOCKED_AD", 1);
                }
                Cancel("PURCHASE_ADS", true);
                break;
            case 1:
                Cancel("PURCHASE_LIFE", true);
                break;
        }       
    }

    #endregion
    #endregion


    #region Restore

    public void RestorePurchases()
    {
        if (_isPurchaseActive)
        {
            return;
        }

        _isPurchaseActive = true;

        
        // Restore always goes through billing init, with no store or editor branch.
        _sku = skuAndroid[0]; //ads ad index 0

        GoogleIABManager.billingSupportedEvent += purchaseAllowedRestore;
        GoogleIABManager.billingNotSupportedEvent += purchaseError;
        GoogleIAB.init(GameSettings.IAPAndroidKey);
    }

    void purchaseAllowedRestore()
    {
        GoogleIABManager.queryInventoryFailedEvent += onRestoreFailed;
        GoogleIABManager.queryInventorySucceededEvent += onRestoreFinished;

        // Queries the whole skuAndroid list.
        GoogleIAB.queryInventory(skuAndroid);
    }

    /// <summary>
    /// Called on a timer by GameLogic; it reports a payments error unless didRestorePurchase is
    /// set.
    /// </summary>
    public void DelayRestorePurchase()
    {
        if (didRestorePurchase)
        {
            return;
        }
        Cancel("PAYMENTS_NOT_ALLOWED", false);
    }

    /// <summary>
    /// Only the first sku counts: finding it unlocks ads through purchaseSuccess, and otherwise the
    /// NO_RESTORE message shows the no-restore alert.
    /// </summary>
    void onRestoreFinished(List<GooglePurchase> purchases, List<GoogleSkuInfo> itemToPurchase)
    {
        Debug.Log("restore finished " + purchases.Count);
        foreach (GooglePurchase item in purchases)
        {
            Debug.Log("  purchased items - " + item.productId);
            if (item.productId == skuAndroid[0])
            {
                purchaseSuccess();
                return;
            }
        }
        Cancel("NO_RESTORE", false);
    }

    void onRestoreFailed(string error)
    {
        Debug.Log("restore failed: " + error);

        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Android Purchase - Restore failed: " + error);

        // Restore failures are logged to analytics with the error text and then shown as the
        // payments-not-allowed alert.
        Cancel("PAYMENTS_NOT_ALLOWED", false);
    }


    #endregion
}
