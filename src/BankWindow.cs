/*
 * Fills the bank list when shown, then starts the store and reports its progress in the status
 * line; each Buy click hands its row's item to the purchase manager, whose result callback sets
 * the status.
 */
using GameData;
using UnityEngine;

/// <summary>
/// The bank: one row per globals.ingameShop item (name, gold, silver) whose Buy goes through the
/// store; the status line tells connecting, ready, paid, cancelled or no store.
/// </summary>
internal class BankWindow : BaseWindow
{
    public GameObject list;
    public GameObject rowTemplate;
    public UILabel lbStatus;

    protected override void _onAferShow(params object[] args)
    {
        foreach (ShopItemData item in Data.globals.ingameShop)
        {
            // Local copy, so each row's click handler captures its own item.
            ShopItemData it = item;
            GameObject row = NGUITools.AddChild(list, rowTemplate);
            row.name = it.name;
            row.SetActive(true);
            row.GetComponent<UILabel>("Name").text = it.locName;
            row.GetComponent<UILabel>("Gold").text = it.gold.ToString();
            row.GetComponent<UILabel>("Silver").text = it.silver.ToString();
            UIEventListener.Get(row.GetComponent<UIButton>("Buy").gameObject).onClick = go => _buy(it);
        }
        // Shown first; InitStore's success or error callback replaces it later.
        _status("#bank_connecting");
        GameManager.S.InitStore(() => _status("#bank_ready"), e => _status("#bank_offline"));
    }

    void _status(string key)
    {
        // Unity's object test is false once the window is destroyed, so a late store callback
        // skips the label that is gone.
        if (this) lbStatus.text = LocDB.Get(key);
    }

    void _buy(ShopItemData item)
    {
        PurchaseManager pm = GameManager.S.purchaseManager;
        if (pm == null || !pm.isInit) { _status("#bank_offline"); return; }
        pm.buy(item, paid => _status(paid ? "#bank_paid" : "#bank_cancelled"));
    }

    protected override bool _onProcessBack()
    {
        onClose();
        return true;
    }

    public void onClose()
    {
        windowManager.popWindow(this);
    }
}
