/*
 * One equipment slot that shows its upgrade or an empty frame and acts as a drop target. A drop
 * does not change the slot; it reports the slot index and the dragged upgrade through the callback
 * given to init, so the display changes only when init runs again.
 */
using UnityEngine;
using Core;
using GameData.Upgrades;
using System;

class EquipmentSlot : MonoBehaviour, IDragDropTarget
{
    public GameObject pUsed, pFree;
    UpgradeData _item;

    int _slotId;
    IEquipmentPanel _parentPanel;
    Action<int, UpgradeData> _onItemSet;

    void Start()
    {
        if (!Application.isPlaying)
            return;
        updateState();
    }

    void updateState()
    {
        if (_item == null)
        {
            pUsed.SetActive(false);
            pFree.SetActive(true);
        }
        else
        {
            pFree.SetActive(false);
            pUsed.SetActive(true);
            var icon = pUsed.GetComponent<UITexture>("icon");
            icon.changeTexture(_item.icon);
            var sprite = pUsed.GetComponent<UISprite>();
            icon.setWidgetRes(sprite, 10);
        }
    }

    public void init(int index, UpgradeData item, Action<int, UpgradeData> onItemSet = null)
    {
        _item = item;
        _slotId = index;
        // A null callback leaves the previous one in place rather than clearing it.
        if (onItemSet != null)
            _onItemSet = onItemSet;

        Debug.Log("slot #" + _slotId+": "+ (_item!=null?_item.name:"null"));
        updateState();
    }

    public void setParentPanel(IEquipmentPanel panel)
    {
        _parentPanel = panel;
    }

    #region IDragDropTarget

    public void onDragDrop(DragDropItem item)
    {
        var slotItem = item.userData as EquipmentItem;
        if (slotItem == null)
            return;
        if (_onItemSet != null)
            _onItemSet(_slotId, slotItem.item);
    }

    #endregion


    public void OnClick()
    {
        if (_item == null)
            return;

        // Passes true as the used flag, matching how EquipmentItem reports an equipped upgrade.
        GameManager.S.windowManager.pushWindow(UI.WindowManager.Window.EquipmentDlg, new object[] { _item, true, _parentPanel });
    }
}
