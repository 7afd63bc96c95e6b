/*
 * One inventory cell that shows an upgrade as free, equipped or available. setItem stores the
 * upgrade and its used flag and redraws, a click opens the equipment dialog, and a drag hands the
 * icon to the shared drag sprite.
 */
using UnityEngine;
using Core;
using GameData.Upgrades;

class EquipmentItem : MonoBehaviour
{
    public GameObject pUsed, pEnabled, pFree;
    IEquipmentPanel _parentPanel;
    UpgradeData _item;
    bool _isUsed;

    public UpgradeData item { get { return _item; } }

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
            pEnabled.SetActive(false);
            pFree.SetActive(true);
        }
        else
        {
            pFree.SetActive(false);
            pUsed.SetActive(_isUsed);
            pEnabled.SetActive(!_isUsed);
            // The icon lives in whichever state object is active, and it is sized to that object's
            // sprite with a border of 10.
            var icon = (_isUsed ? pUsed : pEnabled).GetComponent<UITexture>("icon");
            icon.changeTexture(_item.icon);
            var sprite = (_isUsed ? pUsed : pEnabled).GetComponent<UISprite>();
            icon.setWidgetRes(sprite,  10);
        }
    }

    public void setItem(UpgradeData item, bool isUsed)
    {
        _item = item;
        _isUsed = isUsed;
        if (_item != null)
            Debug.Log(_item.name + " used=" + _isUsed);
        updateState();
    }

    public void setParentPanel(IEquipmentPanel panel)
    {
        _parentPanel = panel;
    }

    void OnDragStart()
    {
        if (_item == null)
            return;

        // The drag sprite copies the texture of the icon on display and receives this item in
        // init; EquipmentSlot.onDragDrop expects an EquipmentItem as the dropped object's
        // userData.
        var dragSprite = UIDragDropRoot.root.GetExistingComponent<DragDropItem>("dragSprite");
        var iconImage = pEnabled.GetComponent<UITexture>("icon");
        if (_isUsed)
            iconImage = pUsed.GetComponent<UITexture>("icon");
        var sprite = dragSprite.GetExistingComponent<UITexture>();

        sprite.mainTexture = iconImage.mainTexture;
        sprite.MakePixelPerfect();

        dragSprite.init(transform, this);
    }

    void OnClick()
    {
        if (_item == null)
            return;

        // The dialog arguments are the upgrade, its used flag and the owning panel, in that order.
        GameManager.S.windowManager.pushWindow(UI.WindowManager.Window.EquipmentDlg, new object[] { _item, _isUsed, _parentPanel });
    }
}
